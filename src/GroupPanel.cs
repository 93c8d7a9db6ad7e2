using ObriRex.Navigator.Design;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObriRex.Navigator
{
	/// <summary>
	/// The panel of the group.
	/// </summary>
	/// 
	[Serializable(),
	DesignTimeVisible(false),
	ToolboxItem(false)]
	[Designer(typeof(GroupPanelDesigner))]
	public class GroupPanel : Panel 
	{
		internal Group Group;
		private GroupPanelFillStyle m_FillStyle;
		private GroupPanelDock m_Dock;
		private NavigatorTheme m_Theme;
		private Color m_BackFadeColor = Color.White;
		private bool m_BorderLine = true;
		private Color m_LineColor = Color.LightGray;

		/// <summary>
		/// Initializes a new instance of the GroupPanel class.
		/// </summary>
		public GroupPanel() 
		{
			// Double buffering together with ResizeRedraw avoids flicker and repaints the full
			// gradient after every resize.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor,false);
			// Panels start hidden; the owning group is expected to show them.
			Visible = false;
			BackColor = Color.White;
			// The anchor starts at its declared default, so an unserialized anchor is this one.
			Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}

		/// <summary>
		/// Location.
		/// </summary>
		[BrowsableAttribute(false)]
		public new Point Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		/// <summary>
		/// Size.
		/// </summary>
		[BrowsableAttribute(false)]
		public new Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		/// <summary>
		/// Flat fill falls through with only the base background; each fading style draws a
		/// two-colour gradient from BackColor to BackFadeColor across the whole client area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pe) 
		{
			base.OnPaintBackground(pe);
			if (FillStyle == GroupPanelFillStyle.HorizontalFading) 
			{
				System.Drawing.Drawing2D.LinearGradientBrush backgroundBrush =
					new System.Drawing.Drawing2D.LinearGradientBrush
					(new Rectangle(0,0,this.Width, this.Height),
					BackColor, BackFadeColor, LinearGradientMode.Horizontal);

				pe.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
				backgroundBrush.Dispose();
			}
			else if (FillStyle == GroupPanelFillStyle.VerticalFading) 
			{
				System.Drawing.Drawing2D.LinearGradientBrush backgroundBrush =
					new System.Drawing.Drawing2D.LinearGradientBrush
					(new Rectangle(0,0,this.Width, this.Height),
					BackColor, BackFadeColor, LinearGradientMode.Vertical);

				pe.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
				backgroundBrush.Dispose();
			}
			else if (FillStyle == GroupPanelFillStyle.ForwardDiagonalFading) 
			{
				System.Drawing.Drawing2D.LinearGradientBrush backgroundBrush =
					new System.Drawing.Drawing2D.LinearGradientBrush
					(new Rectangle(0,0,this.Width, this.Height),
					BackColor, BackFadeColor, LinearGradientMode.ForwardDiagonal);

				pe.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
				backgroundBrush.Dispose();
			}
			else if (FillStyle == GroupPanelFillStyle.BackwardDiagonalFading) 
			{
				System.Drawing.Drawing2D.LinearGradientBrush backgroundBrush =
					new System.Drawing.Drawing2D.LinearGradientBrush
					(new Rectangle(0,0,this.Width, this.Height),
					BackColor, BackFadeColor, LinearGradientMode.BackwardDiagonal);

				pe.Graphics.FillRectangle(backgroundBrush, 0, 0, this.Width, this.Height);
				backgroundBrush.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs pe) 
		{
			// A transparent back colour is replaced with the control colour because transparent
			// backgrounds are turned off in the constructor.
			if (BackColor == Color.Transparent)
				BackColor = SystemColors.Control;
			base.OnPaint(pe);
			if (BorderLine)
			{
				Pen borderPen = new Pen(m_LineColor, 1f);
				// A top-docked panel gets its line along the bottom edge; any other dock draws it
				// along the top edge, next to the group header.
				if (Dock == GroupPanelDock.Top) 
				{
					pe.Graphics.DrawLine(borderPen, 0, this.Height - 1, this.Width, this.Height - 1);
				} 
				else 
				{
					pe.Graphics.DrawLine(borderPen, 0, 0, this.Width, 0);
				}
				borderPen.Dispose();
			}
			if (DesignMode) 
			{
				// Two dotted rectangles mark the panel's bounds only in the designer.
				Pen designModePen = new Pen(SystemBrushes.ControlDarkDark);
				designModePen.DashStyle = DashStyle.Dot;
				pe.Graphics.DrawRectangle(designModePen, 0, 0, this.Width -1, this.Height -1);
				pe.Graphics.DrawRectangle(designModePen, 1, 1, this.Width -3, this.Height -3);
				designModePen.Dispose();
			}
			// The region is rebuilt only when the theme changes or OnSizeChanged resets m_Theme,
			// not on every paint; Group must be set or this line throws.
			if (m_Theme != Group.Navigator.Theme) 
			{
				m_Theme = Group.Navigator.Theme;
				if (m_Theme == NavigatorTheme.Classic) 
					Region = new Region(new Rectangle(0,0, this.Width, this.Height));
				else if (m_Theme == NavigatorTheme.Messenger) 
				{
					if (Dock == GroupPanelDock.Bottom) {
						// Messenger theme rounds the two bottom corners by cutting a few pixels
						// out of each; rows at Height lie outside the control and only Height-1 to
						// Height-3 actually change the shape.
						Region groupRegion = new Region(new Rectangle(0,0, this.Width, this.Height));
						//Bottom left
						groupRegion.Exclude(new Rectangle(0,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(0,this.Height-1, 1,1));
						groupRegion.Exclude(new Rectangle(1,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(1,this.Height-1, 1,1));
						groupRegion.Exclude(new Rectangle(2,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(2,this.Height-1, 1,1));
						groupRegion.Exclude(new Rectangle(3,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(0,this.Height-2, 1,1));
						groupRegion.Exclude(new Rectangle(0,this.Height-3, 1,1));
						//Bottom right
						groupRegion.Exclude(new Rectangle(this.Width-1,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-1,this.Height-1, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-2,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-2,this.Height-1, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-3,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-3,this.Height-1, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-4,this.Height, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-1,this.Height-2, 1,1));
						groupRegion.Exclude(new Rectangle(this.Width-1,this.Height-3, 1,1));
						// The region is kept for later paints until the theme changes or Dock or
						// a new size resets m_Theme.
						Region = groupRegion;
					} 
					else 
						Region = new Region(new Rectangle(0,0, this.Width, this.Height));
				} 
				else if (m_Theme == NavigatorTheme.WindowsXP) 
					Region = new Region(new Rectangle(0,0, this.Width, this.Height));
			}
		}

		/// <summary>
		/// A region of the old size would clip the panel: it is dropped, and m_Theme is reset as
		/// Dock does, so the next paint builds the region for the new size.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			m_Theme = NavigatorTheme.Classic;
			Region = null;
			base.OnSizeChanged(e);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The back fade color of the group panel.
		/// </summary>
		[Description("Defines the back fade color."),
		Category("Appearance"),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color BackFadeColor
		{
			get
			{
				return m_BackFadeColor;
			}
			set
			{
				m_BackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeBackFadeColor()
		{
			return (m_BackFadeColor != Color.White);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// The back color.
		/// </summary>
		[Category("Appearance"),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		private bool ShouldSerializeBackColor()
		{
			return (base.BackColor != Color.White);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// The fill style of the group panel.
		/// </summary>
		[Description("Defines the fill style."),
		Category("Appearance"),
		DefaultValue(GroupPanelFillStyle.Flat)]
		public GroupPanelFillStyle FillStyle
		{
			get
			{
				return m_FillStyle;
			}
			set
			{
				m_FillStyle = value;
				Invalidate();
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Defines whether the border line is being paint or not.
		/// </summary>
		[Description("Defines whether the border line is being painted."),
		Category("Appearance"),
		DefaultValue(true)]
		public bool BorderLine
		{
			get
			{
				return m_BorderLine;
			}
			set
			{
				m_BorderLine = value;
				Invalidate();
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// The color of the border line.
		/// </summary>
		[Description("Defines the color of the border line."),
		Category("Appearance"),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color BorderLineColor
		{
			get
			{
				return m_LineColor;
			}
			set
			{
				m_LineColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeBorderLineColor()
		{
			return (m_LineColor != Color.LightGray);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Anchor, always top.
		/// </summary>
		[DefaultValue(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)]
		public override AnchorStyles Anchor
		{
			get
			{
				return base.Anchor;
			}
			set
			{
				// Top is always added, so the panel can never lose its top anchor; for example,
				// Bottom becomes Top | Bottom.
				base.Anchor = value | AnchorStyles.Top;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Whether the panel is being display at the top or bottom of the group.
		/// </summary>
		[Description("Panel docking definition, can be docked Top or bottom in the group."),
		DefaultValue(GroupPanelDock.Top)]
		public GroupPanelDock Dock
		{
			get
			{
				return m_Dock;
			}
			set
			{
				// Setting m_Theme to Classic makes the next paint differ from the navigator theme
				// unless it is Classic, so the corner region is rebuilt for the new dock side.
				m_Theme = NavigatorTheme.Classic;
				m_Dock = value;
				if (Group != null) Group.Draw();
				Invalidate();
			}
		}
	}
}
