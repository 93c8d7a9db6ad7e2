using System.Drawing;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Draws group and node captions that use formatting, and gives the plain text of a formatted
	/// caption. No formatting markup is defined, so a caption's formatted text is its plain text:
	/// nothing is stripped, no text counts as formatted, and drawing matches Graphics.DrawString.
	/// </summary>
	internal sealed class StringDrawUtils
	{
		/// <summary>
		/// The single instance.
		/// </summary>
		private static StringDrawUtils m_oInstance = null;

		/// <summary>
		/// Initializes the single instance.
		/// </summary>
		private StringDrawUtils()
		{
		}

		/// <summary>
		/// Returns the single instance.
		/// </summary>
		public static StringDrawUtils GetInstance()
		{
			if (m_oInstance == null)
				m_oInstance = new StringDrawUtils();
			return m_oInstance;
		}

		/// <summary>
		/// Draws the text with the font and brush of oFormat, its top left corner at oOrigin, as
		/// Graphics.DrawString draws it.
		/// </summary>
		public void DrawString(Graphics g, string sText, PointF oOrigin, CharacterFormat oFormat, ParagraphAlignment eAlignment)
		{
			StringFormat oStringFormat = new StringFormat();
			oStringFormat.HotkeyPrefix = oFormat.HotkeyPrefix;
			if (eAlignment == ParagraphAlignment.Center)
				oStringFormat.Alignment = StringAlignment.Center;
			else if (eAlignment == ParagraphAlignment.Right)
				oStringFormat.Alignment = StringAlignment.Far;
			g.DrawString(GetTextFromFormattedString(sText), oFormat.Font, oFormat.Brush, oOrigin, oStringFormat);
			oStringFormat.Dispose();
		}

		/// <summary>
		/// Returns the text with the formatting markup removed. No markup is defined, so the text
		/// is returned as it is (null stays null).
		/// </summary>
		public string GetTextFromFormattedString(string sText)
		{
			return sText;
		}

		/// <summary>
		/// Tells whether the text carries formatting markup, that is whether removing the markup
		/// changes it.
		/// </summary>
		public bool IsFormattedText(string sText)
		{
			return GetTextFromFormattedString(sText) != sText;
		}
	}
}
