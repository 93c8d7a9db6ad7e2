using System.Windows.Forms;
using System.ComponentModel;

namespace ObriRex.Navigator.Internal
{
	#region SystemScrollBar

	/// <summary>
	/// <para>The SystemScrollBar control is the base of the standard windows scroll bars.</para>
	/// <para>It is one native scroll bar window; Value, Minimum, Maximum, SmallChange, LargeChange and the Scroll event raised by the user come from the scroll bar it derives from.</para>
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false)]
	internal class SystemScrollBar : VScrollBar
	{

		#region Constants

		/// <summary>
		/// <para>Scroll bar style that makes the native bar vertical.</para>
		/// </summary>
		private const int SBS_VERT = 0x0001;

		#endregion Constants

		#region Properties

		/// <summary>
		/// <para>True if bar scrolls horizontally, else false.</para>
		/// </summary>
		protected virtual bool IsHorizontal
		{
			get { return false; }
		}

		/// <summary>
		/// <para>Creation parameters of the native bar; the vertical style is dropped when the bar scrolls horizontally.</para>
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				// The base is vertical, the only kind needed on every platform (under Mono a bar
				// deriving straight from ScrollBar is horizontal with width 0). On Windows a
				// horizontal bar is the same native window without SBS_VERT.
				CreateParams oParams = base.CreateParams;
				if(IsHorizontal)
					oParams.Style &= ~SBS_VERT;
				return oParams;
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// <para>Initializes a new instance of the SystemScrollBar class.</para>
		/// </summary>
		public SystemScrollBar()
			: base()
		{

		}

		#endregion Constructors
	}

	#endregion SystemScrollBar


}
