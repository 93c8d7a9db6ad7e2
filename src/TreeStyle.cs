/*
 * Holds the settings for drawing a whole tree in the navigator: background, flash and line colors,
 * line style, node spacing, expand buttons and behaviour flags, plus one nested NodeStyle used for
 * its nodes. Setters store the value and call Invalidate, which redraws the owning group and also
 * invalidates the navigator control when either is set. Setting Navigator passes the control down
 * to the nested node style. ApplyStyle copies another tree style's values into this one, including
 * its node settings, without replacing the nested instance. The converter lets the designer expand
 * the object and rebuild it from the parameterless constructor.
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
	[TypeConverter(typeof(TreeStyleConverter))]
	public class TreeStyle
	{
		#region " Internals "

		/// <summary>
		/// The group this style draws; Invalidate calls its Draw.
		/// </summary>
		protected Group					m_oParent;
		protected ObriRex.Navigator.Navigator		m_oNavigator;

		/// <summary>
		/// Unassigned flags start false and NodeSpace starts at 0, matching the DefaultValue
		/// attributes on their properties, so the designer skips them while they are unchanged.
		/// </summary>
		protected bool					m_bAutoCollapse;
		
		protected Color					m_clrFlashColor = Color.Red;
		protected Color					m_clrBackColor = Color.White;

		protected bool					m_bShowLines = true;
		protected bool					m_bShowPlusMinus = true;
		protected bool					m_bShowSubitemsIndicator;
		
		protected bool					m_bHighlightSelectedPath;
		
		protected Color					m_clrLineColor = Color.Gray;
		
		protected LineStyle				m_oLineStyle = LineStyle.Solid;

		protected int					m_NodeSpace;

		/// <summary>
		/// Both constructors create this, so NodeStyle is non-null unless null is assigned through
		/// its setter.
		/// </summary>
		protected NodeStyle				m_oNodeStyle;

		/// <summary>
		/// These are the same name-based serialization hooks as in NodeStyle: only colors that
		/// differ from the field initializers are written to designer code.
		/// </summary>
		private bool		ShouldSerializeFlashColor()			{	return (m_clrFlashColor != Color.Red);	}
		private bool		ShouldSerializeBackColor()			{	return (m_clrBackColor != Color.White);	}
		private bool		ShouldSerializeLineColor()			{	return (m_clrLineColor != Color.Gray);	}

		#endregion

		#region " Constructors "

		/// <summary>
		/// Both constructors create the nested node style without an owner node, so node-level
		/// repaints go through its Navigator once that is assigned.
		/// </summary>
		public TreeStyle()			
		{
			m_oParent = null;
			m_oNodeStyle = new NodeStyle();
		}

		public TreeStyle(Group oParent)
		{
			m_oParent = oParent;
			m_oNodeStyle = new NodeStyle();
		}

		#endregion

		#region " Methods "

		public override string ToString()	{	return string.Empty;	}

		/// <summary>
		/// Unlike NodeStyle, this does not choose one target: with both a parent group and a
		/// navigator, the group is drawn and the whole control is invalidated as well.
		/// </summary>
		internal void Invalidate()
		{
			if(m_oParent != null)
				m_oParent.Draw();

			if(this.Navigator != null)
				this.Navigator.Invalidate();
		}

		/// <summary>
		/// Copies the tree settings through the setters, so an assignment may repaint. Node
		/// settings are then copied into the existing NodeStyle instead of taking oStyle's
		/// instance, so the two styles do not share one NodeStyle and this one keeps its Navigator
		/// link. Parent is not copied.
		/// </summary>
		public void ApplyStyle(TreeStyle oStyle)
		{
			this.AutoCollapse = oStyle.AutoCollapse;
			this.BackColor = oStyle.BackColor;
			this.FlashColor = oStyle.FlashColor;
			this.HighlightSelectedPath = oStyle.HighlightSelectedPath;
			this.LineColor = oStyle.LineColor;
			this.LineStyle = oStyle.LineStyle;
			this.NodeSpace = oStyle.NodeSpace;
			this.ShowLines = oStyle.ShowLines;
			this.ShowPlusMinus = oStyle.ShowPlusMinus;
			this.ShowSubitemsIndicator = oStyle.ShowSubitemsIndicator;
			this.NodeStyle.ApplyStyle( oStyle.NodeStyle );
		}
		#endregion


		#region " Properties "

		/// <summary>
		/// Setting this also gives the nested node style the same control, so NodeStyle.Invalidate
		/// has a target when that style has no owner node.
		/// </summary>
		internal Navigator Navigator
		{
			get	{	return m_oNavigator;	}
			set
			{
				m_oNavigator = value;
				m_oNodeStyle.Navigator = this.Navigator;
			}
		}


		/// <summary>
		/// The value is stored as given; no range check is made here.
		/// </summary>
		[DefaultValue(0)]
		[Description("The additional space between nodes.")]
		public int NodeSpace
		{
			get	{	return m_NodeSpace;	}
			set	
			{	
				m_NodeSpace = value;
				Invalidate();
			}
		}

		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		[Description("Gets or sets the back color of the Navigator control.")]
		public Color BackColor 
		{
			get	{	return m_clrBackColor;	}
			set	
			{	
				m_clrBackColor = value;
				Invalidate();
			}
		}

		[Description("Gets or sets a value indicating what color is used to draw lines between nodes in the Navigator control.")]
		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		public Color LineColor 
		{
			get	{	return m_clrLineColor;	}
			set	
			{	
				m_clrLineColor = value;
				Invalidate();
			}
		}

		[Description("Gets or sets the back color of the Navigator control.")]
		[Editor(typeof(ObriRex.Navigator.Design.ColorUIEditor), typeof(UITypeEditor))]
		public Color FlashColor 
		{
			get	{	return m_clrFlashColor;	}	
			set	
			{	
				m_clrFlashColor = value;
				Invalidate();
			}
		}

		[Description("Gets or sets a value indicating how lines are drawn between nodes in the Navigator control.")]
		[DefaultValue(LineStyle.Solid)]
		public LineStyle LineStyle
		{
			get	{	return m_oLineStyle;	}
			set
			{
				m_oLineStyle = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		[Description("Specifies the behaviour when the node is selected.")]
		public bool AutoCollapse 
		{
			get	{	return m_bAutoCollapse;	}
			set	
			{	
				m_bAutoCollapse = value;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		[Description("Specifies the behaviour when the mouse leaves navigator object.")]
		public bool HighlightSelectedPath 
		{
			get	{	return m_bHighlightSelectedPath;	}
			set	
			{	
				m_bHighlightSelectedPath = value;
				Invalidate();
			}
		}

		[Description("Gets or sets a value indicating whether lines are drawn between nodes in the Navigator control.")]
		[DefaultValue(true)]
		public bool ShowLines 
		{
			get	{	return m_bShowLines;	}
			set	
			{	
				m_bShowLines = value;
				Invalidate();
			}
		}

		[DefaultValue(true)]
		[Description("Gets or sets a value indicating whether plus-sign (+) and minus-sign (-) buttons are displayed next to nodes that contain child nodes.")]
		public bool ShowPlusMinus 
		{
			get	{	return m_bShowPlusMinus;	}
			set	
			{	
				m_bShowPlusMinus = value;
				Invalidate();
			}
		}

		[Description("Gets or sets a value indicating whether arrow-sign is displayed next to nodes that contain child nodes.")]
		[DefaultValue(false)]
		public bool ShowSubitemsIndicator 
		{
			get	{	return m_bShowSubitemsIndicator;	}
			set	
			{	
				m_bShowSubitemsIndicator = value;
				Invalidate();
			}
		}


		[Description(" Gets or sets the node style instance.")]
		[DefaultValue(0)]
		public NodeStyle NodeStyle 
		{
			get	{	return m_oNodeStyle;	}
			set	
			{	
				m_oNodeStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Hidden from the property grid; changing it only redirects later Invalidate calls and
		/// draws nothing itself.
		/// </summary>
		[Browsable(false)]
		public Group Parent
		{
			get	{	return m_oParent;	}
			set	{	m_oParent = value;	}
		}

		#endregion
	}

	/// <summary>
	/// Gives the same designer support as NodeStyleConverter: expandable in the property grid, and
	/// emitted as a parameterless construction followed by property assignments, because the
	/// InstanceDescriptor is marked incomplete.
	/// </summary>
	internal sealed class TreeStyleConverter : ExpandableObjectConverter 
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
            // A null destination type is rejected before any comparison.
            if (destinationType == null) 
            {
                throw new ArgumentNullException("null argument");
            }

            if (destinationType == typeof(InstanceDescriptor)) 
            {
                ConstructorInfo ctor = typeof(TreeStyle).GetConstructor(new Type[0]);
                if (ctor != null) 
                {
                    return new InstanceDescriptor(ctor, new object[0], false);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
