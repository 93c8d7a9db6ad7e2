using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace ObriRex.Navigator.Example
{
	/// <summary>
	/// Plays the Visual Studio designer host's part: a design surface whose root form gets a
	/// Navigator through the designer host, so that the Navigator's designer runs on it. The host
	/// adds only the services the designer asks for beyond those of a bare surface.
	/// </summary>
	class DesignHost : DesignSurface, IMessageFilter
	{
		const int WM_RBUTTONUP = 0x205;
		const int WM_CONTEXTMENU = 0x7B;

		/// <summary>
		/// The Navigator on the root form.
		/// </summary>
		public readonly Navigator Navigator;

		public DesignHost()
		{
			ServiceContainer.RemoveService(typeof(ISelectionService));
			ServiceContainer.AddService(typeof(ISelectionService), new SelectionService());
			ServiceContainer.AddService(typeof(IMenuCommandService), new MenuCommandService(this));
			ServiceContainer.AddService(typeof(IReferenceService), new ReferenceService(ComponentContainer));

			BeginLoad(typeof(Form));
			IDesignerHost oHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			Form oRoot = (Form)oHost.RootComponent;
			// Mono leaves the root unnamed; the designer compares new names with every component's.
			oRoot.Site.Name = "Form1";
			oRoot.Text = "Form1";
			oRoot.ClientSize = new Size(360, 320);

			// As a toolbox drop does: a named component, its designer initialised as a new one.
			Navigator = (Navigator)oHost.CreateComponent(typeof(Navigator), "navigator1");
			Navigator.Location = new Point(16, 16);
			oRoot.Controls.Add(Navigator);
			((ComponentDesigner)oHost.GetDesigner(Navigator)).InitializeNonDefault();
		}

		/// <summary>
		/// A form that shows the design surface with a new Navigator on its root form.
		/// </summary>
		public static Form CreateForm()
		{
			DesignHost oSurface = new DesignHost();
			Form oForm = new Form();
			oForm.Text = "ObriRex Navigator example: designer";
			oForm.ClientSize = new Size(400, 360);
			Control oView = (Control)oSurface.View;
			oView.Dock = DockStyle.Fill;
			oForm.Controls.Add(oView);

			// As the designer's context menu in Visual Studio: the verbs of the selected component.
			IMenuCommandService oMenuService = (IMenuCommandService)oSurface.GetService(typeof(IMenuCommandService));
			MenuStrip oMenuStrip = new MenuStrip();
			ToolStripMenuItem oVerbsMenu = new ToolStripMenuItem("Verbs");
			// The menu opens only when it holds an item; the verbs replace it on opening.
			oVerbsMenu.DropDownItems.Add("-");
			oVerbsMenu.DropDownOpening += delegate
			{
				oVerbsMenu.DropDownItems.Clear();
				foreach (DesignerVerb oVerb in oMenuService.Verbs)
				{
					DesignerVerb oThisVerb = oVerb;
					oVerbsMenu.DropDownItems.Add(oVerb.Text, null, delegate { oThisVerb.Invoke(); });
				}
			};
			oMenuStrip.Items.Add(oVerbsMenu);
			oForm.Controls.Add(oMenuStrip);
			Application.AddMessageFilter(oSurface);
			return oForm;
		}

		/// <summary>
		/// Windows turns a right click into WM_CONTEXTMENU for the clicked window, which the
		/// designers answer with their context menu; Mono does not, so the host sends it on.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			Control oControl = Control.FromHandle(m.HWnd);
			if (m.Msg == WM_RBUTTONUP && oControl != null && oControl.WindowTarget != null)
			{
				Point oPoint = Control.MousePosition;
				Message oMenu = Message.Create(m.HWnd, WM_CONTEXTMENU, m.HWnd, (IntPtr)((oPoint.Y << 16) | oPoint.X));
				oControl.WindowTarget.OnMessage(ref oMenu);
			}
			return false;
		}

		/// <summary>
		/// Keeps the selected components. Mono's own selection service tells its listeners of every
		/// selection, and its frame drawer fails on one that is not a control, such as a group or a
		/// node; here each listener hears of the change on its own, so such a failure stops no other.
		/// </summary>
		class SelectionService : ISelectionService
		{
			ArrayList m_aSelected = new ArrayList();

			public event EventHandler SelectionChanging;
			public event EventHandler SelectionChanged;

			public object PrimarySelection
			{
				get { return m_aSelected.Count > 0 ? m_aSelected[0] : null; }
			}

			public int SelectionCount
			{
				get { return m_aSelected.Count; }
			}

			public bool GetComponentSelected(object component)
			{
				return m_aSelected.Contains(component);
			}

			public ICollection GetSelectedComponents()
			{
				return m_aSelected.ToArray();
			}

			public void SetSelectedComponents(ICollection components)
			{
				SetSelectedComponents(components, SelectionTypes.Replace);
			}

			public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
			{
				Raise(SelectionChanging);
				if ((selectionType & (SelectionTypes.Add | SelectionTypes.Remove | SelectionTypes.Toggle)) == 0)
					m_aSelected.Clear();
				foreach (object oComponent in components ?? new object[0])
				{
					bool bSelected = m_aSelected.Contains(oComponent);
					m_aSelected.Remove(oComponent);
					if ((selectionType & SelectionTypes.Remove) == 0 && !(bSelected && (selectionType & SelectionTypes.Toggle) != 0))
						m_aSelected.Add(oComponent);
				}
				Raise(SelectionChanged);
			}

			void Raise(EventHandler oHandlers)
			{
				if (oHandlers == null)
					return;
				foreach (EventHandler oHandler in oHandlers.GetInvocationList())
				{
					try
					{
						oHandler(this, EventArgs.Empty);
					}
					catch (InvalidCastException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Names components by their site, as the designer's name generation asks.
		/// </summary>
		class ReferenceService : IReferenceService
		{
			readonly IContainer m_oContainer;

			public ReferenceService(IContainer oContainer)
			{
				m_oContainer = oContainer;
			}

			public IComponent GetComponent(object reference)
			{
				return reference as IComponent;
			}

			public string GetName(object reference)
			{
				IComponent oComponent = reference as IComponent;
				return oComponent != null && oComponent.Site != null ? oComponent.Site.Name : null;
			}

			public object GetReference(string name)
			{
				return m_oContainer.Components[name];
			}

			public object[] GetReferences()
			{
				return GetReferences(typeof(object));
			}

			public object[] GetReferences(Type baseType)
			{
				return Array.FindAll(new ArrayList(m_oContainer.Components).ToArray(), baseType.IsInstanceOfType);
			}
		}
	}
}
