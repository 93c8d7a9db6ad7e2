/*
 * Holds six appearance settings for the path selector. Each setter stores its value and then
 * raises the internal Invalidate event, so a subscriber can repaint. The private ShouldSerialize
 * methods and the DefaultValue attribute compare each property with the parameterless
 * constructor's defaults, so the designer writes only changed values. The converter shows the
 * object as an expandable node in the property grid. It also lets code serialization emit a
 * parameterless constructor call, followed by assignments for the changed properties.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ObriRex.Navigator
{
	[
	Serializable(),
	DesignTimeVisible(false),
	TypeConverter(typeof(NavigatorPathSelectorStyleConverter))
	]
	public class NavigatorPathSelectorStyle
	{
		#region Members
		private Color	m_BackColor;
		private Color	m_ForeColor;
		private Color	m_BorderColor;
		private	Color	m_FadeColor;
		private Color	m_SelectionColor;
		private BorderStyle	m_BorderStyle;
		#endregion

		#region Constructors
		/// <summary>
		/// These defaults must stay in step with every ShouldSerialize comparison and the
		/// DefaultValue attribute below. If they drift apart, the designer will write unchanged
		/// values or drop changed ones.
		/// </summary>
		public NavigatorPathSelectorStyle() : this(Color.White, Color.Black, Color.DimGray, Color.White, Color.CornflowerBlue, BorderStyle.Solid)
		{}
		public NavigatorPathSelectorStyle(Color backColor, Color foreColor, Color borderColor, Color fadeColor, Color selectionColor, BorderStyle borderStyle)
		{
			m_BackColor = backColor;
			m_ForeColor = foreColor;
			m_BorderColor = borderColor;
			m_FadeColor = fadeColor;
			m_SelectionColor = selectionColor;
			m_BorderStyle = borderStyle;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The expandable converter shows ToString on the collapsed row, so that row stays blank
		/// and only the child properties carry values.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}
		#endregion

		#region Events
		/// <summary>
		/// The event is internal, so only code in this assembly can subscribe. The setters invoke
		/// this field directly.
		/// </summary>
		private EventHandler m_Invalidate;
		internal event EventHandler Invalidate
		{
			// The accessors are synchronized on the instance, so concurrent add and remove calls
			// do not lose handlers while the delegates are combined.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add		{ m_Invalidate += value;	}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove	{ m_Invalidate -= value;	}
		}
		#endregion

		#region Properties
		[
		Description("Gets or sets the back color of the NavigatorPathSelector control."),
		EditorAttribute(typeof(ObriRex.Navigator.Design.ColorUIEditor),typeof(UITypeEditor))
		]
		public Color BackColor
		{
			get { return m_BackColor;}
			set
			{
				m_BackColor = value;
				// The field is null when no handler is attached. The event is raised on every
				// assignment, even when the new value equals the old one.
				if (m_Invalidate != null)
				{
					m_Invalidate(this, EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Found by the designer through the ShouldSerialize naming pattern. It returns true only
		/// when the color differs from White, the constructor's default.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{
			return (m_BackColor != Color.White);
		}
		
		[
		Description("Gets or sets the fore color of the NavigatorPathSelector control."),
		EditorAttribute(typeof(ObriRex.Navigator.Design.ColorUIEditor),typeof(UITypeEditor))
		]
		public Color ForeColor
		{
			get { return m_ForeColor;}
			set
			{
				m_ForeColor = value;
				if (m_Invalidate != null)
				{
					m_Invalidate(this, EventArgs.Empty);
				}
			}
		}
		private bool ShouldSerializeForeColor()
		{
			return (m_ForeColor != Color.Black);
		}
		
		[
		Description("Gets or sets the border color of the NavigatorPathSelector control."),
		EditorAttribute(typeof(ObriRex.Navigator.Design.ColorUIEditor),typeof(UITypeEditor))
		]
		public Color BorderColor
		{
			get { return m_BorderColor;}
			set
			{
				m_BorderColor = value;
				if (m_Invalidate != null)
				{
					m_Invalidate(this, EventArgs.Empty);
				}
			}
		}
		private bool ShouldSerializeBorderColor()
		{
			return (m_BorderColor != Color.DimGray);
		}
		
		[
		Description("Gets or sets the fade color of the NavigatorPathSelector control."),
		EditorAttribute(typeof(ObriRex.Navigator.Design.ColorUIEditor),typeof(UITypeEditor))
		]
		public Color FadeColor
		{
			get { return m_FadeColor;}
			set
			{
				m_FadeColor = value;
				if (m_Invalidate != null)
				{
					m_Invalidate(this, EventArgs.Empty);
				}
			}
		}
		private bool ShouldSerializeFadeColor()
		{
			return (m_FadeColor != Color.White);
		}
		
		[
		Description("Gets or sets the selection color of the NavigatorPathSelector control."),
		EditorAttribute(typeof(ObriRex.Navigator.Design.ColorUIEditor),typeof(UITypeEditor))
		]
		public Color SelectionColor
		{
			get { return m_SelectionColor;}
			set
			{
				m_SelectionColor = value;
				if (m_Invalidate != null)
				{
					m_Invalidate(this, EventArgs.Empty);
				}
			}
		}
		private bool ShouldSerializeSelectionColor()
		{
			return (m_SelectionColor != Color.CornflowerBlue);
		}
		
		/// <summary>
		/// BorderStyle uses DefaultValue rather than a ShouldSerialize method; Solid matches the
		/// constructor's default.
		/// </summary>
		[
		DefaultValue(BorderStyle.Solid),
		Description("Gets or sets the border style of the NavigatorPathSelector control.")
		]
		public BorderStyle BorderStyle
		{
			get { return m_BorderStyle;}
			set
			{
				m_BorderStyle = value;
				if (m_Invalidate != null)
				{
					m_Invalidate(this, EventArgs.Empty);
				}
			}
		}
		#endregion
	}

	internal sealed class NavigatorPathSelectorStyleConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Reporting InstanceDescriptor support lets the code serializer write a construction
		/// expression for the style.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("null argument");
			}

			if (destinationType == typeof(InstanceDescriptor))
			{
				// The descriptor is built with isComplete false, so the serializer also assigns
				// each property that differs from its default. For example, if only BackColor is
				// Red, the output is a new NavigatorPathSelectorStyle() followed by BackColor =
				// Red.
				ConstructorInfo constructorInfo = typeof(NavigatorPathSelectorStyle).GetConstructor(new Type[0]);
				if (constructorInfo != null)
				{
					return new InstanceDescriptor(constructorInfo, new object[0], false);
				}
			}
			// Other targets, such as string, go to the base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
