using System.Drawing;
using System.Drawing.Text;

namespace ObriRex.Navigator
{
	/// <summary>
	/// The font, brush and hotkey handling StringDrawUtils draws a text with. The font and brush
	/// belong to the caller, which disposes the brush after drawing.
	/// </summary>
	internal sealed class CharacterFormat
	{
		/// <summary>
		/// The font.
		/// </summary>
		private Font m_fntFont;
		/// <summary>
		/// The brush.
		/// </summary>
		private Brush m_oBrush;
		/// <summary>
		/// The hotkey prefix handling.
		/// </summary>
		private HotkeyPrefix m_eHotkeyPrefix;

		/// <summary>
		/// Initializes a new instance of the CharacterFormat class. Every caller passes 0.0F and
		/// true for fReserved and bReserved; nothing in the library gives them a meaning, so they
		/// do not change the drawing and are not kept.
		/// </summary>
		public CharacterFormat(Font oFont, Brush oBrush, float fReserved, HotkeyPrefix eHotkeyPrefix, bool bReserved)
		{
			m_fntFont = oFont;
			m_oBrush = oBrush;
			m_eHotkeyPrefix = eHotkeyPrefix;
		}

		/// <summary>
		/// The font.
		/// </summary>
		public Font Font
		{
			get { return m_fntFont; }
		}

		/// <summary>
		/// The brush.
		/// </summary>
		public Brush Brush
		{
			get { return m_oBrush; }
		}

		/// <summary>
		/// The hotkey prefix handling.
		/// </summary>
		public HotkeyPrefix HotkeyPrefix
		{
			get { return m_eHotkeyPrefix; }
		}
	}
}
