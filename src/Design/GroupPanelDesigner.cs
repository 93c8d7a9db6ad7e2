namespace ObriRex.Navigator.Design
{
	using System;
	using System.Collections;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;

	[System.ComponentModel.ToolboxItem(false), 
	System.ComponentModel.DesignTimeVisible(false)]
	internal class GroupPanelDesigner : ParentControlDesigner
	{
		GroupPanel m_Panel;	
		private DesignerVerbCollection m_Verbs;

		public GroupPanelDesigner()
		{
			m_Verbs= new DesignerVerbCollection();
			m_Verbs.Add(new DesignerVerb("Fit Panel",new EventHandler(OnFitPanel)));
		}

		public override void Initialize(System.ComponentModel.IComponent component) 
		{
			base.Initialize (component);

			m_Panel = component as GroupPanel;
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);
			// These properties are hidden from the designer's property grid.
			string [] RemovableProps = 
				new string[]{"DockPadding","Visible"};
		
			foreach(string s in RemovableProps)
				if (properties.Contains(s)) 
					properties.Remove( s );
		}

		public void OnFitPanel(object sender, EventArgs e)
		{
			Navigator Nav = m_Panel.Parent as Navigator;
			// Each property is announced as changing before the panel is touched, so the designer
			// records the old bounds and anchor for undo. If the host refuses a change (a file
			// that cannot be checked out, for example), the panel is left as it is.
			try
			{
				RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(GroupPanel))["Left"]);
			}
			catch{ return; }
			try
			{
				RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(GroupPanel))["Width"]);
			}
			catch{ return; }
			try
			{
				RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(GroupPanel))["Top"]);
			}
			catch{ return; }
			try
			{
				RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(GroupPanel))["Height"]);
			}
			catch{ return; }
			try
			{
				RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(GroupPanel))["Anchor"]);
			}
			catch{ return; }

			if(Nav.Theme == NavigatorTheme.WindowsXP)
			{
				m_Panel.Left = 1;
				m_Panel.Width = Nav.Width - 2;
				m_Panel.Top = Nav.GetGroupRect(Nav.SelectedGroup).Bottom;
				m_Panel.Height = Nav.GetGroupDrawingHeight(Nav.SelectedGroup) + 1;
			}
			else if(Nav.Theme == NavigatorTheme.Classic)
			{
				m_Panel.Left = Nav.GroupSize + 1; 
				// In the Classic theme the width depends on the border style: Sunken and Raised
				// give up three pixels besides GroupSize, None gives up none, any other style
				// gives up one.
				if(m_Panel.Group.Navigator.Style.BorderStyle == ObriRex.Navigator.BorderStyle.Sunken ||
					m_Panel.Group.Navigator.Style.BorderStyle == ObriRex.Navigator.BorderStyle.Raised )
					m_Panel.Width = m_Panel.Group.Navigator.Width - 1 - m_Panel.Group.Navigator.GroupSize - 2;
				else if(m_Panel.Group.Navigator.Style.BorderStyle == ObriRex.Navigator.BorderStyle.None)
					m_Panel.Width = m_Panel.Group.Navigator.Width - m_Panel.Group.Navigator.GroupSize;
				else
					m_Panel.Width = m_Panel.Group.Navigator.Width - 1 - m_Panel.Group.Navigator.GroupSize;
				m_Panel.Top = Nav.GetGroupRect(Nav.SelectedGroup).Bottom ;
				
				// The height adds 0, 3 or 2 pixels to the group's drawing height, following the
				// same three border cases.
				if(Nav.Style.BorderStyle == ObriRex.Navigator.BorderStyle.Sunken ||
					Nav.Style.BorderStyle == ObriRex.Navigator.BorderStyle.Raised )
					m_Panel.Height = Nav.GetGroupDrawingHeight(Nav.SelectedGroup);
				else if(Nav.Style.BorderStyle == ObriRex.Navigator.BorderStyle.None)
					m_Panel.Height = Nav.GetGroupDrawingHeight(Nav.SelectedGroup) + 3;
				else
					m_Panel.Height = Nav.GetGroupDrawingHeight(Nav.SelectedGroup) + 2;
			}
			else if(Nav.Theme == NavigatorTheme.Messenger)
			{
				// The Messenger theme uses fixed offsets rather than the group rectangle. For
				// example, a navigator of 200 by 300 gives a panel of 168 by 272 at (31, 26).
				m_Panel.Left = 31;
				m_Panel.Width = Nav.Width - 32;
				m_Panel.Top = 26;
				m_Panel.Height = Nav.Height - 28;
			}
			// The panel is anchored on all four sides for every theme, so it keeps its fitted
			// margins when the navigator is resized.
			m_Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				
			// Each property is then announced as changed, so the designer records the new bounds
			// and anchor and serializes them. Old and new values are passed as null, and any
			// failure is swallowed so the remaining notices still go out.
			try
			{
				RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(GroupPanel))["Left"] , null , null );
			}
			catch{}

			try
			{
				RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(GroupPanel))["Width"] , null , null );
			}
			catch{}
				
			try
			{
				RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(GroupPanel))["Top"] , null , null );
			}
			catch{}
				
			try
			{
				RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(GroupPanel))["Height"] , null , null );
			}
			catch{}
			
			try
			{
				RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(GroupPanel))["Anchor"] , null , null );
			}
			catch{}
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				// A panel docked at the bottom can be resized only from its top edge. Any other
				// dock can be resized only from its bottom edge.
				SelectionRules selectionRules = SelectionRules.Visible | SelectionRules.BottomSizeable;
				if(m_Panel.Dock == GroupPanelDock.Bottom)
					selectionRules = SelectionRules.Visible | SelectionRules.TopSizeable;
				return selectionRules;
			}
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				return m_Verbs;
			}
		}
	}
}
