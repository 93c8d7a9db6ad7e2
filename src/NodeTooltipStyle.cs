using System;
using System.Drawing;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Colours of the tooltip shown over a node or a group: the plain "yellow tooltip" of the
	/// system tooltip colours.
	/// </summary>
	internal class NodeTooltipStyle
	{
		private Color m_clrBackColor = SystemColors.Info;
		private Color m_clrForeColor = SystemColors.InfoText;

		/// <summary>
		/// Initializes a new instance of the NodeTooltipStyle class with the system tooltip colours.
		/// </summary>
		public NodeTooltipStyle()
		{
		}

		/// <summary>
		/// Background colour of the tooltip.
		/// </summary>
		public Color BackColor
		{
			get { return m_clrBackColor; }
		}

		/// <summary>
		/// Colour of the tooltip's text and frame.
		/// </summary>
		public Color ForeColor
		{
			get { return m_clrForeColor; }
		}
	}
}
