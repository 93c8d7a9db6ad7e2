using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace ObriRex.Navigator
{
	/// <summary>
	/// The style of a Navigator group.
	/// </summary>
	[Serializable,
	DesignTimeVisible(false),
	TypeConverter(typeof(GroupStyleConverter))]
	public class GroupStyle
	{
		/// <summary>
		/// The parent of the style.
		/// </summary>
		protected Group m_oParent = null;
		/// <summary>
		/// The navigator.
		/// </summary>
		protected Navigator m_oNavigator = null;
		/// <summary>
		/// The tree style.
		/// </summary>
		protected TreeStyle m_oTreeStyle;
		/// <summary>
		/// The back color.
		/// </summary>
		protected System.Drawing.Color m_clrBackColor = Color.CornflowerBlue;
		/// <summary>
		/// The back fade color.
		/// </summary>
		protected System.Drawing.Color m_clrBackFadeColor = Color.LightSteelBlue;
		/// <summary>
		/// The fore color.
		/// </summary>
		protected System.Drawing.Color m_clrForeColor = Color.Black;
		/// <summary>
		/// The icon back color.
		/// </summary>
		protected System.Drawing.Color m_clrIconBackColor = Color.Blue;
		/// <summary>
		/// The icon back fade color.
		/// </summary>
		protected System.Drawing.Color m_clrIconBackFadeColor = Color.CornflowerBlue;
		/// <summary>
		/// The icon back hover color.
		/// </summary>
		protected System.Drawing.Color m_clrIconHoverBackColor = Color.Orange;
		/// <summary>
		/// The icon back hover fade color.
		/// </summary>
		protected System.Drawing.Color m_clrIconHoverBackFadeColor = System.Drawing.Color.FromArgb(255, 192, 128);
		/// <summary>
		/// The icon selected back color.
		/// </summary>
		protected System.Drawing.Color m_clrIconSelectedBackColor = Color.DarkOrange;
		/// <summary>
		/// The icon selected back fade color.
		/// </summary>
		protected System.Drawing.Color m_clrIconSelectedBackFadeColor = System.Drawing.Color.FromArgb(255, 192, 128);
		/// <summary>
		/// The hover back color.
		/// </summary>
		protected System.Drawing.Color m_clrHoverBackColor = System.Drawing.Color.FromArgb(255, 192, 128);
		/// <summary>
		/// The hover back fade color.
		/// </summary>
		protected System.Drawing.Color m_clrHoverBackFadeColor = System.Drawing.Color.FromArgb(255, 224, 192);
		/// <summary>
		/// The hover fore color.
		/// </summary>
		protected System.Drawing.Color m_clrHoverForeColor = Color.Black;
		/// <summary>
		/// The selected back color.
		/// </summary>
		protected System.Drawing.Color m_clrSelectedBackColor = Color.Orange;
		/// <summary>
		/// The selected back fade color.
		/// </summary>
		protected System.Drawing.Color m_clrSelectedBackFadeColor = System.Drawing.Color.FromArgb(255, 224, 192);
		/// <summary>
		/// The selected fore color.
		/// </summary>
		protected System.Drawing.Color m_clrSelectedForeColor = Color.Black;
		/// <summary>
		/// The underline color.
		/// </summary>
		protected System.Drawing.Color m_clrUnderlineColor = System.Drawing.Color.FromArgb(255, 0, 0);
		/// <summary>
		/// underline style
		/// </summary>
		protected UnderlineStyle m_oUnderlineStyle = UnderlineStyle.Solid;
		/// <summary>
		/// the font
		/// </summary>
		protected Font m_fntFont = new Font("Microsoft Sans Serif", 10.25F, FontStyle.Bold);


		/// <summary>
		/// Initializes a new instance of the GroupStyle class.
		/// </summary>
		public GroupStyle()
		{
			// TreeStyle is always created, even without a parent, so ApplyStyle and the Navigator
			// setter can dereference it.
			m_oParent = null;
			m_oTreeStyle = new TreeStyle(m_oParent);
		}

		/// <summary>
		/// Initializes a new instance of the GroupStyle class.
		/// </summary>
		public GroupStyle(Group oParent)
		{
			m_oParent = oParent;
			m_oTreeStyle = new TreeStyle(m_oParent);
		}

		/// <summary>
		/// Override ToString to ensure this style won't be serialized.
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            // An empty string stops the property grid from showing the type name as the value of
            // the expandable entry.
            return string.Empty;
        }

		//-----------------------------------------------------------------------------
		internal void Invalidate()
		{
			if (m_oParent != null)
				m_oParent.Draw();
			else
			{
				if (this.Navigator != null)
					this.Navigator.Invalidate();
			}
		}

		/// <summary>
		/// Apply a new style on the node.
		/// </summary>
		/// <param name="oStyle"></param>
		public void ApplyStyle(GroupStyle oStyle)
		{
			BackColor = oStyle.BackColor;
			BackFadeColor = oStyle.BackFadeColor;
			// A new Font is built so this style does not share the source style's Font instance.
			Font = new Font(oStyle.Font, oStyle.Font.Style);
			ForeColor = oStyle.ForeColor;
			HoverBackColor = oStyle.HoverBackColor;
			HoverBackFadeColor = oStyle.HoverBackFadeColor;
			HoverForeColor = oStyle.HoverForeColor;
			IconBackColor = oStyle.IconBackColor;
			IconBackFadeColor = oStyle.IconBackFadeColor;
			IconHoverBackColor = oStyle.IconHoverBackColor;
			IconHoverBackFadeColor = oStyle.IconHoverBackFadeColor;
			IconSelectedBackColor = oStyle.IconSelectedBackColor;
			IconSelectedBackFadeColor = oStyle.IconSelectedBackFadeColor;
			SelectedBackColor = oStyle.SelectedBackColor;
			SelectedBackFadeColor = oStyle.SelectedBackFadeColor;
			SelectedForeColor = oStyle.SelectedForeColor;
			UnderlineColor = oStyle.UnderlineColor;
			UnderlineStyle = oStyle.UnderlineStyle;
			// The tree style is copied member by member into the existing object, not replaced, so
			// its Navigator link is kept.
			TreeStyle.ApplyStyle(oStyle.TreeStyle);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// Defines the Navigator parent.
		/// </summary>
		internal Navigator Navigator
		{
			get { return m_oNavigator; }
			// The tree style must follow the same navigator, so the link is passed down on every
			// assignment.
			set { m_oNavigator = value; m_oTreeStyle.Navigator = value; }
		}

		/// <summary>
		/// The treestyle object.
		/// </summary>
		[Description("The tree style object.")]
		public TreeStyle TreeStyle
		{
			get
			{
				return m_oTreeStyle;
			}
			set
			{
				// A replacement tree style does not get this style's Navigator; set Navigator
				// again afterwards if it is needed.
				m_oTreeStyle = value;
				Invalidate();
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// The back color.
		/// </summary>
		[Description("The back color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color BackColor
		{
			get
			{
				return m_clrBackColor;
			}
			set
			{
				m_clrBackColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// ShouldSerialize methods compare against the field initialisers; a default changed in one
		/// place must be changed in the other, or the designer writes or drops values wrongly.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{
			return (m_clrBackColor != Color.CornflowerBlue);
		}

		/// <summary>
		/// The back fade color.
		/// </summary>
		[Description("The back fade color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color BackFadeColor
		{
			get
			{
				return m_clrBackFadeColor;
			}
			set
			{
				m_clrBackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeBackFadeColor()
		{
			return (m_clrBackFadeColor != Color.LightSteelBlue);
		}

		/// <summary>
		/// The fore color.
		/// </summary>
		[Description("The fore color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color ForeColor
		{
			get
			{
				return m_clrForeColor;
			}
			set
			{
				m_clrForeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeForeColor()
		{
			return (m_clrForeColor != Color.Black);
		}

		/// <summary>
		/// The icon back color of the group.
		/// </summary>
		[Description("The icon back color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color IconBackColor
		{
			get
			{
				return m_clrIconBackColor;
			}
			set
			{
				m_clrIconBackColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeIconBackColor()
		{
			return (m_clrIconBackColor != Color.Blue);
		}

		/// <summary>
		/// The icon back fade color of the group.
		/// </summary>
		[Description("The icon back fade color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color IconBackFadeColor
		{
			get
			{
				return m_clrIconBackFadeColor;
			}
			set
			{
				m_clrIconBackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeIconBackFadeColor()
		{
			return (m_clrIconBackFadeColor != Color.CornflowerBlue);
		}

		/// <summary>
		/// The icon hover back color of the group.
		/// </summary>
		[Description("The icon back hover color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color IconHoverBackColor
		{
			get
			{
				return m_clrIconHoverBackColor;
			}
			set
			{
				m_clrIconHoverBackColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeIconHoverBackColor()
		{
			return (m_clrIconHoverBackColor != Color.Orange);
		}

		/// <summary>
		/// The icon hover back fade color of the group.
		/// </summary>
		[Description("The icon back fade hover color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color IconHoverBackFadeColor
		{
			get
			{
				return m_clrIconHoverBackFadeColor;
			}
			set
			{
				m_clrIconHoverBackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeIconHoverBackFadeColor()
		{
			return (m_clrIconHoverBackFadeColor != System.Drawing.Color.FromArgb(255, 192, 128));
		}

		/// <summary>
		/// The icon selected back color of the group.
		/// </summary>
		[Description("The icon back color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color IconSelectedBackColor
		{
			get
			{
				return m_clrIconSelectedBackColor;
			}
			set
			{
				m_clrIconSelectedBackColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeIconSelectedBackColor()
		{
			return (m_clrIconSelectedBackColor != Color.DarkOrange);
		}

		/// <summary>
		/// The icon selected back fade color of the group.
		/// </summary>
		[Description("The icon back fade color of the Navigator group."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color IconSelectedBackFadeColor
		{
			get
			{
				return m_clrIconSelectedBackFadeColor;
			}
			set
			{
				m_clrIconSelectedBackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeIconSelectedBackFadeColor()
		{
			return (m_clrIconSelectedBackFadeColor != System.Drawing.Color.FromArgb(255, 192, 128));
		}

		/// <summary>
		/// The hover back color.
		/// </summary>
		[Description("The hover back color."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color HoverBackColor
		{
			get
			{
				return m_clrHoverBackColor;
			}
			set
			{
				m_clrHoverBackColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeHoverBackColor()
		{
			return (m_clrHoverBackColor != Color.FromArgb(255, 192, 128));
		}

		/// <summary>
		/// The hover back fade color.
		/// </summary>
		[Description("The hover back fade color."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color HoverBackFadeColor
		{
			get
			{
				return m_clrHoverBackFadeColor;
			}
			set
			{
				m_clrHoverBackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeHoverBackFadeColor()
		{
			return (m_clrHoverBackFadeColor != Color.FromArgb(255, 224, 192));
		}

		/// <summary>
		/// The hover fore color.
		/// </summary>
		[Description("The hover fore color."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color HoverForeColor
		{
			get
			{
				return m_clrHoverForeColor;
			}
			set
			{
				m_clrHoverForeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeHoverForeColor()
		{
			return (m_clrHoverForeColor != Color.Black);
		}

		/// <summary>
		/// The selected back color.
		/// </summary>
		[Description("The selected back color."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color SelectedBackColor
		{
			get
			{
				return m_clrSelectedBackColor;
			}
			set
			{
				m_clrSelectedBackColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeSelectedBackColor()
		{
			return (m_clrSelectedBackColor != Color.Orange);
		}

		/// <summary>
		/// The selected back fade color.
		/// </summary>
		[Description("The selected back fade color."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color SelectedBackFadeColor
		{
			get
			{
				return m_clrSelectedBackFadeColor;
			}
			set
			{
				m_clrSelectedBackFadeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeSelectedBackFadeColor()
		{
			return (m_clrSelectedBackFadeColor != Color.FromArgb(255, 224, 192));
		}

		/// <summary>
		/// The selected fore color.
		/// </summary>
		[Description("The selected fore color."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color SelectedForeColor
		{
			get
			{
				return m_clrSelectedForeColor;
			}
			set
			{
				m_clrSelectedForeColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeSelectedForeColor()
		{
			return (m_clrSelectedForeColor != Color.Black);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The underline color.
		/// </summary>
		[Description("The underline color of the Navigator Node."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color UnderlineColor
		{
			get
			{
				return m_clrUnderlineColor;
			}
			set
			{
				m_clrUnderlineColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeUnderlineColor()
		{
			return (m_clrUnderlineColor != System.Drawing.Color.FromArgb(255, 0, 0));
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The underline style.
		/// </summary>
		[Description("The underline style of the Navigator Node."),
		DefaultValue(ObriRex.Navigator.UnderlineStyle.Solid)]
		public UnderlineStyle UnderlineStyle
		{
			get
			{
				return m_oUnderlineStyle;
			}
			set
			{
				m_oUnderlineStyle = value;
				Invalidate();
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// The font.
		/// </summary>
		[Description("The font of the Navigator group.")]
		public Font Font
		{
			get
			{
				return m_fntFont;
			}
			set
			{
				m_fntFont = value;
				Invalidate();
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		/// The parent of the style.
		/// </summary>
		[Browsable(false)]
		public Group Parent
		{
			get { return m_oParent; }
			set { m_oParent = value; }
		}

	}

	/// <summary>
	/// Lets the designer emit this style as a call to the parameterless constructor; the property
	/// values are then written separately through the expandable properties.
	/// </summary>
	internal sealed class GroupStyleConverter : System.ComponentModel.ExpandableObjectConverter 
	{
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType) 
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) 
		{
			if (destinationType == null) 
			{
				throw new ArgumentNullException("null argument");
			}
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
			{
				ConstructorInfo ctor = typeof(GroupStyle).GetConstructor(new Type[] {});
				if (ctor != null) 
				{
					// The false flag marks the descriptor as incomplete, so remaining property
					// values are serialised as separate assignments.
					return new InstanceDescriptor(ctor, new object[0], false);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
