/*
 * Holds the drawing settings for one navigator node, or for the node part of a tree style: colors
 * for the normal, selected and hover states, the underline, the font and the selected fill. Most
 * property setters store the value and then ask for a repaint through Invalidate. Invalidate goes
 * to the owning node when there is one and otherwise to the navigator control. The private
 * ShouldSerialize methods and the converter at the end let the Windows Forms designer write only
 * non-default colors and recreate the object through its parameterless constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;


namespace ObriRex.Navigator
{
	[Serializable]
	[DesignTimeVisible(false)]
    [TypeConverter(typeof(NodeStyleConverter))]
    public class NodeStyle 
	{
		/// <summary>
		/// The designer finds these private methods by name for the matching property. Each returns
		/// true only when the field differs from its initializer, so unchanged colors are left out
		/// of generated code.
		/// </summary>
		private bool		ShouldSerializeForeColor()				{	return (m_clrForeColor != Color.Black);	}
		/// <summary>
		/// This compares against a fresh FromArgb value rather than Color.Red, because Color
		/// equality also compares whether a color is a named known color. Color.Red would therefore
		/// not equal this field's initial value.
		/// </summary>
		private bool		ShouldSerializeUnderlineColor()			{	return (m_clrUnderlineColor != Color.FromArgb(255, 0, 0));	}

		private bool		ShouldSerializeSelectedForeColor()		{	return (m_clrSelectedForeColor != Color.Black);	}
		private bool		ShouldSerializeSelectedBackColor()		{	return (m_clrSelectedBackColor != Color.CornflowerBlue);	}
		private bool		ShouldSerializeSelectedBackFadeColor()	{	return (m_clrSelectedBackFadeColor != Color.Lavender);	}
		private bool		ShouldSerializeSelectedBorderColor()	{	return (m_clrSelectedBorderColor != Color.RoyalBlue);	}
		private bool		ShouldSerializeHoverBackColor()			{	return (m_clrHoverBackColor!= Color.PowderBlue); }


		#region " Internals "

		/// <summary>
		/// The node this style belongs to; when it is set, repaint requests go to this node rather
		/// than to the whole control.
		/// </summary>
		protected Node					m_oParent;
		/// <summary>
		/// The control to invalidate when there is no owning node; TreeStyle assigns it through its
		/// own Navigator property.
		/// </summary>
		internal Navigator				Navigator;
		
		protected UnderlineStyle		m_oUnderlineStyle = UnderlineStyle.Solid;


		protected Color					m_clrForeColor = Color.Black;
		protected Color					m_clrUnderlineColor = Color.FromArgb(255, 0, 0);
		
		protected Color					m_clrSelectedForeColor = Color.Black;
		protected Color					m_clrSelectedBackColor = Color.CornflowerBlue;
		protected Color					m_clrSelectedBackFadeColor = Color.Lavender;
		protected Color					m_clrSelectedBorderColor = Color.RoyalBlue;

		protected Color					m_clrHoverBackColor = Color.PowderBlue;

		/// <summary>
		/// Each style starts with its own Font instance, and ApplyStyle also copies into a new Font
		/// rather than sharing the source's.
		/// </summary>
		protected Font					m_fntFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);

		protected SelectedFillStyle		m_eSelectedFillStyle = SelectedFillStyle.VerticalFading;

		#endregion


		#region " Constructors "

		/// <summary>
		/// Creates a style without an owner, as the designer does through the converter's
		/// InstanceDescriptor; Invalidate then falls back to Navigator.
		/// </summary>
		public NodeStyle()
		{
			m_oParent = null;
		}

		public NodeStyle(Node oParent)
		{
			m_oParent = oParent;
		}

		#endregion

		#region " Methods "
		/// <summary>
		/// Returning an empty string keeps the collapsed row of this expandable property blank in a
		/// property grid, since the converter's text conversion uses ToString.
		/// </summary>
		public override string ToString()	{	return string.Empty;	}

		/// <summary>
		/// Redraws only the owning node when one is set, instead of repainting the control; with
		/// neither an owner nor a navigator, nothing is redrawn here.
		/// </summary>
		internal void Invalidate()
		{
			if(m_oParent != null)
				m_oParent.Draw();
			else if(this.Navigator != null)
				this.Navigator.Invalidate();
		}

		/// <summary>
		/// Copies the visual settings from oStyle through the public setters, so an assignment may
		/// trigger a repaint; Parent and Navigator are left untouched. A null oStyle or a null
		/// source font throws NullReferenceException.
		/// </summary>
		public void ApplyStyle(NodeStyle oStyle)
		{
			// Builds a new Font from the source's family, size and style, so the two styles never
			// share one Font object.
			this.Font = new Font(oStyle.Font, oStyle.Font.Style);
			this.ForeColor = oStyle.ForeColor;
			this.HoverBackColor = oStyle.HoverBackColor;
			this.SelectedBackColor = oStyle.SelectedBackColor;
			this.SelectedBorderColor = oStyle.SelectedBorderColor;
			this.SelectedFillStyle = oStyle.SelectedFillStyle;
			this.SelectedBackFadeColor = oStyle.SelectedBackFadeColor;
			this.SelectedForeColor = oStyle.SelectedForeColor;
			this.UnderlineColor = oStyle.UnderlineColor;
			this.UnderlineStyle = oStyle.UnderlineStyle;

		}

		#endregion


		#region " Properties "

		[Description("The fore color of the selected Navigator Node.")]
		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		public Color SelectedForeColor 
		{
			get	{	return m_clrSelectedForeColor;	}
			set	
			{	
				m_clrSelectedForeColor = value;
				Invalidate();
			}
		}

		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		[Description("The back color of the selected Navigator Node.")]
		public Color SelectedBackColor 
		{
			get	{	return m_clrSelectedBackColor;	}
			set	
			{	
				m_clrSelectedBackColor = value;
				Invalidate();
			}
		}

		[Description("The back color of the selected Navigator Node for fading efect.")]
		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		public Color SelectedBackFadeColor 
		{
			get	{	return m_clrSelectedBackFadeColor;	}
			set	
			{	
				m_clrSelectedBackFadeColor = value;
				Invalidate();
			}
		}

		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		[Description("The border color of the selected Navigator Node.")]
		public Color SelectedBorderColor 
		{
			get	{	return m_clrSelectedBorderColor;	}
			set	
			{	
				m_clrSelectedBorderColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The DefaultValue matches the field initializer, so the designer omits this property
		/// while it is unchanged.
		/// </summary>
		[Description("The FillStyle of the background of the node while being selected.")]
		[DefaultValue(SelectedFillStyle.VerticalFading)]
		public SelectedFillStyle SelectedFillStyle 
		{
			get	{	return m_eSelectedFillStyle;	}
			set	
			{	
				m_eSelectedFillStyle = value;
				Invalidate();
			}
		}


		[Description("The fore color of the Navigator Node.")]
		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		public Color ForeColor 
		{
			get	{	return m_clrForeColor;	}
			set	
			{	
				m_clrForeColor = value;
				Invalidate();
			}
		}

		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		[Description("Back color of the highlighted node.")]
		public Color HoverBackColor 
		{
			get	{	return m_clrHoverBackColor;	}
			set	{	m_clrHoverBackColor = value;	}
		}

		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		[Description("The underline color of the Navigator Node.")]
		public Color UnderlineColor 
		{
			get	{	return m_clrUnderlineColor;	}
			set	
			{	
				m_clrUnderlineColor = value;
				Invalidate();
			}
		}

		[Description("The underline style of the Navigator Node.")]
		[DefaultValue(UnderlineStyle.Solid)]
		public UnderlineStyle UnderlineStyle
		{
			get	{	return m_oUnderlineStyle;	}
			set
			{
				m_oUnderlineStyle = value;
				Invalidate();
			}
		}

		[Description("The font of the Navigator Node.")]
		public Font Font
		{
			get	{	return m_fntFont;	}
			set	
			{	
				m_fntFont = value;
				Invalidate();
			}
		}
 
		/// <summary>
		/// Hidden from the property grid; the setter only changes where repaint requests go and
		/// does not redraw anything itself.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		public Node Parent
		{
			get	{	return m_oParent;	}
			set	{	m_oParent = value;	}
		}

		#endregion

	}

	/// <summary>
	/// Lets the property grid expand a NodeStyle into its properties, and lets designer code
	/// generation describe an instance as a call to the parameterless constructor.
	/// </summary>
	internal sealed class NodeStyleConverter : ExpandableObjectConverter 
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
		{
			if (destinationType == typeof(InstanceDescriptor)) 
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) 
            {
                throw new ArgumentNullException("null argument");
            }

            // The descriptor is marked incomplete (false), so the serializer also writes the
            // individual property values after constructing the object.
            if (destinationType == typeof(InstanceDescriptor)) 
            {
                ConstructorInfo ctor = typeof(NodeStyle).GetConstructor(new Type[0]);
                if (ctor != null) 
                {
                    return new InstanceDescriptor(ctor, new object[0], false);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
