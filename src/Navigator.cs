namespace ObriRex.Navigator
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Reflection;
	using System.Threading;
	using System.Timers;
	using System.Windows.Forms;
	using ObriRex.Navigator.Internal;
	using ObriRex.Navigator.Design;

	/// <summary>
	/// Navigator control is is an Outlook 2k style Windows Form control with a store of groups (a group is an expandable item on navigator with a header, no matter if it is opened or collapsed state).
	/// When a group is selected, and has child nodes, the item's child nodes will show up in a tree listing in the area drawn by Navigator control.
	/// </summary>
	[DefaultProperty("")]
	[ToolboxBitmap(typeof(Navigator), "ObriRex.Navigator.bmp")]
	[DefaultEvent("")]
	[DefaultMember("")]
	[LicenseProviderAttribute(typeof(EncryptedLicenseProvider))]
	[Designer(typeof(NavigatorDesigner))]
	[Serializable]
	public class Navigator : Control
	{
		#region Event Handlers

		/// <summary>
		/// Event delegate used for GroupAdded event.
		/// </summary>
		public delegate void GroupAddedEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for GroupMouseDown event.
		/// </summary>
		public delegate void GroupMouseDownEventHandler(MouseEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for GroupMouseUp event.
		/// </summary>
		public delegate void GroupMouseUpEventHandler(MouseEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for GroupMouseMove event.
		/// </summary>
		public delegate void GroupMouseMoveEventHandler(MouseEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for GroupMouseEnter event.
		/// </summary>
		public delegate void GroupMouseEnterEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for GroupMouseLeave event.
		/// </summary>
		public delegate void GroupMouseLeaveEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for GroupDragDrop event.
		/// </summary>
		public delegate void GroupDragDropEventHandler(DragEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for GroupDragOver event.
		/// </summary>
		public delegate void GroupDragOverEventHandler(DragEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for GroupDragEnter event.
		/// </summary>
		public delegate void GroupDragEnterEventHandler(DragEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for GroupDragLeave event.
		/// </summary>
		public delegate void GroupDragLeaveEventHandler(DragEventArgs e, Group oGroup);
		/// <summary>
		/// Event delegate used for AfterNodeExpand event.
		/// </summary>
		public delegate void AfterNodeExpandEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for AfterNodeCollapse event.
		/// </summary>
		public delegate void AfterNodeCollapseEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for AfterNodeSelect event.
		/// </summary>
		public delegate void AfterNodeSelectEventHandler(Node oNode);

		/// <summary>
		/// Event delegate used for AfterGroupExpand event.
		/// </summary>
		public delegate void AfterGroupExpandEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for BeforeGroupExpand event.
		/// </summary>
		public delegate void BeforeGroupExpandEventHandler(Group oGroup, CancelEventArgs e);
		/// <summary>
		/// Event delegate used for AfterGroupCollapse event.
		/// </summary>
		public delegate void AfterGroupCollapseEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for BeforeGroupCollapse event.
		/// </summary>
		public delegate void BeforeGroupCollapseEventHandler(Group oGroup, CancelEventArgs e);
		/// <summary>
		/// Event delegate used for BeforeGroupPositionChange event.
		/// </summary>
		public delegate void BeforeGroupPositionChangeEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for AfterGroupPositionChange event.
		/// </summary>
		public delegate void AfterGroupPositionChangeEventHandler(Group oGroup);
		/// <summary>
		/// Event delegate used for GroupRemoved event.
		/// </summary>
		public delegate void GroupRemovedEventHandler(Group oGroup);

		/// <summary>
		/// Event delegate used for BeforeNodeExpand event.
		/// </summary>
		public delegate void BeforeNodeExpandEventHandler(Node oNode, CancelEventArgs e);
		/// <summary>
		/// Event delegate used for BeforeNodeCollapse event.
		/// </summary>
		public delegate void BeforeNodeCollapseEventHandler(Node oNode, CancelEventArgs e);
		/// <summary>
		/// Event delegate used for BeforeNodeSelect event.
		/// </summary>
		public delegate void BeforeNodeSelectEventHandler(Node oNode, CancelEventArgs e);
		/// <summary>
		/// Event delegate used for BeforeNodePositionChange event.
		/// </summary>
		public delegate void BeforeNodePositionChangeEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for AfterNodePositionChange event.
		/// </summary>
		public delegate void AfterNodePositionChangeEventHandler(Node oNode);

		/// <summary>
		/// Event delegate used for NodeAdded event.
		/// </summary>
		public delegate void NodeAddedEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for NodeRemoved event.
		/// </summary>
		public delegate void NodeRemovedEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseClick event.
		/// </summary>
		public delegate void NodeMouseClickEventHandler(EventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseDblClick event.
		/// </summary>
		public delegate void NodeMouseDblClickEventHandler(EventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseDown event.
		/// </summary>
		public delegate void NodeMouseDownEventHandler(MouseEventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseUp event.
		/// </summary>
		public delegate void NodeMouseUpEventHandler(MouseEventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseMove event.
		/// </summary>
		public delegate void NodeMouseMoveEventHandler(MouseEventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseEnter event.
		/// </summary>
		public delegate void NodeMouseEnterEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for NodeMouseLeave event.
		/// </summary>
		public delegate void NodeMouseLeaveEventHandler(Node oNode);
		/// <summary>
		/// Event delegate used for NodeDragDrop event.
		/// </summary>
		public delegate void NodeDragDropEventHandler(DragEventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeDragOver event.
		/// </summary>
		public delegate void NodeDragOverEventHandler(DragEventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeDragEnter event.
		/// </summary>
		public delegate void NodeDragEnterEventHandler(DragEventArgs e, Node oNode);
		/// <summary>
		/// Event delegate used for NodeDragLeave event.
		/// </summary>
		public delegate void NodeDragLeaveEventHandler(DragEventArgs e, Node oNode);
		#endregion

		private static bool m_bMouseMoveLocked = false;
		/// <summary>
		/// Navigator license.
		/// </summary>
		internal static License m_License;
		// Design checksum, runtime checksum
		internal static string m_LicenseParams2 = "<LicenseParameters><RSAKeyValue><Modulus>LICENSE_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature><RuntimeSignature>RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature></LicenseParameters>";
		internal static bool m_EvalEnd = false;
		internal static bool m_LicenseTested = false;
		internal static LF m_LF = null;

		/// <summary>
		/// Group objects mapped by their painting bounding rectangles.
		/// </summary>
		internal Hashtable m_mapRectToGroup = new Hashtable();
		/// <summary>
		/// Painting bounding rectangles mapped by Group objects.
		/// </summary>
		internal Hashtable m_mapGroupToRect =  new Hashtable();
		/// <summary>
		/// Painting bounding rectangles mapped by Node objects.
		/// </summary>
		internal Hashtable m_mapSubItemToRect = new Hashtable();
		/// <summary>
		/// A collection of bounding rectangles mapped by its stored painting area Node objects subitems.
		/// </summary>
		internal Hashtable m_mapRectToSubItem = new Hashtable();
		/// <summary>
		/// A collection of bounding rectangles mapped by its stored painting area Node objects plus,minus signs.
		/// </summary>
		internal Hashtable m_mapRectToItemBox = new Hashtable();
		/// <summary>
		/// A collection of Node objects mapped by its collection of painting bounding rectangles.
		/// </summary>
		internal Hashtable m_mapItemBoxToRect = new Hashtable();
		// Outlook group size.
		internal int GroupSize = 26;
		/// <summary>
		/// Vertical scroll bar used for scrolling child nodes of current selected group.
		/// </summary>
		internal SystemVScrollBar m_oScrollBar = new SystemVScrollBar();
		private bool m_bPaintLocked = false;
		/// <summary>
		/// Defines the group lenght used for scrolling.
		/// </summary>
		internal int m_nGroupScrollSize = 0;
		internal int m_nGroupDrawingSize = 0;
		/// <summary>
		/// Current scroll bar position.
		/// </summary>
		internal int m_nScrollPos = 0;
		/// <summary>
		/// Currently selected group.
		/// </summary>
		internal Group m_oSelectedGroup = null;
		/// <summary>
		/// Currently selected node (no need to be in Selected state, not necessarily).
		/// </summary>
		internal Node m_oSelectedNode = null;
		/// <summary>
		/// Node that is currently marked as flashing node.
		/// </summary>
		internal Node FlashingNode = null;
		/// <summary>
		/// Group that is marked as Hovered, set by mouse move.
		/// </summary>
		internal Group HoverGroup = null;
		/// <summary>
		/// Node that is marked as Highlighted, set by mouse move.
		/// </summary>
		internal Node HighlightedNode = null;
		/// <summary>
		/// Node that mouse is currently over.
		/// </summary>
		internal Node MouseOverNode = null;
		/// <summary>
		/// Group that mouse is currently over.
		/// </summary>
		internal Group MouseOverGroup = null;
		/// <summary>
		/// DragDropNode.
		/// </summary>
		internal NodeDragDrop DragDropNode = null;
		/// <summary>
		/// DragDropGroup.
		/// </summary>
		internal GroupDragDrop DragDropGroup = null;
		/// <summary>
		/// Flash thread.
		/// </summary>
		private Thread m_oFlashThread = null;
		/// <summary>
		/// Mouse button clicked.
		/// </summary>
		private MouseButtons m_oButtonClicked = MouseButtons.None;
		/// <summary>
		/// Pen used for drawing.
		/// </summary>
		private Pen m_oPen = new Pen(Brushes.White);
		internal bool m_bFocus = false;
		private Node m_oDragOverNode = null;
		private Group m_oDragOverGroup = null;
		private Thread m_oDragScrollThread = null;
		private bool m_bDragScrollDownRunning = false;
		private bool m_bDragScrollUpRunning = false;
		/// <summary>
		/// True while the control has the input focus.
		/// </summary>
		internal bool m_bUserFocus = false;
		// Design helper variables
		internal IDesignerHost DesignerHost = null;
		internal bool IsDesignMode = false;
		/// <summary>
		/// Currently mouse over node for tooltip.
		/// </summary>
		internal Node TooltipNode = null;
		/// <summary>
		/// Currently mouse over group for tooltip.
		/// </summary>
		internal Group TooltipGroup = null;
		/// <summary>
		/// Scroll positions mapped by groups.
		/// </summary>
		internal System.Collections.Hashtable m_mapScrollPos = new System.Collections.Hashtable();
		/// <summary>
		/// Mouse position where button changed state last time.
		/// </summary>
		private Point m_oMouseClickPoint = Point.Empty;
		/// <summary>
		/// Tooltini timer.
		/// </summary>
		private System.Timers.Timer m_TooltipTimer = null;
		/// <summary>
		/// When painting can't call node event handler.
		/// </summary>
		internal bool CanFireNodeEvent = true;

		/// <summary>
		/// Navigator Groups collection.
		/// </summary>
		private GroupCollection m_aGroups = null;

		/// <summary>
		/// Returns all currently existing Node objects.
		/// </summary>
		internal ArrayList NodePool = new ArrayList();

		/// <summary>
		/// Holds list of tree Nodes mapped by their Key.
		/// </summary>
		private Hashtable m_mapNodeKey = new Hashtable();

		/// <summary>
		/// Actual style of Navigator control.
		/// </summary>
		private NavigatorStyle m_oStyle = null;

		/// <summary>
		/// Image list used for expanded node inside expanded group.
		/// </summary>
		protected ImageList m_aImages = null;

		/// <summary>
		/// True, then Groups ane Nodes will be sorted by their text in Navigator and in Nodes collection.
		/// </summary>
		internal bool m_bSorted = false;
		/// <summary>
		/// Tooltip window.
		/// </summary>
		private NodeTooltipWnd m_Tooltip = new NodeTooltipWnd();
		/// <summary>
		/// When specified by the user, when mouse cursor is over a node the tooltip will appear.
		/// </summary>
		protected bool m_Tooltips = true;
		private string m_sPathSeparator = "\\";
		private NavigatorTheme m_Theme = NavigatorTheme.Classic;
		private int m_TooltipPopDelay = 1000;

		/// <summary>
		/// Creates the Navigator control and checks its license.
		/// </summary>
		public Navigator()
		{
			// Default width is 280 + 26 + 2 = 308 px for the normal header size.
			Width = 280 + this.GroupSize + 2;
			Height = 240;
			this.Left = 2;
			this.Top = 2;
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.DoubleBuffer, true);
			m_oStyle = new NavigatorStyle(this);
			m_oScrollBar.Scroll += new ScrollEventHandler(OnScrollItems);
			m_oScrollBar.MouseEnter += new EventHandler(OnScrollMouseEnter);
			m_oScrollBar.MouseLeave += new EventHandler(OnScrollMouseLeave);
			BackColor = Color.Transparent;

			// The license is checked once per process. m_LicenseTested is static, so later
			// instances reuse m_License and m_EvalEnd.
			if(m_License == null && !m_LicenseTested)
			{
				m_LicenseTested = true;
				EncryptedLicenseProvider.SetParameters(m_LicenseParams2);
				if(!LicenseManager.IsValid(typeof(Navigator), this, out m_License))
				{
					if(LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
					{
						if(m_License == null)
						{
							EvaluationMonitor oMonitor = new EvaluationMonitor("Navigator30");
							DateTime oToday = DateTime.Now.Date;
							// The day count uses the later of today and the last recorded use, so
							// moving the clock back does not restore days. For example, a first
							// use 10 days ago gives 30 - 10 = 20 days left.
							if(oToday < oMonitor.LastUseDate.Date)
								oToday = oMonitor.LastUseDate.Date;
							TimeSpan oUsage = new TimeSpan(oToday.Ticks - oMonitor.FirstUseDate.Date.Ticks);
							int nDaysLeft = 30 - (int)oUsage.TotalDays;
							if(nDaysLeft < 0)
							{
								MessageBox.Show("ObriRex Navigator Evaluation has expired. Features are disabled.\nIf you have already licensed the product, please make sure you use Runtime Key to license the product properly.", "Evaluation period", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								m_EvalEnd = true;
							}
							else if(m_LF == null)
							{
								// During the evaluation period at runtime, LF is started once per
								// process on its own thread.
								m_LF = new LF();
								m_LF.StartThread();
							}
						}
					}
					else
					{
						// In design mode without a license, the install dialog is shown. Days left
						// are reported only if no license is entered.
						LicenseInstallForm oInstallForm = new LicenseInstallForm();
						m_License = oInstallForm.ShowDialog("ObriRex Navigator", typeof(Navigator));
						Application.DoEvents();
						if(m_License == null)
						{
							EvaluationMonitor oMonitor = new EvaluationMonitor("Navigator30");
							DateTime oToday = DateTime.Now.Date;
							if(oToday < oMonitor.LastUseDate.Date)
								oToday = oMonitor.LastUseDate.Date;
							TimeSpan oUsage = new TimeSpan(oToday.Ticks - oMonitor.FirstUseDate.Date.Ticks);
							int nDaysLeft = 30 - (int)oUsage.TotalDays;
							if(nDaysLeft >= 0)
								MessageBox.Show(string.Format("ObriRex Navigator Evaluation {0} days left.", nDaysLeft), "Evaluation period", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							else
							{
								MessageBox.Show("ObriRex Navigator Evaluation has expired, design features will be disabled.\nIf you have already licensed the product, please make sure you use Runtime Key to license the product properly.", "Evaluation period", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								m_EvalEnd = true;
							}
						}
					}
				}
			}

			byte[] aExpectedToken = new byte[]{0, 0, 0, 0, 0, 0, 0, 0};
			byte[] aAssemblyToken = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
			if(!EncryptedLicenseProvider.ArrayEqual(aExpectedToken, aAssemblyToken))
			{
				m_License = null;
				m_EvalEnd = true;
			}
		}

		#region Event handler declarations
		/// <summary>
		/// Event raised on expanding a group, after the expanding.
		/// </summary>
		public event AfterGroupExpandEventHandler AfterGroupExpand = null;
		/// <summary>
		/// Raises the AfterGroupExpand event.
		/// </summary>
		/// <param name="oGroup">Expanded group.</param>
		protected virtual void OnAfterGroupExpand(Group oGroup)
		{
			if(AfterGroupExpand != null)
				AfterGroupExpand(oGroup);
		}

		/// <summary>
		/// Raises the AfterGroupExpand event manually.
		/// </summary>
		/// <param name="oGroup">Expanded group.</param>
		internal void InvokeAfterGroupExpand(Group oGroup)
		{
			OnAfterGroupExpand(oGroup);
		}

		/// <summary>
		/// Event raised on expanding a group, before the expanding.
		/// </summary>
		public event BeforeGroupExpandEventHandler BeforeGroupExpand = null;
		/// <summary>
		/// Raises the BeforeGroupExpand event.
		/// </summary>
		/// <param name="oGroup">Expanded group.</param>
		/// <param name="e">CancelEventArgs used to revert event handling.</param>
		protected virtual void OnBeforeGroupExpand(Group oGroup, CancelEventArgs e)
		{
			if(BeforeGroupExpand != null)
				BeforeGroupExpand(oGroup, e);
		}

		/// <summary>
		/// Raises the BeforeGroupExpand event manually.
		/// </summary>
		/// <param name="oGroup">Expanded group.</param>
		/// <param name="e">CancelEventArgs used to revert event handling.</param>
		internal void InvokeBeforeGroupExpand(Group oGroup, CancelEventArgs e)
		{
			OnBeforeGroupExpand(oGroup, e);
		}

		/// <summary>
		/// Occurs after collapsing a group.
		/// </summary>
		public event AfterGroupCollapseEventHandler AfterGroupCollapse = null;
		/// <summary>
		/// Raises the AfterGroupCollapse event.
		/// </summary>
		/// <param name="oGroup">Group that has just collapsed.</param>
		protected virtual void OnAfterGroupCollapse(Group oGroup)
		{
			if(AfterGroupCollapse != null)
				AfterGroupCollapse(oGroup);
		}

		/// <summary>
		/// Raises the AfterGroupCollapse event manually.
		/// </summary>
		/// <param name="oGroup">Group that is collapsing.</param>
		internal void InvokeAfterGroupCollapse(Group oGroup)
		{
			OnAfterGroupCollapse(oGroup);
		}

		/// <summary>
		/// Occurs before collapsing a group.
		/// </summary>
		public event BeforeGroupCollapseEventHandler BeforeGroupCollapse = null;
		/// <summary>
		/// Raises the BeforeGroupCollapse event.
		/// </summary>
		/// <param name="oGroup">Group that is about to collapse.</param>
		protected virtual void OnBeforeGroupCollapse(Group oGroup, CancelEventArgs e)
		{
			if(BeforeGroupCollapse != null)
				BeforeGroupCollapse(oGroup, e);
		}

		/// <summary>
		/// Raises BeforeGroupCollapse event manually.
		/// </summary>
		/// <param name="oGroup">Group that is about to collapse.</param>
		internal void InvokeBeforeGroupCollapse(Group oGroup, CancelEventArgs e)
		{
			OnBeforeGroupCollapse(oGroup, e);
		}

		/// <summary>
		/// Occurs before change of a group position.
		/// </summary>
		public event BeforeGroupPositionChangeEventHandler BeforeGroupPositionChange = null;
		/// <summary>
		/// Raises the BeforeGroupPositionChange event.
		/// </summary>
		/// <param name="oGroup"></param>
		protected virtual void OnBeforeGroupPositionChange(Group oGroup)
		{
			if(BeforeGroupPositionChange != null)
				BeforeGroupPositionChange(oGroup);
		}

		/// <summary>
		/// Raises the BeforeGroupPositionChange event manually.
		/// </summary>
		/// <param name="oGroup"></param>
		internal void InvokeBeforeGroupPositionChange(Group oGroup)
		{
			OnBeforeGroupPositionChange(oGroup);
		}

		/// <summary>
		/// Occurs after change of a group position.
		/// </summary>
		public event AfterGroupPositionChangeEventHandler AfterGroupPositionChange = null;
		/// <summary>
		/// Raises the AfterGroupPositionChange event.
		/// </summary>
		/// <param name="oGroup"></param>
		protected virtual void OnAfterGroupPositionChange(Group oGroup)
		{
			if(AfterGroupPositionChange != null)
				AfterGroupPositionChange(oGroup);
		}

		/// <summary>
		/// Raises the AfterGroupPositionChange event manually.
		/// </summary>
		/// <param name="oGroup"></param>
		internal void InvokeAfterGroupPositionChange(Group oGroup)
		{
			OnAfterGroupPositionChange(oGroup);
		}

		/// <summary>
		/// Occurs after Group is added to the Navigator object.
		/// </summary>
		public event GroupAddedEventHandler GroupAdded = null;
		/// <summary>
		/// Raises the GroupAdded event.
		/// </summary>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupAdded(Group oGroup)
		{
			if(GroupAdded != null)
				GroupAdded(oGroup);
		}

		/// <summary>
		/// Raises the GroupAdded event manually.
		/// </summary>
		/// <param name="oGroup"></param>
		internal void InvokeGroupAdded(Group oGroup)
		{
			// CanFireNodeEvent is cleared while collections are rebuilt, such as in the Sorted
			// setter. This suppresses the add and remove events.
			if(!CanFireNodeEvent)
				return;
			OnGroupAdded(oGroup);
		}

		/// <summary>
		/// Occurs after Group is removed from the Navigator object.
		/// </summary>
		public event GroupRemovedEventHandler GroupRemoved = null;
		/// <summary>
		/// Raises the GroupRemoved event.
		/// </summary>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupRemoved(Group oGroup)
		{
			if(GroupRemoved != null)
				GroupRemoved(oGroup);
		}

		/// <summary>
		/// Raises the GroupRemoved event manually.
		/// </summary>
		/// <param name="oGroup"></param>
		internal void InvokeGroupRemoved(Group oGroup)
		{
			if(!CanFireNodeEvent)
				return;
			OnGroupRemoved(oGroup);
		}

		/// <summary>
		/// Occurs when mouse button is down while over a Group object.
		/// </summary>
		public event GroupMouseDownEventHandler GroupMouseDown = null;
		/// <summary>
		/// Raises the GroupMouseDown event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupMouseDown(MouseEventArgs e, Group oGroup)
		{
			if(GroupMouseDown != null)
				GroupMouseDown(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupMouseDown event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupMouseDown(MouseEventArgs e, Group oGroup)
		{
			OnGroupMouseDown(e, oGroup);
		}

		/// <summary>
		/// Occurs when mouse button is released while over a Group object.
		/// </summary>
		public event GroupMouseUpEventHandler GroupMouseUp = null;
		/// <summary>
		/// Raises the GroupMouseUp event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupMouseUp(MouseEventArgs e, Group oGroup)
		{
			if(GroupMouseUp != null)
				GroupMouseUp(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupMouseUp event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupMouseUp(MouseEventArgs e, Group oGroup)
		{
			OnGroupMouseUp(e, oGroup);
		}

		/// <summary>
		/// Occurs when mouse cursor is moving while over a Group object.
		/// </summary>
		public event GroupMouseMoveEventHandler GroupMouseMove = null;
		/// <summary>
		/// Raises the GroupMouseMove event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupMouseMove(MouseEventArgs e, Group oGroup)
		{
			if(GroupMouseMove != null)
				GroupMouseMove(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupMouseMove event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupMouseMove(MouseEventArgs e, Group oGroup)
		{
			OnGroupMouseMove(e, oGroup);
		}

		/// <summary>
		/// Occurs when mouse pointer moves over a Group object.
		/// </summary>
		public event GroupMouseEnterEventHandler GroupMouseEnter = null;
		/// <summary>
		/// Raises the GroupMouseEnter event.
		/// </summary>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupMouseEnter(Group oGroup)
		{
			if(GroupMouseEnter != null)
				GroupMouseEnter(oGroup);
		}

		/// <summary>
		/// Raises the GroupMouseEnter event manually.
		/// </summary>
		/// <param name="oGroup"></param>
		internal void InvokeGroupMouseEnter(Group oGroup)
		{
			// The group becomes the tooltip target and the tooltip delay restarts before handlers
			// run.
			TooltipGroup = oGroup;
			StartTooltipTimer();
			OnGroupMouseEnter(oGroup);
		}

		/// <summary>
		/// Occurs when mouse pointer leaves a Group object.
		/// </summary>
		public event GroupMouseLeaveEventHandler GroupMouseLeave = null;
		/// <summary>
		/// Raises the GroupMouseLeave event.
		/// </summary>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupMouseLeave(Group oGroup)
		{
			if(GroupMouseLeave != null)
				GroupMouseLeave(oGroup);
		}

		/// <summary>
		/// Raises the GroupMouseLeave event manually.
		/// </summary>
		/// <param name="oGroup"></param>
		internal void InvokeGroupMouseLeave(Group oGroup)
		{
			OnGroupMouseLeave(oGroup);
		}

		/// <summary>
		/// Occurs when drag-and-drop operation is completed while mouse cursor is over a Group object.
		/// </summary>
		public event GroupDragDropEventHandler GroupDragDrop = null;
		/// <summary>
		/// Raises the GroupDragDrop event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupDragDrop(DragEventArgs e, Group oGroup)
		{
			if(GroupDragDrop != null)
				GroupDragDrop(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupDragDrop event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupDragDrop(DragEventArgs e, Group oGroup)
		{
			OnGroupDragDrop(e, oGroup);
		}

		/// <summary>
		/// Occurs when drag-and-drop operation is in progress while mouse cursor is over a Group object.
		/// </summary>
		public event GroupDragOverEventHandler GroupDragOver = null;
		/// <summary>
		/// Raises the GroupDragOver event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupDragOver(DragEventArgs e, Group oGroup)
		{
			if(GroupDragOver != null)
				GroupDragOver(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupDragOver event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupDragOver(DragEventArgs e, Group oGroup)
		{
			OnGroupDragOver(e, oGroup);
		}

		/// <summary>
		/// Occurs when drag-and-drop operation enters the Group object boundaries.
		/// </summary>
		public event GroupDragEnterEventHandler GroupDragEnter = null;
		/// <summary>
		/// Raises the GroupDragEnter event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupDragEnter(DragEventArgs e, Group oGroup)
		{
			if(GroupDragEnter != null)
				GroupDragEnter(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupDragEnter event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupDragEnter(DragEventArgs e, Group oGroup)
		{
			OnGroupDragEnter(e, oGroup);
		}

		/// <summary>
		/// Occurs when drag-and-drop operation leaves the Group object boundaries.
		/// </summary>
		public event GroupDragLeaveEventHandler GroupDragLeave = null;
		/// <summary>
		/// Raises the GroupDragLeave event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		protected virtual void OnGroupDragLeave(DragEventArgs e, Group oGroup)
		{
			if(GroupDragLeave != null)
				GroupDragLeave(e, oGroup);
		}

		/// <summary>
		/// Raises the GroupDragLeave event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oGroup"></param>
		internal void InvokeGroupDragLeave(DragEventArgs e, Group oGroup)
		{
			OnGroupDragLeave(e, oGroup);
		}

		/// <summary>
		/// Occurs after Node has been expanded inside the selected Outlook Group.
		/// </summary>
		public event AfterNodeExpandEventHandler AfterNodeExpand = null;
		/// <summary>
		/// Raises the AfterNodeExpand event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnAfterNodeExpand(Node oNode)
		{
			if(AfterNodeExpand != null)
				AfterNodeExpand(oNode);
		}

		/// <summary>
		/// Raises the AfterNodeExpand event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeAfterNodeExpand(Node oNode)
		{
			OnAfterNodeExpand(oNode);
		}

		/// <summary>
		/// Occurs after Node has been collapsed inside the selected Outlook Group.
		/// </summary>
		public event AfterNodeCollapseEventHandler AfterNodeCollapse = null;
		/// <summary>
		/// Raises the AfterNodeCollapse event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnAfterNodeCollapse(Node oNode)
		{
			if(AfterNodeCollapse != null)
				AfterNodeCollapse(oNode);
		}

		/// <summary>
		/// Raises the AfterNodeCollapse event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeAfterNodeCollapse(Node oNode)
		{
			OnAfterNodeCollapse(oNode);
		}

		/// <summary>
		/// Occurs after Node is being selected inside the selected Outlook Group.
		/// </summary>
		public event AfterNodeSelectEventHandler AfterNodeSelect = null;
		/// <summary>
		/// Raises the AfterNodeSelect event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnAfterNodeSelect(Node oNode)
		{
			if(AfterNodeSelect != null)
				AfterNodeSelect(oNode);
		}

		/// <summary>
		/// Raises the AfterNodeSelect event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeAfterNodeSelect(Node oNode)
		{
			OnAfterNodeSelect(oNode);
		}

		/// <summary>
		/// Occurs when Node is being expanded inside the selected Outlook Group while mouse is down over + (plus) sign near Node.
		/// </summary>
		public event BeforeNodeExpandEventHandler BeforeNodeExpand = null;
		/// <summary>
		/// Raises the BeforeNodeExpand event.
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="e"></param>
		protected virtual void OnBeforeNodeExpand(Node oNode, CancelEventArgs e)
		{
			if(BeforeNodeExpand != null)
				BeforeNodeExpand(oNode, e);
		}

		/// <summary>
		/// Raises the BeforeNodeExpand event manually.
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="e"></param>
		internal void InvokeBeforeNodeExpand(Node oNode, CancelEventArgs e)
		{
			OnBeforeNodeExpand(oNode, e);
		}

		/// <summary>
		/// Occurs when node is about to be collapsed.
		/// </summary>
		public event BeforeNodeCollapseEventHandler BeforeNodeCollapse = null;
		/// <summary>
		/// Raises the BeforeNodeCollapse event.
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="e"></param>
		protected virtual void OnBeforeNodeCollapse(Node oNode, CancelEventArgs e)
		{
			if(BeforeNodeCollapse != null)
				BeforeNodeCollapse(oNode, e);
		}

		/// <summary>
		/// Raises the BeforeNodeCollapse event manually.
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="e"></param>
		internal void InvokeBeforeNodeCollapse(Node oNode, CancelEventArgs e)
		{
			OnBeforeNodeCollapse(oNode, e);
		}

		/// <summary>
		/// Occurs when Node is about to be selected inside the selected Outlook Group.
		/// </summary>
		public event BeforeNodeSelectEventHandler BeforeNodeSelect = null;
		/// <summary>
		/// Raises the BeforeNodeSelect event.
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="e"></param>
		protected virtual void OnBeforeNodeSelect(Node oNode, CancelEventArgs e)
		{
			if(BeforeNodeSelect != null)
				BeforeNodeSelect(oNode, e);
		}

		/// <summary>
		/// Raises the BeforeNodeSelect event manually.
		/// </summary>
		/// <param name="oNode"></param>
		/// <param name="e"></param>
		internal void InvokeBeforeNodeSelect(Node oNode, CancelEventArgs e)
		{
			OnBeforeNodeSelect(oNode, e);
		}

		/// <summary>
		/// Occurs just before the Node change its position inside Outlook Group.
		/// </summary>
		public event BeforeNodePositionChangeEventHandler BeforeNodePositionChange = null;
		/// <summary>
		/// Raises the BeforeNodePositionChange event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnBeforeNodePositionChange(Node oNode)
		{
			if(BeforeNodePositionChange != null)
				BeforeNodePositionChange(oNode);
		}

		/// <summary>
		/// Raises the BeforeNodePositionChange event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeBeforeNodePositionChange(Node oNode)
		{
			OnBeforeNodePositionChange(oNode);
		}

		/// <summary>
		/// Occurs after the Node already changed its position inside Outlook Group.
		/// </summary>
		public event AfterNodePositionChangeEventHandler AfterNodePositionChange = null;
		/// <summary>
		/// Raises the AfterNodePositionChange event
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnAfterNodePositionChange(Node oNode)
		{
			if(AfterNodePositionChange != null)
				AfterNodePositionChange(oNode);
		}

		/// <summary>
		/// Raises the AfterNodePositionChange event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeAfterNodePositionChange(Node oNode)
		{
			OnAfterNodePositionChange(oNode);
		}

		/// <summary>
		/// Occurs when Node is added into Outlook Group.
		/// </summary>
		public event NodeAddedEventHandler NodeAdded = null;
		/// <summary>
		/// Raises the NodeAdded event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnNodeAdded(Node oNode)
		{
			if(NodeAdded != null)
				NodeAdded(oNode);
		}

		/// <summary>
		/// Raises the NodeAdded event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeNodeAdded(Node oNode)
		{
			if(!CanFireNodeEvent)
				return;
			// Nodes with empty text raise no NodeAdded or NodeRemoved event.
			if(oNode != null && oNode.Text != null && oNode.Text != "")
				OnNodeAdded(oNode);
		}

		/// <summary>
		/// Occurs when Node is being removed from Outlook Group.
		/// </summary>
		public event NodeRemovedEventHandler NodeRemoved = null;
		/// <summary>
		/// Raises the NodeRemoved event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnNodeRemoved(Node oNode)
		{
			if(NodeRemoved != null)
				NodeRemoved(oNode);
		}

		/// <summary>
		/// Raises the NodeRemoved event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeNodeRemoved(Node oNode)
		{
			if(!CanFireNodeEvent)
				return;
			if(oNode != null && oNode.Text != null && oNode.Text != "")
				OnNodeRemoved(oNode);
		}

		/// <summary>
		/// Occurs when user clicks on a Node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseClickEventHandler NodeMouseClick = null;
		/// <summary>
		/// Raises the NodeMouseClick event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseClick(EventArgs e, Node oNode)
		{
			if(NodeMouseClick != null)
				NodeMouseClick(e, oNode);
		}

		/// <summary>
		/// Raises the NodeMouseClick event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseClick(EventArgs e, Node oNode)
		{
			OnNodeMouseClick(e, oNode);
		}

		/// <summary>
		/// Occurs when user double-clicks on a Node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseDblClickEventHandler NodeMouseDblClick = null;
		/// <summary>
		/// Raises the NodeMouseDblClick event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseDblClick(EventArgs e, Node oNode)
		{
			if(NodeMouseDblClick != null)
				NodeMouseDblClick(e, oNode);
		}

		/// <summary>
		/// Raises the NodeMouseDblClick event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseDblClick(EventArgs e, Node oNode)
		{
			OnNodeMouseDblClick(e, oNode);
		}

		/// <summary>
		/// Occurs when the mouse button is down while over a Node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseDownEventHandler NodeMouseDown = null;
		/// <summary>
		/// Raises the NodeMouseDown event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseDown(MouseEventArgs e, Node oNode)
		{
			if(NodeMouseDown != null)
				NodeMouseDown(e, oNode);
		}

		/// <summary>
		/// Raises the NodeMouseDown event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseDown(MouseEventArgs e, Node oNode)
		{
			OnNodeMouseDown(e, oNode);
		}

		/// <summary>
		/// Occurs when the mouse button is up while over a Node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseUpEventHandler NodeMouseUp = null;
		/// <summary>
		/// Raises the NodeMouseUp event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseUp(MouseEventArgs e, Node oNode)
		{
			if(NodeMouseUp != null)
				NodeMouseUp(e, oNode);
		}

		/// <summary>
		/// Raises the NodeMouseUp event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseUp(MouseEventArgs e, Node oNode)
		{
			OnNodeMouseUp(e, oNode);
		}

		/// <summary>
		/// Occurs when the mouse cursor is moving while over a Node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseMoveEventHandler NodeMouseMove = null;
		/// <summary>
		/// Raises the NodeMouseMove event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseMove(MouseEventArgs e, Node oNode)
		{
			if(NodeMouseMove != null)
				NodeMouseMove(e, oNode);
		}

		/// <summary>
		/// Raises the NodeMouseMove event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseMove(MouseEventArgs e, Node oNode)
		{
			OnNodeMouseMove(e, oNode);
		}

		/// <summary>
		/// Occurs when the mouse pointer enters over a node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseEnterEventHandler NodeMouseEnter = null;
		/// <summary>
		/// Raises the NodeMouseEnter event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseEnter(Node oNode)
		{
			if(NodeMouseEnter != null)
				NodeMouseEnter(oNode);
		}

		/// <summary>
		/// Raises the NodeMouseEnter event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseEnter(Node oNode)
		{
			TooltipNode = oNode;
			StartTooltipTimer();
			OnNodeMouseEnter(oNode);
		}

		/// <summary>
		/// Occurs when the mouse pointer leaves a node inside the selected Outlook Group.
		/// </summary>
		public event NodeMouseLeaveEventHandler NodeMouseLeave = null;
		/// <summary>
		/// Raises the NodeMouseLeave event.
		/// </summary>
		/// <param name="oNode"></param>
		protected virtual void OnNodeMouseLeave(Node oNode)
		{
			if(NodeMouseLeave != null)
				NodeMouseLeave(oNode);
		}

		/// <summary>
		/// Raises the NodeMouseLeave event manually.
		/// </summary>
		/// <param name="oNode"></param>
		internal void InvokeNodeMouseLeave(Node oNode)
		{
			OnNodeMouseLeave(oNode);
		}

		/// <summary>
		/// Occurs when the drag-and-drop operation is completed while over a node inside the selected Outlook Group.
		/// </summary>
		public event NodeDragDropEventHandler NodeDragDrop = null;
		/// <summary>
		/// Raises the NodeDragDrop event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeDragDrop(DragEventArgs e, Node oNode)
		{
			if(NodeDragDrop != null)
				NodeDragDrop(e, oNode);
		}

		/// <summary>
		/// Raises the NodeDragDrop event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeDragDrop(DragEventArgs e, Node oNode)
		{
			OnNodeDragDrop(e, oNode);
		}

		/// <summary>
		/// Occurs when the drag-and-drop operation is in progress over a node inside the selected Outlook Group.
		/// </summary>
		public event NodeDragOverEventHandler NodeDragOver = null;
		/// <summary>
		/// Raises the NodeDragOver event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeDragOver(DragEventArgs e, Node oNode)
		{
			if(NodeDragOver != null)
				NodeDragOver(e, oNode);
		}

		/// <summary>
		/// Raises the NodeDragOver event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeDragOver(DragEventArgs e, Node oNode)
		{
			OnNodeDragOver(e, oNode);
		}

		/// <summary>
		/// Occurs when the drag-and-drop operation enters the node inside the selected Outlook Group boundaries.
		/// </summary>
		public event NodeDragEnterEventHandler NodeDragEnter = null;
		/// <summary>
		/// Raises the NodeDragEnter event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeDragEnter(DragEventArgs e, Node oNode)
		{
			if(NodeDragEnter != null)
				NodeDragEnter(e, oNode);
		}

		/// <summary>
		/// Raises the NodeDragEnter event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeDragEnter(DragEventArgs e, Node oNode)
		{
			OnNodeDragEnter(e, oNode);
		}

		/// <summary>
		/// Occurs when the drag-and-drop operation leaves the node inside the selected Outlook Group boundaries.
		/// </summary>
		public event NodeDragLeaveEventHandler NodeDragLeave = null;
		/// <summary>
		/// Raises the NodeDragLeave event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		protected virtual void OnNodeDragLeave(DragEventArgs e, Node oNode)
		{
			if(NodeDragLeave != null)
				NodeDragLeave(e, oNode);
		}

		/// <summary>
		/// Raises the NodeDragLeave event manually.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="oNode"></param>
		internal void InvokeNodeDragLeave(DragEventArgs e, Node oNode)
		{
			OnNodeDragLeave(e, oNode);
		}

		#endregion

		#region Public properties
		/// <summary>
		/// The tooltip pop delay in milliseconds, default 1000 ms.
		/// </summary>
		[DefaultValue(1000)]
		[Category("Behavior")]
		[Description("The tooltip pop delay in milliseconds.")]
		public int TooltipPopDelay
		{
			get
			{
				return m_TooltipPopDelay;
			}
			set
			{
				m_TooltipPopDelay = value;
			}
		}
		/// <summary>
		/// When user specifies tooltips, the raw text of a node (even an invisible part) will apear as a yellow tooltip, when the cursor is placed over the node.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Defines whether tooltips are visible.")]
		public bool Tooltips
		{
			get
			{
				return m_Tooltips;
			}
			set
			{
				m_Tooltips = value;
			}
		}

		/// <summary>
		/// Gets or sets navigator theme.
		/// </summary>
		[CLSCompliant(false), DefaultValue(NavigatorTheme.Classic), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public NavigatorTheme _Theme
		{
			get
			{
				return this.Theme;
			}
			set
			{
				this.Theme = value;
			}
		}

		/// <summary>
		/// Gets or sets navigator theme.
		/// </summary>
		[DefaultValue(NavigatorTheme.Classic), Category("Appearance"), Description("The Navigator theme.")]
		public NavigatorTheme Theme
		{
			get
			{
				return this.m_Theme;
			}
			set
			{
				// Colors change only on a transition. Switching to Classic, or leaving WindowsXP,
				// copies the factory defaults back; entering Messenger then sets its own colors
				// over them. Setting the same theme again leaves the colors untouched.
				if((this.m_Theme != NavigatorTheme.WindowsXP) && (value == NavigatorTheme.WindowsXP))
				{
					this.Style.DefaultGroupStyle.ForeColor = Color.Gainsboro;
					this.Style.DefaultGroupStyle.SelectedForeColor = Color.RoyalBlue;
					this.Style.DefaultGroupStyle.HoverForeColor = Color.White;
				}
				else if((this.m_Theme == NavigatorTheme.WindowsXP) && (value != NavigatorTheme.WindowsXP))
				{
					this.Style.DefaultGroupStyle.HoverForeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().HoverForeColor;
					this.Style.DefaultGroupStyle.HoverBackColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().HoverBackColor;
					this.Style.DefaultGroupStyle.HoverBackFadeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().HoverBackFadeColor;
					this.Style.DefaultGroupStyle.ForeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().ForeColor;
					this.Style.DefaultGroupStyle.SelectedForeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().SelectedForeColor;
					this.Style.DefaultGroupStyle.BackColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().BackColor;
					this.Style.DefaultGroupStyle.BackFadeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().BackFadeColor;
					this.Style.DefaultGroupStyle.SelectedBackColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().SelectedBackColor;
					this.Style.DefaultGroupStyle.SelectedBackFadeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().SelectedBackFadeColor;
				}
				else if((this.m_Theme != NavigatorTheme.Classic) && (value == NavigatorTheme.Classic))
				{
					this.Style.DefaultGroupStyle.HoverForeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().HoverForeColor;
					this.Style.DefaultGroupStyle.HoverBackColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().HoverBackColor;
					this.Style.DefaultGroupStyle.HoverBackFadeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().HoverBackFadeColor;
					this.Style.DefaultGroupStyle.ForeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().ForeColor;
					this.Style.DefaultGroupStyle.SelectedForeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().SelectedForeColor;
					this.Style.DefaultGroupStyle.BackColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().BackColor;
					this.Style.DefaultGroupStyle.BackFadeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().BackFadeColor;
					this.Style.DefaultGroupStyle.SelectedBackColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().SelectedBackColor;
					this.Style.DefaultGroupStyle.SelectedBackFadeColor = NavigatorStyleFactory.GetInstance().GetDefaultGroupStyle().SelectedBackFadeColor;
				}
				if((this.m_Theme != NavigatorTheme.Messenger) && (value == NavigatorTheme.Messenger))
				{
					this.Style.DefaultGroupStyle.SelectedBackColor = Color.White;
					this.Style.DefaultGroupStyle.SelectedBackFadeColor = Color.LightBlue;
					this.Style.DefaultGroupStyle.SelectedForeColor = Color.DarkOrange;
					this.Style.DefaultGroupStyle.HoverBackFadeColor = Color.SkyBlue;
					this.Style.DefaultGroupStyle.HoverForeColor = Color.DarkOrange;
					this.Style.DefaultGroupStyle.HoverBackColor = Color.White;
				}
 
				m_Theme = value;
 
				if(value != NavigatorTheme.Classic)
				{
					// Non-Classic themes force a solid border. Classic keeps whatever border style
					// was set.
					this.Style.BorderStyle = BorderStyle.Solid;
				}
 
				this.Refresh();
				if(m_oSelectedGroup != null)
				{
					// Called after Refresh because the panel is fitted to the group rectangles
					// from that paint.
					m_oSelectedGroup.FitPanelImpl();
				}
			}
		}

		/// <summary>
		/// Gets Navigator groups collection.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GroupCollection Groups
		{
			get
			{
				if(m_aGroups == null)
					m_aGroups = new GroupCollection(this);
				return m_aGroups;
			}
			set
			{
				m_aGroups = value;
			}
		}

		/// <summary>
		/// Groups image list for node expanded image
		/// </summary>
		[Category("Appearance"), Description("Defines the image list for subsequent Groups."), DefaultValue(null)]
		public ImageList GroupImageList
		{
			get
			{
				return m_aImages;
			}
			set
			{
				m_aImages = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Character used as node text separator using full paths requests.
		/// </summary>
		[DefaultValue("\\"), Description("Character or string defining the separator for url-like path to Node or Group, default is \\.")]
		public string PathSeparator
		{
			get
			{
				// A null or empty separator falls back to a backslash. Path parsing would
				// otherwise split on an empty string.
				if(m_sPathSeparator == null || m_sPathSeparator.Length == 0)
					m_sPathSeparator = @"\";
				return m_sPathSeparator;
			}
			set
			{
				// Existing group and node texts are updated to the new separator before it
				// replaces the old one.
				UpdateNodeGroupTextSeparator(value);
				m_sPathSeparator = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets and sets navigator style.
		/// </summary>
		[Category("Appearance"), Description("The Style object defines the visual atributes for Navigator painting functions.")]
		public NavigatorStyle Style
		{
			get
			{
				return m_oStyle;
			}
			set
			{
				m_oStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// When true Group and Node objects will be sorted (caseinsensitive) in their collections when being painted.
		/// </summary>
		[DefaultValue(false), Description("When True Group and Node objects will be sorted (caseinsensitive) in their collections when being painted.")]
		public bool Sorted
		{
			get
			{
				return m_bSorted;
			}
			set
			{
				m_bSorted = value;
				if(m_bSorted)
				{
					ArrayList aGroups = new ArrayList();
					foreach(Group group in Groups)
						aGroups.Add(group);
					aGroups.Sort();
					GroupCollection oNewCollection = new GroupCollection(this);
					for(int i = 0; i < aGroups.Count; i++)
					{
						Group oGroup = aGroups[i] as Group;
						if(oGroup == null)
							continue;
						// Re-adding groups to the new collection must not raise GroupAdded, so
						// group events are suppressed around each Add.
						this.CanFireNodeEvent = false;
						oNewCollection.Add(oGroup);
						this.CanFireNodeEvent = true;
					}
					Groups = oNewCollection;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets currently selected group.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Group SelectedGroup
		{
			get
			{
				// The getter lazily picks the first group when none is stored, so it is null only
				// when there are no groups.
				if(m_oSelectedGroup == null && Groups.Count > 0)
					m_oSelectedGroup = Groups[0];
				return m_oSelectedGroup;
			}
			set
			{
				// A null value still selects the first group when any exist.
				if(value == null && Groups.Count > 0)
					value = Groups[0];

				// A selection refused by a Before event leaves the current group selected.
				if(value != null && CanFireNodeEvent)
				{
					value.Select();
					if(!value.IsSelected)
						return;
				}

				m_oSelectedGroup = value;
			}
		}

		/// <summary>
		/// Gets and sers currently selected node from currently selected group.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Node SelectedNode
		{
			get
			{
				if(m_oSelectedNode == null)
					foreach(Group group in Groups)
						foreach(Node node in group.Nodes)
						{
							m_oSelectedNode = node.GetSelectedNode();
							if(m_oSelectedNode != null)
								return m_oSelectedNode;
						}
				return m_oSelectedNode;
			}
			set
			{
				if(value == null)
					ClearNodeSelection();
				// A node that is being moved is stored as selected but Select is not called on it.
				else if(value.NodeMoving)
				{
					// Clear previous selection
					if(m_oSelectedNode != null)
						ClearAllSelection();
					m_oSelectedNode = value;
				}
				// Select clears the previous selection itself, and keeps it when a Before event
				// refuses the node.
				else
					value.Select();

				Invalidate();
			}
		}

		/// <summary>
		/// Gets navigator back color.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor
		{
			get
			{
				return Color.Transparent;
			}
			set
			{
				base.BackColor = value;
			}
		}

		#endregion

		#region Events
		/// <summary>
		/// Used to control scroll bar position using up and down arrows.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if(m_oSelectedGroup == null)
				return base.ProcessCmdKey(ref msg, keyData);

			// Keys aimed at child controls hosted in the group's panel are passed on untouched, so
			// those controls keep their own arrow and Tab handling.
			if(m_oSelectedGroup.IsPanelSubControlHandle(msg.HWnd))
				return base.ProcessCmdKey(ref msg, keyData);

			if(keyData == Keys.Up
				|| keyData == Keys.Down)
			{
				Node oSelectedNode = this.SelectedNode;

				if(oSelectedNode == null)
				{
					// With no selection, Up starts at the deepest last visible node and Down
					// starts at the first node. An empty group swallows the key.
					if(m_oSelectedGroup.Nodes.Count == 0)
						return true;
					if(keyData == Keys.Up)
					{
						oSelectedNode = m_oSelectedGroup.Nodes[m_oSelectedGroup.Nodes.Count-1];
						oSelectedNode = m_oSelectedGroup.GetNodeByOrder(oSelectedNode.GetMaxSubNodeOrder());
					}
					else
						oSelectedNode = m_oSelectedGroup.Nodes[0];
					oSelectedNode.Select();
					oSelectedNode.Draw();
					return true;
				}

				int nSelectedNodeOrder = oSelectedNode.NodeOrder;
				if(keyData == Keys.Up)
					nSelectedNodeOrder--;
				else
					nSelectedNodeOrder++;

				if(nSelectedNodeOrder < 0)
					return true;

				Node oNextNode = m_oSelectedGroup.GetNodeByOrder(nSelectedNodeOrder);
				if(oNextNode == null)
					return true;

				oNextNode.Select();
				oNextNode.Draw();
				return true;
			}

			if(keyData == Keys.Left)
			{
				Node oNode = this.SelectedNode;
				if(oNode == null)
					return true;
				if(!oNode.IsExpanded || oNode.Nodes.Count == 0)
					return true;
				oNode.Collapse();
				oNode.Draw();
				return true;
			}

			if(keyData == Keys.Right)
			{
				Node oNode = this.SelectedNode;
				if(oNode == null)
					return true;
				if(oNode.IsExpanded || oNode.Nodes.Count == 0)
					return true;
				oNode.Expand();
				oNode.Draw();
				return true;
			}

			if(keyData == (Keys.Tab | Keys.Shift))
			{
				// Shift+Tab on the first group and Tab on the last group return false, which lets
				// focus leave the control. m_bFocus is cleared because the control stops drawing
				// as focused.
				if(m_oSelectedGroup.Index == 0)
				{
					m_bFocus = false;
					return false;
				}
				Group oUpGroup = GetGroupAt(m_oSelectedGroup.Index-1);
				oUpGroup.Select();
				Invalidate();
				return true;
			}

			if(keyData == Keys.Tab)
			{
				if(m_oSelectedGroup.Index == Groups.Count-1)
				{
					m_bFocus = false;
					return false;
				}
				Group oDownGroup = GetGroupAt(m_oSelectedGroup.Index+1);
				oDownGroup.Select();
				Invalidate();
				return true;
			}

			if(keyData == Keys.Next
				|| keyData == Keys.Prior)
			{
				if(!Controls.Contains(m_oScrollBar))
					return true;

				int nScrollPos = m_oScrollBar.Value;
				if(m_mapScrollPos.Contains(m_oSelectedGroup))
					nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];

				if(keyData == Keys.Next)
					nScrollPos -= m_oScrollBar.LargeChange;
				else
					nScrollPos += m_oScrollBar.LargeChange;

				// Scroll positions are kept in 0 .. -m_nGroupScrollSize. Page Down therefore
				// subtracts LargeChange to move the content up.
				if(nScrollPos < -m_nGroupScrollSize)
					nScrollPos = -m_nGroupScrollSize;

				if(nScrollPos > 0)
					nScrollPos = 0;

				if(m_mapScrollPos.Contains(m_oSelectedGroup))
					m_mapScrollPos.Remove(m_oSelectedGroup);
				m_mapScrollPos.Add(m_oSelectedGroup, nScrollPos);
				Invalidate();
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Returns the group shown at a position: Group.Index is the position in text order when
		/// Sorted, which can differ from the position in Groups.
		/// </summary>
		internal Group GetGroupAt(int nIndex)
		{
			foreach(Group oGroup in Groups)
				if(oGroup.Index == nIndex)
					return oGroup;
			return null;
		}

		/// <summary>
		/// Toggles node selection on mouse click.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			if(m_oButtonClicked == System.Windows.Forms.MouseButtons.Right)
				return;

			Component oSubObject = GetSubObjectAtPoint(m_oMouseClickPoint);
			if(oSubObject is Group)
			{
				Group oGroup = oSubObject as Group;
				if(oGroup == null)
					return;
				if(oGroup.IsSelected)
					return;
				oGroup.Select();
				oGroup.ShowPanel();

				// The stored click point is reset to -1,-1 so a following OnDoubleClick cannot hit
				// the same rectangle again.
				m_oMouseClickPoint.X = -1; m_oMouseClickPoint.Y = -1;
				m_oButtonClicked = MouseButtons.None;
				return;
			}
			if(oSubObject is Node)
			{
				Node oNode = oSubObject as Node;
				InvokeNodeMouseClick(e, oNode);
				return;
			}
			// Only the +/- box rectangles are tested here. Clicks on node text have already
			// returned above.
			foreach(Rectangle oRect in m_mapItemBoxToRect.Values)
			{
				if(oRect.Contains(m_oMouseClickPoint.X, m_oMouseClickPoint.Y))
				{
					Node oNode = m_mapRectToItemBox[oRect] as Node;
					if(oNode.Nodes.Count > 0)
					{
						if(oNode.IsExpanded)
							oNode.Collapse();
						else
							oNode.Expand();
					}
					oNode.Draw();
					m_oMouseClickPoint.X = -1; m_oMouseClickPoint.Y = -1;
					m_oButtonClicked = MouseButtons.None;
					return;
				}
			}
			m_oMouseClickPoint.X = -1; m_oMouseClickPoint.Y = -1;
			m_oButtonClicked = MouseButtons.None;
			Invalidate();
		}

		/// <summary>
		/// Toggles node expanded state on mouse double-click.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);

			foreach(Rectangle oRect in m_mapRectToSubItem.Keys)
			{
				if(oRect.Contains(m_oMouseClickPoint.X, m_oMouseClickPoint.Y))
				{
					Node oNode = m_mapRectToSubItem[oRect] as Node;
					InvokeNodeMouseDblClick(e, oNode);
					if(oNode.IsExpanded && oNode.Nodes.Count > 0)
						oNode.Collapse();
					else if(!oNode.IsExpanded && oNode.Nodes.Count > 0)
						oNode.Expand();
					oNode.Draw();
					m_oMouseClickPoint.X = -1; m_oMouseClickPoint.Y = -1;
					m_oButtonClicked = MouseButtons.None;
					return;
				}
			}

		}

		/// <summary>
		/// Gets pressed mouse button.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			if(!Focused)
				Focus();

			m_oMouseClickPoint.X = e.X; m_oMouseClickPoint.Y = e.Y;
			m_oButtonClicked = e.Button;


			Component oSubObject = GetSubObjectAtPoint(m_oMouseClickPoint);
			if(oSubObject is Node)
				InvokeNodeMouseDown(e, oSubObject as Node);
			if(oSubObject is Group)
				InvokeGroupMouseDown(e, oSubObject as Group);

			if(oSubObject is Node)
			{
				Node oNode = oSubObject as Node;
				oNode.Select();
				oNode.Draw();
			}

			if(m_oButtonClicked == MouseButtons.Right)
			{
				if(oSubObject is Node)
				{
					Node oNode = oSubObject as Node;
					ContextMenu oContextMenu = oNode.GetContextMenu();
					if(oContextMenu == null)
						return;
					oContextMenu.Show(this, m_oMouseClickPoint);
				}
				else if(oSubObject is Group)
				{
					Group oGroup = oSubObject as Group;
					ContextMenu oContextMenu = oGroup.GetContextMenu();
					if(oContextMenu == null)
						return;
					oContextMenu.Show(this, m_oMouseClickPoint);
				}
			}
		}

		/// <summary>
		/// Gets released mouse button.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			Component oSubObject = GetSubObjectAtPoint(new Point(e.X, e.Y));
			if(oSubObject is Node)
				InvokeNodeMouseUp(e, oSubObject as Node);
			if(oSubObject is Group)
				InvokeGroupMouseUp(e, oSubObject as Group);
		}

		/// <summary>
		/// Determines which Node inside Outlook Group is being hovered by mouse cursor for proper on Node highlightning.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// This lock is static, so it is shared by every Navigator instance. OnPaint also skips
			// while it is set.
			if(m_bMouseMoveLocked)
				return;

			m_bMouseMoveLocked = true;
			HoverGroup = null;
			HighlightedNode = null;

			foreach(Rectangle oRectKey in m_mapRectToGroup.Keys)
			{
				if(oRectKey.Contains(e.X, e.Y))
				{
					Group oGroup = m_mapRectToGroup[oRectKey] as Group;
					if(oGroup == null)
					{
						m_bMouseMoveLocked = false;
						base.OnMouseMove(e);
						return;
					}
					// While hovering the selected group, the group's IsHover is still tracked so
					// enter and leave events pair up. HoverGroup itself stays null.
					if(oGroup.IsSelected)
					{
						m_bMouseMoveLocked = false;
						if(MouseOverGroup != null && MouseOverGroup != oGroup)
						{
							MouseOverGroup.IsHover = false;
							InvokeGroupMouseLeave(MouseOverGroup);
						}
						if(MouseOverGroup == null || MouseOverGroup != oGroup)
						{
							if(MouseOverGroup != null)
								MouseOverGroup.IsHover = false;
							MouseOverGroup = oGroup;
							oGroup.IsHover = true;
							InvokeGroupMouseEnter(MouseOverGroup);
						}
						base.OnMouseMove(e);
						InvokeGroupMouseMove(e, oGroup);
						return;
					}
					if(oGroup.IsHover)
					{
						m_bMouseMoveLocked = false;
						base.OnMouseMove(e);
						InvokeGroupMouseMove(e, oGroup);
						return;
					}
					if(MouseOverGroup != null && MouseOverGroup != oGroup)
					{
						InvokeGroupMouseLeave(MouseOverGroup);
						MouseOverGroup.IsHover = false;
					}

					m_bMouseMoveLocked = false;
					HoverGroup = oGroup;
					if(MouseOverGroup != oGroup)
					{
						MouseOverGroup = oGroup;
						oGroup.IsHover = true;
						InvokeGroupMouseEnter(oGroup);
					}
					base.OnMouseMove(e);
					InvokeGroupMouseMove(e, oGroup);
					return;
				}
			}

			if(Style.TrackNodeHover)
			{
				foreach(Rectangle oRect in m_mapRectToSubItem.Keys)
				{
					if(oRect.Contains(e.X, e.Y))
					{
						Node oNode = m_mapRectToSubItem[oRect] as Node;
						if(oNode == null || !oNode.CanSelect)
						{
							base.OnMouseMove(e);
							m_bMouseMoveLocked = false;
							return;
						}

						if(HighlightedNode == oNode)
						{
							m_bMouseMoveLocked = false;
							base.OnMouseMove(e);
							InvokeNodeMouseMove(e, oNode);
							return;
						}

						HighlightedNode = oNode;
						m_bMouseMoveLocked = false;
						{
							Invalidate();
						}

						// A node leave is raised before the enter for the new node. When the
						// pointer comes from a group header, the group leave is raised too and
						// MouseOverGroup is cleared.
						if(MouseOverNode != null && MouseOverNode != oNode)
							InvokeNodeMouseLeave(MouseOverNode);
						if(MouseOverGroup != null)
						{
							MouseOverNode = oNode;
							InvokeGroupMouseLeave(MouseOverGroup);
							InvokeNodeMouseEnter(MouseOverNode);
							MouseOverGroup.IsHover = false;
							MouseOverGroup = null;
						}
						if(MouseOverNode != oNode)
						{
							MouseOverNode = oNode;
							InvokeNodeMouseEnter(MouseOverNode);
						}
						base.OnMouseMove(e);
						InvokeNodeMouseMove(e, oNode);
						Invalidate();
						return;
					}
				}
			}
			else
			{
				foreach(Rectangle oRect in m_mapRectToSubItem.Keys)
				{
					if(oRect.Contains(e.X, e.Y))
					{
						Node oNode = m_mapRectToSubItem[oRect] as Node;
						if(oNode == null)
						{
							base.OnMouseMove(e);
							m_bMouseMoveLocked = false;
							return;
						}
						m_bMouseMoveLocked = false;
						if(MouseOverNode != null && MouseOverNode != oNode)
							InvokeNodeMouseLeave(MouseOverNode);
						if(MouseOverGroup != null)
						{
							MouseOverNode = oNode;
							InvokeGroupMouseLeave(MouseOverGroup);
							InvokeNodeMouseEnter(MouseOverNode);
							MouseOverGroup.IsHover = false;
							MouseOverGroup = null;
						}
						if(MouseOverNode != oNode)
						{
							MouseOverNode = oNode;
							InvokeNodeMouseEnter(MouseOverNode);
						}
						base.OnMouseMove(e);
						InvokeNodeMouseMove(e, oNode);
						Invalidate();
						return;
					}
				}
			}


			// The pointer is over no group and no node, so any pending leave events are raised and
			// hover state is dropped.
			m_bMouseMoveLocked = false;
			{
				bool bMouseLeave = false;
				HoverGroup = null;
				HighlightedNode = null;
				if(MouseOverNode != null)
				{
					InvokeNodeMouseLeave(MouseOverNode);
					bMouseLeave = true;
				}
				MouseOverNode = null;
				if(MouseOverGroup != null)
				{
					InvokeGroupMouseLeave(MouseOverGroup);
					MouseOverGroup.IsHover = false;
				}
				MouseOverGroup = null;
				if(bMouseLeave)
					Invalidate();
			}
		}

		/// <summary>
		/// Clears some aromatization applied to Navigator highlighting.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			ClearDesignHighlight();
			ClearHover();
			m_bFocus = false;
			if(MouseOverNode != null)
				InvokeNodeMouseLeave(MouseOverNode);
			MouseOverNode = null;
			if(MouseOverGroup != null)
				InvokeGroupMouseLeave(MouseOverGroup);
			MouseOverGroup = null;
			HighlightedNode = null;
			m_oDragOverGroup = null;
			m_oDragOverNode = null;
			Invalidate();
		}

		/// <summary>
		/// Marks the navigator as hovered and repaints it.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			m_bFocus = true;
			Invalidate();
		}

		/// <summary>
		/// Used for mouse wheel user vertical scroll navigation.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if(m_oSelectedGroup == null)
				return;
			int nScrollPos = m_oScrollBar.Value;
			if(m_mapScrollPos.Contains(m_oSelectedGroup))
				nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];

			if(e.Delta > 0)
				nScrollPos += m_oScrollBar.SmallChange;
			else
				nScrollPos -= m_oScrollBar.SmallChange;

			if(nScrollPos < -m_nGroupScrollSize)
				nScrollPos = -m_nGroupScrollSize;

			if(nScrollPos > 0)
				nScrollPos = 0;

			if(m_mapScrollPos.Contains(m_oSelectedGroup))
				m_mapScrollPos.Remove(m_oSelectedGroup);
			m_mapScrollPos.Add(m_oSelectedGroup, nScrollPos);
			Invalidate();
		}
		/// <summary>
		/// Invalidates the navigator.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Invalidate();
		}

		/// <summary>
		/// Performs grabbed node drop, after DND operation is completed.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			// Drag coordinates are in screen space. They are converted before hit-testing against
			// the client-space rectangles.
			Component oSubObject = GetSubObjectAtPoint(PointToClient(new Point(drgevent.X, drgevent.Y)));
			if(oSubObject is Node)
				InvokeNodeDragDrop(drgevent, oSubObject as Node);
			if(oSubObject is Group)
				InvokeGroupDragDrop(drgevent, oSubObject as Group);
			m_oDragOverGroup = null;
			m_oDragOverNode = null;
			Invalidate();
			base.OnDragDrop(drgevent);
		}

		/// <summary>
		/// Determines what happens when node is being dragged and performs neccessary node placeholder painting.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			Point oPoint = PointToClient(new Point(drgevent.X, drgevent.Y));
			Component oSubObject = GetSubObjectAtPoint(oPoint);
			if(oSubObject is Node)
			{
				if(m_oDragOverGroup != null)
					InvokeGroupDragLeave(drgevent, m_oDragOverGroup);
				m_oDragOverGroup = null;
				if(m_oDragOverNode != oSubObject)
				{
					if(m_oDragOverNode != null)
						InvokeNodeDragLeave(drgevent, m_oDragOverNode);
					InvokeNodeDragEnter(drgevent, oSubObject as Node);
				}
				InvokeNodeDragOver(drgevent, oSubObject as Node);
				m_oDragOverNode = oSubObject as Node;
				if(Style.TrackNodeHover)
					HighlightedNode = m_oDragOverNode;
				this.Invalidate();
			}
			if(oSubObject is Group)
			{
				if(m_oDragOverNode != null)
					InvokeNodeDragLeave(drgevent, m_oDragOverNode);
				m_oDragOverNode = null;
				HighlightedNode = null;
				if(m_oDragOverGroup != oSubObject)
				{
					if(m_oDragOverGroup != null)
						InvokeGroupDragLeave(drgevent, m_oDragOverGroup);
					InvokeGroupDragEnter(drgevent, oSubObject as Group);
				}
				m_oDragOverGroup = oSubObject as Group;
				InvokeGroupDragOver(drgevent, oSubObject as Group);
			}
			if(oSubObject == null)
			{
				if(m_oDragOverNode != null)
					InvokeNodeDragLeave(drgevent, m_oDragOverNode);
				if(m_oDragOverGroup != null)
					InvokeGroupDragLeave(drgevent, m_oDragOverGroup);
				m_oDragOverGroup = null;
				m_oDragOverNode = null;
				HighlightedNode = null;
				Invalidate();
			}
			if(Controls.Contains(m_oScrollBar) && m_oSelectedGroup != null)
			{
				// Edge zones for auto-scroll. For example, Height 300, 5 groups, the selected
				// group at order 1 and GroupSize 26 leave 3 headers below it. nOutlookHeight is
				// then 300 - 78 = 222, and the bottom zone is y 213..221.
				int nGroupsBelowSelected = Groups.Count - m_oSelectedGroup.GroupOrder - 1;
				int nGroupHeadersBottom = m_oSelectedGroup.GroupOrder * (int)Style.GroupSize;
				int nOutlookHeight = Height - ((int)Style.GroupSize * nGroupsBelowSelected);
				// Within 10 px above the bottom of the item area, scrolling goes down. Just under
				// the selected header (GroupSize + 10 px), it goes up. The running flags stop a
				// new thread from starting on every DragOver.
				if(oPoint.Y < nOutlookHeight && nOutlookHeight - oPoint.Y < 10 && !m_bDragScrollDownRunning)
				{
					if(m_oDragScrollThread != null)
					{
						try
						{
							m_oDragScrollThread.Abort();
						}
						catch{}
					}
					m_oDragScrollThread = new Thread(new ThreadStart(OnDragScrollDown));
					m_oDragScrollThread.Start();
				}
				else if(oPoint.Y < nOutlookHeight && oPoint.Y > nGroupHeadersBottom && oPoint.Y < nGroupHeadersBottom + (int)Style.GroupSize + 10 && !m_bDragScrollUpRunning)
				{
					if(m_oDragScrollThread != null)
					{
						try
						{
							m_oDragScrollThread.Abort();
						}
						catch{}
					}
					m_oDragScrollThread = new Thread(new ThreadStart(OnDragScrollUp));
					m_oDragScrollThread.Start();
				}
				else
				{
					if(m_oDragScrollThread != null)
					{
						try
						{
							m_oDragScrollThread.Abort();
						}
						catch{}
					}
					// Outside both zones, the flags are reset so a later DragOver can start
					// scrolling again.
					m_bDragScrollDownRunning = false;
					m_bDragScrollUpRunning = false;
				}
			}
			base.OnDragOver(drgevent);
		}

		/// <summary>
		/// Performs extra job at the beginning of drag-and-drop operation.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);
		}

		/// <summary>
		/// Performs extra job at the end of drag-and-drop operation.
		/// </summary>
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave (e);
			if(m_oDragOverGroup != null)
				InvokeGroupDragLeave(null, m_oDragOverGroup);
			if(m_oDragOverNode != null)
				InvokeNodeDragLeave(null, m_oDragOverNode);
			m_oDragOverGroup = null;
			m_oDragOverNode = null;
			MouseOverGroup = null;
			MouseOverNode = null;
			HighlightedNode = null;
			Invalidate();
		}

		/// <summary>
		/// Keeps the background transparent.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// The control always paints as transparent, and the BackColor getter always returns
			// Transparent, whatever is set.
			if(BackColor != Color.Transparent)
				BackColor = Color.Transparent;
			base.OnPaintBackground(pevent);
			pevent.Graphics.FillRectangle(Brushes.Transparent, 0, 0, Width, Height);
		}

		/// <summary>
		/// Begin painting - smooth out all the edges, you do this creating Navigator database and painting areas and objects.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);

			// Once the evaluation has ended and there is no license, nothing is painted. Hit-test
			// maps then stay empty, so mouse and drag handling find no groups or nodes.
			if(m_License == null && m_EvalEnd)
				return;

			try
			{
				// Re-entry guard. PaintGroups can trigger a Refresh through FitPanelImpl or
				// scroll-bar changes, and a nested paint would clear the hit-test maps halfway
				// through.
				if(m_bPaintLocked)
					return;
				// The paint is skipped while OnMouseMove is running. That handler reads the
				// hit-test maps that painting clears and refills.
				if(m_bMouseMoveLocked)
					return;

				m_bPaintLocked = true;

				// Maps the Style.GroupSize enum to pixel heights: Large 34, Normal 26, Small 18.
				if(Style.GroupSize == ObriRex.Navigator.GroupSize.Large)
					this.GroupSize = 34;
				if(Style.GroupSize == ObriRex.Navigator.GroupSize.Small)
					this.GroupSize = 18;
				if(Style.GroupSize == ObriRex.Navigator.GroupSize.Normal)
					this.GroupSize = 26;

				bool bInit = true;
				foreach(Group oGroup in Groups)
				{
					if(oGroup.IsSelected)
					{
						bInit = false;
						break;
					}
				}
				// If no group is marked selected, the first group is selected. In design mode its
				// nodes are expanded so they can be edited.
				if(bInit)
				{
					if(Groups.Count > 0)
					{
						m_oSelectedGroup = Groups[0];
						if(!Groups[0].IsSelected)
							Groups[0].Select();
						if(IsDesignMode)
							Groups[0].ExpandAll();
					}

					RecalcLayout();
				}

				// Clear pointer references
				m_mapGroupToRect.Clear();
				m_mapRectToGroup.Clear();
				m_mapRectToSubItem.Clear();
				m_mapSubItemToRect.Clear();
				m_mapRectToItemBox.Clear();
				m_mapItemBoxToRect.Clear();

				Style.Parent = this;

				PaintBackground(pe.Graphics);
				if(this.Theme == NavigatorTheme.Messenger && Groups.Count > 0)
				{
					Pen oOuterMessengerBorder = new Pen(Color.FromArgb(0, 51, 153));
					pe.Graphics.DrawLine(oOuterMessengerBorder, 30, 0, 30, this.Height-5);
					oOuterMessengerBorder.Dispose();
				}

				PaintGroups(pe.Graphics);
				if(this.Theme == NavigatorTheme.Messenger && Groups.Count > 0)
				{
					Pen oOuterMessengerBorder = new Pen(Color.FromArgb(0, 51, 153));
					pe.Graphics.DrawLine(oOuterMessengerBorder, 31, Height-4, 31, Height-3);
					pe.Graphics.DrawLine(oOuterMessengerBorder, 32, Height-2, 33, Height-2);
					pe.Graphics.DrawLine(oOuterMessengerBorder, 34, Height-1, this.Width-5, Height-1);
					pe.Graphics.DrawLine(oOuterMessengerBorder, this.Width-4, Height-2, this.Width-3, Height-2);
					pe.Graphics.DrawLine(oOuterMessengerBorder, this.Width-2, Height-3, this.Width-2, Height-4);
					pe.Graphics.DrawLine(oOuterMessengerBorder, this.Width-1, Height-5, this.Width-1, 4);
					pe.Graphics.DrawLine(oOuterMessengerBorder, this.Width-2, 3, this.Width-2, 2);
					pe.Graphics.DrawLine(oOuterMessengerBorder, this.Width-3, 1, this.Width-4, 1);
					pe.Graphics.DrawLine(oOuterMessengerBorder, this.Width-5, 0, 31, 0);
					oOuterMessengerBorder.Dispose();
				}



				PaintDropLines(pe.Graphics);
				if(Theme == NavigatorTheme.Classic)
				{
					if(Style.BorderStyle == BorderStyle.Raised)
						PaintOutsetNavigatorBorder(pe.Graphics);
					if(Style.BorderStyle == BorderStyle.Sunken)
						PaintInsetNavigatorBorder(pe.Graphics);
				}
				if(Controls.Contains(m_oScrollBar))
					m_oScrollBar.Refresh();
				m_bPaintLocked = false;
			}
			catch(Exception exc)
			{
				System.Console.Out.Write(exc.ToString());
				// The lock is released on failure too. A stuck m_bPaintLocked would stop every
				// later paint.
				m_bPaintLocked = false;
			}
		}

		/// <summary>
		/// Stores the scroll position of the selected group when the scroll bar is moved.
		/// </summary>
		internal void OnScrollItems(object sender, ScrollEventArgs e)
		{
			if(m_oSelectedGroup == null)
				return;
			int nScrollPos = -e.NewValue;
			if(m_mapScrollPos.Contains(m_oSelectedGroup))
				m_mapScrollPos.Remove(m_oSelectedGroup);
			m_mapScrollPos.Add(m_oSelectedGroup, nScrollPos);
			Invalidate();
		}

		private void OnScrollMouseEnter(object sender, EventArgs e)
		{
			m_bFocus = true;
			Invalidate();
		}

		private void OnScrollMouseLeave(object sender, EventArgs e)
		{
			m_bFocus = false;
			Invalidate();
		}

		/// <summary>
		/// Marks the navigator as focused and repaints it.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_bUserFocus = true;
			Invalidate();
		}

		/// <summary>
		/// Marks the navigator as not focused and repaints it.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			m_bUserFocus = false;
			Invalidate();
		}
		#endregion
		
		#region Painting and Measure functions
		/// <summary>
		/// Paints navigator outset border, used by default.
		/// </summary>
		private void PaintOutsetNavigatorBorder(Graphics oGraphics)
		{
			oGraphics.SetClip(new Rectangle(0,0,Width, Height));
			if(Groups.Count == 0)
				return;

			m_oPen.Color = Color.FromArgb(250, 251, 250);
			oGraphics.DrawLine(m_oPen, 0, 0, Width-1, 0);

			m_oPen.Color = Color.FromArgb(202, 203, 202);
			oGraphics.DrawLine(m_oPen, 0, 1, Width-2, 1);

			m_oPen.Color = Color.FromArgb(152, 152, 152);
			oGraphics.DrawLine(m_oPen, Width-2, 1, Width-2, Height-2);

			m_oPen.Color = Color.FromArgb(128, 128, 128);
			oGraphics.DrawLine(m_oPen, Width-1, 0, Width-1, Height-1);

			int nOffset = 2;
			// When the selected group is last there are no closed headers below, so the bottom
			// border starts at GroupSize instead of 2 px.
			if(m_oSelectedGroup.Index == Groups.Count - 1)
				nOffset = this.GroupSize;

			m_oPen.Color = Color.FromArgb(152, 152, 152);
			oGraphics.DrawLine(m_oPen, nOffset-1, Height-2, Width-2, Height-2);

			m_oPen.Color = Color.FromArgb(128, 128, 128);
			oGraphics.DrawLine(m_oPen, nOffset-2, Height-1, Width-1, Height-1);
			// vo vnutri
			int nSelectedGroup = m_oSelectedGroup.Index;
			int nGroupsBelowSelected = Groups.Count - (nSelectedGroup + 1);
			// The top of the closed headers below the selection. For example, Height 300, 5
			// groups, index 1 and GroupSize 26 give 300 - 5 - 78 = 217.
			int nVerticalOffset = Height - 5 - (nGroupsBelowSelected * (this.GroupSize));

			if(nOffset != this.GroupSize)
			{

				m_oPen.Color = Color.FromArgb(250, 251, 250);
				oGraphics.DrawLine(m_oPen, nOffset-2, Height-1, nOffset-2, nVerticalOffset);

				m_oPen.Color = Color.FromArgb(202, 203, 202);
				oGraphics.DrawLine(m_oPen, nOffset-1, Height-2, nOffset-1, nVerticalOffset);

			}


			if(nOffset != this.GroupSize)
			{

				m_oPen.Color = Color.FromArgb(250, 251, 250);
				oGraphics.DrawLine(m_oPen, 0, nVerticalOffset, this.GroupSize-2, nVerticalOffset);

				m_oPen.Color = Color.FromArgb(202, 203, 202);
				oGraphics.DrawLine(m_oPen, 0, nVerticalOffset-1, this.GroupSize-3, nVerticalOffset-1);

			}

			// For example, index 1 and GroupSize 26 give 2 * 26 + 3 = 55.
			int nSelectedGroupBottom = ((nSelectedGroup + 1) * this.GroupSize)+3; // +1 zo sameho bodu(jedno vonkat do vnutra), dalsi +1 kvoli ciare

			if(nOffset != this.GroupSize)
			{
				m_oPen.Color = Color.FromArgb(202, 203, 202);
				oGraphics.DrawLine(m_oPen, this.GroupSize-3, nVerticalOffset-1, this.GroupSize-3, nSelectedGroupBottom);

				m_oPen.Color = Color.FromArgb(250, 251, 250);
				oGraphics.DrawLine(m_oPen, this.GroupSize-2, nVerticalOffset, this.GroupSize-2, nSelectedGroupBottom);
			}
			else
			{
				m_oPen.Color = Color.FromArgb(202, 203, 202);
				oGraphics.DrawLine(m_oPen, this.GroupSize-3, nVerticalOffset+3, this.GroupSize-3, nSelectedGroupBottom);
				m_oPen.Color = Color.FromArgb(250, 251, 250);
				oGraphics.DrawLine(m_oPen, this.GroupSize-2, nVerticalOffset+2, this.GroupSize-2, nSelectedGroupBottom);
			}

			m_oPen.Color = Color.FromArgb(152, 152, 152);
			oGraphics.DrawLine(m_oPen, 0, nSelectedGroupBottom, this.GroupSize-2, nSelectedGroupBottom);

			m_oPen.Color = Color.FromArgb(128, 128, 128);
			oGraphics.DrawLine(m_oPen, 0, nSelectedGroupBottom+1, this.GroupSize-3, nSelectedGroupBottom+1);

			m_oPen.Color = Color.FromArgb(202, 203, 202);
			oGraphics.DrawLine(m_oPen, 0, 0, 0, nSelectedGroupBottom+1);

			m_oPen.Color = Color.FromArgb(250, 251, 250);
			oGraphics.DrawLine(m_oPen, 1, 1, 1, nSelectedGroupBottom);
		}

		/// <summary>
		/// Paints navigator inset border, if Style.BorderStyle is Sunken.
		/// </summary>
		private void PaintInsetNavigatorBorder(Graphics oGraphics)
		{
			oGraphics.SetClip(new Rectangle(0,0,Width, Height));
			if(Groups.Count == 0)
				return;

			m_oPen.Color = Color.FromArgb(160, 160, 160);
			oGraphics.DrawLine(m_oPen, 0, 0, Width-1, 0);

			m_oPen.Color = Color.FromArgb(184, 184, 184);
			oGraphics.DrawLine(m_oPen, 0, 1, Width-2, 1);

			m_oPen.Color = Color.FromArgb(255, 255, 255);
			oGraphics.DrawLine(m_oPen, Width-2, 2, Width-2, Height-2);

			m_oPen.Color = Color.FromArgb(250, 251, 250);
			oGraphics.DrawLine(m_oPen, Width-1, 1, Width-1, Height-1);

			int nOffset = 2;
			if(m_oSelectedGroup.Index == Groups.Count - 1)
				nOffset = this.GroupSize;

			m_oPen.Color = Color.FromArgb(202, 203, 202);
			oGraphics.DrawLine(m_oPen, nOffset-2, Height-2, Width-3, Height-2);

			m_oPen.Color = Color.FromArgb(250, 251, 250);
			oGraphics.DrawLine(m_oPen, nOffset-3, Height-1, Width-2, Height-1);
			// vo vnutri
			int nSelectedGroup = m_oSelectedGroup.Index;
			int nGroupsBelowSelected = Groups.Count - (nSelectedGroup + 1);
			int nVerticalOffset = Height - 5 - (nGroupsBelowSelected * (this.GroupSize));

			if(nOffset != this.GroupSize)
			{
				m_oPen.Color = Color.FromArgb(160, 160, 160);
				oGraphics.DrawLine(m_oPen, nOffset-2, Height-1, nOffset-2, nVerticalOffset);

				m_oPen.Color = Color.FromArgb(184, 184, 184);
				oGraphics.DrawLine(m_oPen, nOffset-1, Height-2, nOffset-1, nVerticalOffset);

			}

			if(nOffset != this.GroupSize)
			{
				m_oPen.Color = Color.FromArgb(160, 160, 160);
				oGraphics.DrawLine(m_oPen, 0, nVerticalOffset+1, this.GroupSize-2, nVerticalOffset+1);

				m_oPen.Color = Color.FromArgb(184, 184, 184);
				oGraphics.DrawLine(m_oPen, 0, nVerticalOffset, this.GroupSize-3, nVerticalOffset);
			}



			int nSelectedGroupBottom = ((nSelectedGroup + 1) * this.GroupSize)+3; // +1 zo sameho bodu(jedno vonkat do vnutra), dalsi +1 kvoli ciare

			if(nOffset != this.GroupSize)
			{
				m_oPen.Color = Color.FromArgb(184, 184, 184);
				oGraphics.DrawLine(m_oPen, this.GroupSize-3, nVerticalOffset-1, this.GroupSize-3, nSelectedGroupBottom);
				m_oPen.Color = Color.FromArgb(160, 160, 160);
				oGraphics.DrawLine(m_oPen, this.GroupSize-2, nVerticalOffset, this.GroupSize-2, nSelectedGroupBottom);
			}
			else
			{
				m_oPen.Color = Color.FromArgb(184, 184, 184);
				oGraphics.DrawLine(m_oPen, this.GroupSize-3, nVerticalOffset+3, this.GroupSize-3, nSelectedGroupBottom);
				m_oPen.Color = Color.FromArgb(160, 160, 160);
				oGraphics.DrawLine(m_oPen, this.GroupSize-2, nVerticalOffset+2, this.GroupSize-2, nSelectedGroupBottom);
			}

			m_oPen.Color = Color.FromArgb(202, 203, 202);
			oGraphics.DrawLine(m_oPen, 0, nSelectedGroupBottom, this.GroupSize-2, nSelectedGroupBottom);

			m_oPen.Color = Color.FromArgb(250, 251, 250);
			oGraphics.DrawLine(m_oPen, 0, nSelectedGroupBottom+1, this.GroupSize-3, nSelectedGroupBottom+1);

			m_oPen.Color = Color.FromArgb(184, 184, 184);
			oGraphics.DrawLine(m_oPen, 0, 0, 0, nSelectedGroupBottom+1);

			m_oPen.Color = Color.FromArgb(160, 160, 160);
			oGraphics.DrawLine(m_oPen, 1, 1, 1, nSelectedGroupBottom);
		}

		/// <summary>
		/// Paints drag-And-drop lines.
		/// </summary>
		protected virtual void PaintDropLines(Graphics oGraphics)
		{
			if(m_License == null && m_EvalEnd)
				return;
			if(!this.IsDesignMode)
				return;
			if(DragDropNode != null)
				DragDropNode.Paint(this, oGraphics);
			if(DragDropGroup != null)
				DragDropGroup.Paint(this, oGraphics);
		}

		/// <summary>
		/// Invalidates the navigator.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if(Theme == NavigatorTheme.Messenger)
			{
				// The Messenger theme needs 48 px per group. Any smaller height is raised to that.
				if((this.Groups.Count * 48) > this.Height)
					this.Height = this.Groups.Count * 48;
				else
					base.OnResize(e);
				this.Invalidate();
				return;
			}
			// Minimum height is three spare header heights. For example, 5 groups at 26 px need (5
			// + 3) * 26 = 208 px.
			if((this.Groups.Count + 3) * this.GroupSize > this.Height)
				this.Height = (this.Groups.Count + 3) * this.GroupSize;
			else
				base.OnResize(e);
			this.Invalidate();
		}

		/// <summary>
		/// Paint Navigator background.
		/// </summary>
		protected virtual void PaintBackground(Graphics oGraphics)
		{
			if(m_License == null && m_EvalEnd)
				return;
			Brush oOutlookBackBrush = Brushes.Transparent;
			if(Groups.Count == 0)
			{
				oOutlookBackBrush = Brushes.White;
				oGraphics.FillRectangle(oOutlookBackBrush, GroupSize, 0, Width-GroupSize, Height);
			}
		}

		/// <summary>
		/// Paints all groups.
		/// </summary>
		protected virtual void PaintGroups(Graphics oGraphics)
		{
			if(m_License == null && m_EvalEnd)
				return;
			if(IsDesignMode && Groups.Count == 0)
			{
				string sAdd = "Please, use right click mouse to add groups and nodes.";
				SizeF oSize = oGraphics.MeasureString(sAdd, this.Font);
				oGraphics.DrawString(sAdd, this.Font, Brushes.Gray, new Rectangle(GroupSize+1, (int)((double)Height/2.0)-(int)((double)oSize.Height/2.0), Width-GroupSize-1, (int)((double)Height/2.0)), new StringFormat());
				return;
			}
			try
			{

				#region Paint Groups

				int nGroupOrdinaryTop = 0;
				int nVisibleGroupOrder = 0;
				Group oSelectedGroup = null;

				if(Theme == NavigatorTheme.Classic)
				{
					if(Style.BorderStyle == BorderStyle.Raised || Style.BorderStyle == BorderStyle.Sunken)
						nGroupOrdinaryTop = 2;
				}
				GroupPainter oGroupPainter = new GroupPainter(this);
				int nGroupInAreaTop = -1;
				// Draw closed under selected
				if(m_bSorted)
				{
					ArrayList aSortedGroups = new ArrayList();
					foreach(Group group in Groups)
					{
						aSortedGroups.Add(group);
					}
					aSortedGroups.Sort();
					foreach(Group oSortedGroup in aSortedGroups)
					{
						if(oSortedGroup == null)
							continue;
						
						oSortedGroup.GroupOrder = nVisibleGroupOrder;

						if(!oSortedGroup.IsSelected)
						{
							oGroupPainter.PaintGroupClosed(oSortedGroup, oGraphics, ref nGroupOrdinaryTop);
						}
						else
						{
							oSelectedGroup = oSortedGroup;
							if(Theme == NavigatorTheme.Messenger)
							{
								nGroupInAreaTop = nGroupOrdinaryTop;
								oGroupPainter.PaintGroupExpandedTheme1(oSortedGroup, oGraphics, ref nGroupOrdinaryTop, false);
							}
							else
								oGroupPainter.PaintGroupExpanded(oSortedGroup, oGraphics, ref nGroupOrdinaryTop);
						}
						nVisibleGroupOrder++;
					}
				}
				else
				{
					foreach(Group oSortedGroup in Groups)
					{
						if(oSortedGroup == null)
							continue;
						oSortedGroup.GroupOrder = nVisibleGroupOrder;
						if(!oSortedGroup.IsSelected)
						{
							oGroupPainter.PaintGroupClosed(oSortedGroup, oGraphics, ref nGroupOrdinaryTop);
						}
						else
						{
							oSelectedGroup = oSortedGroup;
							if(Theme == NavigatorTheme.Messenger)
							{
								nGroupInAreaTop = nGroupOrdinaryTop;
								oGroupPainter.PaintGroupExpandedTheme1(oSortedGroup, oGraphics, ref nGroupOrdinaryTop, false);
							}
							else
								oGroupPainter.PaintGroupExpanded(oSortedGroup, oGraphics, ref nGroupOrdinaryTop);
						}
						nVisibleGroupOrder++;
					}
				}
				// Draw on top
				if(Theme == NavigatorTheme.Messenger && Groups.Count > 0)
				{
					// Closed Messenger headers are repainted in reverse order, and the selected
					// group is painted last. This places the selected group on top wherever the
					// headers overlap.
					for(int i = this.Groups.Count - 1; i >= 0; i--)
					{
						Group oGroup = this.Groups[i];
						if(oGroup != oSelectedGroup)
						{
							Rectangle oRect = GetGroupRect(oGroup);
							int nTop = oRect.Top;
							oGroupPainter.PaintGroupClosedTheme1(oGroup, oGraphics, ref nTop);
						}
					}
					oGroupPainter.PaintGroupExpandedTheme1(oSelectedGroup, oGraphics, ref nGroupInAreaTop, true);
				}

				if(SelectedGroup != null)
					SelectedGroup.FitPanelImpl();
				#endregion

				#region Paint Scrollbar
				if(Theme == NavigatorTheme.Classic)
				{
					if(oSelectedGroup == null || Groups.Count == 0)
					{
						Controls.Remove(m_oScrollBar);
						return;
					}
	
					int nCalcItemHeight = CalcItemHeight(oSelectedGroup, oGraphics);
					
					Rectangle oGroupHeaderRect = (Rectangle)m_mapGroupToRect[oSelectedGroup];
	
					Rectangle oGroupHeaderRectNext = Rectangle.Empty;
					if(oSelectedGroup.GroupOrder == Groups.Count - 1)
						oGroupHeaderRectNext = new Rectangle(0, Height - 1, Width, 1);
					else
					{
						Group oNextGroup = null;
						foreach(Group oGroup in Groups)
						{
							if(oGroup.GroupOrder == oSelectedGroup.GroupOrder + 1)
							{
								oNextGroup = oGroup;
								break;
							}
						}
						if(oNextGroup == null)
							return;
	
						object oRectNext = m_mapGroupToRect[oNextGroup];
						if(oRectNext == null)
							return;
	
						if(oRectNext != null)
							oGroupHeaderRectNext = (Rectangle)oRectNext;
					}
	
					if(oGroupHeaderRectNext == Rectangle.Empty)
						return;
	
					int nItemsDrawingSpace =
						oGroupHeaderRectNext.Top
						- (oGroupHeaderRect.Top + oGroupHeaderRect.Height);
	
					if(SelectedGroup.Panel != null)
						nItemsDrawingSpace -= (SelectedGroup.Panel.Height + 6);
	
					m_nGroupDrawingSize = nItemsDrawingSpace;
					// Scroll range in pixels. For example, 500 px of items in 300 px of space with
					// GroupSize 26 gives 500 - 300 + 26 = 226. Scroll positions run from 0 down to
					// -226.
					m_nGroupScrollSize = nCalcItemHeight - nItemsDrawingSpace + GroupSize;
	
					// Adding the scroll bar narrows the drawing width. The maps are therefore
					// cleared and the groups repainted once, so node rectangles match the narrower
					// area.
					if(nCalcItemHeight > nItemsDrawingSpace)
					{
						bool bClearMap = false;
						if(!Controls.Contains(m_oScrollBar))
						{
							bClearMap = true;
							Controls.Add(m_oScrollBar);
						}
						if(Style.BorderStyle == BorderStyle.Raised || Style.BorderStyle == BorderStyle.Sunken)
							m_oScrollBar.Left = Width - m_oScrollBar.Width-3;
						else
							m_oScrollBar.Left = Width - m_oScrollBar.Width-1;
						m_oScrollBar.Height = nItemsDrawingSpace;
	
						if(SelectedGroup.Panel != null)
						{
							if(SelectedGroup.Panel.Dock == GroupPanelDock.Top)
								m_oScrollBar.Top = SelectedGroup.Panel.Bottom + 4;
							else
								m_oScrollBar.Top = oGroupHeaderRect.Top + oGroupHeaderRect.Height;
						}
						else
							m_oScrollBar.Top = oGroupHeaderRect.Top + oGroupHeaderRect.Height;
						m_oScrollBar.Maximum = nCalcItemHeight + GroupSize;
	
						if(m_oSelectedGroup == null)
						{
							foreach(Group oGroup in Groups)
								if(oGroup.IsSelected)
								{
									m_oSelectedGroup = oGroup;
									break;
								}
						}
	
						if(m_oSelectedGroup != null && nItemsDrawingSpace > 0)
						{
							int nScrollPos = 0;
							try
							{
								nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];
							}
							catch{}
	
							// Stored positions are negative (0 is the top) while the scroll bar
							// value is positive, so the stored value is negated and clamped to the
							// bar's range.
							if(-nScrollPos < m_oScrollBar.Minimum)
								nScrollPos = -m_oScrollBar.Minimum;
	
							if(-nScrollPos > m_oScrollBar.Maximum)
								nScrollPos = -m_oScrollBar.Maximum;
	
							m_oScrollBar.Value = -nScrollPos;
		
							m_oScrollBar.LargeChange = nItemsDrawingSpace;
							// For example, LargeChange 300 gives a SmallChange of 60. The wheel
							// and drag-scroll move by this step.
							m_oScrollBar.SmallChange = (int)((float)m_oScrollBar.LargeChange/(float)5);
						}
	
						if(bClearMap)
						{
							m_mapGroupToRect.Clear();
							m_mapRectToGroup.Clear();
							m_mapRectToSubItem.Clear();
							m_mapSubItemToRect.Clear();
							m_mapRectToItemBox.Clear();
							m_mapItemBoxToRect.Clear();
							PaintGroups(oGraphics);
						}		
					}
					else
						if(Controls.Contains(m_oScrollBar))
					{
						Controls.Remove(m_oScrollBar);
						m_mapGroupToRect.Clear();
						m_mapRectToGroup.Clear();
						m_mapRectToSubItem.Clear();
						m_mapSubItemToRect.Clear();
						m_mapRectToItemBox.Clear();
						m_mapItemBoxToRect.Clear();
						PaintGroups(oGraphics);
					}
				}
				else if(Theme == NavigatorTheme.WindowsXP)
				{
					if(oSelectedGroup == null || Groups.Count == 0)
					{
						Controls.Remove(m_oScrollBar);
						return;
					}
	
					int nCalcItemHeight = CalcItemHeight(oSelectedGroup, oGraphics);
					
					Rectangle oGroupHeaderRect = (Rectangle)m_mapGroupToRect[oSelectedGroup];
	
					Rectangle oGroupHeaderRectNext = Rectangle.Empty;
					if(oSelectedGroup.GroupOrder == Groups.Count - 1)
						oGroupHeaderRectNext = new Rectangle(0, Height - 1, Width, 1);
					else
					{
						Group oNextGroup = null;
						foreach(Group oGroup in Groups)
						{
							if(oGroup.GroupOrder == oSelectedGroup.GroupOrder + 1)
							{
								oNextGroup = oGroup;
								break;
							}
						}
						if(oNextGroup == null)
							return;
	
						object oRectNext = m_mapGroupToRect[oNextGroup];
						if(oRectNext == null)
							return;
	
						if(oRectNext != null)
						{
							oGroupHeaderRectNext = (Rectangle)m_mapGroupToRect[Groups[oSelectedGroup.Index + 1]];
						}
					}
	
					if(oGroupHeaderRectNext == Rectangle.Empty)
						return;
	
					int nItemsDrawingSpace =
						oGroupHeaderRectNext.Top
						- (oGroupHeaderRect.Top + oGroupHeaderRect.Height);
	
					if(SelectedGroup.Panel != null)
						nItemsDrawingSpace -= (SelectedGroup.Panel.Height + 6);
	
					m_nGroupDrawingSize = nItemsDrawingSpace;
					m_nGroupScrollSize = nCalcItemHeight - nItemsDrawingSpace + GroupSize;
	
					if(nCalcItemHeight > nItemsDrawingSpace)
					{
						bool bClearMap = false;
						if(!Controls.Contains(m_oScrollBar))
						{
							bClearMap = true;
							Controls.Add(m_oScrollBar);
						}
						m_oScrollBar.Left = Width - m_oScrollBar.Width-1;
						m_oScrollBar.Height = nItemsDrawingSpace-2;
	
						if(SelectedGroup.Panel != null)
						{
							if(SelectedGroup.Panel.Dock == GroupPanelDock.Top)
								m_oScrollBar.Top = SelectedGroup.Panel.Bottom + 2;
							else
								m_oScrollBar.Top = oGroupHeaderRect.Top + oGroupHeaderRect.Height + 2;
						}
						else
							m_oScrollBar.Top = oGroupHeaderRect.Top + oGroupHeaderRect.Height + 2;
						m_oScrollBar.Maximum = nCalcItemHeight + GroupSize;
	
						if(m_oSelectedGroup == null)
						{
							foreach(Group oGroup in Groups)
								if(oGroup.IsSelected)
								{
									m_oSelectedGroup = oGroup;
									break;
								}
						}
	
						if(m_oSelectedGroup != null && nItemsDrawingSpace > 0)
						{
							int nScrollPos = 0;
							try
							{
								nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];
							}
							catch{}
	
							if(-nScrollPos < m_oScrollBar.Minimum)
								nScrollPos = -m_oScrollBar.Minimum;
	
							if(-nScrollPos > m_oScrollBar.Maximum)
								nScrollPos = -m_oScrollBar.Maximum;
	
							m_oScrollBar.Value = -nScrollPos;
		
							m_oScrollBar.LargeChange = nItemsDrawingSpace;
							m_oScrollBar.SmallChange = (int)((float)m_oScrollBar.LargeChange/(float)5);
						}
	
						if(bClearMap)
						{
							m_mapGroupToRect.Clear();
							m_mapRectToGroup.Clear();
							m_mapRectToSubItem.Clear();
							m_mapSubItemToRect.Clear();
							m_mapRectToItemBox.Clear();
							m_mapItemBoxToRect.Clear();
							PaintGroups(oGraphics);
						}		
					}
					else
						if(Controls.Contains(m_oScrollBar))
					{
						Controls.Remove(m_oScrollBar);
						m_mapGroupToRect.Clear();
						m_mapRectToGroup.Clear();
						m_mapRectToSubItem.Clear();
						m_mapSubItemToRect.Clear();
						m_mapRectToItemBox.Clear();
						m_mapItemBoxToRect.Clear();
						PaintGroups(oGraphics);
					}
				}
				else if(Theme == NavigatorTheme.Messenger)
				{
					if(oSelectedGroup == null || Groups.Count == 0)
					{
						Controls.Remove(m_oScrollBar);
						return;
					}
	
					int nCalcItemHeight = CalcItemHeight(oSelectedGroup, oGraphics);
					
					Rectangle oGroupHeaderRectNext = Rectangle.Empty;
					if(oSelectedGroup.GroupOrder == Groups.Count - 1)
						oGroupHeaderRectNext = new Rectangle(0, Height - 1, Width, 1);
					else
					{
						Group oNextGroup = null;
						foreach(Group oGroup in Groups)
						{
							if(oGroup.GroupOrder == oSelectedGroup.GroupOrder + 1)
							{
								oNextGroup = oGroup;
								break;
							}
						}
						if(oNextGroup == null)
							return;
	
						object oRectNext = m_mapGroupToRect[oNextGroup];
						if(oRectNext == null)
							return;
	
						if(oRectNext != null)
							oGroupHeaderRectNext = (Rectangle)oRectNext;
					}

					if(oGroupHeaderRectNext == Rectangle.Empty)
						return;
	
					//nItemsDrawingSpace - space for all nodes
					int nItemsDrawingSpace = Height - 34;
	
					if(SelectedGroup.Panel != null)
						nItemsDrawingSpace -= (SelectedGroup.Panel.Height + 6);
	
					m_nGroupDrawingSize = nItemsDrawingSpace;
					m_nGroupScrollSize = nCalcItemHeight - nItemsDrawingSpace + GroupSize;
	
					// The 5 px slack keeps the Messenger scroll bar from appearing while the items
					// still just fit.
					if(nCalcItemHeight > (nItemsDrawingSpace - 5))
					{
						bool bClearMap = false;
						if(!Controls.Contains(m_oScrollBar))
						{
							bClearMap = true;
							Controls.Add(m_oScrollBar);
						}
						m_oScrollBar.Left = Width - m_oScrollBar.Width-2;
						if(SelectedGroup.Panel != null)
						{
							if(SelectedGroup.Panel.Dock == GroupPanelDock.Top)
							{
								m_oScrollBar.Top = SelectedGroup.Panel.Bottom + 3;
								m_oScrollBar.Height = nItemsDrawingSpace + 1;
							}
							else
							{
								m_oScrollBar.Top = 34;
								m_oScrollBar.Height = nItemsDrawingSpace + 1;
							}
						}
						else
						{
							m_oScrollBar.Top = 34;
							m_oScrollBar.Height = nItemsDrawingSpace - 5;
						}
						m_oScrollBar.Maximum = nCalcItemHeight + 34;
	
						if(m_oSelectedGroup == null)
						{
							foreach(Group oGroup in Groups)
								if(oGroup.IsSelected)
								{
									m_oSelectedGroup = oGroup;
									break;
								}
						}
	
						if(m_oSelectedGroup != null && nItemsDrawingSpace > 0)
						{
							int nScrollPos = 0;
							try
							{
								nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];
							}
							catch{}
	
							if(-nScrollPos < m_oScrollBar.Minimum)
								nScrollPos = -m_oScrollBar.Minimum;
	
							if(-nScrollPos > m_oScrollBar.Maximum)
								nScrollPos = -m_oScrollBar.Maximum;
	
							m_oScrollBar.Value = -nScrollPos;
		
							m_oScrollBar.LargeChange = nItemsDrawingSpace;
							m_oScrollBar.SmallChange = (int)((float)m_oScrollBar.LargeChange/(float)5);
						}
	
						if(bClearMap)
						{
							m_mapGroupToRect.Clear();
							m_mapRectToGroup.Clear();
							m_mapRectToSubItem.Clear();
							m_mapSubItemToRect.Clear();
							m_mapRectToItemBox.Clear();
							m_mapItemBoxToRect.Clear();
							PaintGroups(oGraphics);
							bClearMap = false;
						}
					}
					else
					{
						if(Controls.Contains(m_oScrollBar))
						{
							Controls.Remove(m_oScrollBar);
							m_mapGroupToRect.Clear();
							m_mapRectToGroup.Clear();
							m_mapRectToSubItem.Clear();
							m_mapSubItemToRect.Clear();
							m_mapRectToItemBox.Clear();
							m_mapItemBoxToRect.Clear();
							PaintGroups(oGraphics);
						}
					}
				}
				#endregion
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Recalculates the layout; there is nothing to recalculate at present.
		/// </summary>
		internal void RecalcLayout()
		{
		}

		internal int CalcItemHeight(Group oGroup, Graphics oGraphics)
		{
			int nHeight = 0;
			foreach(Node oNode in oGroup.Nodes)
				nHeight += CalcItemHeight(oNode, oGraphics);
			return nHeight;
		}

		protected virtual int CalcItemHeight(Node oNode, Graphics oGraphics)
		{
			int nHeight = oNode.GetHeight(oGraphics) + oNode.GetNodeSpace();

			if(!oNode.IsExpanded)
				return nHeight;

			if(oNode.Nodes.Count == 0)
				return nHeight;

			foreach(Node oSubNode in oNode.Nodes)
				nHeight += CalcItemHeight(oSubNode, oGraphics);

			return nHeight;
		}

		/// <summary>
		/// Determined the line style by its border style - the little things are important.
		/// </summary>
		internal DashStyle GetBorderStyle(BorderStyle oBorderStyle)
		{
			if(Theme != NavigatorTheme.Classic)
				return DashStyle.Solid;

			if(oBorderStyle == BorderStyle.Dot)
				return DashStyle.Dot;
			if(oBorderStyle == BorderStyle.None)
				return DashStyle.Solid;
			if(oBorderStyle == BorderStyle.Solid)
				return DashStyle.Solid;
			return DashStyle.Dot;
		}
		#endregion

		/// <summary>
		/// Determined the line style by its line style, yes - the little things are important.
		/// </summary>
		internal static DashStyle GetLineStyle(LineStyle oLineStyle)
		{
			if(oLineStyle == LineStyle.Dot)
				return DashStyle.Dot;
			if(oLineStyle == LineStyle.Solid)
				return DashStyle.Solid;
			return DashStyle.Dot;
		}
		/// <summary>
		/// Gets coefficient that determines node opacity.
		/// </summary>
		internal int GetNodeAlpha(Node oNode)
		{
			int nAlpha = 255;
			// Dimming applies only to nodes that highlight the selected path, and never in design
			// mode.
			if(!oNode.GetHighlightSelectedPath())
				return nAlpha;
			if(IsDesignMode)
				return nAlpha;
			if(!m_bFocus)
			{
				// While the pointer is away, nodes outside the selected path are drawn at alpha
				// 100 of 255. If a group is selected but no node is, all such nodes are dimmed.
				if(!oNode.IsInSelectedPath())
					return nAlpha = 100;

				if(SelectedGroup != null && SelectedNode == null)
					return nAlpha = 100;
			}
			return nAlpha;
		}

		/// <summary>
		/// Gets Node +- button bounding rectangle.
		/// </summary>
		internal Rectangle GetNodeBoxRect(Node oNode)
		{
			if(oNode == null)
				return Rectangle.Empty;

			object oRect = m_mapItemBoxToRect[oNode];
			if(oRect == null)
				return Rectangle.Empty;
			return (Rectangle)oRect;
		}

		#region Public functions

		/// <summary>
		/// Clears all node selections, including group selections.
		/// </summary>
		public void ClearAllSelection()
		{
			if(m_oSelectedGroup != null)
				m_oSelectedGroup.IsSelected = false;
			m_oSelectedGroup = null;
			foreach(Group oGroup in Groups)
			{
				foreach(Node oNode in oGroup.Nodes)
				{
					oNode.ClearSelection();
				}
			}
			ClearNodeSelection();
		}

		/// <summary>
		/// Clears node selection.
		/// </summary>
		public void ClearNodeSelection()
		{
			if(m_oSelectedNode != null && m_oSelectedNode.IsSelected)
				m_oSelectedNode.IsSelected = false;
			m_oSelectedNode = null;
		}

		/// <summary>
		/// Visits all node parents and expands them.
		/// </summary>
		/// <param name="oNode">Valid node object in the Tree.</param>
		public void ExpandPath(Node oNode)
		{
			oNode.Group.Select();
			ArrayList aUpNodePath = new ArrayList();
			while(oNode.Parent != null)
			{
				aUpNodePath.Insert(0, oNode.Parent);
				oNode = oNode.Parent;
			}
			foreach(Node oPathNode in aUpNodePath)
				oPathNode.Expand();
		}

		/// <summary>
		/// Flashes (like FlashWindow) selected item.
		/// </summary>
		public void Flash()
		{
			if(SelectedGroup == null)
				return;
			if(SelectedNode == null)
				return;

			// Flags on the previous flashing node and its ancestors are cleared first, so no stale
			// highlight is left behind.
			Node oNode = FlashingNode;
			while(oNode != null)
			{
				oNode.Flash = false;
				oNode = oNode.Parent;
			}
			Invalidate();

			FlashingNode = SelectedNode;
			Flash(FlashingNode);
		}

		/// <summary>
		/// Flashes (like FlashWindow) specified item.
		/// </summary>
		public void Flash(Node oNode)
		{
			Node oFlashingNode = FlashingNode;
			while(oFlashingNode != null)
			{
				oFlashingNode.Flash = false;
				oFlashingNode = oFlashingNode.Parent;
			}
			Invalidate();

			FlashingNode = oNode;
			Flash(FlashingNode, false);
		}

		/// <summary>
		/// Flashes (like FlashWindow) specified item, pass true as bExpand to expand the node.
		/// </summary>
		public void Flash(Node oNode, bool bExpand)
		{
			// The node's group is selected and scrolled before flashing, so the flashing node is
			// on screen.
			if(m_oSelectedGroup != oNode.Group)
				oNode.Group.Select();
			SetNodeScrollVisible(oNode);

			Node oFlashingNode = FlashingNode;
			while(oFlashingNode != null)
			{
				oFlashingNode.Flash = false;
				oFlashingNode = oFlashingNode.Parent;
			}
			Invalidate();

			FlashingNode = oNode;
			if(bExpand)
				ExpandPath(oNode);
			try
			{
				if(m_oFlashThread != null)
					m_oFlashThread.Abort();
			}
			catch{}
			// Background thread, so a running flash does not keep the process alive.
			m_oFlashThread = new Thread(new ThreadStart(OnFlashImpl));
			m_oFlashThread.IsBackground = true;
			m_oFlashThread.Start();
		}

		/// <summary>
		/// Flashes (like FlashWindow) selected item, pass true as bExpand to expand the node.
		/// </summary>
		public void Flash(bool bExpand)
		{
			if(SelectedGroup == null)
				return;
			if(SelectedNode == null)
				return;

			Node oFlashingNode = FlashingNode;
			while(oFlashingNode != null)
			{
				oFlashingNode.Flash = false;
				oFlashingNode = oFlashingNode.Parent;
			}
			Invalidate();

			FlashingNode = SelectedNode;
			Flash(FlashingNode, bExpand);
		}

		/// <summary>
		/// Implementation of Flash(node) function - this method is running on separate thread while flashing the node.
		/// </summary>
		protected void OnFlashImpl()
		{
			bool bFlash = false;
			// 17 steps at 150 ms each take about 2.5 s. bFlash starts false, so step 16 also sets
			// false and the node ends unflashed.
			for(int i = 0; i < 17; i++)
			{
				Node oFlashingNode = FlashingNode;
				while(oFlashingNode != null)
				{
					oFlashingNode.Flash = bFlash;
					oFlashingNode = oFlashingNode.Parent;
				}
				// The repaint is posted to the UI thread; a navigator with no handle is not painted.
				if(IsHandleCreated)
					BeginInvoke(new MethodInvoker(this.Invalidate));
				Thread.Sleep(150);
				bFlash =! bFlash;
			}
			FlashingNode = null;
			if(IsHandleCreated)
				BeginInvoke(new MethodInvoker(this.Invalidate));
		}

		/// <summary>
		/// Copies descriptive values of one navigator object to the other. See also Clone method
		/// </summary>
		public void ApplyStyle(NavigatorStyle oStyle, GroupStyle oGroupDefaultStyle)
		{
			Style.BorderColor = oStyle.BorderColor;
			Style.BorderStyle = oStyle.BorderStyle;

			Style.DefaultGroupStyle.ApplyStyle(oGroupDefaultStyle);
		}

		/// <summary>
		/// Adds node by its full path, node is being created with all necessary subnodes and groups added if they are missing in their collections.
		/// </summary>
		/// <param name="sPath">Path to node including group name and PathSeparator characters.</param>
		public bool AddNodeByPath(string sPath)
		{
			return AddNodeByPath(sPath, true);
		}

		/// <summary>
		/// Adds node by its full path, node is being created with all necessary subnodes and groups added if they are missing in their collections and with its Node.Key value set, which means it is possible to retrieve that node by its key value through Navigator.GetNodeByKey(key) method.
		/// </summary>
		/// <param name="sPath">Path to node including group name and PathSeparator characters.</param>
		/// <param name="sNodeKey">Specified node Key value.</param>
		public bool AddNodeByPath(string sPath, string sNodeKey)
		{
			// Keys are unique, so an existing key throws before anything is created.
			if(GetNodeByKey(sNodeKey) != null)
				throw new Exception("Node with the specified key [" + sNodeKey + "] already exists. Node cannot be added.");

			bool bSuccess = AddNodeByPath(sPath, true);
			if(!bSuccess)
				return bSuccess;

			Node oNode = GetNodeByPath(sPath);
			oNode.Key = sNodeKey;
			return true;
		}

		/// <summary>
		/// Adds node by its full path with full control over node structure creation. If node structure already exists only node being created if neccessary exisiting or non-existing groups and subnodes are being added into navigator collections if neccessary, depending on bCreateStructure parameter.
		/// </summary>
		/// <param name="sPath">Path to node including group name and PathSeparator characters.</param>
		/// <param name="bCreateStructure">When true, all needed groups and nodes are being created, when false no group or node is created and the method only returns results of its operation.</param>
		/// <returns>True if node is added, false if no node is created and bCreateStructure is false</returns>
		public bool AddNodeByPath(string sPath, bool bCreateStructure)
		{
			Group oGroup = GetGroupFromPath(sPath);
			if(oGroup == null && !bCreateStructure)
				return false;
			// A path that starts with the separator names a group. A missing group is created from
			// that name. Any other path is resolved in the selected group.
			if(oGroup == null && sPath.IndexOf(PathSeparator) == 0)
			{
				oGroup = new Group(GetGroupNameFromPath(sPath), this);
				Groups.Add(oGroup);
			}

			if(oGroup == null)
				oGroup = this.SelectedGroup;
			else
				sPath = sPath.Remove(0, Math.Min(sPath.Length, oGroup.Text.Length + 2 * PathSeparator.Length));

			string[] aNodes = GetNodesFromPath(sPath);

			Node oParentNode = null;

			NodeCollection aCollect = oGroup.Nodes;
			if(bCreateStructure)
			{
				// Each path segment reuses an existing node with the same text, or creates it,
				// then descends into its children.
				foreach(string sNode in aNodes)
				{
					Node oNode = GetCollectionNode(aCollect, sNode);
					if(oNode == null)
					{
						// A single node
						if(oParentNode == null)
						{
							oNode = new Node(oGroup);
							oNode.Text = sNode;
							oNode.Group = oGroup;
							aCollect.Add(oNode);
						}
							// Subnode of a single node
						else
						{
							oNode = new Node(oParentNode);
							oNode.Text = sNode;
							oNode.Group = oGroup;
							oNode.Parent = oParentNode;
							aCollect.Add(oNode);
						}
					}
					aCollect = oNode.Nodes;
					oParentNode = oNode;
				}
			}
			else
			{
				// If not - abort
				Node oNode = null;
				// Without structure creation, every parent must already exist. Only the last
				// segment is created, as a subnode of the last parent found.
				for(int i = 0; i < aNodes.Length - 1; i++)
				{
					string sNode = aNodes[i];
					oNode = GetCollectionNode(aCollect, sNode);
					if(oNode == null)
						return false;
					aCollect = oNode.Nodes;
				}
				// A single-segment path has no parent to attach to, so it returns false.
				if(oNode == null)
					return false;
				Node oNewNode = oNode.CreateSubNode();
				oNewNode.Text = aNodes[aNodes.Length-1];
				oNewNode.Group = oGroup;
				oNewNode.Parent = oNode;
				return true;
			}
			return true;
		}
		/// <summary>
		/// Finds node by sPath in the navigator (node is defined by its full path), returns null if no node is found.
		/// </summary>
		public Node GetNodeByPath(string sPath)
		{
			if(sPath == null)
				return null;
			Group oGroup = GetGroupFromPath(sPath);
			// A separator-prefixed path whose group does not exist finds nothing. It does not fall
			// back to the selected group.
			if(oGroup == null && sPath.IndexOf(PathSeparator) == 0)
				return null;
			if(oGroup == null)
			{
				oGroup = this.SelectedGroup;
			}
			else
				sPath = sPath.Remove(0, Math.Min(sPath.Length, oGroup.Text.Length + 2 * PathSeparator.Length));

			string[] aNodes = GetNodesFromPath(sPath);
			NodeCollection aCollect = oGroup.Nodes;
			Node oNode = null;
			foreach(string sNode in aNodes)
			{
				oNode = GetCollectionNode(aCollect, sNode);
				if(oNode == null)
					return null;
				aCollect = oNode.Nodes;
			}
			return oNode;
		}

		/// <summary>
		/// Clears all Node.Key values from node key collection.
		/// </summary>
		public void ClearNodeKeys()
		{
			ArrayList aKeys = new ArrayList();
			// Nodes are collected before clearing the map. Setting Node.Key to null afterwards
			// then finds no entry to remove.
			foreach(Node oNode in m_mapNodeKey.Values)
				aKeys.Add(oNode);
			m_mapNodeKey.Clear();
			foreach(Node oNode in aKeys)
				oNode.Key = null;
		}

		/// <summary>
		/// Gets node by its Node.Key value from node key collection.
		/// </summary>
		public Node GetNodeByKey(string sKey)
		{
			if(!m_mapNodeKey.ContainsKey(sKey))
				return null;
			return m_mapNodeKey[sKey] as Node;
		}

		/// <summary>
		/// Gets node by its Node.Tag value from node key collection.
		/// </summary>
		public Node[] GetNodesByTag(object oTag)
		{
			ArrayList aNodes = new ArrayList();
			foreach(Group oGroup in this.Groups)
			{
				Node[] oNodes = oGroup.GetNodesByTag(oTag);
				if(oNodes != null && oNodes.Length > 0)
					aNodes.AddRange(oNodes);
			}
			Node[] oNodesToReturn = new Node[aNodes.Count];
			aNodes.CopyTo(oNodesToReturn);
			return oNodesToReturn;
		}

		#endregion

		internal void Copy(Navigator oNavigator)
		{
			AllowDrop = oNavigator.AllowDrop;
			Anchor = oNavigator.Anchor;
			BackColor = oNavigator.BackColor;
			BackgroundImage = oNavigator.BackgroundImage;
			BindingContext = oNavigator.BindingContext;
			Capture = oNavigator.Capture;
			CausesValidation = oNavigator.CausesValidation;
			ContextMenu = oNavigator.ContextMenu;
			Cursor = oNavigator.Cursor;
			Style.DefaultGroupStyle.ApplyStyle(oNavigator.Style.DefaultGroupStyle);
			Enabled = oNavigator.Enabled;
			Font = oNavigator.Font;
			ForeColor = oNavigator.ForeColor;
			GroupImageList = oNavigator.GroupImageList;
			Height = oNavigator.Height;
			ImeMode = oNavigator.ImeMode;
			Parent = oNavigator.Parent;
			PathSeparator = oNavigator.PathSeparator;
			Sorted = oNavigator.Sorted;
			Style.ApplyStyle(oNavigator.Style);
			TabStop = oNavigator.TabStop;
			Visible = oNavigator.Visible;
			Width = oNavigator.Width;
			Theme = oNavigator.Theme;
		}

		internal bool ContainsNode(Node oNode)
		{
			return NodePool.Contains(oNode);
		}

		/// <summary>
		/// Sets selected group - doesn't deselect previously selected, better use Group.Select method.
		/// </summary>
		internal void SetSelectedGroup(Group oGroup)
		{
			m_oSelectedGroup = oGroup;
		}

		/// <summary>
		/// Sets selected group - deselects previously selected by itself, better use Group.Select method.
		/// </summary>
		internal void SetSelectedGroup2(Group oGroup)
		{
			foreach(Group oOtherGroup in Groups)
				oOtherGroup.IsSelected = false;
			m_oSelectedGroup = oGroup;
		}

		/// <summary>
		/// Sets selected node - same as group incl. its parent nodes recursively - you should use Node.Select instead.
		/// </summary>
		internal void SetSelectedNode(Node oNode)
		{
			m_oSelectedNode = oNode;
		}

		/// <summary>
		/// Reorders nodes order in group child collection, nodes are being sorted alphabetically.
		/// </summary>
		internal void RecalcNodeOrder()
		{
			if(Sorted)
				return;

			int nNodeOrderIndex = 0;
			// Node order numbers are assigned depth-first over the selected group's sorted nodes.
			// Arrow keys step through these numbers.
			Node[] aSortedNodes = this.SelectedGroup.Nodes.GetNodesCollectionSorted();
			foreach(Node oNode in aSortedNodes)
				oNode.RecalcNodeOrder(ref nNodeOrderIndex);
		}

		/// <summary>
		/// Determines group scrollbar position, so the node is displayed instantly in the visible area of the group - the user will read the node text after painting.
		/// </summary>
		internal void SetNodeScrollVisible(Node oNode)
		{
			SetNodeScrollVisible(oNode, false);
		}
		/// <summary>
		/// Determines group scrollbar position, so the node is displayed instantly in the visible area of the group - the user will read the node text after painting.
		/// </summary>
		internal void SetNodeScrollVisible(Node oNode, bool bIgnoreDesignMode)
		{
			// Without a scroll bar everything is already visible. Design mode is skipped unless
			// explicitly asked, and groups with a panel are left alone.
			if(!Controls.Contains(m_oScrollBar))
				return;

			if(IsDesignMode && !bIgnoreDesignMode)
				return;

			if(oNode.Group.Panel != null)
				return;

			// A paint is forced first so the node's rectangle in the hit-test maps is current.
			Refresh();
			Rectangle oItemRect;
			try
			{
				oItemRect = (Rectangle)m_mapSubItemToRect[oNode];
			}
			catch{
				try{
					oItemRect = (Rectangle)m_mapItemBoxToRect[oNode];}
				catch{return;}
			}

			// scrollbar change is independent of user values
			try
			{
				int nScrollPos = 0;
				// Visible band of the group's items. For example, index 1 and GroupSize 26 put the
				// top at 52 px.
				int nGroupTopPaintEdge = (oNode.Group.Index + 1) * GroupSize;
				int nGroupBottomPaintEdge = nGroupTopPaintEdge + m_nGroupDrawingSize;
				try
				{
					nScrollPos = (int)m_mapScrollPos[oNode.Group];
				}
				catch{}
				if(oItemRect.Bottom >= nGroupBottomPaintEdge
					|| oItemRect.Top < nGroupTopPaintEdge
					)
				{
					// Automatic scroll to the node scrollbar position
					int nItemPos = oItemRect.Top-nScrollPos;
					if(nItemPos >= m_nGroupDrawingSize)
						nScrollPos = -(nItemPos - (int)((float)m_nGroupDrawingSize/(float)2.0) - oNode.Group.Index * GroupSize);
					else
						nScrollPos = 0;
								
					m_mapScrollPos.Remove(oNode.Group);
					m_mapScrollPos.Add(oNode.Group, nScrollPos);
				}
			}
			catch{}
			Refresh();
		}

		/// <summary>
		/// Sets node key.
		/// </summary>
		internal void SetNodeKey(Node oNode, string sKey)
		{
			if(sKey == null)
				return;
			// Giving the same key to the same node again does nothing. Giving it to a different
			// node throws.
			if(m_mapNodeKey.ContainsKey(sKey))
			{
				Node oMapNode = m_mapNodeKey[sKey] as Node;
				if(oNode != oMapNode)
					throw new Exception("Key '"+sKey+"' is already in the NodeKey dictionary, key cannot be added.");
				return;
			}
			m_mapNodeKey.Add(sKey, oNode);
		}

		/// <summary>
		/// Clears node key.
		/// </summary>
		internal void ClearNodeKey(string sKey)
		{
			if(sKey == null)
				return;
			if(!m_mapNodeKey.ContainsKey(sKey))
				return;
			m_mapNodeKey.Remove(sKey);
		}

		/// <summary>
		/// Returns node by its text.
		/// </summary>
		private Node GetCollectionNode(NodeCollection oCollection, string sNode)
		{
			foreach(Node oNode in oCollection)
				if(oNode.Text == sNode)
					return oNode;
			return null;
		}

		/// <summary>
		/// Returns a string array of nodes by processing specified path.
		/// </summary>
		private string[] GetNodesFromPath(string sPath)
		{
			ArrayList aResult = new ArrayList();
			int nIndex = 0;
			while(nIndex != -1)
			{
				// Splits on the separator. For example, "a\b\c" gives [a, b, c] and an empty path
				// gives one empty segment.
				nIndex = sPath.IndexOf(PathSeparator);
				string sResult;
				if(nIndex == -1)
					sResult = sPath;
				else
					sResult = sPath.Substring(0, nIndex);

				aResult.Add(sResult);

				if(nIndex == -1)
					break;

				sPath = sPath.Substring(nIndex+PathSeparator.Length);
			}
			string[] aNodes = new string[aResult.Count];
			aResult.CopyTo(aNodes);
			return aNodes;
		}

		/// <summary>
		/// Returns Group from specified path.
		/// </summary>
		private Group GetGroupFromPath(string sPath)
		{
			string sGroup = GetGroupNameFromPath(sPath);
			foreach(Group oGroup in Groups)
				if(oGroup.Text == sGroup)
					return oGroup;
			return null;
		}

		/// <summary>
		/// Returns Group.Text property from specified path.
		/// </summary>
		private string GetGroupNameFromPath(string sPath)
		{
			// A group name is present only when the path starts with the separator. For example,
			// "\Mail\Inbox" gives "Mail".
			if(sPath.IndexOf(PathSeparator) != 0)
				return null;

			// A path naming only the group ("\Mail") ends with the group name; the callers then
			// take it as "\Mail\".
			int nGroupEndIndex = sPath.IndexOf(PathSeparator, 1);
			if(nGroupEndIndex == -1)
				nGroupEndIndex = sPath.Length;

			return sPath.Substring(PathSeparator.Length, nGroupEndIndex - PathSeparator.Length);
		}

		/// <summary>
		/// Gets object under mouse cursor.
		/// </summary>
		internal Component GetSubObjectAtPoint(Point oPoint)
		{
			// Group headers are tested before nodes, so a point on both resolves to the group.
			foreach(Rectangle oRect in m_mapRectToGroup.Keys)
			{
				if(oRect.Contains(oPoint))
					return m_mapRectToGroup[oRect] as Group;
			}
			foreach(Rectangle oRect in m_mapRectToSubItem.Keys)
			{
				if(oRect.Contains(oPoint))
					return m_mapRectToSubItem[oRect] as Node;
			}
			return null;
		}

		/// <summary>
		/// Gets painting area rectangle by corresponding node.
		/// </summary>
		internal Rectangle GetNodeRect(Node oNode)
		{
			if(oNode == null)
				return Rectangle.Empty;
			if(!m_mapSubItemToRect.ContainsKey(oNode))
				return Rectangle.Empty;
			return (Rectangle)m_mapSubItemToRect[oNode];
		}

		/// <summary>
		/// Gets painting area rectangle by corresponding group.
		/// </summary>
		internal Rectangle GetGroupRect(Group oGroup)
		{
			if(oGroup == null)
				return Rectangle.Empty;
			if(!m_mapGroupToRect.Contains(oGroup))
				return Rectangle.Empty;
			return (Rectangle)m_mapGroupToRect[oGroup];
		}

		/// <summary>
		/// Gets the drawing width, without the scroll bar when it is visible.
		/// </summary>
		internal int GetDrawWidth()
		{
			if(Controls.Contains(m_oScrollBar))
				return Width - m_oScrollBar.Width;
			return Width;
		}

		/// <summary>
		/// Gets the drawing height of spacing under expanded Group.
		/// </summary>
		internal int GetGroupDrawingHeight(Group oGroup)
		{
			Rectangle oGroupHeaderRectNext = Rectangle.Empty;
			// Index is the position shown, so the last and the next group are found by it.
			if(oGroup.Index == Groups.Count-1)
				oGroupHeaderRectNext = new Rectangle(0, Height - 1, Width, 1);
			else
			{
				object oRect = m_mapGroupToRect[GetGroupAt(oGroup.Index+1)];
				if(oRect != null)
					oGroupHeaderRectNext = (Rectangle)oRect;
			}
			// The space between the selected header and the next header, less 2 px. The last group
			// uses the control's bottom edge.
			return oGroupHeaderRectNext.Top - GetGroupRect(SelectedGroup).Bottom - 2;
		}

		/// <summary>
		/// Clears all Group.IsDesignHover property values.
		/// </summary>
		internal void ClearDesignHighlight()
		{
			foreach(Group oGroup in Groups)
				oGroup.ClearDesignHighlight();
		}

		/// <summary>
		/// Clears all Group.IsDesignSelection property values.
		/// </summary>
		internal void ClearDesignSelection()
		{
			foreach(Group oGroup in Groups)
				oGroup.ClearDesignSelection();
		}

		/// <summary>
		/// Gets scrollbar width.
		/// </summary>
		internal int GetScrollBarWidth()
		{
			if(Controls.Contains(m_oScrollBar))
				return m_oScrollBar.Width;
			return 0;
		}

		/// <summary>
		/// Clears all group hover.
		/// </summary>
		internal void ClearHover()
		{
			foreach(Group oGroup in Groups)
			{
				oGroup.IsHover = false;
			}
			Invalidate();
		}

		private void UpdateNodeGroupTextSeparator(string sNewSeparator)
		{
			foreach(Group group in this.Groups)
				group.UpdateNodeGroupTextSeparator(sNewSeparator);
		}

		/// <summary>
		/// Handles the OnDragScrollDown event, implements dragging into visible navigator areas, so when dragging to invisible parts of the drawing area, they become visible.
		/// </summary>
		private void OnDragScrollDown()
		{
			m_bDragScrollDownRunning = true;
			// Both flags are set by either direction, so neither zone starts another thread while
			// this one loops. They are reset only when DragOver leaves the zones.
			m_bDragScrollUpRunning = true;

			while(true)
			{
				int nScrollPos = m_oScrollBar.Value;
				if(m_mapScrollPos.Contains(m_oSelectedGroup))
					nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];

				nScrollPos -= m_oScrollBar.SmallChange;
				// The loop ends one GroupSize past the range. The position written on the final
				// step is what remains in m_mapScrollPos.
				if(nScrollPos <= -(this.m_nGroupScrollSize+GroupSize))
				{
					nScrollPos = -m_nGroupScrollSize;
					break;
				}

				if(nScrollPos > 0)
				{
					nScrollPos = 0;
					break;
				}

				// The loop runs on a worker thread: each step is stored and painted on the UI
				// thread, as a scroll bar move is, pausing 300 ms between steps.
				BeginInvoke(new ScrollEventHandler(OnScrollItems), new object[]{this, new ScrollEventArgs(ScrollEventType.ThumbPosition, -nScrollPos)});
				Thread.Sleep(300);
			}
		}

		/// <summary>
		/// Handles the OnDragScrollUp event, implements dragging into visible navigator areas, so when dragging to invisible parts of the drawing area, they become visible.
		/// </summary>
		private void OnDragScrollUp()
		{
			m_bDragScrollUpRunning = true;
			m_bDragScrollDownRunning = true;


			while(true)
			{
				int nScrollPos = m_oScrollBar.Value;
				if(m_mapScrollPos.Contains(m_oSelectedGroup))
					nScrollPos = (int)m_mapScrollPos[m_oSelectedGroup];

				nScrollPos += m_oScrollBar.SmallChange;
				if(nScrollPos < -m_nGroupScrollSize)
				{
					nScrollPos = -m_nGroupScrollSize;
					break;
				}

				// The top is stored before the loop ends, so an offset between two steps reaches it.
				if(nScrollPos > 0)
				{
					nScrollPos = 0;
					BeginInvoke(new ScrollEventHandler(OnScrollItems), new object[]{this, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0)});
					break;
				}

				BeginInvoke(new ScrollEventHandler(OnScrollItems), new object[]{this, new ScrollEventArgs(ScrollEventType.ThumbPosition, -nScrollPos)});
				Thread.Sleep(300);
			}
		}

		/// <summary>
		/// Tooltip timer starter! 'Nuff said!
		/// </summary>
		private void StartTooltipTimer()
		{
			if(!Tooltips)
				return;

			if(m_TooltipTimer != null)
			{
				this.m_TooltipTimer.Enabled = false;
				m_TooltipTimer.Dispose();
			}

			if(m_Tooltip != null)
			{
				m_Tooltip.Hide();
				m_Tooltip.DestroyHandle();
			}

			// A node tooltip is scheduled only when its text is truncated. Group tooltips are
			// always scheduled.
			if(TooltipGroup == null)
				if(TooltipNode != null)
					if(!TooltipNode.TextTruncated)
						return;

			// The timer raises Elapsed on the UI thread, through the navigator, so the handler's
			// hit tests do not race with painting, which refills the maps.
			m_TooltipTimer = new System.Timers.Timer(600);
			m_TooltipTimer.SynchronizingObject = this;
			m_TooltipTimer.Elapsed +=new ElapsedEventHandler(OnTooltipTimer);
			m_TooltipTimer.Enabled = true;
		}

		private delegate Point PointDelegate(Point p);

		private void OnTooltipTimer(object sender, ElapsedEventArgs args)
		{
			System.Timers.Timer oTimer = sender as System.Timers.Timer;
			if(oTimer == null)
				return;

			// The timer is one-shot: it is stopped and disposed on the first tick.
			this.m_TooltipTimer.Enabled = false;
			this.m_TooltipTimer.Dispose();

			if(TooltipNode == null && TooltipGroup == null)
				return;

			Point oPoint = Cursor.Position;
			object oRet = Invoke(new PointDelegate(this.PointToClient), new object[]{oPoint});
			Node oOverNode = GetSubObjectAtPoint((Point)oRet) as Node;
			Group oOverGroup = GetSubObjectAtPoint((Point)oRet) as Group;

			// The tooltip is shown only if the pointer is still over the node or group that
			// started the timer.
			if(oOverNode != TooltipNode && oOverGroup != TooltipGroup)
				return;

			string sToolText = string.Empty;
			if(oOverNode != null && TooltipNode.TextTruncated)
				sToolText = oOverNode.FormattedText;
			if(oOverGroup != null)
				sToolText = oOverGroup.Tooltip;

			if(sToolText != string.Empty)
			{
				m_Tooltip = new NodeTooltipWnd();
				if(oOverNode != null)
				{
					Rectangle oRect = this.GetNodeRect(oOverNode);
					oRet = Invoke(new PointDelegate(this.PointToScreen), new object[]{oRect.Location});
					Point oScreenPoint = (Point)oRet;
					// The tooltip is placed 20 px right of the cursor, level with the top of the
					// item.
					m_Tooltip.Show(oPoint.X + 20, oScreenPoint.Y, new NodeTooltipStyle(), sToolText, m_TooltipPopDelay, false, false);
				}
				else
				{
					Rectangle oRect = this.GetGroupRect(oOverGroup);
					oRet = Invoke(new PointDelegate(this.PointToScreen), new object[]{oRect.Location});
					Point oScreenPoint = (Point)oRet;
					m_Tooltip.Show(oPoint.X + 20, oScreenPoint.Y, new NodeTooltipStyle(), sToolText, m_TooltipPopDelay, false, false);
				}
			}
		}

		#region Destructors
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The hit-test and key maps are emptied before base disposal so they hold no more
				// references to groups and nodes.
				m_mapGroupToRect.Clear(); m_mapItemBoxToRect.Clear(); m_mapNodeKey.Clear();
				m_mapRectToGroup.Clear(); m_mapRectToItemBox.Clear(); m_mapRectToSubItem.Clear();
				m_mapScrollPos.Clear(); m_mapSubItemToRect.Clear();
				// The tooltip timer, the tooltip, the pen and the worker threads go with the
				// control, so none of them works on it once it is disposed.
				if(disposing)
				{
					if(m_TooltipTimer != null)
						m_TooltipTimer.Dispose();
					m_Tooltip.Hide();
					m_Tooltip.DestroyHandle();
					m_oPen.Dispose();
					if(m_oFlashThread != null)
						m_oFlashThread.Abort();
					if(m_oDragScrollThread != null)
						m_oDragScrollThread.Abort();
				}
				base.Dispose(disposing);
			}
			catch(Exception exc)
			{
				Console.Out.WriteLine(exc.ToString());
			}
		}
		#endregion
	}
}
