/*
 * Gives the Navigator control its design-time behaviour: window messages sent to the control are
 * turned into selection, hover highlighting and drag and drop of the groups and nodes drawn inside
 * it, and verbs and three pop-up action menus add, delete, move and restyle them. Initialize hooks
 * the host's selection, component-change and menu-command services, and Dispose unhooks them and
 * swaps the original Copy and Paste commands back. The fields m_oSelectedGroup and m_oSelectedNode
 * are the shared state: mouse handling, the context menu and the selection-change handler set
 * them, and verbs, menu clicks, cloning and node creation read them. Around its own
 * SetSelectedComponents calls the designer raises m_bSkipSelectionChange, so
 * OnSelectionServiceChanged ignores the echo. Copy and paste go through the designer serialization
 * service and a static DataObject, and pasted or Ctrl-dropped items are rebuilt by recursive
 * cloning into new host components.
 */
namespace ObriRex.Navigator.Design
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Reflection;
	using System.Threading;

	/// <summary>
	/// Navigator designer
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	internal class NavigatorDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Standard Win32 window-message identifiers. WndProc compares Message.Msg against them to
		/// decide which mouse traffic for the navigator's own window it handles itself;
		/// WM_MOUSEHOVER has no case, so it reaches the base designer through the default branch.
		/// </summary>
		const int WM_MOUSEMOVE = 0x200;
		const int WM_MOUSEHOVER = 0x2A1;
		const int WM_MOUSELEAVE = 0x2A3;
		const int WM_MOUSEWHEEL = 0x20A;

		/// <summary>
		/// Left-button messages. Down and up drive selection and drag and drop; WM_LBUTTONDBLCLK
		/// has no case of its own and is passed to base.WndProc by the default branch.
		/// </summary>
		const int WM_LBUTTONDOWN = 0x0201;
		const int WM_LBUTTONUP   = 0x0202;
		const int WM_LBUTTONDBLCLK = 0x0203;

		/// <summary>
		/// Right-button message identifiers. None of them has a case in WndProc, so they all go to
		/// the base designer through the default branch.
		/// </summary>
		const int WM_RBUTTONDOWN =0x0204;
		const int WM_RBUTTONUP   = 0x0205;
		const int WM_RBUTTONDBLCLK = 0x0206;

		/// <summary>
		/// Bit flags in the wParam of mouse messages. MK_CONTROL marks Ctrl held, which turns a
		/// drop into a copy; MK_LBUTTON marks the left button held, which lets a mouse move detect
		/// that a drag ended while its button-up went elsewhere.
		/// </summary>
		const int MK_CONTROL = 0x0008;
		const int MK_LBUTTON = 0x0001;
		/// <summary>
		/// WM_SIZE and WM_MOVE have explicit cases that only forward to base.WndProc; WM_KEYDOWN
		/// has no case and also reaches the base designer through the default branch.
		/// </summary>
		const int WM_SIZE = 0x0005;
		const int WM_MOVE = 0x0003;
		const int WM_KEYDOWN = 0x100;

		const string REGKEY = "Software\\ObriRex\\Components\\Navigator\\Designer";

		#region Protected members
		/// <summary>
		/// True until Initialize has run OnComponentCreated once, so the root form's back color is
		/// copied onto the navigator at the first Initialize of this designer instance.
		/// </summary>
		protected bool	m_bFirstTime = true;

		/// <summary>
		/// The designed control, set once in Initialize. Nearly every handler dereferences it, so
		/// they rely on Initialize having found a Navigator.
		/// </summary>
		protected Navigator				m_oNavigator = null;	
		/// <summary>
		/// Host services fetched in Initialize with GetService; the handlers use them without null
		/// checks.
		/// </summary>
		protected ISelectionService		m_oSelectionService = null;
		protected IDesignerSerializationService m_oDesignerSerializationService = null;
		protected IToolboxService		m_oToolboxService = null;
		protected IUIService			m_oUIService = null;
		protected IComponentChangeService m_oComponentChangeService = null;

		/// <summary>
		/// Kept in fields so Dispose removes from IComponentChangeService the same delegate
		/// instances that Initialize added.
		/// </summary>
		protected ComponentEventHandler	m_oComponentAddedHandler = null;
		protected ComponentEventHandler m_oComponentRemovingHandler = null;
		protected ComponentEventHandler m_oComponentRemovedHandler = null;

		// handler for node parent property changed event
		protected EventHandler m_oNodeParentChanged;
		/// <summary>
		/// Added to each new Group's Navigator property descriptor by OnComponentAdded, and removed
		/// by OnGroupNavigatorChanged once that group has been put into its navigator's Groups.
		/// </summary>
		protected EventHandler m_oGroupNavigatorChanged;

		// variable for skipping selection changed event 
		// when we are handling selection changed, manually
		protected bool					m_bSkipSelectionChange = false;
		/// <summary>
		/// Set by OnComponentRemoved to the removed component when it is a GroupPanel, and to null
		/// for any other removal; OnSelectionServiceChanged consumes it to reselect the panel's
		/// group.
		/// </summary>
		protected GroupPanel			m_oRemovedPanel = null;
		/// <summary>
		/// Cleared while a whole navigator's groups are destroyed, so that OnComponentRemoving
		/// leaves those groups and nodes in their collections instead of removing them one at a
		/// time.
		/// </summary>
		protected bool					m_bCanRemoveGroupNode = true;

		protected IMenuCommandService	m_oMenuService = null;
		/// <summary>
		/// Screen point of the last context menu request, recorded by OnContextMenu before a menu
		/// is chosen.
		/// </summary>
		protected Point					m_oContextMenuPoint = Point.Empty;

		/// <summary>
		/// The three action menus built in Initialize. OnContextMenu shows one of them and hides
		/// the other two, so only one is open at a time from that path.
		/// </summary>
		protected ActionMenuNative			m_oActionMenuNode = null;
		protected ActionMenuNative			m_oActionMenuGroup = null;
		protected ActionMenuNative			m_oActionMenuNavigator = null;

		/// <summary>
		/// Commands the host had registered before Initialize, found with FindCommand. Copy and
		/// Paste are replaced and invoked as fallbacks; the others are invoked from the navigator
		/// action menu. A field stays null when its lookup threw.
		/// </summary>
		protected MenuCommand	m_oOldCmdCopy = null;
		protected MenuCommand	m_oOldCmdPaste = null;
		protected MenuCommand	m_oOldCmdCut = null;
		protected MenuCommand	m_oOldBringFront = null;   
		protected MenuCommand	m_oOldSendBack = null;    
		protected MenuCommand	m_oOldAlignGrid = null;   
		protected MenuCommand	m_oOldLockControls = null;   
		protected MenuCommand	m_oOldDelete = null;   

		/// <summary>
		/// Replacement Copy and Paste commands, registered under the standard IDs and routed to
		/// OnMenuCopy and OnMenuPaste.
		/// </summary>
		protected MenuCommand	m_oNewCmdCopy = null;
		protected MenuCommand	m_oNewCmdPaste = null;

		protected IDesignerHost	m_oDesignerHost = null;

		/// <summary>
		/// Static, so it is shared by every designer instance in the process: a copy made in one
		/// navigator's designer feeds paste and InitializeNonDefault in another. OnMenuCopy sets it
		/// to the last data object it built, or to null when nothing was selected.
		/// </summary>
		internal static DataObject DataObject = null;

		// Verbs
		protected DesignerVerbCollection m_aVerbs = new DesignerVerbCollection();
		protected DesignerVerb m_oVerbAddGroup = null;
		protected DesignerVerb m_oVerbDeleteGroup = null;
		protected DesignerVerb m_oVerbAddNode = null;
		protected DesignerVerb m_oVerbDeleteNode = null;
		protected DesignerVerb m_oVerbColorScheme = null;
		protected DesignerVerb m_oVerbGroupNodeColorScheme = null;
		
		/// <summary>
		/// Kept so OnColorScheme creates a new picker only when there is none or the previous one
		/// is no longer visible.
		/// </summary>
		protected ColorSchemePickerForm m_oColorPickerForm = null;

		/// <summary>
		/// The designer's own idea of what is selected inside the navigator. Selecting a node also
		/// stores its group here; selecting a group or the navigator clears the node.
		/// </summary>
		protected Group				m_oSelectedGroup = null;
		protected Node				m_oSelectedNode = null;

		// dragging variables
		protected bool				m_bIsDragging = false;
		/// <summary>
		/// Set by WM_LBUTTONDOWN. A drag starts only while this is set and the pointer has moved
		/// more than 3 pixels away from m_oMouseDown on either axis.
		/// </summary>
		protected bool				m_bMouseDown = false;
		/// <summary>
		/// Drag source. When a drag begins both are assigned from the same hit object with 'as'
		/// casts, so one holds the source and the other is null.
		/// </summary>
		protected Node				m_oDragNode = null;
		protected Group				m_oDragGroup = null;
		/// <summary>
		/// Client point of the last left-button down, used for the drag threshold and as the X
		/// reference that decides whether a node drop goes under its target.
		/// </summary>
		protected Point				m_oMouseDown = Point.Empty;
		/// <summary>
		/// Floating popup that follows the pointer during a drag. Every cancel or finish path
		/// closes it, disposes it and sets this field to null.
		/// </summary>
		protected DragDropPopup		m_oDragDropPop = null;

		/// <summary>
		/// Cursor saved when the pointer is over a hit object and restored when it leaves one or a
		/// drag is cancelled.
		/// </summary>
		protected Cursor			m_oLastCursor = System.Windows.Forms.Cursors.Arrow;
		/// <summary>
		/// Worker thread that scrolls the selected group's nodes while a node is dragged near a
		/// border. Each qualifying mouse move aborts the previous thread before starting a new one.
		/// </summary>
		protected Thread			m_oDragScrollThread = null;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public NavigatorDesigner()
		{
			// Verbs are created once here; their handlers act on the current m_oSelectedGroup and
			// m_oSelectedNode, so the same collection serves every selection.
			m_oVerbAddGroup = new DesignerVerb("Add Group", new EventHandler(this.OnAddGroup));
			m_oVerbDeleteGroup = new DesignerVerb("Delete group", new EventHandler(this.OnDeleteGroup));
			m_oVerbAddNode = new DesignerVerb("Add node", new EventHandler(this.OnAddNode));
			m_oVerbDeleteNode = new DesignerVerb("Delete node", new EventHandler(this.OnDeleteNode));
			m_oVerbColorScheme = new DesignerVerb("Navigator color scheme", new EventHandler(this.OnColorScheme));
			m_oVerbGroupNodeColorScheme = new DesignerVerb("Apply color scheme", new EventHandler(this.OnApplyColorScheme));


			// The order of these Add calls is the order in which the verbs are listed in the
			// collection handed to the host.
			m_aVerbs.Add(m_oVerbAddGroup);
			m_aVerbs.Add(m_oVerbDeleteGroup);
			m_aVerbs.Add(m_oVerbAddNode);
			m_aVerbs.Add(m_oVerbDeleteNode);
			m_aVerbs.Add(m_oVerbColorScheme);
			m_aVerbs.Add(m_oVerbGroupNodeColorScheme);
		}

		/// <summary>
		/// Cleanup resources
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) 
		{
			// Each call sits in its own try, so a failure to remove or add one command does not
			// stop the rest of the cleanup. The replacements are removed before the originals are
			// added back, because IMenuCommandService holds one command for each command ID.
			if (disposing) 
			{
				try
				{
					m_oMenuService.RemoveCommand(m_oNewCmdCopy);
				}
				catch{}
				try
				{
					m_oMenuService.RemoveCommand(m_oNewCmdPaste);
				}
				catch{}
				// remove standard commands and restore old
				try
				{
					m_oMenuService.AddCommand(m_oOldCmdCopy);
				}
				catch{}
				try
				{
					m_oMenuService.AddCommand(m_oOldCmdPaste);
				}
				catch{}
				// Unhooks the selection and component-change handlers attached in Initialize, so
				// a disposed designer stops reacting to selections, adds and removes.
				m_oSelectionService.SelectionChanged -= new EventHandler(OnSelectionServiceChanged);
				m_oComponentChangeService.ComponentAdded -= m_oComponentAddedHandler;
				m_oComponentChangeService.ComponentRemoving -= m_oComponentRemovingHandler;
				m_oComponentChangeService.ComponentRemoved -= m_oComponentRemovedHandler;
			}
			// The base call comes last, after this designer's own hooks are gone.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize method
		/// </summary>
		/// <param name="component">the Navigator</param>
		public override void Initialize(IComponent component)
		{
			// base.Initialize must run first because it sets this.Control, which the type test
			// below reads.
			base.Initialize (component);

			// if the designed control is Navigator (should be)
			if (this.Control is Navigator)
			{
				// get selection service and listen for selection changes
				m_oSelectionService = (ISelectionService)GetService(typeof(ISelectionService));
				// The handler stays attached until Dispose removes it.
				m_oSelectionService.SelectionChanged += new EventHandler(OnSelectionServiceChanged);

				// initialize services
				m_oDesignerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
				m_oMenuService = (IMenuCommandService)GetService(typeof(IMenuCommandService));
				m_oDesignerSerializationService = (IDesignerSerializationService)GetService(typeof(IDesignerSerializationService));
				m_oToolboxService = (IToolboxService)GetService(typeof(IToolboxService));
				m_oUIService = (IUIService)GetService(typeof(IUIService));
				
				// cast designed control to navigator
				m_oNavigator = (Navigator)this.Control;
				m_oNavigator.m_bFocus = true;
				
				// hack: sometimes the navigator parent is not set
				// it causes problems with color schemes set to group
				// and to nodes in it
				m_oNavigator.Groups.Parent = m_oNavigator;

				// Starts with nothing selected inside the control before the designer builds its
				// own selection state.
				m_oNavigator.ClearAllSelection();

				// assign designer host
				m_oNavigator.DesignerHost = m_oDesignerHost;
				m_oNavigator.IsDesignMode = true;

				// initiate first time setup for newly created navigator instance
				if (m_bFirstTime)
				{
					// Runs before the component-change handlers are attached below, so the back
					// color change made here is not seen by them.
					OnComponentCreated(m_oNavigator);
					m_bFirstTime = false;
				}

				// get component manger service and attach event handlers to it
				m_oComponentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				// Handlers are subscribed after the first-time setup; from now on every component
				// added to or removed from the host passes through OnComponentAdded,
				// OnComponentRemoving and OnComponentRemoved.
				m_oComponentAddedHandler = new ComponentEventHandler(OnComponentAdded);
				m_oComponentRemovingHandler = new ComponentEventHandler(OnComponentRemoving);
				m_oComponentRemovedHandler = new ComponentEventHandler(OnComponentRemoved);
				m_oComponentChangeService.ComponentAdded += m_oComponentAddedHandler;
				m_oComponentChangeService.ComponentRemoving += m_oComponentRemovingHandler;
				m_oComponentChangeService.ComponentRemoved += m_oComponentRemovedHandler;	

				// init node and group parent changed event handlers
				m_oNodeParentChanged = new EventHandler(this.OnNodeParentChanged);
				// Created once and stored, so RemoveValueChanged later receives the same delegates
				// that AddValueChanged received.
				m_oGroupNavigatorChanged = new EventHandler(this.OnGroupNavigatorChanged);

				// save the standard edit commands handlers
				try
				{
					// Each lookup has its own try, so one failed lookup only leaves its own field
					// unset.
					m_oOldCmdCopy = m_oMenuService.FindCommand(StandardCommands.Copy);
				}
				catch{}

				try
				{
					m_oOldCmdPaste = m_oMenuService.FindCommand(StandardCommands.Paste);
				}
				catch{}

				try
				{
					m_oOldCmdCut = m_oMenuService.FindCommand(StandardCommands.Cut);
				}
				catch{}

				try
				{
					m_oOldBringFront = m_oMenuService.FindCommand(StandardCommands.BringToFront);
				}
				catch{}

				try
				{
					m_oOldSendBack = m_oMenuService.FindCommand(StandardCommands.SendToBack);
				}
				catch{}

				try
				{
					m_oOldAlignGrid = m_oMenuService.FindCommand(StandardCommands.AlignToGrid);
				}
				catch{}

				try
				{
					m_oOldLockControls = m_oMenuService.FindCommand(StandardCommands.LockControls);
				}
				catch{}

				try
				{
					m_oOldDelete = m_oMenuService.FindCommand(StandardCommands.Delete);
				}
				catch{}

				// create new standard edit commands handlers
				try
				{
					// The replacements reuse the StandardCommands IDs, so whatever the host routes
					// to Copy and Paste reaches OnMenuCopy and OnMenuPaste instead.
					m_oNewCmdCopy = new MenuCommand(new EventHandler(this.OnMenuCopy), StandardCommands.Copy);
				}
				catch{}

				try
				{
					m_oNewCmdPaste = new MenuCommand(new EventHandler(this.OnMenuPaste), StandardCommands.Paste);
				}
				catch{}

				// remove standard commands and restore old
				try
				{
					// The originals are removed before the replacements are added, since the
					// service holds one command per ID; the originals stay in fields and are
					// invoked later as fallbacks.
					m_oMenuService.RemoveCommand(m_oOldCmdCopy);
				}
				catch{}
				try
				{
					m_oMenuService.RemoveCommand(m_oOldCmdPaste);
				}
				catch{}

				// set new commands
				try
				{
					m_oMenuService.AddCommand(m_oNewCmdCopy);
				}
				catch{}
				try
				{
					m_oMenuService.AddCommand(m_oNewCmdPaste);
				}
				catch{}

				// Each group also holds a selection of its own, cleared here so no node shows as
				// selected when the designer starts.
				foreach(Group oGroup in m_oNavigator.Groups)
				{
					oGroup.ClearSelection();
				}

				// invalidate it to force drawing
				m_oNavigator.Invalidate();

				// create action Menu
				m_oActionMenuNode = new ActionMenuNative();
				// Each menu holds titled groups of items, and the click handlers dispatch on the
				// group Title and the item Text, so these strings must match the case labels
				// there. Items such as "-" have no case, so clicking one only hides the menu.
				m_oActionMenuNode.Width = 170;
				m_oActionMenuNode.Title = "Node Action Menu";
				
				// add some actions (editing)
				ActionMenuGroup oMenuGroup = m_oActionMenuNode.AddMenuGroup("Editing");
				oMenuGroup.Expanded = true;
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Add Node");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Delete Node");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Copy");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Paste");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Properties");

				// add some actions (arranging)
				oMenuGroup = m_oActionMenuNode.AddMenuGroup("Arranging");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Move Top");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Move Bottom");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Move Up");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Move Down");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Move Left");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Move Right");


				// add some actions (color _schemes)
				oMenuGroup = m_oActionMenuNode.AddMenuGroup("Color Schemes");
				// Each scheme label maps to one NavigatorStyleFactory getter in the click
				// handlers; a label without a matching case falls to the default style.
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Default");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Forest");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Forest");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Gold");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Gold");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Ocean");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Ocean");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Rose");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Rose");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Silver");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Silver");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Sky");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Sky");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Sunset");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Sunset");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Wood");
				m_oActionMenuNode.AddMenuItem(oMenuGroup, "Dark Wood");

				// add item click event handler
				m_oActionMenuNode.ItemClick += new ActionMenuNative.ItemClickEventHandler(this.OnActionMenuNodeItemClicked);


				// create group action Menu
				m_oActionMenuGroup = new ActionMenuNative();
				// The group menu adds Add Group, Add Panel and Delete Group to the editing items,
				// and offers only the four vertical moves under Arranging.
				m_oActionMenuGroup.Width = 170;
				m_oActionMenuGroup.Title = "Group Action Menu";
				
				// add some actions (editing)
				oMenuGroup = m_oActionMenuGroup.AddMenuGroup("Editing");
				oMenuGroup.Expanded = true;
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Add Group");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Add Node");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Add Panel");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Delete Group");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Copy");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Paste");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Properties");

				// add some actions (arranging)
				oMenuGroup = m_oActionMenuGroup.AddMenuGroup("Arranging");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Move Top");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Move Bottom");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Move Up");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Move Down");

				// add some actions (color _schemes)
				oMenuGroup = m_oActionMenuGroup.AddMenuGroup("Color Schemes");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Default");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Forest");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Forest");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Gold");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Gold");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Ocean");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Ocean");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Rose");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Rose");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Silver");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Silver");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Sky");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Sky");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Sunset");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Sunset");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Wood");
				m_oActionMenuGroup.AddMenuItem(oMenuGroup, "Dark Wood");

				// add item click event handler
				m_oActionMenuGroup.ItemClick += new ActionMenuNative.ItemClickEventHandler(this.OnActionMenuGroupItemClicked);

				// create navigator action Menu
				m_oActionMenuNavigator = new ActionMenuNative();
				// The navigator menu's Layout items and Delete Navigator invoke the original host
				// commands captured above rather than code in this designer.
				m_oActionMenuNavigator.Width = 170;
				m_oActionMenuNavigator.Title = "Navigator Action Menu";


				// add some actions (layout)
				oMenuGroup = m_oActionMenuNavigator.AddMenuGroup("Layout");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Bring to Front");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Send to Back");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Align to Grid");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Lock Controls");
				
				// add some actions (editing)
				oMenuGroup = m_oActionMenuNavigator.AddMenuGroup("Editing");
				oMenuGroup.Expanded = true;
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Add Group");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Color Scheme Picker...");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Delete Navigator");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Copy");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Paste");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "-");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "Properties");
				m_oActionMenuNavigator.AddMenuItem(oMenuGroup, "About Navigator...");

				// add item click event handler
				m_oActionMenuNavigator.ItemClick += new ActionMenuNative.ItemClickEventHandler(this.OnActionMenuNavigatorItemClicked);
				
				// AllowDrop and EnableDragDrop let drags onto the control reach OnDragEnter and
				// OnDragDrop.
				m_oNavigator.AllowDrop = true;
				this.EnableDragDrop(true);
			}
		}

		/// <summary>
		/// Called when a new toolbox item is dropped onto a designer docuement
		/// </summary>
		public override void InitializeNonDefault() 
		{
			// Two paths. If the static DataObject holds navigator data, it is deserialized, copied
			// into this navigator, given fresh node components, added to the root form and
			// selected. Otherwise the nodes of the navigator's existing groups are replaced by
			// clones made in this host. Any exception is written to the console.
			try
			{
				Navigator navigator = m_oNavigator;

				// if we have some navigator data from Ctrl-C, Ctrl-V opertion
				if (DataObject != null && DataObject.GetDataPresent("ObriRex.Navigator.Design.NavigatorData")) 
				{
					// Deserialize returns the components rebuilt from the serialized data stored
					// by OnMenuCopy.
					ICollection clonedComponents = m_oDesignerSerializationService.Deserialize(DataObject.GetData("ObriRex.Navigator.Design.NavigatorData"));

					// get the cloned navigator component
					Navigator copy = null;
					// Only the first element is used and the loop stops after it; an empty
					// collection leaves copy null.
					foreach (Navigator oNavigator in clonedComponents) 
					{
						copy = oNavigator;
						break;
					}
					
					// copy cloned component to new navigator (new name, new id)
					navigator.Copy(copy);

					// CloneGroup is given the deserialized groups but writes into
					// m_oNavigator.Groups at the same Index, so each group of this navigator ends
					// up with fresh node components copied from its counterpart.
					foreach( Group oGroup in copy.Groups )
					{
						CloneGroup(oGroup);
					}

					// add it and select it
					Control rootComponent = m_oDesignerHost.RootComponent as Control;
					// Adds the pasted navigator to the root form.
					rootComponent.Controls.Add(navigator);
					m_bSkipSelectionChange = true;
					m_oSelectionService.SetSelectedComponents(new Navigator[] {navigator}, SelectionTypes.Replace);
					m_bSkipSelectionChange = false;
					navigator.Invalidate();
					return;
				}
				else 
				{
					// Without clipboard data, each group's nodes are replaced by clones of
					// themselves, made as components of this host.
					foreach( Group oGroup in navigator.Groups )
					{
						CloneGroup(oGroup);
					}
				}
				
				m_oNavigator.Invalidate();
			}
			catch(Exception e)
			{
				// The exception is only written to the console; the navigator stays as far as it
				// got.
				Console.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Called when designer has to display context menu near the navigator
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		protected override void OnContextMenu(int x, int y)
		{
			// x and y are screen coordinates; they are turned into client coordinates for hit
			// testing. Any drag in progress is cancelled first, then the hit object decides which
			// of the three menus opens and what becomes selected.
			try
			{
				// The same drag reset as WM_MOUSELEAVE, so a right click during a drag abandons
				// it.
				m_oNavigator.DragDropNode = null;
				m_oNavigator.DragDropGroup = null;
				m_bMouseDown = false;
				m_bIsDragging = false;
				m_oDragNode = null;

				if (m_oDragDropPop != null)
				{
					m_oDragDropPop.Close();
					m_oDragDropPop.Dispose();
					m_oDragDropPop = null;
				}

				// clear
				m_oNavigator.ClearDesignHighlight();

				// Invalidate
				m_oNavigator.Invalidate();

				// get clicked component in navigator and display app. context menu
				Component component = m_oNavigator.GetSubObjectAtPoint(m_oNavigator.PointToClient(new Point(x,y)));

				// remember point
				m_oContextMenuPoint = new Point(x,y);

				// Messenger style - display Group properties
				if (m_oNavigator.Theme == NavigatorTheme.Messenger)
				{
					// In the Messenger theme, a point right of x=31 and above y=26 in client
					// coordinates counts as the header strip of the selected group, when there is
					// one. It opens the group menu even though no group is hit there.
					Point oPoint = m_oNavigator.PointToClient(new Point(x,y));
					// For example, with a width of 200 a point at (40, 10) opens the group menu,
					// while (20, 10) or (40, 30) falls through to the hit test below.
					if (oPoint.X > 31 && oPoint.X < m_oNavigator.Width && oPoint.Y > 0 && oPoint.Y < 26 && m_oNavigator.SelectedGroup != null)
					{
						m_oNavigator.ClearNodeSelection();
						m_oNavigator.ClearDesignSelection();
						m_oNavigator.ClearDesignHighlight();

						Group oGroup = m_oNavigator.SelectedGroup;
						oGroup.Navigator = m_oNavigator;
						oGroup.DesignSelected = true;
						oGroup.ExpandAll();
						oGroup.Select();
						m_oSelectedGroup = oGroup;
						m_oSelectedNode = null;

						m_bSkipSelectionChange = true;
						m_oSelectionService.SetSelectedComponents(new Component[] {m_oSelectedGroup}, SelectionTypes.Replace); // select given item
						m_bSkipSelectionChange = false;
					

						m_oNavigator.ClearDesignHighlight();
						m_oNavigator.Invalidate();

						m_oActionMenuNode.Hide();
						m_oActionMenuNavigator.Hide();
						// Each branch shows its menu 21 pixels left of the pointer's screen X;
						// OnApplyColorScheme uses the same offset.
						m_oActionMenuGroup.Show(x-21, y);

						return;
					}
				}

				// A node hit also makes the node's group m_oSelectedGroup, so node actions such as
				// Add Node and Delete Node have the group they require.
				if (component is Node)
				{
					m_oNavigator.ClearNodeSelection();
					m_oNavigator.ClearDesignSelection();
					m_oNavigator.ClearDesignHighlight();

					Node oNode = component as Node;
					oNode.Navigator = m_oNavigator;
					oNode.DesignSelected = true;
					oNode.Select();
					m_oSelectedGroup = oNode.Group;
					m_oSelectedNode = oNode;					

					m_bSkipSelectionChange = true;
					m_oSelectionService.SetSelectedComponents(new Component[] {component}, SelectionTypes.Replace); // select given item
					m_bSkipSelectionChange = false;
					
					m_oNavigator.ClearDesignHighlight();
					m_oNavigator.Invalidate();

					m_oActionMenuGroup.Hide();
					m_oActionMenuNavigator.Hide();
					m_oActionMenuNode.Show(x-21,y);
				}
				else if (component is Group)
				{
					// A group hit expands the group and clears m_oSelectedNode, which is what lets
					// the group menu's scheme items style the group rather than a node.
					m_oNavigator.ClearNodeSelection();
					m_oNavigator.ClearDesignSelection();
					m_oNavigator.ClearDesignHighlight();

					Group oGroup = component as Group;
					oGroup.Navigator = m_oNavigator;
					oGroup.DesignSelected = true;
					oGroup.ExpandAll();
					oGroup.Select();
					m_oSelectedGroup = oGroup;
					m_oSelectedNode = null;

					m_bSkipSelectionChange = true;
					m_oSelectionService.SetSelectedComponents(new Component[] {component}, SelectionTypes.Replace); // select given item
					m_bSkipSelectionChange = false;
					
					m_oNavigator.ClearDesignHighlight();
					m_oNavigator.Invalidate();

					m_oActionMenuNode.Hide();
					m_oActionMenuNavigator.Hide();
					m_oActionMenuGroup.Show(x-21,y);
				}
				else
				{
					// Empty space or an unknown object selects the navigator itself and clears
					// both designer selection fields.
					m_oNavigator.ClearNodeSelection();
					m_oNavigator.ClearDesignSelection();
					m_oNavigator.ClearDesignHighlight();
					m_oSelectedGroup = null;
					m_oSelectedNode = null;

					m_bSkipSelectionChange = true;
					m_oSelectionService.SetSelectedComponents(new Component[] {m_oNavigator}, SelectionTypes.Replace); // select given item
					m_bSkipSelectionChange = false;
					
					m_oNavigator.ClearDesignHighlight();
					m_oNavigator.Invalidate();

					m_oActionMenuNode.Hide();
					m_oActionMenuGroup.Hide();
					m_oActionMenuNavigator.Show(x-21, y);
				}
			}
			catch(Exception e)
			{
				// Exceptions are written to the console, so a failure may leave no menu shown.
				Console.Out.WriteLine( e.ToString() );
			}
		}

		#region Filtering for unwanted properties
		/// <summary>
		/// Filter some unwanted properties
		/// </summary>
		/// <param name="properties"></param>
		protected override void PreFilterProperties( IDictionary properties )
		{
			// These names are taken out of the dictionary before the base call, so they do not
			// appear in the property grid for the navigator; a name that is absent is skipped.
			string[] FILTER = new string[]
				{"BackgroundImage",
				"Cursor",             "Font",         "ForeColor",
				"RightToLeft",        "Text",         "ImeMode",
				"CausesValidation"
				};

			foreach (string name in FILTER) 
			{
				if (properties.Contains(name))
				{
					properties.Remove(name);
				}
			}
			// The base filter runs on the already reduced dictionary.
			base.PreFilterProperties (properties);
		}
		#endregion

		/// <summary>
		/// Messages for other windows are not handled here: the navigator's scroll bar gets
		/// DefWndProc so it scrolls as a live control in the designer, and any other window goes to
		/// the base designer.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.HWnd != m_oNavigator.Handle)
			{
				if (m.HWnd == m_oNavigator.m_oScrollBar.Handle)
				{
					// scroll bar mouse messages handling
					DefWndProc(ref m);
				}
				else
				{
					base.WndProc (ref m);
				}
				return;
			}

			// From here on the message is for the navigator's own window. The wheel is forwarded,
			// the left-button, move and leave messages are handled in the switch, and everything
			// else goes to the base. Any exception is shown in a message box.
			try
			{
				// Mouse messages pack the client X in the low 16 bits of LParam and Y in the high
				// 16 bits, which this Point constructor unpacks; for example 0x00320014 gives (20,
				// 50).
				Point clientPoint = new Point(m.LParam.ToInt32());
				// Key-state flags from wParam. For messages that are not mouse messages these
				// values mean nothing, but only the mouse cases read them.
				bool isCtrl = ((m.WParam.ToInt32() & MK_CONTROL) != 0);
				bool bLButtonDown = ((m.WParam.ToInt32() & MK_LBUTTON) != 0);

				// process mouse wheel message always now
				// forward to scroll always, and only here: the switch's default would forward it again
				if (m.Msg == WM_MOUSEWHEEL)
				{
					base.WndProc (ref m);
					return;
				}

				switch(m.Msg) 
				{
					case WM_MOVE:
						base.WndProc (ref m);
						break;

					case WM_SIZE:
						base.WndProc (ref m);
						break;

					// Button down selects what was hit and records the press, but does not start a
					// drag; WM_MOUSEMOVE starts it once the threshold is passed.
					case WM_LBUTTONDOWN:
						// tell designer, that mouse is down
						m_bMouseDown = true;
						m_oMouseDown = clientPoint;	

						// Cleared before the hit test so the new selection is drawn alone.
						m_oNavigator.ClearDesignSelection();
						m_oNavigator.ClearDesignHighlight();
						Component component = m_oNavigator.GetSubObjectAtPoint(clientPoint);
						if (component != null)
						{
							

							// A group hit hides the previously selected group's panel, selects and
							// expands the new group, shows its panel if it has one, and
							// recalculates the layout for the change in panel visibility.
							if (component is Group)
							{
								if (m_oNavigator.SelectedGroup.Panel != null)
									m_oNavigator.SelectedGroup.Panel.Hide();
								
								m_oNavigator.ClearNodeSelection();
								m_oNavigator.ClearDesignSelection();
								m_oNavigator.ClearDesignHighlight();

								Group oGroup = component as Group;
								oGroup.Navigator = m_oNavigator;
								oGroup.DesignSelected = true;
								oGroup.ExpandAll();
								oGroup.Select();
								if (oGroup.Panel != null)
									oGroup.ShowPanel();
								m_oNavigator.RecalcLayout();

								m_oSelectedGroup = oGroup;
								m_oSelectedNode = null;
								// The clicked group is remembered as a possible drag source, with
								// no node selected.
								m_oDragGroup = oGroup;

								m_bSkipSelectionChange = true;
								m_oSelectionService.SetSelectedComponents(new Component[] {oGroup}, SelectionTypes.Replace);
								m_oNavigator.Invalidate();
								m_bSkipSelectionChange = false;
							}
							// A separate test rather than an else; one hit object can only be one
							// of the two types, so at most one branch runs.
							if (component is Node)
							{
								m_oNavigator.ClearNodeSelection();
								m_oNavigator.ClearDesignSelection();
								m_oNavigator.ClearDesignHighlight();

								Node oNode = component as Node;
								oNode.Navigator = m_oNavigator;
								oNode.Select();
								oNode.DesignSelected = true;

								// Remembers the node as a possible drag source, and its group for
								// the verbs that need one, such as Add Node and Delete Node.
								m_oDragNode = oNode;
								m_oSelectedGroup = oNode.Group;
								m_oSelectedNode = oNode;

								m_bSkipSelectionChange = true;
								m_oSelectionService.SetSelectedComponents(new Component[] {oNode}, SelectionTypes.Replace);
								m_oNavigator.Invalidate();
								m_bSkipSelectionChange = false;
							}
						}
						else if (m_oNavigator.Theme == NavigatorTheme.Messenger)
						{
							// Messenger theme only: the strip right of x = 31 and above y = 26
							// counts as the selected group's header, as in OnContextMenu.
							if (clientPoint.X > 31 && clientPoint.X < m_oNavigator.Width && clientPoint.Y > 0 && clientPoint.Y < 26 && m_oNavigator.SelectedGroup != null)
							{
								if (m_oNavigator.SelectedGroup.Panel != null)
									m_oNavigator.SelectedGroup.Panel.Hide();

								m_oNavigator.ClearNodeSelection();
								m_oNavigator.ClearDesignSelection();
								m_oNavigator.ClearDesignHighlight();

								Group oGroup = m_oNavigator.SelectedGroup;
								oGroup.Navigator = m_oNavigator;
								oGroup.DesignSelected = true;
								oGroup.ExpandAll();
								oGroup.Select();

								if (oGroup.Panel != null)
									oGroup.ShowPanel();
								m_oNavigator.RecalcLayout();

								m_oSelectedGroup = oGroup;
								m_oSelectedNode = null;
								m_oDragGroup = oGroup;

								m_bSkipSelectionChange = true;
								m_oSelectionService.SetSelectedComponents(new Component[] {oGroup}, SelectionTypes.Replace);
								m_oNavigator.Invalidate();
								m_bSkipSelectionChange = false;
							}
							else
							{
								m_bSkipSelectionChange = true;
								m_oSelectionService.SetSelectedComponents(new Component[] {m_oNavigator}, SelectionTypes.Replace);
								m_bSkipSelectionChange = false;
							}
						}
						else
						{
							// Nothing hit outside that strip selects the navigator itself.
							m_bSkipSelectionChange = true;
							m_oSelectionService.SetSelectedComponents(new Component[] {m_oNavigator}, SelectionTypes.Replace);
							m_bSkipSelectionChange = false;
						}
						break;

					// In order: drop the node hover when not over a node, cancel a drag whose
					// button was released or that neared the border, then set the cursor, start a
					// drag once past the threshold, move the popup, start or stop drag scrolling,
					// and highlight the target and record the drop mode.
					case WM_MOUSEMOVE:
						component = m_oNavigator.GetSubObjectAtPoint(clientPoint);
						if (!(component is Node))
						{
							m_oNavigator.HighlightedNode = null;
							m_oNavigator.Invalidate();
						}

						// The button was released where the navigator did not see WM_LBUTTONUP, so
						// the drag is cancelled here. The next branch cancels it near the edges:
						// within 4 pixels of the left or top, 8 of the right, or 3 of the bottom.
						// With a width of 200, any X of 192 or more cancels.
						if (m_bIsDragging && !bLButtonDown)
						{
							m_oNavigator.DragDropNode = null;
							m_oNavigator.DragDropGroup = null;
							m_bMouseDown = false;
							m_bIsDragging = false;
							m_oDragNode = null;

							if (m_oDragDropPop != null)
							{
								m_oDragDropPop.Close();
								m_oDragDropPop.Dispose();
								m_oDragDropPop = null;
							}

							m_oNavigator.ClearDesignHighlight();
							m_oNavigator.Invalidate();

							Cursor.Current = m_oLastCursor;
						}
						else if (clientPoint.X <= 4 || clientPoint.Y <= 4 || clientPoint.X >= m_oNavigator.Width - 8 || clientPoint.Y >= m_oNavigator.Height - 3)
						{ 
							// cancel drag drop if outside navigator
							m_oNavigator.DragDropNode = null;
							m_oNavigator.DragDropGroup = null;
							m_bMouseDown = false;
							m_bIsDragging = false;
							m_oDragNode = null;

							if (m_oDragDropPop != null)
							{
								m_oDragDropPop.Close();
								m_oDragDropPop.Dispose();
								m_oDragDropPop = null;
							}

							foreach( Group g in m_oNavigator.Groups )
							{
								g.IsHover = false;
							}

							m_oNavigator.ClearDesignHighlight();
							m_oNavigator.Invalidate();

							Cursor.Current = m_oLastCursor;
						}
						else
						{
							// Over a hit object the current cursor is saved and replaced by the
							// arrow; over empty space the saved one is put back.
							if (component != null)
							{
								m_oLastCursor = Cursor.Current;
								Cursor.Current = System.Windows.Forms.Cursors.Arrow;
							}
							else
							{
								Cursor.Current = m_oLastCursor;
							}

							// drag drop
							if (!m_bIsDragging && m_bMouseDown)
							{
								// For example, a press at (10, 10) followed by a move to (13, 12)
								// does not start a drag, while a move to (14, 10) does.
								if (component is Node || component is Group)
								{
									if (m_oMouseDown != clientPoint)
									{
										if (m_oDragDropPop == null || !m_oDragDropPop.Visible)
										{
											if (Math.Abs(m_oMouseDown.X - clientPoint.X) > 3 
												|| Math.Abs(m_oMouseDown.Y - clientPoint.Y) > 3)
											{
												// The drag state is fixed here; the popup is only
												// created when no visible popup exists, so one drag
												// has at most one popup.
												m_bIsDragging = true;
												m_oDragNode = component as Node;
												m_oDragGroup = component as Group;

												if (m_oDragNode != null)
												{
													// The node's group becomes m_oSelectedGroup, which
													// the drag scrolling below uses to find the group's
													// borders and stored scroll position.
													m_oDragDropPop = new DragDropPopup(m_oDragNode);
													m_oSelectedGroup = m_oDragNode.Group;

													m_oDragDropPop.Show();

													m_oNavigator.Focus();
												}

												if (m_oDragGroup != null)
												{
													m_oDragDropPop = new DragDropPopup(m_oDragGroup);
													m_oDragDropPop.Show();

													m_oNavigator.Focus();
												}
											}
										}
									}
								}
							}

							// set drag drop pop
							if (m_bIsDragging && m_bMouseDown && m_oMouseDown != clientPoint && m_oDragDropPop != null)
							{
								// CanDrop is reset on every move and then set to true over any
								// group, or over a node for which m_oDragNode.IsSomeParent returns
								// false. A group drag over a node leaves it false, since
								// m_oDragNode is null then.
								m_oDragDropPop.CanDrop = false;
								m_oDragDropPop.IsCopy = isCtrl;
								m_oDragDropPop.Left = m_oNavigator.PointToScreen(clientPoint).X + 10;
								m_oDragDropPop.Top = m_oNavigator.PointToScreen(clientPoint).Y + 10;
							
								// The popup is placed 10 pixels right of and below the pointer, in
								// screen coordinates.
								Node oNodeAtPoint = m_oNavigator.GetSubObjectAtPoint(clientPoint) as Node;
								Group oGroupAtPoint = m_oNavigator.GetSubObjectAtPoint(clientPoint) as Group;

								if (oGroupAtPoint != null)
								{
									m_oDragDropPop.CanDrop = true;
								}

								if (oNodeAtPoint != null && m_oDragNode != null && !m_oDragNode.IsSomeParent(oNodeAtPoint))
								{
									m_oDragDropPop.CanDrop = true;
								}
								
								// this fixes the pop invalidate problems
								m_oDragDropPop.Refresh();
							}

							// drag scrolling
							if (m_bIsDragging 
								&& m_oNavigator.Controls.Contains(m_oNavigator.m_oScrollBar) 
								&& m_oSelectedGroup != null
								&& m_oDragNode != null
								)
							{
								// Groups above the selected one stack from the top and groups
								// below it from the bottom. For example, 4 groups, selected order
								// 1, GroupSize 25 and height 300 give nGroupsBelow = 2, a top
								// border of 25 and a bottom border of 250.
								int nGroupsBelow = m_oNavigator.Groups.Count - m_oSelectedGroup.GroupOrder - 1;
								int nTopBorderPos = m_oSelectedGroup.GroupOrder * (int)m_oNavigator.Style.GroupSize;
								int nBottomBorderPos = m_oNavigator.Height - ((int)m_oNavigator.Style.GroupSize) * nGroupsBelow;

								// With those numbers, Y = 245 is within 10 pixels of the bottom
								// border and scrolls down, Y = 50 lies between 25 and 60 and
								// scrolls up, and Y = 100 only stops any running scroll.
								if (clientPoint.Y < nBottomBorderPos && nBottomBorderPos - clientPoint.Y < 10)
								{
									// near the bottom border - scroll to down
									if (m_oDragScrollThread != null) 
										try{m_oDragScrollThread.Abort();}catch{}
									
									// The worker scrolls in a loop until it reaches a limit or is
									// aborted, so this mouse move returns at once.
									m_oDragScrollThread = new Thread(new ThreadStart(this.OnDragScrollDown));
									m_oDragScrollThread.Start();
								}
								else if(clientPoint.Y < nBottomBorderPos && clientPoint.Y > nTopBorderPos && clientPoint.Y < nTopBorderPos + (int)m_oNavigator.Style.GroupSize + 10)
								{
									// near the top border - scroll to up
									if (m_oDragScrollThread != null) 
										try{m_oDragScrollThread.Abort();}catch{}

									m_oDragScrollThread = new Thread(new ThreadStart(this.OnDragScrollUp));
									m_oDragScrollThread.Start();
								}
								else
								{
									// Outside both bands the running scroll thread is aborted.
									if (m_oDragScrollThread != null) 
										try{m_oDragScrollThread.Abort();}catch{}									
								}
							}

							// highlight component
							if (component != null)
							{
								// Old highlights are cleared before the current target is marked,
								// so only one object shows as highlighted.
								m_oNavigator.ClearDesignHighlight();

								if (component is Group && m_oDragNode != null)
								{
									Group oGroup = component as Group;
									// only if different
									if (m_bIsDragging && m_bMouseDown && m_oMouseDown != clientPoint)
									{
										// While a node is being dragged, the group under the
										// pointer becomes the selected group and is expanded, so
										// the node can then be dragged over that group's nodes.
										oGroup.ExpandAll();
										oGroup.Select();
										m_oSelectedGroup = oGroup;

									}

									oGroup.DesignHighlighted = true;
									oGroup.IsHover = true;
									m_oNavigator.Invalidate();
								}
								else if (component is Group && m_oDragNode == null)
								{
									Group oGroup = component as Group;									
									oGroup.DesignHighlighted = true;
									oGroup.IsHover = true;
									m_oNavigator.Invalidate();
								}

								if (component is Node && m_oDragNode != null)
								{
									Node oNode = component as Node;
									// This break leaves the switch, so when the pointer is over
									// the dragged node itself the rest of the highlighting for
									// this message is skipped.
									if (oNode == m_oDragNode)
										break;

									if (!m_bIsDragging)
									{
										oNode.DesignHighlighted = true;
										m_oNavigator.Invalidate();
									}
									else
									{
										// The drop mode comes from the pointer's position in the
										// target row: the upper half means in front and the lower
										// half means after, but an X more than 3 pixels right of
										// the press X means under in either half. For example,
										// with a row at top 40 and height 20, Y = 45 is the upper
										// half and Y = 55 the lower.
										Rectangle r = m_oNavigator.GetNodeRect(oNode);
										if (clientPoint.Y >= r.Top && clientPoint.Y < r.Top + (float)r.Height/2)
										{
											if (clientPoint.X > m_oMouseDown.X + 3)
												m_oNavigator.DragDropNode = new NodeDragDrop(m_oDragNode, oNode, NodeDropMode.DropUnder);
											else
												m_oNavigator.DragDropNode = new NodeDragDrop(m_oDragNode, oNode, NodeDropMode.DropInfront);
										}
										else if (clientPoint.Y >= r.Top + (float)r.Height/2 && clientPoint.Y <= r.Bottom)
										{
											if (clientPoint.X > m_oMouseDown.X + 3)
												m_oNavigator.DragDropNode = new NodeDragDrop(m_oDragNode, oNode, NodeDropMode.DropUnder);
											else
												m_oNavigator.DragDropNode = new NodeDragDrop(m_oDragNode, oNode, NodeDropMode.DropAfter);
										}
									}
								}

								// Group drags use the same two halves of the target's header, with
								// no under mode.
								if (component is Group && m_oDragGroup != null)
								{
									Group oGroup = component as Group;
									if (oGroup == m_oDragGroup)
										break;

									if (!m_bIsDragging)
									{
										oGroup.DesignHighlighted = true;
										oGroup.IsHover = true;
										m_oNavigator.Invalidate();
									}
									else
									{
										Rectangle r = m_oNavigator.GetGroupRect(oGroup);
										if (clientPoint.Y >= r.Top && clientPoint.Y < r.Top + (float)r.Height/2)
										{
											m_oNavigator.DragDropGroup = new GroupDragDrop(m_oDragGroup, oGroup, GroupDropMode.DropInfront);
										}
										else if (clientPoint.Y >= r.Top + (float)r.Height/2 && clientPoint.Y <= r.Bottom)
										{
											m_oNavigator.DragDropGroup = new GroupDragDrop(m_oDragGroup, oGroup, GroupDropMode.DropAfter);
										}
										// During a group drag the target is not highlighted; the
										// recorded GroupDragDrop stands for the target instead.
										oGroup.DesignHighlighted = false;
									}
								}

								// highlight the node under the mouse
								if (component is Node && m_oDragNode == null)
								{
									// When nothing is being dragged, the hover flag of each group
									// is cleared and only the node under the pointer is
									// highlighted.
									Node oNode = component as Node;

									foreach( Group g in m_oNavigator.Groups )
									{
										g.CancelDraw = true;
										g.IsHover = false;
										g.CancelDraw = false;
									}

									oNode.DesignHighlighted = true;
									m_oNavigator.HighlightedNode = oNode;
									m_oNavigator.Invalidate();
								}
							}
							else
							{
								// Over empty space, all hover and highlight state is cleared.
								foreach( Group g in m_oNavigator.Groups )
								{
									g.CancelDraw = true;
									g.IsHover = false;
									g.CancelDraw = false;
								}

								m_oNavigator.ClearDesignHighlight();
								m_oNavigator.Invalidate();
							}
						}
						break;

					// Three outcomes: no drag in progress resets the state; a drag whose popup
					// reports CanDrop false is cancelled; otherwise the node or group is dropped
					// using the mode recorded by the last mouse move.
					case WM_LBUTTONUP:
						// Drag Scrolling
						if (m_oDragScrollThread != null)
							try{m_oDragScrollThread.Abort();}catch{}
	
						// set mouse down to false
						if ((m_oDragNode == null && m_oDragGroup == null) || !m_bIsDragging)
						{
							m_bMouseDown = false;
							m_bIsDragging = false;
							m_oDragNode = null;

							if (m_oDragDropPop != null)
							{
								m_oDragDropPop.Close();
								m_oDragDropPop.Dispose();
								m_oDragDropPop = null;
							}

							m_oNavigator.DragDropNode = null;
							m_oNavigator.DragDropGroup = null;
							m_oNavigator.Invalidate();
						}
						else if (m_bIsDragging && !m_oDragDropPop.CanDrop)
						{
							// Cancel path: nothing is moved, and the popup and the recorded drop
							// modes are discarded.
							m_bMouseDown = false;
							m_bIsDragging = false;
							m_oDragNode = null;

							m_oNavigator.DragDropNode = null;
							m_oNavigator.DragDropGroup = null;
							m_oDragDropPop.Close();
							m_oDragDropPop.Dispose();
							m_oDragDropPop = null;
							m_oNavigator.Invalidate();
						}
						else
						{
							// The drop target is hit-tested again at the release point,
							// independently of the target recorded during the moves.
							Node oDropNode = m_oNavigator.GetSubObjectAtPoint(clientPoint) as Node;
							Group oDropGroup = m_oNavigator.GetSubObjectAtPoint(clientPoint) as Group;

							// Releasing over the node being dragged changes nothing; the drag ends
							// without a move.
							if (oDropNode != null && m_oDragNode != null && oDropNode == m_oDragNode)
							{
								m_bMouseDown = false;
								m_bIsDragging = false;

								if (m_oDragDropPop != null)
								{
									m_oDragDropPop.Close();
									m_oDragDropPop.Dispose();
									m_oDragDropPop = null;
								}

								m_oNavigator.DragDropNode = null;
								m_oNavigator.DragDropGroup = null;
								m_oNavigator.Invalidate();
							}
							else
							{
								// Without Ctrl the dragged node is taken out of its collection and
								// moved; with Ctrl the original stays and a fresh clone is placed
								// instead.
								if (oDropNode != null)
								{
									if (!isCtrl)
									{
										m_oDragNode.Collection.Remove(m_oDragNode);	// remove from collection
									}

									Node oNode = m_oDragNode;
									if (isCtrl)
									{
										oNode = CloneNode(m_oDragNode);
									}

									// Under: the node becomes the first child of the target, and
									// its children's stored order is refreshed.
									if (m_oNavigator.DragDropNode != null && m_oNavigator.DragDropNode.NodeDropMode == NodeDropMode.DropUnder)
									{
										oNode.Group = oDropNode.Group;
										oNode.SetParent(oDropNode);
										oDropNode.Nodes.Insert(0, oNode);
										foreach (Node n in oNode.Nodes)
										{
											n.m_nCollectionOrder = n._Order;
										}

										if (oDropNode.Group != null)
											oDropNode.Group.ExpandAll();
									}
									else if (m_oNavigator.DragDropNode != null && m_oNavigator.DragDropNode.NodeDropMode == NodeDropMode.DropAfter)
									{
										Node oDrop = m_oNavigator.DragDropNode.DropNode;

										// After: when the target is last in its collection the
										// node is appended, otherwise it is inserted at the next
										// index. For example, with 3 siblings a target at index 2
										// leads to Add, and one at index 0 to Insert at 1.
										if (oDrop.Collection.Count - 1 == oDrop.Index)
										{
											oNode.Group = oDrop.Group;
											// NodeMoving is raised around the Parent assignment
											// and the insertion, and lowered once the node is in
											// place.
											oNode.NodeMoving = true;
											oNode.Parent = oDrop.Parent;
											oDrop.Collection.Add(oNode);
											oNode.NodeMoving = false;
										}
										else
										{
											oNode.Group = oDrop.Group;
											oNode.NodeMoving = true;
											oNode.Parent = oDrop.Parent;
											oDrop.Collection.Insert(oDrop.Index + 1, oNode);
											oNode.NodeMoving = false;
										}
									}
									else if (m_oNavigator.DragDropNode != null && m_oNavigator.DragDropNode.NodeDropMode == NodeDropMode.DropInfront)
									{
										// In front: the node is inserted at the target's current
										// index, pushing the target one place down.
										Node oDrop = m_oNavigator.DragDropNode.DropNode;

										oNode.Group = oDrop.Group;
										oNode.NodeMoving = true;
										oNode.Parent = oDrop.Parent;
										oDrop.Collection.Insert(oDrop.Index, oNode);
										oNode.NodeMoving = false;
									}

									// Each sibling's m_nCollectionOrder is set to its current
									// Index, so the stored order matches the list after the
									// insertion.
									foreach (Node n in oNode.Collection)
									{
										n.m_nCollectionOrder = n.Index;
									}

									// Changing and Changed are raised with null values, each in
									// its own try, for the moved node's Parent and the target's
									// Nodes, so the host records the document as changed.
									try{RaiseComponentChanging(TypeDescriptor.GetProperties(oNode)["Parent"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(oNode)["Parent"], null, null);}catch{}
									try{RaiseComponentChanging(TypeDescriptor.GetProperties(oDropNode)["Nodes"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(oDropNode)["Nodes"], null, null);}catch{}

									// refresh properties window
									
									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["NodeStyle"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["NodeStyle"], null, null);}catch{}
									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["NodeStyleSource"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["NodeStyleSource"], null, null);}catch{}

									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Text"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Text"], null, null);}catch{}

									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["ContextMenu"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["ContextMenu"], null, null);}catch{}
									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["ContextMenuSource"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["ContextMenuSource"], null, null);}catch{}

									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Image"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Image"], null, null);}catch{}

									try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Imageindex"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["ImageIndex"], null, null);}catch{}
									
									// On a move m_oDragNode is the moved node, so this reports its
									// new group; after a Ctrl copy it reports the source's group.
									try{RaiseComponentChanging(TypeDescriptor.GetProperties(m_oDragNode.Group)["Nodes"]);}catch{}
									try{RaiseComponentChanged(TypeDescriptor.GetProperties(m_oDragNode.Group)["Nodes"], null, null);}catch{}
								}
								// Dropping on a group header appends the node to that group's
								// top-level nodes with its Parent cleared, and expands the group.
								if (oDropGroup != null)
								{
									if (m_oDragNode != null)
									{
										if (!isCtrl)
										{
											m_oDragNode.Collection.Remove(m_oDragNode);	// remove from collection
										}

										Node oNode = m_oDragNode;
										if (isCtrl)
										{
											oNode = CloneNode(m_oDragNode);	
										}

										// NodeMoving is raised while Parent, Group and the
										// collection are changed together, as in the node-drop
										// branches above.
										oNode.NodeMoving = true;
										oNode.Parent = null;
										oNode.Group = oDropGroup;
										oDropGroup.Nodes.Add(oNode);
										oDropGroup.ExpandAll();
										oNode.NodeMoving = false;
										
										foreach (Node n in oNode.Collection)
										{
											n.m_nCollectionOrder = n.Index;
										}

										// Notifications here use the type-level descriptors, as
										// there is no single target node to report.
										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Parent"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Parent"], null, null);}catch{}
										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Nodes"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Nodes"], null, null);}catch{}

										// refresh property browser

										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["NodeStyle"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["NodeStyle"], null, null);}catch{}
										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["NodeStyleSource"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["NodeStyleSource"], null, null);}catch{}

										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Text"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Text"], null, null);}catch{}

										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["ContextMenu"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["ContextMenu"], null, null);}catch{}
										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["ContextMenuSource"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["ContextMenuSource"], null, null);}catch{}

										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Image"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Image"], null, null);}catch{}

										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Imageindex"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["ImageIndex"], null, null);}catch{}
										
										try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Group))["Nodes"]);}catch{}
										try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Group))["Nodes"], null, null);}catch{}
									}
									// A group drop applies only when the recorded target differs
									// from the source. Without Ctrl the source is removed first,
									// so the target's Index is read from the shortened list.
									if (m_oDragGroup != null && m_oNavigator.DragDropGroup != null 
										&& m_oNavigator.DragDropGroup.DragGroup != m_oNavigator.DragDropGroup.DropGroup)
									{
										oDropGroup = m_oNavigator.DragDropGroup.DropGroup;
										if (!isCtrl)
										{
											m_oDragGroup.Remove();
											if (m_oNavigator.DragDropGroup.GroupDropMode == GroupDropMode.DropAfter)
											{
												// For example, dropping A after C in A, B, C, D:
												// after removal C has index 1, so A is inserted at
												// 2, giving B, C, A, D. When C is last, A is
												// appended.
												if (oDropGroup.Index < m_oNavigator.Groups.Count - 1) 
												{
													m_oNavigator.Groups.Insert(oDropGroup.Index + 1, m_oDragGroup);
												}
												else 
												{
													m_oNavigator.Groups.Add(m_oDragGroup);
												}
											}
											else 
											{
												// Both branches insert at the target's index, so a
												// group dropped in front of the first group lands at
												// index 0.
												if (oDropGroup.Index > 0) 
												{
													m_oNavigator.Groups.Insert(oDropGroup.Index, m_oDragGroup);
												}
												else 
												{
													m_oNavigator.Groups.Insert(0, m_oDragGroup);
												}
											}
											// The moved group is set both ways on the navigator
											// and repainted before the host is told and the
											// selection is replaced.
											m_oNavigator.SetSelectedGroup2(m_oDragGroup);
											m_oNavigator.SelectedGroup = m_oDragGroup;
											m_oNavigator.Refresh ();

											// refresh properties window
											try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Navigator))["Groups"]);}catch{}
											try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Navigator))["Groups"], null, null);}catch{}

											m_bSkipSelectionChange = true;
											m_oSelectionService.SetSelectedComponents(new Component[] {m_oDragGroup}, SelectionTypes.Replace);
											m_bSkipSelectionChange = false;

											m_oDragGroup.ShowPanel();
										}
										else
										{
											// With Ctrl a full clone, new components with copied
											// nodes, is inserted after the target whatever the
											// recorded mode was, and becomes the selected group.
											Group oClone = CloneGroupFull(m_oDragGroup);
											oClone.ExpandAll();
											if (oDropGroup.Index < m_oNavigator.Groups.Count - 1) 
											{
												m_oNavigator.Groups.Insert(oDropGroup.Index + 1, oClone);
											}
											else 
											{
												m_oNavigator.Groups.Add(oClone);
											}
											m_oNavigator.SetSelectedGroup2(oClone);
											m_oNavigator.SelectedGroup = oClone;
											m_oNavigator.Refresh ();

											// refresh properties window
											try{RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Navigator))["Groups"]);}catch{}
											try{RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Navigator))["Groups"], null, null);}catch{}

											m_bSkipSelectionChange = true;
											m_oSelectionService.SetSelectedComponents(new Component[] {oClone}, SelectionTypes.Replace);
											m_bSkipSelectionChange = false;

											oClone.ShowPanel();
										}
									}
								}

								// Every drop path in this branch ends by clearing the drag state
								// and closing the popup.
								m_bMouseDown = false;
								m_bIsDragging = false;
								m_oDragNode = null;
								m_oDragGroup = null;

								m_oNavigator.DragDropNode = null;
								m_oNavigator.DragDropGroup = null;
								m_oNavigator.Invalidate();

								if (m_oDragDropPop != null)
								{
									m_oDragDropPop.Close();
									m_oDragDropPop.Dispose();
									m_oDragDropPop = null;
								}
							}
						}
						
						break;

					// The pointer left the navigator: all group hovers are cleared and any drag is
					// abandoned, as in the other cancel paths.
					case WM_MOUSELEAVE:
						foreach( Group g in m_oNavigator.Groups )
						{
							g.IsHover = false;
						}

						m_oNavigator.DragDropNode = null;
						m_oNavigator.DragDropGroup = null;
						m_bMouseDown = false;
						m_bIsDragging = false;
						m_oDragNode = null;

						if (m_oDragDropPop != null)
						{
							m_oDragDropPop.Close();
							m_oDragDropPop.Dispose();
							m_oDragDropPop = null;
						}

						m_oNavigator.ClearDesignHighlight();
						m_oNavigator.Invalidate();
						break;

					// Any message not handled above goes to the base designer.
					default:
						base.WndProc (ref m);
						break;
				}
			}
			catch(Exception exc)
			{
				// Exceptions are shown in a message box and not passed out of WndProc.
				MessageBox.Show( exc.ToString() );
			}
		}

		/// <summary>
		/// Reacts to selection changes made by the host, not by this designer. It first reselects
		/// the group of a just-removed panel, then moves the designer selection to the first group
		/// or node selected, and otherwise drops stale designer selection.
		/// </summary>
		protected void OnSelectionServiceChanged(object sender, EventArgs args)
		{
			if (m_bSkipSelectionChange)
				return;

			// get selected componentes
			ICollection selectedComponents = m_oSelectionService.GetSelectedComponents();
			
			// store into object[] 
			object[] components = new object[selectedComponents.Count];
			// Copied into an array so the first selected component can be tested by position.
			selectedComponents.CopyTo(components, 0);

			// check some removed panel
			if (m_oRemovedPanel != null && selectedComponents.Count == 1 && components[0] is GroupPanel)
			{
				// After a GroupPanel was removed and a single GroupPanel is now selected, the
				// removed panel's group is selected in the host and in the navigator, and the
				// stored panel is consumed.
				Group oRemovedGroup = m_oRemovedPanel.Group;

				// reselect group, where panel has been removed
				m_bSkipSelectionChange = true;
				m_oSelectionService.SetSelectedComponents(new Group[] {oRemovedGroup}, SelectionTypes.Replace);// select given item
				m_oRemovedPanel = null;
				m_bSkipSelectionChange = false;

				m_oSelectedGroup = oRemovedGroup;
				m_oSelectedNode = null;
				m_oNavigator.SetSelectedGroup2(oRemovedGroup);
				m_oNavigator.Invalidate();
				return;
			}

			// A group or node in the new selection takes over the navigator's design selection; a
			// node is scrolled into view.
			if (selectedComponents.Count > 0 && FindAndSelectComponent(selectedComponents))
			{
				// component found in navigator, return
				if (m_oSelectedNode != null)
					m_oNavigator.SetNodeScrollVisible(m_oSelectedNode, true);
				return;
			}
			
			// The designer's group is kept while either it or the navigator is still selected in
			// the host; otherwise it is cleared. m_oSelectedNode is checked separately below.
			if (m_oSelectedGroup != null && !m_oSelectionService.GetComponentSelected(m_oSelectedGroup) && !m_oSelectionService.GetComponentSelected(m_oNavigator))
			{
				m_oSelectedGroup = null;
				m_oNavigator.ClearDesignSelection();
				m_oNavigator.ClearDesignHighlight();
				m_oNavigator.Invalidate();
			}

			if (m_oSelectedNode != null )
			{
				if (!m_oSelectionService.GetComponentSelected(m_oSelectedNode) && !m_oSelectionService.GetComponentSelected(m_oNavigator))
				{
					m_oSelectedNode = null;
					m_oNavigator.ClearDesignSelection();
					m_oNavigator.ClearDesignHighlight();
					m_oNavigator.Invalidate();
				}
				else
				{
					// A node that is still selected, or whose navigator is, gets its design
					// selection drawn again after the clearing done by FindAndSelectComponent.
					m_oSelectedNode.DesignSelected = true;
					m_oNavigator.Invalidate();
				}
			}
		}

		#region Component(s) events handlers

		/// <summary>
		/// Set some property after component creation
		/// </summary>
		/// <param name="oNavigatorCmp"></param>
		private void OnComponentCreated(Navigator oNavigatorCmp)
		{
			try 
			{
				// If the root component is not a Control, the exception is swallowed and the
				// navigator keeps its own back color.
				Control rootComponent = m_oDesignerHost.RootComponent as Control;
				oNavigatorCmp.BackColor = rootComponent.BackColor;
			}
			catch{}
		}

		/// <summary>
		/// Event Handlers. Used for Node's and Navigator designer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnComponentAdded(object sender, ComponentEventArgs e)
		{
			// Each added node gets a hook on its Parent property and each added group one on its
			// Navigator property. The hooks run when deserialization later sets those properties,
			// and detach themselves as described in their handlers.
			Node oNode = e.Component as Node;
			Group oGroup = e.Component as Group;

			// if we've added node
			if (oNode != null)
			{
				// attach event handlers
				PropertyDescriptor oDescriptor = TypeDescriptor.GetProperties(oNode).Find("Parent", false);
				// Find returns the descriptor for the node's Parent property; changes made to that
				// property through the descriptor call OnNodeParentChanged.
				oDescriptor.AddValueChanged(oNode, m_oNodeParentChanged);
			}

			if (oGroup != null)
			{
				PropertyDescriptor oDescriptor = TypeDescriptor.GetProperties(oGroup).Find("Navigator", false);
				oDescriptor.AddValueChanged(oGroup, m_oGroupNavigatorChanged);
			}
		}
		
		/// <summary>
		/// Callled when node.paraent changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnNodeParentChanged(object sender, EventArgs e)
		{
			// Ensures a node whose Parent has just been set is in its parent's Nodes, or in its
			// group's Nodes when it has no parent, and fills in a missing Navigator from the
			// parent's group or its own group.
			Node oNode = sender as Node;

			if (oNode == null)
				return;

			// the designer and the node parent logic don't cooperate well
			// let's fix it here
			if (oNode.Parent != null)
			{
				// true deserialization occurs before Group.Nodes.Add is called
				if (!oNode.Parent.Nodes.Contains(oNode))
					oNode.Parent.Nodes.Add(oNode);

				// The navigator comes from the parent's group, so it is only filled in when that
				// group already has one.
				if (oNode.Navigator == null)
					oNode.Navigator = oNode.Parent.Group.Navigator;
			}
			else
			{
				if (oNode.Group != null && !oNode.Group.Nodes.Contains(oNode))
					oNode.Group.Nodes.Add(oNode);

				if (oNode.Navigator == null)
					oNode.Navigator = oNode.Group.Navigator;
			}
			
			// Expand and then ExpandAll, so the node and everything below it are shown expanded.
			oNode.Expand();
			oNode.ExpandAll();
			
			// and deattach property changed event handler
			PropertyDescriptor oDescriptor = TypeDescriptor.GetProperties(oNode).Find("Parent", false);
			// The hook is removed after its first run, so later Parent changes on this node are
			// not tracked here.
			oDescriptor.RemoveValueChanged(oNode, m_oNodeParentChanged);
		}

		/// <summary>
		/// Callled when Group.Navigator property changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnGroupNavigatorChanged(object sender, EventArgs e)
		{
			Group oGroup = sender as Group;
			// The hook is removed only when the group is actually added, so a Navigator set to
			// null, or to a navigator that already holds the group, leaves it attached.
			if (oGroup.Navigator != null && !oGroup.Navigator.Groups.Contains(oGroup))
			{
				oGroup.Navigator.Groups.Add(oGroup);
				PropertyDescriptor oDescriptor = TypeDescriptor.GetProperties(oGroup).Find("Navigator", false);
				oDescriptor.RemoveValueChanged(oGroup, m_oGroupNavigatorChanged);
			}
		}

		private void OnComponentRemoved(object sender, ComponentEventArgs e) 
		{
			// Every removal overwrites the field: it holds the component when that is a GroupPanel
			// and null otherwise.
			m_oRemovedPanel = e.Component as GroupPanel;
		}
		
		private void OnComponentRemoving(object sender, ComponentEventArgs e) 
		{
			// Runs before the host removes a component. A panel is detached from each group in
			// this navigator that uses it, so no group keeps pointing at a removed panel.
			if (e.Component is GroupPanel)
			{
				GroupPanel oPanel = e.Component as GroupPanel;

				foreach( Group oGroup in m_oNavigator.Groups )
				{
					if (oGroup.Panel == oPanel)
						oGroup.SetPanel(null);
				}

				m_oNavigator.Invalidate();
			}
			else
			{
				Node oNode = e.Component as Node;
				Group oGroup = e.Component as Group;
				Navigator oNavigator = e.Component as Navigator;

				// A node still in its collection is taken out unless a whole navigator is being
				// torn down, and each of its children is then destroyed through the host.
				if (oNode != null && oNode.Collection.Contains(oNode))
				{
					if (m_bCanRemoveGroupNode)
					{
						oNode.Collection.Remove(oNode);
					}

					// destroy all subchild's

					foreach( Node child in oNode.Nodes.ToNodeArray() )
					{
						// The loop runs over ToNodeArray() rather than over the live Nodes
						// collection.
						child.DestroyComponent(m_oDesignerHost);
					}

					m_oNavigator.Invalidate();
				}
				else if (oGroup != null && oGroup.Collection.Contains(oGroup))
				{
					// A group is handled like a node, and its panel, if any, is destroyed through
					// the host as well.
					if (m_bCanRemoveGroupNode)
					{
						oGroup.Collection.Remove(oGroup);
					}

					// destroy all subchild's
					foreach( Node child in oGroup.Nodes.ToNodeArray() )
					{
						child.DestroyComponent(m_oDesignerHost);
					}

					if (oGroup.Panel != null)
						m_oDesignerHost.DestroyComponent(oGroup.Panel);

					m_oNavigator.Invalidate();
				}
				else
				{
					try
					{

						// clean up groups
						if (oNavigator != null && oNavigator.Groups != null)
						{
							// The flag is cleared around the loop so that the groups and nodes
							// destroyed for the navigator are not removed from their collections
							// one at a time.
							m_bCanRemoveGroupNode = false;

							foreach( Group group in oNavigator.Groups.ToGroupArray() )
							{
								group.DestroyComponentNoRemove(m_oDesignerHost);
							}

							m_bCanRemoveGroupNode = true;
						}

					}
					catch(Exception ex)
					{
						// The exception is turned into a string and dropped, so a failed teardown
						// does not stop the host's removal.
						ex.ToString();
					}
				}
			
			}
		}
		#endregion

		#region Verbs and Actions event handlers
		/// <summary>
		/// Wrapped in a DesignerTransaction, so the host treats the creation as one undoable unit;
		/// disposing the transaction without Commit would cancel it. The new group is selected in
		/// the host, appended to Groups and left in m_oSelectedGroup, which OnDragDrop relies on.
		/// </summary>
		protected void OnAddGroup(object sender, EventArgs e)
		{
			using (DesignerTransaction transaction = m_oDesignerHost.CreateTransaction("Adding new Group"))
			{
				m_oNavigator.ClearAllSelection();
				m_oSelectedGroup = null;
				m_oSelectedNode = null;
				// CreateGroupComponent sites the group in the host container, names it, and sets
				// its Text to that name.
				Group oGroup = CreateGroupComponent();
				oGroup.Select();

				oGroup.Navigator = m_oNavigator;
				
				m_bSkipSelectionChange = true;
				m_oSelectionService.SetSelectedComponents(new Component[] {oGroup}, SelectionTypes.Replace);
				m_bSkipSelectionChange = false;

				m_oNavigator.Groups.Add(oGroup);

				m_oSelectedGroup = oGroup;

				transaction.Commit();
			}
		}

		/// <summary>
		/// Requires a selected group, which is dereferenced at once; a group that already has a
		/// panel is left alone. The panel's bounds depend on the theme, and it is then selected in
		/// the host.
		/// </summary>
		protected void OnAddPanel(object sender, EventArgs e)
		{
			// panel can be added only if there's no panel in selected group
			if (m_oSelectedGroup.Panel != null)
				return;

			using (DesignerTransaction transaction = m_oDesignerHost.CreateTransaction("Adding new Group Panel"))
			{
				GroupPanel oPanel = CreatePanelComponent();

				oPanel.Parent = m_oNavigator;
				// WindowsXP: the panel sits 2 pixels below the group's header rectangle, inset by
				// 1 on each side, with half the group's drawing height less 1.
				if (m_oNavigator.Theme == NavigatorTheme.WindowsXP)
				{
					oPanel.Left = 1;
					oPanel.Width = m_oNavigator.Width - 2;
					oPanel.Top = m_oNavigator.GetGroupRect(m_oSelectedGroup).Bottom + 2;
					oPanel.Height = m_oNavigator.GetGroupDrawingHeight(m_oSelectedGroup)/2 - 1;
				}
				else if (m_oNavigator.Theme == NavigatorTheme.Classic)
				{
					// Classic: the panel starts at GroupSize. For example, a width of 200 with
					// GroupSize 25 gives 172 for a sunken or raised border, 175 for no border and
					// 174 for any other.
					oPanel.Left = m_oNavigator.GroupSize;
					if (m_oNavigator.Style.BorderStyle == ObriRex.Navigator.BorderStyle.Sunken || m_oNavigator.Style.BorderStyle == ObriRex.Navigator.BorderStyle.Raised)
						oPanel.Width = m_oNavigator.Width - 1 - m_oNavigator.GroupSize - 2;
					else if (m_oNavigator.Style.BorderStyle == ObriRex.Navigator.BorderStyle.None)
						oPanel.Width = m_oNavigator.Width - m_oNavigator.GroupSize;
					else
						oPanel.Width = m_oNavigator.Width - 1 - m_oNavigator.GroupSize;

					oPanel.Top = m_oNavigator.GetGroupRect(m_oSelectedGroup).Bottom;
					oPanel.Height = m_oNavigator.GetGroupDrawingHeight(m_oSelectedGroup)/2 + 1;
				}
				else if (m_oNavigator.Theme == NavigatorTheme.Messenger)
				{
					// Messenger: fixed offsets from the top left corner, with half the navigator's
					// height plus 1.
					oPanel.Left = 31;
					oPanel.Width = m_oNavigator.Width - 32;
					oPanel.Top = 28;
					oPanel.Height = m_oNavigator.Height/2+1;
				}
				// The panel takes the back color of the group's tree style, and the anchors keep
				// it stretched across the width when the navigator is resized.
				oPanel.BackColor = m_oSelectedGroup.GetGroupStyle().TreeStyle.BackColor;
				oPanel.FillStyle = ObriRex.Navigator.GroupPanelFillStyle.Flat;
				oPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

				m_oNavigator.Controls.Add(oPanel);
				// The panel is assigned to the group only after it has been added to the
				// navigator's Controls.
				m_oSelectedGroup.Panel = oPanel;

				try
				{
					RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Group))["Panel"]);
				}
				catch {}
				try
				{
					RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Group))["Panel"], null, oPanel);
				}
				catch {}

				// The host selection switches to the new panel after the transaction has been
				// committed.
				transaction.Commit();

				m_bSkipSelectionChange = true;
				m_oSelectionService.SetSelectedComponents(new Component[] {oPanel}, SelectionTypes.Replace);
				m_bSkipSelectionChange = false;
			}

			m_oNavigator.Invalidate();
		}
		
		protected void OnDeleteGroup(object sender, EventArgs e)
		{
			if (m_oSelectedGroup == null)
				return;
			// The group's own DestroyComponent is given the host; afterwards the designer clears
			// all selection and forgets the group.
			m_oSelectedGroup.DestroyComponent(m_oDesignerHost);
			m_oNavigator.ClearAllSelection();
			m_oNavigator.Invalidate();
			m_oSelectedGroup = null;
		}

		protected void OnAddNode(object sender, EventArgs e)
		{
			if (m_oSelectedGroup == null)
				return;
			using (DesignerTransaction transaction = m_oDesignerHost.CreateTransaction("Adding new Node"))
			{
				// CreateNodeComponent passes m_oSelectedNode to SetParent, and the new node then
				// becomes m_oSelectedNode, so running Add Node twice passes the first new node to
				// SetParent for the second.
				Node oNode = CreateNodeComponent();
				oNode.Expand();
				m_oNavigator.ClearNodeSelection();
				m_oNavigator.ClearDesignSelection();
				m_oNavigator.ClearDesignHighlight();
				
				oNode.Select();
				oNode.DesignSelected = true;
				m_oSelectedNode = oNode;

				m_bSkipSelectionChange = true;
				m_oSelectionService.SetSelectedComponents(new Component[] {oNode}, SelectionTypes.Replace);
				m_bSkipSelectionChange = false;

				// The node's Parent decides where it is stored: in the parent's Nodes, or among
				// the selected group's top-level nodes.
				if (oNode.Parent != null)
					oNode.Parent.Nodes.Add(oNode);
				else
					oNode.Group.Nodes.Add(oNode);

				transaction.Commit();
			}
		}

		protected void OnDeleteNode(object sender, EventArgs e)
		{
			// Needs both a selected group and a selected node.
			if (m_oSelectedGroup == null)
				return;
			
			Node oDelNode = m_oSelectedNode;

			if (oDelNode == null)
				return;

			// The node's own DestroyComponent is given the host; only the designer's node is
			// cleared, so its group stays selected.
			oDelNode.DestroyComponent(m_oDesignerHost);
			m_oNavigator.Invalidate();	
			m_oSelectedNode = null;
		}
		
        #region Design time Verbs

        /// <summary>
        /// Show color scheme picker.
        /// </summary>
		protected void OnColorScheme(object sender, EventArgs e)
		{
			// The action menu is hidden before the modal picker opens; the picker receives the
			// navigator, the host and this designer.
			if (m_oColorPickerForm == null || !m_oColorPickerForm.Visible)
			{
				m_oColorPickerForm = new ColorSchemePickerForm(m_oNavigator, m_oDesignerHost, this);
				try
				{
					m_oActionMenuNavigator.Hide();
					m_oColorPickerForm.ShowDialog();
				}
				catch(Exception exc)
				{
					Console.Out.WriteLine(exc.ToString());
				}
			}
		}

		protected void OnApplyColorScheme(object sender, EventArgs e)
		{
			// Opens the node menu when a node is selected, otherwise the group menu when a group
			// is; with neither it does nothing. The scheme itself is applied when an item of the
			// menu is clicked.
			if (m_oSelectedNode != null)
				m_oActionMenuNode.Show(Cursor.Position.X - 21, Cursor.Position.Y);
			else if (m_oSelectedGroup != null)
				m_oActionMenuGroup.Show(Cursor.Position.X - 21, Cursor.Position.Y);
		}

		/// <summary>
		/// The designer's verbs, handed to the host.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The same collection built in the constructor is returned every time.
				return m_aVerbs;
			}
		}

		#endregion

		#region Action Menu Item clicked event handlers

		/// <summary>
		/// Dispatches on the item's menu group title and then on its text. Scheme items restyle the
		/// selected node, or the selected group when no node is selected; Arranging items move the
		/// node; Editing items call the matching verb or command handler.
		/// </summary>
		protected void OnActionMenuNodeItemClicked(ActionMenuItem oItem)
		{
			NavigatorStyleFactory oFactory = NavigatorStyleFactory.GetInstance();

			// Starts from the default style, so a scheme item without a case also ends with the
			// default.
			GroupStyle oGroupStyle = oFactory.GetDefaultGroupStyle();
			if (oItem.MenuGroup.Title == "Color Schemes")
			{
				m_oActionMenuNode.Hide();
				switch( oItem.Text )
				{
					case "Default":
						oGroupStyle = oFactory.GetDefaultGroupStyle();
						break;

					case "Forest":
						oGroupStyle = oFactory.GetForestGroupStyle();
						break;

					case "Dark Forest":
						oGroupStyle = oFactory.GetDarkForestGroupStyle();
						break;

					case "Gold":
						oGroupStyle = oFactory.GetGoldGroupStyle();
						break;

					case "Dark Gold":
						oGroupStyle = oFactory.GetDarkGoldGroupStyle();
						break;

					case "Ocean":
						oGroupStyle = oFactory.GetOceanGroupStyle();
						break;

					case "Dark Ocean":
						oGroupStyle = oFactory.GetDarkOceanGroupStyle();
						break;

					case "Rose":
						oGroupStyle = oFactory.GetRoseGroupStyle();
						break;

					case "Dark Rose":
						oGroupStyle = oFactory.GetDarkRoseGroupStyle();
						break;

					case "Silver":
						oGroupStyle = oFactory.GetSilverGroupStyle();
						break;

					case "Dark Silver":
						oGroupStyle = oFactory.GetDarkSilverGroupStyle();
						break;

					case "Sky":
						oGroupStyle = oFactory.GetSkyGroupStyle();
						break;

					case "Dark Sky":
						oGroupStyle = oFactory.GetDarkSkyGroupStyle();
						break;

					case "Sunset":
						oGroupStyle = oFactory.GetSunsetGroupStyle();
						break;

					case "Dark Sunset":
						oGroupStyle = oFactory.GetDarkSunsetGroupStyle();
						break;

					case "Wood":
						oGroupStyle = oFactory.GetWoodGroupStyle();
						break;

					case "Dark Wood":
						oGroupStyle = oFactory.GetDarkWoodGroupStyle();
						break;

					default:
						oGroupStyle = oFactory.GetDefaultGroupStyle();
						break;
				}
				
				// A selected node takes precedence in the description; for example, a group named
				// Group1 and a node named Node3 give "Applying style to Node [Node3]".
				string sDescription = "Applying style";
				if (m_oSelectedGroup != null)
				{
					sDescription = "Applying style to Group [" + m_oSelectedGroup.Text + "]";
				}
				if (m_oSelectedNode != null)
				{
					sDescription = "Applying style to Node [" + m_oSelectedNode.Text + "]";
				}

				// apply the style within a designer transaction
				DesignerTransaction oTransaction = m_oDesignerHost.CreateTransaction(sDescription);
				try
				{
					if (m_oSelectedNode != null)
					{
						// The old values are read before SetValue so that Changed carries both the
						// old and the new value; NodeStyleSource is reported alongside NodeStyle,
						// read before and after the set.
						NodeStyle oOldStyle = m_oSelectedNode.GetNodeStyle();
						NodeStyleSource oOldStyleSource = m_oSelectedNode.NodeStyleSource;
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oSelectedNode);
						PropertyDescriptor oPropNodeStyle = oCollection.Find("NodeStyle", false);
						PropertyDescriptor oPropNodeStyleSource = oCollection.Find("NodeStyleSource", false);
						
						// let designer know
						try{RaiseComponentChanging(oPropNodeStyle);}catch{}
						try{RaiseComponentChanging(oPropNodeStyleSource);}catch{}

						// A node receives only the node style from the chosen scheme's tree style,
						// not the whole group style.
						oPropNodeStyle.SetValue(m_oSelectedNode, oGroupStyle.TreeStyle.NodeStyle);
						
						// let designer know
						try{RaiseComponentChanged(oPropNodeStyle, oOldStyle, m_oSelectedNode.NodeStyle);}catch{}
						try{RaiseComponentChanged(oPropNodeStyleSource, oOldStyleSource, m_oSelectedNode.NodeStyleSource);}catch{}
					}
					else if (m_oSelectedGroup != null)
					{
						// A group receives the whole chosen GroupStyle, with UseDefaultStyle
						// reported alongside, read before and after the set.
						GroupStyle oOldStyle = m_oSelectedGroup.GetGroupStyle();
						bool bOldUseDefault = m_oSelectedGroup.UseDefaultStyle;
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oSelectedGroup);
						PropertyDescriptor oPropGroupStyle = oCollection.Find("GroupStyle", false);
						PropertyDescriptor oPropUseDefaultStyle = oCollection.Find("UseDefaultStyle", false);

						// let designer know
						try{RaiseComponentChanging(oPropGroupStyle);}catch{}
						try{RaiseComponentChanging(oPropUseDefaultStyle);}catch{}

						oPropGroupStyle.SetValue(m_oSelectedGroup, oGroupStyle);
						
						// let designer know
						try{RaiseComponentChanged(oPropGroupStyle, oOldStyle, m_oSelectedGroup.GroupStyle);}catch{}
						try{RaiseComponentChanged(oPropUseDefaultStyle, bOldUseDefault, m_oSelectedGroup.UseDefaultStyle);}catch{}
					}

					// Commit is inside the try, so an exception in the block skips it and the
					// finally disposes an uncommitted transaction, which the host cancels.
					oTransaction.Commit();
				}
				finally 
				{
					if (oTransaction != null) 
					{
						((IDisposable)oTransaction).Dispose();
					}
				}
			}			

			if (oItem.MenuGroup.Title == "Arranging")
			{
				// m_oSelectedNode is dereferenced here, so the arranging items need a selected
				// node. Parent is reported as changing, then the move runs, then Changed is raised
				// with the navigator's Groups as the new value.
				PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oSelectedNode);
				PropertyDescriptor oPropParent = oCollection.Find("Parent", false);

				// let designer know
				try{RaiseComponentChanging(oPropParent);}catch{}

				switch( oItem.Text )
				{
					case "Move Top":
						m_oActionMenuNode.Hide();
						m_oSelectedNode.MoveTop();
						break;

					case "Move Bottom":
						m_oActionMenuNode.Hide();
						m_oSelectedNode.MoveBottom();
						break;

					case "Move Down":
						m_oActionMenuNode.Hide();
						m_oSelectedNode.MoveDown();
						break;

					case "Move Up":
						m_oActionMenuNode.Hide();
						m_oSelectedNode.MoveUp();
						break;

					case "Move Left":
						m_oActionMenuNode.Hide();
						m_oSelectedNode.MoveLeft();
						break;

					case "Move Right":
						m_oActionMenuNode.Hide();
						m_oSelectedNode.MoveRight();
						break;
				}


				// let designer know
				try{RaiseComponentChanged(oPropParent, null, m_oNavigator.Groups);}catch{}
			}
			// Editing items close the menu and reuse the verb handlers and the replacement copy
			// and paste handlers, so they follow the same rules as the verbs.
			if (oItem.MenuGroup.Title == "Editing")
			{
				switch( oItem.Text )
				{
					case "Add Node":
						m_oActionMenuNode.Hide();
						this.OnAddNode(null, System.EventArgs.Empty);
						break;

					case "Delete Node":
						m_oActionMenuNode.Hide();
						this.OnDeleteNode(null, System.EventArgs.Empty);
						break;

					case "Properties":
						m_oActionMenuNode.Hide();
						m_oUIService.ShowToolWindow(StandardToolWindows.PropertyBrowser);
						break;

					case "Copy":
						m_oActionMenuNode.Hide();
						this.OnMenuCopy(this, System.EventArgs.Empty);
						break;

					case "Paste":
						m_oActionMenuNode.Hide();
						this.OnMenuPaste(this, System.EventArgs.Empty);
						break;
				}
			}

			// Closes the menu for every item, including ones without a case.
			m_oActionMenuNode.Hide();
		}

		/// <summary>
		/// Same dispatch as the node menu. OnContextMenu and OnApplyColorScheme open this menu only
		/// with m_oSelectedNode null, so the scheme items normally reach the group branch, although
		/// the node branch is still tested first.
		/// </summary>
		protected void OnActionMenuGroupItemClicked(ActionMenuItem oItem)
		{
			NavigatorStyleFactory oFactory = NavigatorStyleFactory.GetInstance();

			GroupStyle oGroupStyle = oFactory.GetDefaultGroupStyle();
			if (oItem.MenuGroup.Title == "Color Schemes")
			{
				m_oActionMenuGroup.Hide();
				switch( oItem.Text )
				{
					case "Default":
						oGroupStyle = oFactory.GetDefaultGroupStyle();
						break;

					case "Forest":
						oGroupStyle = oFactory.GetForestGroupStyle();
						break;

					case "Dark Forest":
						oGroupStyle = oFactory.GetDarkForestGroupStyle();
						break;

					case "Gold":
						oGroupStyle = oFactory.GetGoldGroupStyle();
						break;

					case "Dark Gold":
						oGroupStyle = oFactory.GetDarkGoldGroupStyle();
						break;

					case "Ocean":
						oGroupStyle = oFactory.GetOceanGroupStyle();
						break;

					case "Dark Ocean":
						oGroupStyle = oFactory.GetDarkOceanGroupStyle();
						break;

					case "Rose":
						oGroupStyle = oFactory.GetRoseGroupStyle();
						break;

					case "Dark Rose":
						oGroupStyle = oFactory.GetDarkRoseGroupStyle();
						break;

					case "Silver":
						oGroupStyle = oFactory.GetSilverGroupStyle();
						break;

					case "Dark Silver":
						oGroupStyle = oFactory.GetDarkSilverGroupStyle();
						break;

					case "Sky":
						oGroupStyle = oFactory.GetSkyGroupStyle();
						break;

					case "Dark Sky":
						oGroupStyle = oFactory.GetDarkSkyGroupStyle();
						break;

					case "Sunset":
						oGroupStyle = oFactory.GetSunsetGroupStyle();
						break;

					case "Dark Sunset":
						oGroupStyle = oFactory.GetDarkSunsetGroupStyle();
						break;

					case "Wood":
						oGroupStyle = oFactory.GetWoodGroupStyle();
						break;

					case "Dark Wood":
						oGroupStyle = oFactory.GetDarkWoodGroupStyle();
						break;

					default:
						oGroupStyle = oFactory.GetDefaultGroupStyle();
						break;
				}
				
				string sDescription = "Applying style";
				if (m_oSelectedGroup != null)
				{
					sDescription = "Applying style to Group [" + m_oSelectedGroup.Text + "]";
				}
				if (m_oSelectedNode != null)
				{
					sDescription = "Applying style to Node [" + m_oSelectedNode.Text + "]";
				}

				// apply the style within a designer transaction
				DesignerTransaction oTransaction = m_oDesignerHost.CreateTransaction(sDescription);
				try
				{
					if (m_oSelectedNode != null)
					{
						NodeStyle oOldStyle = m_oSelectedNode.GetNodeStyle();
						NodeStyleSource oOldStyleSource = m_oSelectedNode.NodeStyleSource;
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oSelectedNode);
						PropertyDescriptor oPropNodeStyle = oCollection.Find("NodeStyle", false);
						PropertyDescriptor oPropNodeStyleSource = oCollection.Find("NodeStyleSource", false);
						
						// let designer know
						try{RaiseComponentChanging(oPropNodeStyle);}catch{}
						try{RaiseComponentChanging(oPropNodeStyleSource);}catch{}

						oPropNodeStyle.SetValue(m_oSelectedNode, oGroupStyle.TreeStyle.NodeStyle);
						
						// let designer know
						try{RaiseComponentChanged(oPropNodeStyle, oOldStyle, m_oSelectedNode.NodeStyle);}catch{}
						try{RaiseComponentChanged(oPropNodeStyleSource, oOldStyleSource, m_oSelectedNode.NodeStyleSource);}catch{}
					}
					else if (m_oSelectedGroup != null)
					{
						GroupStyle oOldStyle = m_oSelectedGroup.GetGroupStyle();
						bool bOldUseDefault = m_oSelectedGroup.UseDefaultStyle;
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oSelectedGroup);
						PropertyDescriptor oPropGroupStyle = oCollection.Find("GroupStyle", false);
						PropertyDescriptor oPropUseDefaultStyle = oCollection.Find("UseDefaultStyle", false);

						// let designer know
						try{RaiseComponentChanging(oPropGroupStyle);}catch{}
						try{RaiseComponentChanging(oPropUseDefaultStyle);}catch{}

						oPropGroupStyle.SetValue(m_oSelectedGroup, oGroupStyle);
						
						// let designer know
						try{RaiseComponentChanged(oPropGroupStyle, oOldStyle, m_oSelectedGroup.GroupStyle);}catch{}
						try{RaiseComponentChanged(oPropUseDefaultStyle, bOldUseDefault, m_oSelectedGroup.UseDefaultStyle);}catch{}
					}

					oTransaction.Commit();
				}
				finally 
				{
					if (oTransaction != null) 
					{
						((IDisposable)oTransaction).Dispose();
					}
				}
			}			

			// Each move on the selected group is wrapped in Changing and Changed notifications for
			// the navigator's Groups property.
			if (oItem.MenuGroup.Title == "Arranging")
			{
				switch( oItem.Text )
				{
					case "Move Top":
					{
						m_oActionMenuGroup.Hide();
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oNavigator);
						PropertyDescriptor oNavigatorGroups = oCollection.Find("Groups", false);
						// let designer know
						try{RaiseComponentChanging(oNavigatorGroups);}catch{}
						m_oSelectedGroup.MoveTop();
						// let designer know
						try{RaiseComponentChanged(oNavigatorGroups, null, m_oNavigator.Groups);}catch{}
					}
						break;

					case "Move Bottom":
					{
						m_oActionMenuGroup.Hide();
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oNavigator);
						PropertyDescriptor oNavigatorGroups = oCollection.Find("Groups", false);
						// let designer know
						try{RaiseComponentChanging(oNavigatorGroups);}catch{}
						m_oSelectedGroup.MoveBottom();
						// let designer know
						try{RaiseComponentChanged(oNavigatorGroups, null, m_oNavigator.Groups);}catch{}
					}
						break;

					case "Move Down":
					{
						m_oActionMenuGroup.Hide();
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oNavigator);
						PropertyDescriptor oNavigatorGroups = oCollection.Find("Groups", false);
						// let designer know
						try{RaiseComponentChanging(oNavigatorGroups);}catch{}
						m_oSelectedGroup.MoveDown();
						// let designer know
						try{RaiseComponentChanged(oNavigatorGroups, null, m_oNavigator.Groups);}catch{}
					}
						break;

					case "Move Up":
					{
						m_oActionMenuGroup.Hide();
						PropertyDescriptorCollection oCollection = TypeDescriptor.GetProperties(m_oNavigator);
						PropertyDescriptor oNavigatorGroups = oCollection.Find("Groups", false);
						// let designer know
						try{RaiseComponentChanging(oNavigatorGroups);}catch{}
						m_oSelectedGroup.MoveUp();
						// let designer know
						try{RaiseComponentChanged(oNavigatorGroups, null, m_oNavigator.Groups);}catch{}
					}
						break;
				}
			}

			// Editing items reuse the verb and command handlers; Add Panel needs the selected
			// group that OnAddPanel dereferences.
			if (oItem.MenuGroup.Title == "Editing")
			{
				switch( oItem.Text )
				{
					case "Add Group":
						m_oActionMenuGroup.Hide();
						this.OnAddGroup(null, System.EventArgs.Empty);
						break;

					case "Add Panel":
						m_oActionMenuGroup.Hide();
						this.OnAddPanel(null, System.EventArgs.Empty);
						break;

					case "Delete Group":
						m_oActionMenuGroup.Hide();
						this.OnDeleteGroup(null, System.EventArgs.Empty);
						break;

					case "Add Node":
						m_oActionMenuGroup.Hide();
						this.OnAddNode(null, System.EventArgs.Empty);
						break;

					case "Properties":
						m_oActionMenuGroup.Hide();
						m_oUIService.ShowToolWindow(StandardToolWindows.PropertyBrowser);
						break;

					case "Copy":
						m_oActionMenuGroup.Hide();
						this.OnMenuCopy(this, System.EventArgs.Empty);
						break;

					case "Paste":
						m_oActionMenuGroup.Hide();
						this.OnMenuPaste(this, System.EventArgs.Empty);
						break;
				}
			}

			m_oActionMenuGroup.Hide();
		}

		/// <summary>
		/// Editing items use this designer's handlers, while Delete Navigator and the Layout items
		/// invoke the host's original commands captured in Initialize, which act on the host's
		/// selection that OnContextMenu set to the navigator.
		/// </summary>
		protected void OnActionMenuNavigatorItemClicked(ActionMenuItem oItem)
		{
			if (oItem.MenuGroup.Title == "Editing")
			{
				switch( oItem.Text )
				{
					case "Add Group":
						m_oActionMenuNavigator.Hide();
						this.OnAddGroup(null, System.EventArgs.Empty);
						break;

					case "Color Scheme Picker...":
						m_oActionMenuNavigator.Hide();
						this.OnColorScheme(null, System.EventArgs.Empty);
						break;

					case "Properties":
						m_oActionMenuNavigator.Hide();
						m_oUIService.ShowToolWindow(StandardToolWindows.PropertyBrowser);
						break;

					case "About Navigator...":
						m_oActionMenuNavigator.Hide();
						// The about box is shown modally and disposed by the using block when it
						// closes.
						using (AboutBox oAboutBox = new AboutBox())
							oAboutBox.ShowDialog();
						break;

					case "Copy":
						m_oActionMenuNavigator.Hide();
						this.OnMenuCopy(this, System.EventArgs.Empty);
						break;

					case "Paste":
						m_oActionMenuNavigator.Hide();
						this.OnMenuPaste(this, System.EventArgs.Empty);
						break;

					case "Delete Navigator":
						m_oActionMenuNavigator.Hide();
						this.m_oOldDelete.Invoke();
						break;
				}
			}

			if (oItem.MenuGroup.Title == "Layout")
			{
				switch( oItem.Text )
				{
					case "Bring to Front":
						m_oActionMenuNavigator.Hide();
						this.m_oOldBringFront.Invoke();
						break;

					case "Send to Back":
						m_oActionMenuNavigator.Hide();
						this.m_oOldSendBack.Invoke();
						break;

					case "Align to Grid":
						m_oActionMenuNavigator.Hide();
						this.m_oOldAlignGrid.Invoke();
						break;

					case "Lock Controls":
						m_oActionMenuNavigator.Hide();
						this.m_oOldLockControls.Invoke();
						break;
				}
			}

			m_oActionMenuNavigator.Hide();	
		}
		#endregion
		#endregion

		#region PropertyDescriptor invokation shorcuts
		/// <summary>
		/// Internal wrappers that let other types holding this designer raise change notifications;
		/// exceptions are swallowed, as in the direct calls above.
		/// </summary>
		internal void InvokeComponentChanging(MemberDescriptor member) 
		{
			try
			{
				RaiseComponentChanging(member);
			}
			catch{}
		}
		internal void InvokeComponentChanged(MemberDescriptor member, object oldValue, object newValue) 
		{
			try
			{
				RaiseComponentChanged(member, oldValue, newValue);
			}
			catch{}
		}
		#endregion

		#region Scroll thread methods
		/// <summary>
		/// Runs on a worker thread started from WndProc. Each pass reads the selected group's
		/// stored offset, or the scroll bar's value when none is stored, subtracts SmallChange,
		/// posts the new position to the UI thread and sleeps 150 ms, until a limit is reached or
		/// the thread is aborted.
		/// </summary>
		private void OnDragScrollDown()
		{
			while(true)
			{
				// force navigator invalidation, on the UI thread
				m_oNavigator.BeginInvoke(new MethodInvoker(m_oNavigator.Invalidate));

				// compute new scroll pos
				int nScrollPos = m_oNavigator.m_oScrollBar.Value;

				// The offset stored for the selected group wins over the scroll bar's value,
				// because each group keeps its own scroll position.
				if (m_oNavigator.m_mapScrollPos.Contains(m_oSelectedGroup))
					nScrollPos = (int)m_oNavigator.m_mapScrollPos[m_oSelectedGroup];

				// scroll down
				nScrollPos -= m_oNavigator.m_oScrollBar.SmallChange;

				// For example, with m_nGroupScrollSize 100, GroupSize 25 and SmallChange 10,
				// starting at -40 gives posts of 50, 60 and so on up to 120, provided each post is
				// stored before the next pass; -130 then passes -125 and ends the loop without
				// posting.
				if (nScrollPos <= -(m_oNavigator.m_nGroupScrollSize + m_oNavigator.GroupSize))
				{
					// overscrolled
					nScrollPos = -m_oNavigator.m_nGroupScrollSize;
					break;
				}

				// An offset above 0 also ends the loop, without posting.
				if (nScrollPos > 0)
				{
					nScrollPos = 0;
					break;
				}

				// set new pos relative to hashtable, not to scroll bar !! It is stored and painted
				// on the UI thread, as a scroll bar move is, for the navigator's selected group.
				m_oNavigator.BeginInvoke(new ScrollEventHandler(m_oNavigator.OnScrollItems), new object[]{m_oNavigator, new ScrollEventArgs(ScrollEventType.ThumbPosition, -nScrollPos)});

				// wait for some time
				Thread.Sleep(150);
			}
		
		}

		/// <summary>
		/// Mirror of OnDragScrollDown that adds SmallChange on each pass, with a bound on each side
		/// of the range.
		/// </summary>
		private void OnDragScrollUp()
		{
			while(true)
			{
				// force navigator invalidation, on the UI thread
				m_oNavigator.BeginInvoke(new MethodInvoker(m_oNavigator.Invalidate));

				// compute new scroll pos
				int nScrollPos = m_oNavigator.m_oScrollBar.Value;

				// As in the down loop, the group's stored offset is used when there is one.
				if (m_oNavigator.m_mapScrollPos.Contains(m_oSelectedGroup))
					nScrollPos = (int)m_oNavigator.m_mapScrollPos[m_oSelectedGroup];

				// scroll up
				nScrollPos += m_oNavigator.m_oScrollBar.SmallChange;

				// Scrolling up stops below -m_nGroupScrollSize or above 0. The offset stays in
				// [-m_nGroupScrollSize, 0], and the top is stored before the loop ends.
				if (nScrollPos < -m_oNavigator.m_nGroupScrollSize)
				{
					// overscrolled
					nScrollPos = -m_oNavigator.m_nGroupScrollSize;
					break;
				}

				if (nScrollPos > 0)
				{
					nScrollPos = 0;
					// Reaching the top posts a final position of 0 before stopping, while reaching
					// the top in the down loop stops without posting.
					m_oNavigator.BeginInvoke(new ScrollEventHandler(m_oNavigator.OnScrollItems), new object[]{m_oNavigator, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0)});
					break;
				}

				// set new pos relative to hashtable, not to scroll bar !! It is stored and painted
				// on the UI thread, as a scroll bar move is, for the navigator's selected group.
				m_oNavigator.BeginInvoke(new ScrollEventHandler(m_oNavigator.OnScrollItems), new object[]{m_oNavigator, new ScrollEventArgs(ScrollEventType.ThumbPosition, -nScrollPos)});

				// wait for some time
				Thread.Sleep(150);
			}
		}
		#endregion Scroll thread methods

		#region Create methods
		/// <summary>
		/// CreateComponent sites the new navigator in the host container under a name no other
		/// component uses.
		/// </summary>
		protected Navigator CreateNavigatorComponent()
		{
			string sName = GenerateNewNavigatorName();
			return m_oDesignerHost.CreateComponent(typeof(Navigator), sName) as Navigator;
		}

		/// <summary>
		/// The new group is sited under a fresh name and linked to this navigator, and its Text
		/// starts as that name.
		/// </summary>
		protected Group CreateGroupComponent()
		{
			string sName = GenerateNewGroupName();

			Group oGroup = m_oDesignerHost.CreateComponent(typeof(Group), sName) as Group;
			oGroup.Navigator = m_oNavigator;
			oGroup.Text = sName;

			return oGroup;
		}

		/// <summary>
		/// The new panel is sited under a fresh name; the caller sets its parent, bounds and group.
		/// </summary>
		protected GroupPanel CreatePanelComponent()
		{
			string sName = GenerateNewPanelName();
			return m_oDesignerHost.CreateComponent(typeof(GroupPanel), sName) as GroupPanel;
		}
		
		/// <summary>
		/// The new node takes its group from m_oSelectedGroup and passes m_oSelectedNode to
		/// SetParent, so the designer's selection at call time matters; CloneNode and
		/// CopyTreeViewNode call this too.
		/// </summary>
		protected Node CreateNodeComponent()
		{
			string sName = GenerateNewNodeName();
			Node oNode = m_oDesignerHost.CreateComponent(typeof(Node), sName) as Node;

			oNode.Navigator = m_oNavigator;
			oNode.Group = m_oSelectedGroup;
			oNode.SetParent(m_oSelectedNode);
			oNode.Text = sName;

			return oNode;
		}
		
		/// <summary>
		/// Unlike CreateNodeComponent, no group or parent is set, so the caller places the node;
		/// BuildFromString uses it.
		/// </summary>
		protected Node CreateNodeComponentBulk()
		{
			string sName = GenerateNewNodeName();
			Node oNode = m_oDesignerHost.CreateComponent(typeof(Node), sName) as Node;
			oNode.Text = sName;
			oNode.Navigator = m_oNavigator;

			return oNode;
		}
		#endregion

		#region Generate ney names methods
		protected string GenerateNewNavigatorName()
		{
			return GenerateNewName("Navigator");
		}

		protected string GenerateNewGroupName()
		{
			return GenerateNewName("Group");
		}

		protected string GenerateNewPanelName()
		{
			return GenerateNewName("Panel");
		}

		protected string GenerateNewNodeName()
		{
			return GenerateNewName("Node");
		}

		/// <summary>
		/// Tries the template followed by 1, 2, 3 and so on, comparing each candidate
		/// case-insensitively with the name of every component in the host container, and returns
		/// the first one not in use. For example, with Node1 and node2 present it returns Node3.
		/// </summary>
		protected string GenerateNewName(string sTmpl)
		{
			int	   numerator = 1;
			bool   shouldTryAgain;

			// IReferenceService supplies each component's name for the comparison.
			IReferenceService referenceService = GetService(typeof(IReferenceService)) as IReferenceService;
			string sName;
			do 
			{
				sName = sTmpl + numerator;
				shouldTryAgain = false;
				ComponentCollection components = m_oDesignerHost.Container.Components;

				string componentName;
				foreach(IComponent comp in components) 
				{
					componentName = referenceService.GetName(comp);
					if (componentName.ToLower() == sName.ToLower()) 
					{
						shouldTryAgain = true;
					}
				}
				// The counter starts again from 1 on every call, so a freed low number is reused.
				numerator++;
			} while (shouldTryAgain);

			return sName;
		}
		#endregion

		#region Control cloning methods
		/// <summary>
		/// Clone Group without serialization (not that nice, but as designer serialization can
		/// clone nodes - we need to clone them manually (pity) only for designer host construction
		/// </summary>
		/// <param name="oGroup">Group to be cloned</param>
		protected void CloneGroup(Group oGroup)
		{
			// Clones each node of the given group, unexpanded, as new host components, then
			// replaces the nodes of the navigator's group at the same index with those clones.
			ArrayList list = new ArrayList();
			
			foreach( Node node in oGroup.Nodes )
			{
				Node clone = CloneNode(node, false);
				clone.Navigator = oGroup.Navigator;
				clone.Group = oGroup;
				// Each clone's child collection is pointed at the clone itself as its parent node.
				clone.Nodes.ParentNode = clone;
				list.Add(clone);
			}

			// Nothing is replaced when the source group has no index or the navigator has no
			// groups; the clones were still created.
			if (oGroup.Index > -1 && m_oNavigator.Groups.Count > 0)
			{
				Group grp = m_oNavigator.Groups[oGroup.Index];
				// The target's nodes are cleared first, so the group ends up holding only the
				// clones.
				grp.Nodes.Clear();
				foreach( Node node in list )
				{
					grp.Nodes.Add(node);
				}
			}
		}

		/// <summary>
		/// Create full group copy
		/// </summary>
		/// <param name="oGroup">group to be cloned</param>
		/// <returns>cloned group</returns>
		protected Group CloneGroupFull(Group oGroup)
		{
			// A new group component is created under a fresh name, its properties are copied from
			// the source, and each top-level node is cloned with its subtree into it.
			Group grp = CreateGroupComponent();
			grp.Navigator = m_oNavigator;

			// copy properties
			grp.Copy(oGroup);

			// clone nodes manually (pity)
			foreach( Node node in oGroup.Nodes )
			{
				// Clones are not expanded here; callers such as the Ctrl group drop call ExpandAll
				// on the result.
				Node clone = CloneNode(node, false);
				clone.Navigator = m_oNavigator;
				clone.Group = grp;
				clone.Nodes.ParentNode = clone;
				grp.Nodes.Add(clone);
			}
			
			return grp;
		}
		
		/// <summary>
		/// Clone node instance
		/// </summary>
		/// <param name="oNode">Node to be cloned</param>
		/// <returns>Cloned node</returns>
		protected Node CloneNode(Node oNode)
		{
			// The one-argument form expands every clone.
			return CloneNode(oNode, true);
		}

		/// <summary>
		/// Clone node instance
		/// </summary>
		/// <param name="oNode">Node to be cloned</param>
		/// <param name="bExpand">expand ?</param>
		/// <returns>Cloned node</returns>
		protected Node CloneNode(Node oNode, bool bExpand)
		{
			// Depth first. For example, for A with children B and C, where B has child D, the
			// clones are created as A', B', D', C', with D' under B' and B' and C' under A'. The
			// returned clone has no parent, so the caller places it.
			Node oClone = CreateNodeComponent();
			// CreateNodeComponent links the clone to the designer's selected group and node, so
			// NodeMoving is raised while the clone is detached and overwritten from the source.
			oClone.NodeMoving = true;
			oClone.Parent = null;
			oClone.Copy(oNode);
			if (bExpand)
				oClone.Expand();

			// create sub nodes recursively
			foreach( Node oChildNode in oNode.Nodes.ToNodeArray() )
			{
				// Each child clone is placed by setting its Parent to the new clone.
				Node oChildClone = CloneNode(oChildNode, bExpand);
				oChildClone.Parent = oClone;
			}
			
			oClone.NodeMoving = false;

			return oClone;
		}
		#endregion

		#region Misc methods
		protected void CopyTreeViewNode(Group oGroup, TreeNode oTreeNode)
		{
			// Copies a TreeView branch: each TreeNode becomes a new node with the same Text and
			// Tag, its subtree is built first, and the node is then added to the group's top-level
			// nodes.
			Node oNode = CreateNodeComponent();
			oNode.Text = oTreeNode.Text;
			oNode.Tag = oTreeNode.Tag;
			foreach(TreeNode oChildNode in oTreeNode.Nodes)
			{
				CopyTreeViewNode(oNode, oChildNode);
			}
			oGroup.Nodes.Add(oNode);
		}

		protected void CopyTreeViewNode(Node oNode, TreeNode oTreeNode)
		{
			// Same as the group overload, adding the new node to the given node's Nodes.
			Node oChildNode = CreateNodeComponent();
			oChildNode.Text = oTreeNode.Text;
			oChildNode.Tag = oTreeNode.Tag;
			foreach(TreeNode oChild in oTreeNode.Nodes)
			{
				CopyTreeViewNode(oChildNode, oChild);
			}
			oNode.Nodes.Add(oChildNode);
		}

		/// <summary>
		/// Builds nodes, and sometimes groups, from pasted text, one item per line, where the
		/// indentation gives the depth. A line at depth 0 becomes a new group only when the
		/// designer has no selected group or node; otherwise every line becomes a node under the
		/// current selection.
		/// </summary>
		protected void BuildFromString(string sData)
		{
			// Splitting on both \n and \r leaves an empty entry for every CRLF pair; those are
			// skipped below.
			string[] aData = sData.Split("\n\r".ToCharArray());
			Group oCurrentGroup = this.m_oSelectedGroup;
			Node oCurrentNode = this.m_oSelectedNode;
			// Depth of the previous node; each new line is compared against it to tell a child
			// from a sibling or an ancestor's sibling.
			int iLevel = 0;

			// Maps each node created by this paste to its depth, so the ancestor search can tell
			// nodes made here from ones that existed before.
			Hashtable aNodeLevel = new Hashtable();

			foreach( string sLine in aData )
			{
				if (sLine.Length == 0)
					continue;

				char[] aLine = sLine.ToCharArray();
				int iHeadLevel = 0;

				// get the head level
				for( int n = 0; n < aLine.Length; n++ )
				{
					// Each leading tab or space counts as one level, so "\t\tWork" and "  Work"
					// both have depth 2.
					if (aLine[n] != '\t' && aLine[n] != ' ')
						break;

					iHeadLevel++;
				}

				// its the top level (group)
				if (iHeadLevel == 0 && this.m_oSelectedGroup == null && this.m_oSelectedNode == null)
				{
					// Each such top-level line starts a new group, and the following lines attach
					// to it; with nothing selected every depth-0 line makes another group.
					Group oGroup = CreateGroupComponent();
					oGroup.Text = sLine;
					
					this.m_oNavigator.Groups.Add(oGroup);
					oCurrentGroup = oGroup;
					oCurrentNode = null;
					iLevel = 0;
				}
				else // its a node, process it
				{
					Node oNode = CreateNodeComponentBulk();
					// The indentation is stripped from the node's Text.
					oNode.Text = sLine.Substring(iHeadLevel);
				
					// if there's some current node
					if (oCurrentNode != null)
					{
						// if the node level is greater than previous - we have child node
						if (iHeadLevel > iLevel)
						{
							// A deeper line becomes a child of the previous node.
							oNode.Navigator = this.m_oNavigator;
							oNode.Group = oCurrentGroup;
							oCurrentNode.Nodes.Add(oNode);
							oNode.Parent = oCurrentNode;
						}
						else // its sibling or parend !!
						{
							// A line at the same or a lower depth starts from the previous node's
							// parent, or from the designer's selected node when there is one.
							oNode.Group = oCurrentGroup;
							oNode.Navigator = this.m_oNavigator;

							// get the parent
							Node oParentNode = oCurrentNode.Parent;

							if (m_oSelectedNode != null)
								oParentNode = m_oSelectedNode;

							// check if its some other parent
							if (iHeadLevel != iLevel)
							{
								// For example, for "Mail", "\tInbox", "\t\tWork", "\tSent" with
								// nothing selected: Mail becomes a group, Inbox goes to the group,
								// Work goes under Inbox, and for Sent the search starts at Work's
								// parent, Inbox, whose depth 1 is not above 1, so Sent goes to
								// Inbox's parent, or to the group when that is null.
								bool bFound = false;
								while(oParentNode != null && !bFound)
								{
									// check if the given parent has been processed
									// if yes, check its level
									if (!aNodeLevel.ContainsKey(oParentNode))
									{
										// A parent that was not created by this paste ends the
										// search and is used as it is.
										bFound = true; // not found ? it's selected node
									}
									else
									{
										int iNodeLevel = (int)aNodeLevel[oParentNode];

										// get it
										if (iNodeLevel <= iHeadLevel)
										{
											bFound = true;
											oParentNode = oParentNode.Parent;
										}
										else
										{
											// An ancestor deeper than the new line is skipped, and
											// the search climbs one more level.
											oParentNode = oParentNode.Parent;
										}
									}
								}
							}

							// add node to its parent
							if (oParentNode != null)
							{
								// When the search ends with no parent, the node goes to the
								// current group's top-level nodes.
								oParentNode.Nodes.Add(oNode);
							}
							else
							{
								oCurrentGroup.Nodes.Add(oNode);
							}

							oNode.Parent = oParentNode;
						}
					}
					else
					{
						// add as group node
						oCurrentGroup.Nodes.Add(oNode);
					}

					// The new node becomes the reference for the next line's depth comparison.
					oNode.ExpandAll();
					oCurrentNode = oNode;
					iLevel = iHeadLevel;
					// add to dictionary the node level
					aNodeLevel.Add(oNode, iHeadLevel);
				}
			}
		}

		/// <summary>
		/// The first Group or Node in the collection wins and becomes the designer's selection;
		/// other component types are skipped. Returns false when the collection holds neither.
		/// </summary>
		protected bool FindAndSelectComponent(ICollection aComponents)
		{
			m_oNavigator.ClearDesignHighlight();
			m_oNavigator.ClearDesignSelection();

			// process all components
			foreach( Component comp in aComponents )
			{
				// check if given component is group
				if (comp is Group) 
				{
					// start search
					Group oGroup = comp as Group;
					oGroup.Select();
					oGroup.DesignSelected = true;
					m_oSelectedGroup = oGroup;
					m_oSelectedNode = null;
					m_oNavigator.Invalidate();
					return true;
				}
				else if(comp is Node)
				{
					// A node selects and expands its group before being selected itself, so it is
					// visible in the navigator.
					Node oNode = comp as Node;
					m_oNavigator.ClearAllSelection();
					m_oNavigator.ClearDesignHighlight();
					m_oNavigator.ClearDesignSelection();

					oNode.Group.Select();
					oNode.Group.ExpandAll();
					oNode.Select();
					oNode.DesignSelected = true;
					m_oSelectedGroup = oNode.Group;
					m_oSelectedNode = oNode;
					m_oNavigator.Invalidate();
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Standard copy/cut/paste handlers
		/// <summary>
		/// Serializes the first selected component into a format named after its type, stores the
		/// data object in the static field and on the clipboard, then runs the host's original
		/// Copy. Other component types store nothing but still reach the original Copy.
		/// </summary>
		private void OnMenuCopy(object sender, EventArgs e) 
		{
			object clonedObject = null;
			System.Windows.Forms.DataObject clipObject = null;

			ICollection selectedComponents = m_oSelectionService.GetSelectedComponents();

			// With nothing selected the stored object is cleared and the original Copy is not
			// invoked.
			if (selectedComponents.Count == 0)
			{
				DataObject = null;
				return;
			}

			// store into object[]
			object[] components = new object[selectedComponents.Count];
			selectedComponents.CopyTo(components, 0);

			// copy only first (0th element)
			Component component = components[0] as Component;

			// check for Navigator selection
			if (component is Navigator)
			{
				// serialize the Navigator
				clonedObject = m_oDesignerSerializationService.Serialize(new Navigator[] {component as Navigator});
			
				// create data object containing navigator
				clipObject = new System.Windows.Forms.DataObject("ObriRex.Navigator.Design.NavigatorData", clonedObject);
			}

			// Group selection
			if (component is Group)
			{
				// serialize the Group
				clonedObject = m_oDesignerSerializationService.Serialize(new Group[] {component as Group});
			
				// create data object containing group
				clipObject = new System.Windows.Forms.DataObject("ObriRex.Navigator.Design.GroupData", clonedObject);
			}
			
			// Node selection
			if (component is Node)
			{
				// serialize the Node
				clonedObject = m_oDesignerSerializationService.Serialize(new Node[] {component as Node});
			
				// create data object containing node
				clipObject = new System.Windows.Forms.DataObject("ObriRex.Navigator.Design.NodeData", clonedObject);
			}

			// The false argument means the data is not left on the clipboard after the application
			// exits.
			if (clipObject != null)
			{	
				// set clipboard data to our data object
				// remember local data object for faster copy/paste operation
				DataObject = clipObject;
				// write data to clipboard
				Clipboard.SetDataObject(clipObject, false);
			}
			// call regular copy operation
			m_oOldCmdCopy.Invoke();
		}

		/// <summary>
		/// Tried in order: clipboard text, then node, group and navigator data in the static
		/// DataObject, then the host's original Paste. Any exception also falls back to the
		/// original Paste.
		/// </summary>
		private void OnMenuPaste(object sender, EventArgs e) 
		{
			try
			{
				// get the clipboard data
				IDataObject iDataObj;

				// Text is read from the clipboard while the internal formats are read from the
				// static DataObject, so text on the clipboard is tried before any internal data.
				iDataObj = Clipboard.GetDataObject();

				// check for text data
				if (iDataObj.GetDataPresent(System.Windows.Forms.DataFormats.Text))
				{
					object oData = iDataObj.GetData(System.Windows.Forms.DataFormats.Text);
					string sData = oData.ToString();
					// build it !
					BuildFromString(sData);
					return;
				}
				
				// check for internal type of node data (Control - C, Control - V operation)
				if (DataObject != null && DataObject.GetDataPresent("ObriRex.Navigator.Design.NodeData")) 
				{
					// check if something is selected and if it's the navigator, prohibit pasting node
					// directly to it
					ICollection sel = m_oSelectionService.GetSelectedComponents();
					// A node cannot be pasted while the navigator is among the selected
					// components, nor when the designer has no selected node or group.
					if (sel.Count > 0)
					{
						foreach( Component comp in sel )
						{
							if (comp is Navigator)
							{
								MessageBox.Show(m_oNavigator, "Cannot paste data here, please select Node or Group object first and try pasting data again.", "Navigator Designer - Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								return;
							}
						}
					}

					if (this.m_oSelectedNode == null && m_oSelectedGroup == null)
					{
						MessageBox.Show(m_oNavigator, "Cannot paste data here, please select Node or Group object first and try pasting data again.", "Navigator Designer - Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}

					// get cloned component
					ICollection clonedComponents = m_oDesignerSerializationService.Deserialize(DataObject.GetData("ObriRex.Navigator.Design.NodeData"));

					// copy to array
					object[] comps = new object[1];
					// The array has a length of one, so a collection with more items makes CopyTo
					// throw and the catch hands over to the original Paste.
					clonedComponents.CopyTo(comps, 0);

					// paste node (check if node is selected)
					Node oClonedNode = comps[0] as Node;

					// clone node, don't expand anything now
					Node oNewNode = this.CloneNode(oClonedNode, false);
					// expand all nodes in clone
					oNewNode.ExpandAll();

					// The pasted clone becomes a child of the selected node when there is one,
					// otherwise a top-level node of the selected group.
					if (this.m_oSelectedNode != null)
					{
						oNewNode.Parent = this.m_oSelectedNode;
					}
					else if (m_oSelectedGroup != null)
					{
						m_oSelectedGroup.Nodes.Add(oNewNode);
					}

					return;
				}
				
				// check for internal type of Group data (Control - C, Control - V operation)
				if (DataObject != null && DataObject.GetDataPresent("ObriRex.Navigator.Design.GroupData")) 
				{
					// get cloned component
					ICollection clonedComponents = m_oDesignerSerializationService.Deserialize(DataObject.GetData("ObriRex.Navigator.Design.GroupData"));

					// copy to array
					object[] comps = new object[1];
					clonedComponents.CopyTo(comps, 0);

					// paste group
					Group oClonedGroup = comps[0] as Group;
					// A pasted group is a full clone appended after the existing groups.
					Group oNewGroup = this.CloneGroupFull(oClonedGroup);

					this.m_oNavigator.Groups.Add(oNewGroup);
					return;
				}

				// check for internal type of Navivator data (Control - C, Control - V operation)
				if (DataObject != null && DataObject.GetDataPresent("ObriRex.Navigator.Design.NavigatorData")) 
				{
					// get cloned component
					ICollection clonedComponents = m_oDesignerSerializationService.Deserialize(DataObject.GetData("ObriRex.Navigator.Design.NavigatorData"));

					// get the cloned navigator component
					Navigator copy = null;
					// Only the first deserialized navigator is used; a new navigator component
					// receives its properties and a full clone of each of its groups.
					foreach (Navigator oNavigator in clonedComponents) 
					{
						copy = oNavigator;
						break;
					}
					
					// copy cloned component to new navigator (new name, new id)
					Navigator navigator = CreateNavigatorComponent();
					navigator.Copy(copy);

					foreach( Group oGroup in copy.Groups )
					{
						Group oGroupClone = CloneGroupFull(oGroup);
						// Copy runs on each group clone after CloneGroupFull, before the clone is
						// added.
						oGroupClone.Copy(oGroup);// second copy overrides name !! 
						navigator.Groups.Add(oGroupClone);
					}

					// add it and select it
					Control rootComponent = m_oDesignerHost.RootComponent as Control;
					// The navigator is added to the root form before its styles are applied.
					rootComponent.Controls.Add(navigator);
					// apply the copied style, otherwise it stays set to default
					navigator.Style.ApplyStyle(copy.Style);
					// The default group style and its node style are applied separately from the
					// navigator style.
					navigator.Style.DefaultGroupStyle.ApplyStyle(copy.Style.DefaultGroupStyle);
					navigator.Style.DefaultGroupStyle.TreeStyle.NodeStyle.ApplyStyle(copy.Style.DefaultGroupStyle.TreeStyle.NodeStyle);

					// The new navigator replaces the host selection without being handled by this
					// designer's selection handler.
					m_bSkipSelectionChange = true;
					m_oSelectionService.SetSelectedComponents(new Navigator[] {navigator}, SelectionTypes.Replace);
					m_bSkipSelectionChange = false;
					navigator.Invalidate();
					return;
				}

				// at last call base class method for standard "registered" clipboard formats
				m_oOldCmdPaste.Invoke();
			}
			catch
			{
				// call base class PasteOperation method to perform paste action
				m_oOldCmdPaste.Invoke();
			}
		}

		#endregion

		#region Drag and drop support
		protected override void OnDragEnter(DragEventArgs de) 
		{
			base.OnDragEnter( de );
			// Any drag entering the navigator is offered as a copy, whatever data it carries.
			de.Effect = DragDropEffects.Copy;
		}

		protected override void OnDragDrop(DragEventArgs de) 
		{
			base.OnDragDrop( de );

			// The first format with non-null data is deserialized, and each TreeView among the
			// results becomes a new group named after it with its nodes copied; the loop stops
			// after that format whether or not deserialization succeeded.
			string[] formats = de.Data.GetFormats();
			
			foreach (string itemFormat in formats) 
			{
				Object data = de.Data.GetData(itemFormat);
				if (data != null) 
				{
					try 
					{
						ICollection clonedComponents = m_oDesignerSerializationService.Deserialize(data);
						foreach (Object o in clonedComponents) 
						{
							if (o is TreeView)
							{
								TreeView oTreeView = o as TreeView;

								// Add group
								this.OnAddGroup(this, EventArgs.Empty);
								// OnAddGroup leaves the new group in m_oSelectedGroup and clears
								// m_oSelectedNode, so the nodes CopyTreeViewNode creates are
								// linked to this group with no parent node.
								Group oGroup = m_oSelectedGroup;
								oGroup.Text = oTreeView.Name;

								foreach( TreeNode oTreeNode in oTreeView.Nodes )
								{
									CopyTreeViewNode(oGroup, oTreeNode);
								}

								// Everything in the new group is expanded, then the host is told
								// about Groups, Nodes and Parent so the document is marked
								// changed.
								oGroup.ExpandAll();
								// notify designer
								try{this.RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Navigator))["Groups"]);}catch{}
								try{this.RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Navigator))["Groups"], null, null);}catch{}

								// show properties
								try{this.RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Group))["Nodes"]);}catch{}
								try{this.RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Group))["Nodes"], null, null);}catch{}
								try{this.RaiseComponentChanging(TypeDescriptor.GetProperties(typeof(Node))["Parent"]);}catch{}
								try{this.RaiseComponentChanged(TypeDescriptor.GetProperties(typeof(Node))["Parent"], null, null);}catch{}
							}
						} 
					}
					catch(Exception exc) 
					{
						Console.Out.WriteLine(exc.ToString());
					}
					// This break stops after the first format with data.
					break;
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns false and ignores any value set, so no design grid is drawn over the navigator.
		/// </summary>
		protected override bool DrawGrid
		{
			get
			{
				return false;
			}
			set
			{
			}
		}
	}
}
