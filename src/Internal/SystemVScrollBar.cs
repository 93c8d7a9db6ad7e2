using System.Windows.Forms;
using System.ComponentModel;

namespace ObriRex.Navigator.Internal
{
	#region SystemVScrollBar

	/// <summary>
	/// <para>The VScrollBar control represents a standard windows scroll bar.</para>
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false)]
	internal class SystemVScrollBar : SystemScrollBar
	{

		#region Properties

		/// <summary>
		/// <para>True if bar scrolls horizontally, else false.</para>
		/// </summary>
		protected override bool IsHorizontal
		{
			// Always false; this bar only scrolls vertically, and the base class serves horizontal
			// bars through the same override.
			get { return false; }
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// <para>Initializes a new instance of the SystemVScrollBar class.</para>
		/// </summary>
		public SystemVScrollBar()
			: base()
		{

		}

		#endregion Constructors
	}

	#endregion SystemVScrollBar


}
