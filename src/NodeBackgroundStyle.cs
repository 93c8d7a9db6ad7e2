using System.Drawing;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Background painted behind a node and its expanded children (Node.BackgroundStyle).
	/// </summary>
	internal class NodeBackgroundStyle
	{
		#region " Internals "

		protected bool					m_bVisible = true;
		protected SelectedFillStyle		m_eFillStyle = SelectedFillStyle.Flat;
		protected Color					m_clrBackColor = Color.White;
		protected Color					m_clrFadeColor = Color.White;

		#endregion

		#region " Properties "

		/// <summary>
		/// Whether the background is painted.
		/// </summary>
		public bool Visible
		{
			get	{	return m_bVisible;	}
			set	{	m_bVisible = value;	}
		}

		/// <summary>
		/// Fill style of the background.
		/// </summary>
		public SelectedFillStyle FillStyle
		{
			get	{	return m_eFillStyle;	}
			set	{	m_eFillStyle = value;	}
		}

		/// <summary>
		/// Back color of the background.
		/// </summary>
		public Color BackColor
		{
			get	{	return m_clrBackColor;	}
			set	{	m_clrBackColor = value;	}
		}

		/// <summary>
		/// Second color of the background for the fading fill styles.
		/// </summary>
		public Color FadeColor
		{
			get	{	return m_clrFadeColor;	}
			set	{	m_clrFadeColor = value;	}
		}

		#endregion
	}
}
