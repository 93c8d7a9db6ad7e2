using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Representation of a node in the tree of a group.
	/// </summary>
	[Serializable]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	public class Node: Component, IComparable
	{
		/// <summary>
		/// Caches whether the raw text holds formatting; UseFormatting fills it on first read and
		/// the Text setter resets it.
		/// </summary>
		bool m_FormattingTested;
		bool m_UseFormatting;

		/// <summary>
		/// Tree style used when the node has neither a group nor a navigator.
		/// </summary>
		private static readonly TreeStyle m_oDefaultTreeStyle = new TreeStyle();

		#region Fields

		/// <summary>
		/// Owning control.
		/// </summary>
		protected Navigator m_oNavigator;

		/// <summary>
		/// Group the node belongs to.
		/// </summary>
		protected Group m_oGroup;

		/// <summary>
		/// Parent node, null for a top-level node.
		/// </summary>
		protected Node m_oParent;

		/// <summary>
		/// Collection of child nodes.
		/// </summary>
		protected NodeCollection m_aNodes;

		/// <summary>
		/// Text of the node.
		/// </summary>
		protected string m_sText;

		/// <summary>
		/// Key of the node in the navigator's key map.
		/// </summary>
		protected string m_sKey;

		/// <summary>
		/// Any object associated with the node.
		/// </summary>
		protected object m_oTag;

		/// <summary>
		/// Direct image for the node.
		/// </summary>
		protected System.Drawing.Image m_oImage;

		/// <summary>
		/// Image index.
		/// </summary>
		protected int m_nImageIndex = -1;

		/// <summary>
		/// Designtime context menu source.
		/// </summary>
		protected ContextMenuSource m_eMenuSource;

		/// <summary>
		/// Direct context menu definition.
		/// </summary>
		protected ContextMenu m_oMenu;

		/// <summary>
		/// Visual style of the node exclusively.
		/// </summary>
		protected NodeStyle m_oNodeStyle;

		/// <summary>
		/// Where the style of the node comes from.
		/// </summary>
		protected NodeStyleSource m_eNodeStyleSource = NodeStyleSource.Parent;

		/// <summary>
		/// Background painted behind the node and its children.
		/// </summary>
		private NodeBackgroundStyle m_oBackgroundStyle;

		/// <summary>
		/// Selection status.
		/// </summary>
		protected bool m_bIsSelected;

		/// <summary>
		/// Expansion status.
		/// </summary>
		protected bool m_bIsExpanded;

		/// <summary>
		/// Whether the node is shown.
		/// </summary>
		protected bool m_bVisible = true;

		/// <summary>
		/// Whether the underline should be drawn for the node.
		/// </summary>
		protected bool m_bIsUnderline;

		/// <summary>
		/// Whether the tree line to the node is drawn.
		/// </summary>
		protected bool m_bShowLines = true;

		/// <summary>
		/// Display order among the siblings; unique within the collection.
		/// </summary>
		internal int m_nCollectionOrder = -1;

		/// <summary>
		/// Order of the node in the painted tree of its group, -1 when not painted.
		/// </summary>
		internal int NodeOrder = -1;

		/// <summary>
		/// Set while the node is being moved: the Parent setter only stores the reference.
		/// </summary>
		internal bool NodeMoving;

		/// <summary>
		/// Whether the plus/minus box of the node is drawn.
		/// </summary>
		internal bool ShowPlusMinus = true;

		/// <summary>
		/// Whether the node can be selected and highlighted.
		/// </summary>
		internal bool CanSelect = true;

		/// <summary>
		/// Flash state, toggled by the navigator's flash thread.
		/// </summary>
		internal bool Flash;

		/// <summary>
		/// Set by the painter when the text was shortened; cleared before each paint.
		/// </summary>
		internal bool TextTruncated;

		/// <summary>
		/// Width of the painted text.
		/// </summary>
		internal int TextWidth;

		internal bool DesignHighlighted;
		internal bool DesignSelected;
		#endregion


		#region Constructors

		/// <summary>
		/// Class constructor.
		/// </summary>
		public Node()
		{
			m_aNodes = new NodeCollection(this);
		}

		/// <summary>
		/// Class constructor; the node is not added to the group.
		/// </summary>
		/// <param name="oGroup">Group of the node.</param>
		public Node(Group oGroup) : this()
		{
			m_oGroup = oGroup;
			SetNavigator(oGroup.Navigator);
		}

		/// <summary>
		/// Class constructor; the node is not added to the parent's nodes.
		/// </summary>
		/// <param name="oParent">Parent node.</param>
		public Node(Node oParent) : this()
		{
			m_oParent = oParent;
			m_oGroup = oParent.Group;
			SetNavigator(oParent.GetNavigator());
		}
		#endregion


		#region IComparable Members

		/// <summary>
		/// Compares 2 nodes based on their Text property. Supports alphabetic sorting.
		/// </summary>
		public int CompareTo(object obj)
		{
			Node n = obj as Node;
			if(n==null)
				return 0;
			string sCur = (Text==null) ? "" : Text;
			string sObj = (n.Text==null) ? "" : n.Text;
			return String.Compare(sCur.ToLower(), sObj.ToLower());
		}
		#endregion


		#region Public methods

		/// <summary>
		/// Selects the node. This includes the event handling for events:
		/// BeforeNodeSelect, AfterNodeSelect.
		/// </summary>
		public void Select()
		{
			Navigator oNavigator = GetNavigator();
			if(oNavigator==null || CanSelect==false)
				return;
			if(m_bIsSelected && object.ReferenceEquals(oNavigator.m_oSelectedNode, this))
				return;

			CancelEventArgs args=new CancelEventArgs(false);
			oNavigator.InvokeBeforeNodeSelect(this, args);
			if(args.Cancel)
			{
				Draw();
				return;
			}

			// The group of the node must be the selected one; a cancelled group switch stops the
			// node selection too.
			if(m_oGroup!=null && m_oGroup.IsSelected==false)
			{
				m_oGroup.Select();
				if(m_oGroup.IsSelected==false)
					return;
			}

			Node oOldNode = oNavigator.SelectedNode;
			if(oOldNode!=null && object.ReferenceEquals(oOldNode, this)==false)
				oOldNode.IsSelected=false;

			m_bIsSelected=true;
			oNavigator.SetSelectedNode(this);

			// AutoCollapse closes the expanded nodes that are not on the path to this node.
			if(m_oGroup!=null && GetTreeStyle().AutoCollapse)
			{
				foreach(Node node in m_oGroup.Nodes)
				{
					node.CollapseOutsidePath(this);
				}
			}

			oNavigator.InvokeAfterNodeSelect(this);
			oNavigator.Invalidate();
		}

		/// <summary>
		/// Expands the node. This includes the event handling for events:
		/// BeforeNodeExpand, AfterNodeExpand.
		/// </summary>
		public void Expand()
		{
			if(m_bIsExpanded)
				return;
			Navigator oNavigator = GetNavigator();
			if(oNavigator!=null)
			{
				CancelEventArgs args=new CancelEventArgs(false);
				oNavigator.InvokeBeforeNodeExpand(this, args);
				if(args.Cancel)
				{
					Draw();
					return;
				}
			}
			m_bIsExpanded=true;
			if(oNavigator!=null)
			{
				oNavigator.InvokeAfterNodeExpand(this);
				if(oNavigator.Groups.Count>0)
					oNavigator.RecalcNodeOrder();
			}
			Draw();
		}

		/// <summary>
		/// Collapses the node. This includes the event handling for events:
		/// BeforeNodeCollapse, AfterNodeCollapse.
		/// </summary>
		public void Collapse()
		{
			if(m_bIsExpanded==false)
				return;
			Navigator oNavigator = GetNavigator();
			if(oNavigator!=null)
			{
				CancelEventArgs args=new CancelEventArgs(false);
				oNavigator.InvokeBeforeNodeCollapse(this, args);
				if(args.Cancel)
				{
					Draw();
					return;
				}
			}
			m_bIsExpanded=false;
			if(oNavigator!=null)
			{
				oNavigator.InvokeAfterNodeCollapse(this);
				if(oNavigator.Groups.Count>0)
					oNavigator.RecalcNodeOrder();
			}
			Draw();
		}

		/// <summary>
		/// Expands the node and all its descendants.
		/// </summary>
		public void ExpandAll()
		{
			Expand();
			foreach(Node node in Nodes)
			{
				node.ExpandAll();
			}
		}

		/// <summary>
		/// Collapses the node and all its descendants.
		/// </summary>
		public void CollapseAll()
		{
			Collapse();
			foreach(Node node in Nodes)
			{
				node.CollapseAll();
			}
		}

		/// <summary>
		/// Moves the node to the top of its collection.
		/// </summary>
		public void MoveTop()
		{
			if(Index==0)
				return;
			MoveTo(Collection, 0);
		}

		/// <summary>
		/// Moves the node to the bottom of its collection.
		/// </summary>
		public void MoveBottom()
		{
			if(Index==Collection.Count-1)
				return;
			// After removal Count-1 is the end of the list.
			MoveTo(Collection, Collection.Count-1);
		}

		/// <summary>
		/// Moves the node up.
		/// </summary>
		public void MoveUp()
		{
			int nIndex=Index;
			if(nIndex==0)
				return;
			MoveTo(Collection, nIndex-1);
		}

		/// <summary>
		/// Moves the node down.
		/// </summary>
		public void MoveDown()
		{
			int nIndex=Index;
			if(nIndex==Collection.Count-1)
				return;
			MoveTo(Collection, nIndex+1);
		}

		/// <summary>
		/// Moves the node one level up: it follows its parent in the parent's collection.
		/// </summary>
		public void MoveLeft()
		{
			if(m_oParent==null)
				return;
			MoveTo(m_oParent.Collection, m_oParent.Index+1);
		}

		/// <summary>
		/// Moves the node one level down: it becomes the last child of its previous sibling.
		/// </summary>
		public void MoveRight()
		{
			int nIndex=Index;
			if(nIndex<=0)
				return;
			Node oPrevious=Collection[nIndex-1];
			MoveTo(oPrevious.Nodes, oPrevious.Nodes.Count);
		}

		/// <summary>
		/// Creates a node for the subtree of this node. It is attached by setting its Parent.
		/// </summary>
		/// <returns>The new node.</returns>
		public Node CreateSubNode()
		{
			return new Node(this);
		}

		/// <summary>
		/// Applies defined style to the local style of the node and its descendants.
		/// </summary>
		/// <param name="oNodeStyle">Style to apply.</param>
		public void ApplyStyle(NodeStyle oNodeStyle)
		{
			if(m_oNodeStyle!=null)
				m_oNodeStyle.ApplyStyle(oNodeStyle);
			foreach(Node node in Nodes)
			{
				node.ApplyStyle(oNodeStyle);
			}
		}

		/// <summary>
		/// Gets this node and its descendants whose Tag equals the given object.
		/// </summary>
		/// <param name="oTag">Object value in Tag property of the node.</param>
		/// <returns>Array of matched nodes.</returns>
		public Node[] GetNodesByTag(object oTag)
		{
			ArrayList ar=new ArrayList();
			if(object.Equals(m_oTag, oTag))
				ar.Add(this);
			foreach(Node node in Nodes)
			{
				ar.AddRange(node.GetNodesByTag(oTag));
			}
			return ar.ToArray(typeof(Node)) as Node[];
		}

		/// <summary>
		/// Retrieves the style the node is drawn with, following NodeStyleSource.
		/// </summary>
		/// <returns>An instance of the node style.</returns>
		public NodeStyle GetNodeStyle()
		{
			switch(m_eNodeStyleSource)
			{
				case NodeStyleSource.Local:
					if(m_oNodeStyle!=null)
						return m_oNodeStyle;
					return GetParentNodeStyle();
				case NodeStyleSource.Group:
					return GetTreeStyle().NodeStyle;
				case NodeStyleSource.Default:
					return GetDefaultTreeStyle().NodeStyle;
				default:
					return GetParentNodeStyle();
			}
		}
		#endregion


		#region Internal methods

		/// <summary>
		/// Redraws the node.
		/// </summary>
		internal void Draw()
		{
			Navigator oNavigator = GetNavigator();
			if(oNavigator!=null)
				oNavigator.Invalidate();
		}

		/// <summary>
		/// Gets the navigator of the node, of its group or of its parent.
		/// </summary>
		/// <returns>Navigator or null.</returns>
		internal Navigator GetNavigator()
		{
			if(m_oNavigator!=null)
				return m_oNavigator;
			if(m_oGroup!=null && m_oGroup.Navigator!=null)
				return m_oGroup.Navigator;
			if(m_oParent!=null)
				return m_oParent.GetNavigator();
			return null;
		}

		/// <summary>
		/// Sets the parent reference only, without attaching the node.
		/// </summary>
		/// <param name="oParent">Parent node.</param>
		internal void SetParent(Node oParent)
		{
			m_oParent = oParent;
		}

		/// <summary>
		/// Gets the selected node in this subtree.
		/// </summary>
		/// <returns>Selected node or null.</returns>
		internal Node GetSelectedNode()
		{
			if(m_bIsSelected)
				return this;
			foreach(Node node in Nodes)
			{
				Node n=node.GetSelectedNode();
				if(n!=null)
					return n;
			}
			return null;
		}

		/// <summary>
		/// Clears the selection flag of the node and its descendants.
		/// </summary>
		internal void ClearSelection()
		{
			m_bIsSelected=false;
			Draw();
			foreach(Node node in Nodes)
			{
				node.ClearSelection();
			}
		}

		/// <summary>
		/// Checks whether the node is the selected node or one of its ancestors.
		/// </summary>
		/// <returns>True if on the selected path.</returns>
		internal bool IsInSelectedPath()
		{
			Navigator oNavigator = GetNavigator();
			if(oNavigator==null)
				return false;
			for(Node n=oNavigator.SelectedNode; n!=null; n=n.Parent)
			{
				if(object.ReferenceEquals(n, this))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks whether the node is a proper ancestor of the given node.
		/// </summary>
		/// <param name="oNode">Node to check.</param>
		/// <returns>True if this node is above oNode.</returns>
		internal bool IsSomeParent(Node oNode)
		{
			for(Node n=oNode.Parent; n!=null; n=n.Parent)
			{
				if(object.ReferenceEquals(n, this))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Numbers the node and its shown descendants in painting order.
		/// </summary>
		/// <param name="nOrder">Next order, advanced for each numbered node.</param>
		internal void RecalcNodeOrder(ref int nOrder)
		{
			Navigator oNavigator = GetNavigator();
			if(!m_bVisible && !(oNavigator!=null && oNavigator.IsDesignMode))
				return;
			NodeOrder=nOrder++;
			if(!m_bIsExpanded)
				return;
			foreach(Node node in Nodes.GetNodesCollectionSorted())
			{
				if(node.Visible)
					node.RecalcNodeOrder(ref nOrder);
			}
		}

		/// <summary>
		/// Gets the shown descendant with the given order.
		/// </summary>
		/// <param name="nOrder">Order.</param>
		/// <returns>Node found or null.</returns>
		internal Node GetNodeByOrder(int nOrder)
		{
			// Children of a collapsed node are not shown, so their orders are stale.
			if(!m_bIsExpanded)
				return null;
			foreach(Node node in Nodes)
			{
				if(node.NodeOrder==nOrder)
					return node;
				Node n=node.GetNodeByOrder(nOrder);
				if(n!=null)
					return n;
			}
			return null;
		}

		/// <summary>
		/// Gets the largest order in the shown subtree of the node.
		/// </summary>
		/// <returns>Largest order.</returns>
		internal int GetMaxSubNodeOrder()
		{
			int nMax=NodeOrder;
			if(!m_bIsExpanded)
				return nMax;
			foreach(Node node in Nodes)
			{
				if(node.Visible)
					nMax=Math.Max(nMax, node.GetMaxSubNodeOrder());
			}
			return nMax;
		}

		/// <summary>
		/// Prepares the node and its descendants for painting.
		/// </summary>
		/// <param name="oGroup">Group being painted.</param>
		internal void PrepareNodeDrawing(Group oGroup)
		{
			m_oGroup=oGroup;
			if(m_oNavigator==null)
				SetNavigator(oGroup.Navigator);
			if(m_oNodeStyle!=null)
				m_oNodeStyle.Navigator=GetNavigator();
			TextTruncated=false;
			NodeOrder=-1;
			foreach(Node node in Nodes)
			{
				node.PrepareNodeDrawing(oGroup);
			}
		}

		/// <summary>
		/// Copies the properties of the source node; tree placement, key and order are not copied.
		/// </summary>
		/// <param name="oNode">Source for copying.</param>
		internal void Copy(Node oNode)
		{
			this.Text=oNode.FormattedText;
			this.Image=oNode.Image;
			this.ImageIndex=oNode.ImageIndex;
			this.ContextMenu=oNode.ContextMenu;
			this.ContextMenuSource=oNode.ContextMenuSource;
			this.Underline=oNode.Underline;
			this.Visible=oNode.Visible;
			this.ShowLines=oNode.ShowLines;
			this.ShowPlusMinus=oNode.ShowPlusMinus;
			this.Tag=oNode.Tag;
			if(oNode.NodeStyle!=null)
			{
				NodeStyle oStyle=new NodeStyle(this);
				oStyle.ApplyStyle(oNode.NodeStyle);
				this.NodeStyle=oStyle;
			}
			this.NodeStyleSource=oNode.NodeStyleSource;
		}

		/// <summary>
		/// Destroys the node with its descendants and removes it from its collection.
		/// </summary>
		internal void DestroyComponent(IDesignerHost oDesignerHost)
		{
			// Each child removes itself from Nodes, which ends the loop.
			while(Nodes.Count>0)
			{
				Nodes[0].DestroyComponent(oDesignerHost);
			}
			NodeCollection oCollection=Collection;
			if(oCollection!=null && oCollection.Contains(this))
				oCollection.Remove(this);
			oDesignerHost.DestroyComponent(this);
		}

		/// <summary>
		/// Destroys the node with its descendants without changing any collection.
		/// </summary>
		internal void DestroyComponentNoRemove(IDesignerHost oDesignerHost)
		{
			Node[] aNodes=Nodes.ToNodeArray();
			foreach(Node node in aNodes)
			{
				node.DestroyComponentNoRemove(oDesignerHost);
			}
			oDesignerHost.DestroyComponent(this);
		}

		/// <summary>
		/// Removes the separator from the text of the node and all its descendants.
		/// </summary>
		/// <param name="sNewSeparator">New separator.</param>
		internal void UpdateNodeGroupTextSeparator(string sNewSeparator)
		{
			if (m_sText != null && sNewSeparator != null && sNewSeparator.Length>0)
				m_sText = m_sText.Replace(sNewSeparator, "");

			foreach (Node n in Nodes)
			{
				n.UpdateNodeGroupTextSeparator(sNewSeparator);
			}
		}

		internal void ClearDesignHighlight()
		{
			DesignHighlighted=false;
			foreach(Node node in Nodes)
			{
				node.ClearDesignHighlight();
			}
		}

		internal void ClearDesignSelection()
		{
			DesignSelected=false;
			foreach(Node node in Nodes)
			{
				node.ClearDesignSelection();
			}
		}

		/// <summary>
		/// Gets the appropriate context menu.
		/// </summary>
		/// <returns>Context menu.</returns>
		internal ContextMenu GetContextMenu()
		{
			if(m_eMenuSource==ContextMenuSource.None)
				return null;
			if(m_eMenuSource==ContextMenuSource.Local)
				return m_oMenu;
			// Parent: the parent node's menu, or the group's for a top-level node.
			if(m_oParent!=null)
				return m_oParent.GetContextMenu();
			if(m_oGroup!=null)
				return m_oGroup.GetContextMenu();
			return null;
		}
		#endregion


		#region Style handling

		/// <summary>
		/// Retrieves the font of the node.
		/// </summary>
		internal Font GetFont()
		{
			return GetNodeStyle().Font;
		}

		/// <summary>
		/// Retrieves the fore color: flash, selection or normal.
		/// </summary>
		internal Color GetForeColor()
		{
			if(Flash)
				return GetTreeStyle().FlashColor;
			if(m_bIsSelected)
				return GetNodeStyle().SelectedForeColor;
			return GetNodeStyle().ForeColor;
		}

		internal Color GetSelectedBackColor()
		{
			return GetNodeStyle().SelectedBackColor;
		}

		internal Color GetSelectedBackFadeColor()
		{
			return GetNodeStyle().SelectedBackFadeColor;
		}

		internal Color GetSelectedBorderColor()
		{
			return GetNodeStyle().SelectedBorderColor;
		}

		internal SelectedFillStyle GetSelectedFillStyle()
		{
			return GetNodeStyle().SelectedFillStyle;
		}

		internal Color GetHighlightedBackColor()
		{
			return GetNodeStyle().HoverBackColor;
		}

		internal UnderlineStyle GetUnderlineStyle()
		{
			return GetNodeStyle().UnderlineStyle;
		}

		internal Color GetUnderlineColor()
		{
			return GetNodeStyle().UnderlineColor;
		}

		/// <summary>
		/// Creates a pen in the tree back color; the caller disposes it.
		/// </summary>
		internal Pen GetUnderlineBackPen()
		{
			if(m_oGroup!=null && m_oGroup.Navigator!=null)
				return new Pen(m_oGroup.GetTreeBackColor());
			return new Pen(GetTreeStyle().BackColor);
		}

		internal bool GetShowLines()
		{
			return GetTreeStyle().ShowLines;
		}

		internal bool GetShowSubitemsIndicator()
		{
			return GetTreeStyle().ShowSubitemsIndicator;
		}

		internal bool GetHighlightSelectedPath()
		{
			return GetTreeStyle().HighlightSelectedPath;
		}

		/// <summary>
		/// Whether the tree shows plus/minus boxes; the same answer as the group's.
		/// </summary>
		internal bool GetShowPlusMinus()
		{
			if(m_oGroup!=null && m_oGroup.Navigator!=null)
				return m_oGroup.GetShowPlusMinus();
			return GetTreeStyle().ShowPlusMinus;
		}

		internal Color GetLineColor()
		{
			return GetTreeStyle().LineColor;
		}

		internal LineStyle GetLineStyle()
		{
			return GetTreeStyle().LineStyle;
		}

		/// <summary>
		/// Vertical space after the node row.
		/// </summary>
		internal int GetNodeSpace()
		{
			if(m_oGroup!=null && m_oGroup.Navigator!=null)
				return m_oGroup.GetTreeNodeSpace();
			return GetTreeStyle().NodeSpace;
		}

		/// <summary>
		/// Height of the node row: the line height of its font plus 4 pixels.
		/// </summary>
		internal int GetHeight(Graphics oGraphics)
		{
			return (int)Math.Ceiling(GetFont().GetHeight(oGraphics)) + 4;
		}

		/// <summary>
		/// Height of the node row with its space, plus its shown children when expanded.
		/// </summary>
		internal int GetFullHeight(Graphics oGraphics)
		{
			int nHeight=GetHeight(oGraphics)+GetNodeSpace();
			if(!m_bIsExpanded)
				return nHeight;
			foreach(Node node in Nodes)
			{
				if(node.Visible)
					nHeight+=node.GetFullHeight(oGraphics);
			}
			return nHeight;
		}

		/// <summary>
		/// Tree style of the group, or the default one without a group.
		/// </summary>
		private TreeStyle GetTreeStyle()
		{
			if(m_oGroup!=null && m_oGroup.Navigator!=null)
				return m_oGroup.GetGroupStyle().TreeStyle;
			return GetDefaultTreeStyle();
		}

		/// <summary>
		/// Default tree style of the navigator, or built-in defaults without a navigator.
		/// </summary>
		private TreeStyle GetDefaultTreeStyle()
		{
			Navigator oNavigator = GetNavigator();
			if(oNavigator!=null)
				return oNavigator.Style.DefaultGroupStyle.TreeStyle;
			return m_oDefaultTreeStyle;
		}

		/// <summary>
		/// Style inherited from the parent node, or the group's for a top-level node.
		/// </summary>
		private NodeStyle GetParentNodeStyle()
		{
			if(m_oParent!=null)
				return m_oParent.GetNodeStyle();
			return GetTreeStyle().NodeStyle;
		}
		#endregion


		#region Auxilliary

		/// <summary>
		/// Sets the navigator reference and moves the node pool entry and the key with it.
		/// </summary>
		/// <param name="oNavigator">New navigator.</param>
		private void SetNavigator(Navigator oNavigator)
		{
			if(m_oNavigator!=null && object.ReferenceEquals(m_oNavigator, oNavigator)==false)
			{
				m_oNavigator.NodePool.Remove(this);
				m_oNavigator.ClearNodeKey(m_sKey);
			}
			m_oNavigator=oNavigator;
			if(oNavigator!=null)
			{
				if(oNavigator.NodePool.Contains(this)==false)
					oNavigator.NodePool.Add(this);
				oNavigator.SetNodeKey(this, m_sKey);
			}
			if(m_oNodeStyle!=null)
				m_oNodeStyle.Navigator=oNavigator;
		}

		/// <summary>
		/// Collapses the expanded nodes of this subtree that are not on the path to the node.
		/// </summary>
		/// <param name="oSelected">Selected node.</param>
		private void CollapseOutsidePath(Node oSelected)
		{
			if(object.ReferenceEquals(this, oSelected))
				return;
			if(IsSomeParent(oSelected)==false)
			{
				Collapse();
				return;
			}
			foreach(Node node in Nodes)
			{
				node.CollapseOutsidePath(oSelected);
			}
		}

		/// <summary>
		/// Moves the node into a collection at an index, with the position change events.
		/// </summary>
		/// <param name="oTarget">Collection to move to.</param>
		/// <param name="nIndex">Index in the target collection after the node has left its own.</param>
		private void MoveTo(NodeCollection oTarget, int nIndex)
		{
			Navigator oNavigator=GetNavigator();
			oNavigator.InvokeBeforeNodePositionChange(this);
			// remember currently selected node
			Node sel=oNavigator.m_oSelectedNode;
			oNavigator.CanFireNodeEvent=false;
			Collection.Remove(this);
			// Insert points the node at the target's owner.
			oTarget.Insert(nIndex, this);
			oNavigator.CanFireNodeEvent=true;
			oNavigator.SetSelectedNode(sel);
			oNavigator.InvokeAfterNodePositionChange(this);
			oNavigator.Invalidate();
		}

		/// <summary>
		/// Dispose: the node leaves the node pool and the key map of its navigator.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && m_oNavigator!=null)
			{
				m_oNavigator.NodePool.Remove(this);
				m_oNavigator.ClearNodeKey(m_sKey);
			}
			base.Dispose(disposing);
		}
		#endregion


		#region Properties

		/// <summary>
		/// Gets/Sets owning navigator.
		/// </summary>
		[Browsable(false)]
		public Navigator Navigator
		{
			get
			{
				return m_oNavigator;
			}
			set
			{
				SetNavigator(value);
				Draw();
			}
		}

		/// <summary>
		/// Owning navigator; serialized first so the navigator is known before the Key.
		/// </summary>
		[CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public Navigator _Navigator
		{
			get
			{
				return this.Navigator;
			}
			set
			{
				this.Navigator = value;
			}
		}

		/// <summary>
		/// Order among the siblings, serialized so the order survives deserialization.
		/// </summary>
		[CLSCompliant(false), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public int _Order
		{
			get
			{
				if(m_nCollectionOrder<0)
					return Index;
				return m_nCollectionOrder;
			}
			set
			{
				m_nCollectionOrder = value;
			}
		}

		/// <summary>
		/// Gets/Sets the group of the node; the node is not attached to it.
		/// </summary>
		[Browsable(false)]
		public Group Group
		{
			get
			{
				return m_oGroup;
			}
			set
			{
				m_oGroup = value;
				if(m_oNavigator==null && value!=null && value.Navigator!=null)
					SetNavigator(value.Navigator);
				// The descendants belong to the same group.
				foreach(Node node in Nodes)
				{
					node.Group = value;
				}
			}
		}

		/// <summary>
		/// Gets/Sets the parent node. Setting it attaches the node to the parent's nodes, or to
		/// the group's nodes for null.
		/// </summary>
		[Browsable(false)]
		public Node Parent
		{
			get
			{
				return m_oParent;
			}
			set
			{
				if(NodeMoving)
				{
					m_oParent = value;
					return;
				}
				NodeCollection oTarget = null;
				if(value!=null)
					oTarget = value.Nodes;
				else if(m_oGroup!=null)
					oTarget = m_oGroup.Nodes;
				if(oTarget!=null && oTarget.Contains(this))
				{
					m_oParent = value;
					return;
				}
				NodeCollection oOld = Collection;
				if(oOld!=null && oOld.Contains(this))
					oOld.Remove(this);
				m_oParent = value;
				if(oTarget!=null)
					oTarget.Add(this);
			}
		}

		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NodeCollection Nodes
		{
			get
			{
				return m_aNodes;
			}
		}

		/// <summary>
		/// Owning collection: the parent's nodes, or the group's for a top-level node.
		/// </summary>
		[Browsable(false)]
		public NodeCollection Collection
		{
			get
			{
				if(m_oParent!=null)
					return m_oParent.Nodes;
				if(m_oGroup!=null)
					return m_oGroup.Nodes;
				return null;
			}
		}

		/// <summary>
		/// Index of the node in its collection.
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get
			{
				NodeCollection oCollection = Collection;
				if(oCollection==null)
					return -1;
				return oCollection.IndexOf(this);
			}
		}

		/// <summary>
		/// Nesting depth of the node, 0 for a top-level node.
		/// </summary>
		internal int IndentLevel
		{
			get
			{
				int nLevel = 0;
				for(Node n=m_oParent; n!=null; n=n.Parent)
				{
					nLevel++;
				}
				return nLevel;
			}
		}

		/// <summary>
		/// Text representing the node.
		/// </summary>
		[Description("Text representing the Node.")]
		[Category("Appearance")]
		public string Text
		{
			get
			{
				// Outside design mode the formatting markup is stripped; FormattedText returns the
				// raw text.
				Navigator oNavigator = GetNavigator();
				if(oNavigator!=null && oNavigator.IsDesignMode)
					return m_sText;
				return StringDrawUtils.GetInstance().GetTextFromFormattedString(m_sText);
			}
			set
			{
				m_UseFormatting=false;
				m_FormattingTested=false;
				TextTruncated=false;
				// The navigator's path separator is removed, so node text never contains it.
				Navigator oNavigator = GetNavigator();
				if (value != null && oNavigator!=null)
					m_sText = value.Replace(oNavigator.PathSeparator, "");
				else
					m_sText=value;
				Draw();
			}
		}

		/// <summary>
		/// Text representing the node which might be formatted.
		/// </summary>
		[Browsable(false)]
		public string FormattedText
		{
			get{return m_sText;}
		}

		/// <summary>
		/// Text of the node without formatting, never null.
		/// </summary>
		[Browsable(false)]
		public string UnformattedText
		{
			get
			{
				string sText = StringDrawUtils.GetInstance().GetTextFromFormattedString(m_sText);
				return (sText==null) ? "" : sText;
			}
		}

		internal bool UseFormatting
		{
			get
			{
				if(m_FormattingTested)
					return m_UseFormatting;
				m_FormattingTested=true;
				return m_UseFormatting=StringDrawUtils.GetInstance().IsFormattedText(FormattedText);
			}
		}

		/// <summary>
		/// Gets/Sets the key of the node in the navigator's key map.
		/// </summary>
		[DefaultValue(null)]
		[Description("The unique key of the Node, used by Navigator.GetNodeByKey.")]
		public string Key
		{
			get
			{
				return m_sKey;
			}
			set
			{
				// The new key is registered first, so a key owned by another node throws before
				// anything changes.
				if(m_oNavigator!=null)
				{
					m_oNavigator.SetNodeKey(this, value);
					if(m_sKey!=null && m_sKey!=value)
						m_oNavigator.ClearNodeKey(m_sKey);
				}
				m_sKey = value;
			}
		}

		/// <summary>
		/// Gets/Sets the node tag.
		/// </summary>
		[Description("The Tag value associated with the Node.")]
		[TypeConverter(typeof(StringConverter))]
		[DefaultValue(null)]
		public object Tag
		{
			get
			{
				return m_oTag;
			}
			set
			{
				m_oTag = value;
			}
		}

		/// <summary>
		/// Direct image accessor.
		/// </summary>
		[DefaultValue(null)]
		[Description("Direct image accessor.")]
		[Category("Appearance")]
		public System.Drawing.Image Image
		{
			get
			{
				return m_oImage;
			}
			set
			{
				m_oImage = value;
				Draw();
			}
		}

		/// <summary>
		/// Image index from the NodeImageList of the group.
		/// </summary>
		[Category("Appearance")]
		[Description("When NodeImageList in the Group is set, you can choose the image from the List here.")]
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return m_nImageIndex; }
			set
			{
				m_nImageIndex = value;
				Draw();
			}
		}

		/// <summary>
		/// Allows to choose between no context menu, the parent's one or a locally supplied one.
		/// </summary>
		[DefaultValue(ContextMenuSource.None)]
		[Description("Defines the source of the ContextMenu object.")]
		public ContextMenuSource ContextMenuSource
		{
			get
			{
				return m_eMenuSource;
			}
			set
			{
				m_eMenuSource = value;
			}
		}

		/// <summary>
		/// Direct control to the context menu associated with the node.
		/// </summary>
		[DefaultValue(null)]
		[Description("Direct ContextMenu accessor.")]
		public ContextMenu ContextMenu
		{
			get
			{
				return m_oMenu;
			}
			set
			{
				m_oMenu = value;
			}
		}

		/// <summary>
		/// Visual style for the node exclusively.
		/// </summary>
		[DefaultValue(null)]
		[Description("Represents the visual style of the Node.")]
		[Category("Appearance")]
		public NodeStyle NodeStyle
		{
			get
			{
				return m_oNodeStyle;
			}
			set
			{
				// Assigning any style, including null, makes the style local. Deserialization sets
				// NodeStyleSource afterwards.
				m_oNodeStyle = value;
				m_eNodeStyleSource = NodeStyleSource.Local;
				if(value!=null)
				{
					value.Parent = this;
					value.Navigator = GetNavigator();
				}
				Draw();
			}
		}

		/// <summary>
		/// Defines where the style of the node comes from.
		/// </summary>
		[DefaultValue(NodeStyleSource.Parent)]
		[Description("Defines where the style of the Node comes from: Default, Group, Parent or Local.")]
		[Category("Appearance")]
		public NodeStyleSource NodeStyleSource
		{
			get
			{
				return m_eNodeStyleSource;
			}
			set
			{
				// A local source without a style creates one copied from the style shown so far.
				if(value==NodeStyleSource.Local && m_oNodeStyle==null)
				{
					NodeStyle oInherited = GetNodeStyle();
					m_oNodeStyle = new NodeStyle(this);
					m_oNodeStyle.Navigator = GetNavigator();
					m_oNodeStyle.ApplyStyle(oInherited);
				}
				m_eNodeStyleSource = value;
				Draw();
			}
		}

		/// <summary>
		/// Background painted behind the node and its children; null paints none.
		/// </summary>
		internal NodeBackgroundStyle BackgroundStyle
		{
			get { return m_oBackgroundStyle; }
			set
			{
				m_oBackgroundStyle = value;
				Draw();
			}
		}

		/// <summary>
		/// Gets/Sets whether to underline the Node
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Defines whether the Node should be underlined.")]
		public bool Underline
		{
			get{return m_bIsUnderline;}
			set{
				m_bIsUnderline = value;
				Draw();
			}
		}

		/// <summary>
		/// Gets/Sets whether the node is shown.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Defines whether the Node is shown.")]
		public bool Visible
		{
			get{return m_bVisible;}
			set{
				m_bVisible = value;
				Draw();
			}
		}

		/// <summary>
		/// Gets/Sets whether the tree line to the node is drawn.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Defines whether the tree line to the Node is drawn.")]
		public bool ShowLines
		{
			get{return m_bShowLines;}
			set{
				m_bShowLines = value;
				Draw();
			}
		}

		/// <summary>
		/// Selection status.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSelected
		{
			get
			{
				return m_bIsSelected;
			}
			set
			{
				// Setting true selects the node with its events; setting false only clears the
				// flag.
				if(value && m_bIsSelected==false)
				{
					Select();
					return;
				}
				if(value==false)
				{
					m_bIsSelected = false;
					Draw();
				}
			}
		}

		/// <summary>
		/// Expansion status.
		/// </summary>
		[Browsable(false)]
		public bool IsExpanded
		{
			get
			{
				return m_bIsExpanded;
			}
		}
		#endregion
	}
}
