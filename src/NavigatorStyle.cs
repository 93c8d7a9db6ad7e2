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
	/// The style of the Navigator control: the header border, the header fill, the header size,
	/// node hover tracking and the style of the groups that use the default style.
	/// </summary>
	[Serializable,
	DesignTimeVisible(false),
	TypeConverter(typeof(NavigatorStyleConverter))]
	public class NavigatorStyle
	{
		/// <summary>
		/// The navigator the style belongs to.
		/// </summary>
		private Navigator m_oParent = null;
		/// <summary>
		/// The style of the groups that use the default style.
		/// </summary>
		private GroupStyle m_oDefaultGroupStyle;
		/// <summary>
		/// The border style.
		/// </summary>
		private BorderStyle m_oBorderStyle = BorderStyle.Solid;
		/// <summary>
		/// The border color.
		/// </summary>
		private System.Drawing.Color m_clrBorderColor = Color.Navy;
		/// <summary>
		/// The fill style.
		/// </summary>
		private FillStyle m_oFillStyle = FillStyle.Flat;
		/// <summary>
		/// The group size.
		/// </summary>
		private GroupSize m_oGroupSize = GroupSize.Normal;
		/// <summary>
		/// Node hover tracking.
		/// </summary>
		private bool m_bTrackNodeHover = false;


		/// <summary>
		/// Initializes a new instance of the NavigatorStyle class.
		/// </summary>
		public NavigatorStyle()
		{
			m_oParent = null;
			m_oDefaultGroupStyle = new GroupStyle();
		}

		/// <summary>
		/// Initializes a new instance of the NavigatorStyle class. The Navigator calls this from its
		/// constructor, before its Style is set, so only the fields are assigned here.
		/// </summary>
		public NavigatorStyle(Navigator oParent)
		{
			m_oParent = oParent;
			m_oDefaultGroupStyle = new GroupStyle();
			m_oDefaultGroupStyle.Navigator = oParent;
		}

		/// <summary>
		/// Override ToString to ensure this style won't be serialized.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Empty;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Repaints the parent navigator. Nothing happens while the style is detached, or while it
		/// still points to a navigator that has been disposed (a style handed over from the colour
		/// scheme preview keeps the preview as Parent until the next paint).
		/// </summary>
		internal void Invalidate()
		{
			if (m_oParent != null && !m_oParent.IsDisposed)
				m_oParent.Invalidate();
		}

		/// <summary>
		/// Apply a new style on the navigator. The default group style and the Parent are kept;
		/// the callers copy the default group style themselves.
		/// </summary>
		/// <param name="oStyle"></param>
		public void ApplyStyle(NavigatorStyle oStyle)
		{
			BorderColor = oStyle.BorderColor;
			BorderStyle = oStyle.BorderStyle;
			FillStyle = oStyle.FillStyle;
			GroupSize = oStyle.GroupSize;
			TrackNodeHover = oStyle.TrackNodeHover;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The style of the groups that use the default style.
		/// </summary>
		[Description("The style of the groups that use the default style.")]
		public GroupStyle DefaultGroupStyle
		{
			get
			{
				return m_oDefaultGroupStyle;
			}
			set
			{
				m_oDefaultGroupStyle = value;
				if (m_oDefaultGroupStyle != null && m_oParent != null)
					m_oDefaultGroupStyle.Navigator = m_oParent;
				Invalidate();
			}
		}

		/// <summary>
		/// The border style.
		/// </summary>
		[Description("The border style of the Navigator group headers."),
		DefaultValue(BorderStyle.Solid)]
		public BorderStyle BorderStyle
		{
			get
			{
				return m_oBorderStyle;
			}
			set
			{
				m_oBorderStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The border color.
		/// </summary>
		[Description("The border color of the Navigator group headers."),
		Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Color BorderColor
		{
			get
			{
				return m_clrBorderColor;
			}
			set
			{
				m_clrBorderColor = value;
				Invalidate();
			}
		}

		private bool ShouldSerializeBorderColor()
		{
			return (m_clrBorderColor != Color.Navy);
		}

		/// <summary>
		/// The fill style.
		/// </summary>
		[Description("The fill style of the Navigator group headers."),
		DefaultValue(FillStyle.Flat)]
		public FillStyle FillStyle
		{
			get
			{
				return m_oFillStyle;
			}
			set
			{
				m_oFillStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The group size.
		/// </summary>
		[Description("The size of the Navigator group headers."),
		DefaultValue(GroupSize.Normal)]
		public GroupSize GroupSize
		{
			get
			{
				return m_oGroupSize;
			}
			set
			{
				m_oGroupSize = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Highlights the node under the mouse.
		/// </summary>
		[Description("Highlights the node under the mouse."),
		DefaultValue(false)]
		public bool TrackNodeHover
		{
			get
			{
				return m_bTrackNodeHover;
			}
			set
			{
				m_bTrackNodeHover = value;
				Invalidate();
			}
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// The parent of the style. The setter does not repaint, because the Navigator sets it on
		/// every paint.
		/// </summary>
		[Browsable(false)]
		public Navigator Parent
		{
			get { return m_oParent; }
			set { m_oParent = value; }
		}

	}

	/// <summary>
	/// Lets the designer emit this style as a call to the parameterless constructor; the property
	/// values are then written separately through the expandable properties.
	/// </summary>
	internal sealed class NavigatorStyleConverter : System.ComponentModel.ExpandableObjectConverter 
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
				ConstructorInfo ctor = typeof(NavigatorStyle).GetConstructor(new Type[] {});
				if (ctor != null) 
				{
					// The false flag marks the descriptor as incomplete, so the property values
					// are serialised as separate assignments.
					return new InstanceDescriptor(ctor, new object[0], false);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
