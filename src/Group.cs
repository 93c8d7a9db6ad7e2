using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Representation of the group that contains nodes.
	/// </summary>
	[Serializable]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	public class Group: Component, IComparable
	{		
		/// <summary>
		/// Caches whether the raw text holds formatting; UseFormatting fills it on first read and
		/// the Text setter resets it.
		/// </summary>
		bool m_FormattingTested;
		bool m_UseFormatting;
		
		#region Fields

		/// <summary>
		/// Owning control.
		/// </summary>
		protected Navigator m_oNavigator;

		/// <summary>
		/// Visual effects within the group.
		/// </summary>
		protected GroupStyle m_oGroupStyle;

		/// <summary>
		/// Collection of nodes.
		/// </summary>
		protected NodeCollection m_aNodes;

		/// <summary>
		/// Selection status.
		/// </summary>
		protected bool m_bIsSelected;

		/// <summary>
		/// Whether the underline should be drawn for the group
		/// </summary>
		protected bool m_bIsUnderline;		

		/// <summary>
		/// Direct image for the group.
		/// </summary>
		protected System.Drawing.Image m_oImage;

		/// <summary>
		/// Any object associated with the group.
		/// </summary>
		protected object m_oTag;

		/// <summary>
		/// Designtime context menu source.
		/// </summary>
		protected ContextMenuSource m_eMenuSource;

		/// <summary>
		/// Direct context menu definition.
		/// </summary>
		protected ContextMenu m_oMenu;

		/// <summary>
		/// Image index.
		/// </summary>
		protected int m_nImageIndex = -1;

		/// <summary>
		/// Text of the group.
		/// </summary>
		protected string m_sText;

		/// <summary>
		/// Mouse hover flag.
		/// </summary>
		protected bool m_bHover;

		/// <summary>
		/// Defines the default style for group.
		/// </summary>
		protected bool m_bDefaultStyle = true;

		/// <summary>
		/// Defines the image list to be used for other nodes.
		/// </summary>
		protected ImageList m_aImages;

		/// <summary>
		/// Suppresses redrawing when properties change.
		/// </summary>
		internal bool CancelDraw;
		#endregion

		
		#region Constructors

		/// <summary>
		/// Class constructor.
		/// </summary>
		public Group()
		{
			m_aNodes = new NodeCollection(this);
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="sText">Text for the group.</param>
		/// <param name="oNavigator">Owning control.</param>
		public Group(string sText, Navigator oNavigator) : this()
		{
			m_sText=sText;
			m_oNavigator=oNavigator;
		}


		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="oNavigator">Owning control.</param>
		public Group(Navigator oNavigator) : this()
		{
			m_oNavigator=oNavigator;
		}
		#endregion

		
		/// <summary>
		/// Sets the Hover flag.
		/// </summary>
		/// <param name="hover">True to set hover, False to clear it.</param>
		private void SetHover(bool hover) 
		{
			m_bHover = hover;
		}

		#region GroupPanel
		internal int GroupOrder=-1;
		/// <summary>
		/// Creates a panel for the group.
		/// </summary>
		public void AddPanel() 
		{			
			// Selection and refresh run before the existing-panel check, so calling this on a
			// group that already has a panel still selects it and repaints.
			Select();
			m_oNavigator.Refresh();
			// Only one panel per group is kept; a second call never replaces the current panel.
			if (Panel != null) 
			{
				return;
			}
			GroupPanel p = new GroupPanel();
			p.Parent=m_oNavigator;			
			// Panel geometry depends on the theme. Under WindowsXP the panel spans the control
			// minus a 1 pixel border on each side and starts under the group header.
			if(m_oNavigator.Theme==(NavigatorTheme.WindowsXP))
			{
				p.Left=1;
				p.Width = m_oNavigator.Width-2;
				p.Top=m_oNavigator.GetGroupRect(this).Bottom;
				p.Height=m_oNavigator.GetGroupDrawingHeight(this)+1;
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Classic))
			{
				// Classic places the panel to the right of the group strip. Sunken and Raised
				// borders take 3 pixels of width, None takes nothing, and any other style takes 1.
				// For example, Width 200 and GroupSize 30 give 167, 170 or 169.
				p.Left=m_oNavigator.GroupSize+1;
				if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
					|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					p.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize-2;
				else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					p.Width=m_oNavigator.Width-m_oNavigator.GroupSize;
				else
					p.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize;

				p.Top=m_oNavigator.GetGroupRect(this).Bottom;

				// Height uses the same border split: Sunken and Raised add nothing to the drawing
				// height, None adds 3, and any other style adds 2.
				if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
					|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					p.Height=m_oNavigator.GetGroupDrawingHeight(this);
				else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					p.Height=m_oNavigator.GetGroupDrawingHeight(this)+3;
				else
					p.Height=m_oNavigator.GetGroupDrawingHeight(this)+2;
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Messenger))
			{
				// Messenger uses a fixed 31 pixel inset on the left and top, independent of group
				// headers.
				p.Left=31;
				p.Width=m_oNavigator.Width-32;				
				p.Top=31;
				p.Height=m_oNavigator.Height-34;
			}
			// No bottom anchor, because the height is computed from the group layout and FitPanel
			// recomputes it.
			p.Anchor=(AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			// The Panel setter sets the parent again, hooks SizeChanged and redraws.
			Panel = p;
			m_oNavigator.Invalidate();
		}
        
		
		/// <summary>
		/// Removes the group panel if already exists.
		/// </summary>
		public void RemovePanel() 
		{
			// The method returns quietly when there is no panel.
			if (Panel == null) 
			{
				return;
			}
			if (m_oNavigator.Controls.Contains(Panel)) 
			{
				m_oNavigator.Controls.Remove(Panel);
			}
			// SetPanel is used instead of the Panel setter, because assigning null to Panel calls
			// RemovePanel again.
			SetPanel(null);
			m_oNavigator.Invalidate();
		}

		/// <summary>
		/// Resizes the group panel.
		/// </summary>
		public void FitPanel()
		{
			// Hidden panels are skipped, so only the panel of the visible (selected) group is
			// resized.
			if (Panel == null)  return;
			if (Panel.Visible==false)  return;

			if(m_oNavigator.Theme==(NavigatorTheme.WindowsXP))
			{
				Panel.Left=1;
				Panel.Width = m_oNavigator.Width-2;
				// Under WindowsXP the panel sits 2 pixels lower and 2 pixels shorter here than in
				// AddPanel.
				Panel.Top=m_oNavigator.GetGroupRect(this).Bottom+2;
				Panel.Height=m_oNavigator.GetGroupDrawingHeight(this)-1;
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Classic))
			{
				Panel.Left=m_oNavigator.GroupSize;

				if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
					|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize-2;
				else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					this.Panel.Width=m_oNavigator.Width-m_oNavigator.GroupSize;
				else
					this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize;

				Panel.Top=m_oNavigator.GetGroupRect(this).Bottom;

				if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
					|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
				
					Panel.Height=m_oNavigator.GetGroupDrawingHeight(this);
				else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					Panel.Height=m_oNavigator.GetGroupDrawingHeight(this)+3;
				else
					Panel.Height=m_oNavigator.GetGroupDrawingHeight(this)+2;
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Messenger))
			{
				Panel.Left=31;
				Panel.Width=m_oNavigator.Width-32;				
				Panel.Top=31;
				// Messenger height is 35 pixels short of the control here, one pixel less than the
				// 34 used in AddPanel.
				Panel.Height=m_oNavigator.Height-35;
			}
		}


		/// <summary>
		/// Resizes the group panel safely.
		/// </summary>
		internal void FitPanelImpl() 
		{
			if (Panel == null)  return;
			if (Panel.Visible==false)  return;
			if(m_oNavigator.Theme==(NavigatorTheme.WindowsXP))
			{
				// A top-docked panel hangs under its own header. A bottom-docked panel is aligned so
				// its bottom meets the next group's header.
				if(this.Panel.Dock==GroupPanelDock.Top)
				{
					Panel.Left=1;
					Panel.Width = m_oNavigator.Width-2;
					Panel.Top=m_oNavigator.GetGroupRect(this).Bottom+2;

					if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)-1)
					{
						int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)-1;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
				else
				{
					Panel.Left=1;
					Panel.Width = m_oNavigator.Width-2;				
					int nTop=0;
					// For the last group, the panel's bottom meets the bottom of the control. For
					// example, Height 400 and panel height 120 give Top 280.
					if(this.Index==m_oNavigator.Groups.Count-1)
					{
						nTop=m_oNavigator.Height-Panel.Height;
					}
					else
					{
						Group gr=m_oNavigator.GetGroupAt(this.Index+1);
						// For example, a next group header at Top 300 and a panel height of 120
						// put the panel at 180.
						nTop=m_oNavigator.GetGroupRect(gr).Top-Panel.Height;
					}
					Panel.Top=nTop;

					if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)-1)
					{
						int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)-1;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Classic))
			{
				if(this.Panel.Dock==GroupPanelDock.Top)
				{
					Panel.Left=m_oNavigator.GroupSize;

					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize-2;
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
						this.Panel.Width=m_oNavigator.Width-m_oNavigator.GroupSize;
					else
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize;

					Panel.Top=m_oNavigator.GetGroupRect(this).Bottom;

					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					{				
						// The cap per border style matches the heights used by AddPanel and
						// FitPanel: +0, +3 or +2 over the drawing height.
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this))
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this);
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+3)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+3;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+2)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+2;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
				}
				else
				{
					Panel.Left=m_oNavigator.GroupSize;

					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize-2;
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
						this.Panel.Width=m_oNavigator.Width-m_oNavigator.GroupSize;
					else
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize;				
					int nTop=0;
					if(this.Index==m_oNavigator.Groups.Count-1)
					{
						nTop=m_oNavigator.Height-Panel.Height;
					}
					else
					{
						Group gr=m_oNavigator.GetGroupAt(this.Index+1);
						nTop=m_oNavigator.GetGroupRect(gr).Top-Panel.Height;
					}
					Panel.Top=nTop;
					
					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					{				
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this))
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this);
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+3)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+3;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+2)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+2;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
				}
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Messenger))
			{
				if(this.Panel.Dock==GroupPanelDock.Top)
				{
					Panel.Left=31;
					Panel.Width=m_oNavigator.Width-32;				
					Panel.Top=31;
					if(Panel.Height>m_oNavigator.Height-35)
					{
						int nNewHeight=m_oNavigator.Height-35;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
				else
				{
					Panel.Left=31;
					Panel.Width=m_oNavigator.Width-32;
					// A bottom-docked Messenger panel is kept 1 pixel above the control's bottom edge.
					Panel.Top=m_oNavigator.Height-Panel.Height-1;
					if(Panel.Height>m_oNavigator.Height-35)
					{
						int nNewHeight=m_oNavigator.Height-35;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
				
			}
		}




		/// <summary>
		/// Shows the panel.
		/// </summary>
		internal void ShowPanel() 
		{
			if (Panel == null)  return;
			// In design mode the navigator is refreshed first, so the layout used below is
			// current.
			if(this.Navigator!=null)
			{
				if(DesignMode)
					this.Navigator.Refresh();
			}
			if(m_oNavigator.Theme==(NavigatorTheme.WindowsXP))
			{
				if(this.Panel.Dock==GroupPanelDock.Top)
				{
					Panel.Left=1;
					Panel.Width = m_oNavigator.Width-2;
					Panel.Top=m_oNavigator.GetGroupRect(this).Bottom+2;
					
					if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)-1)
					{
						int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)-1;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
				else
				{
					Panel.Left=1;
					Panel.Width = m_oNavigator.Width-2;				
					int nTop=0;
					if(this.Index==m_oNavigator.Groups.Count-1)
					{
						nTop=m_oNavigator.Height-Panel.Height;
					}
					else
					{
						Group gr=m_oNavigator.GetGroupAt(this.Index+1);
						nTop=m_oNavigator.GetGroupRect(gr).Top-Panel.Height;
					}
					Panel.Top=nTop;

					if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)-1)
					{
						int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)-1;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Classic))
			{
				if(this.Panel.Dock==GroupPanelDock.Top)
				{
					Panel.Left=m_oNavigator.GroupSize;

					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize-2;
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
						this.Panel.Width=m_oNavigator.Width-m_oNavigator.GroupSize;
					else
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize;

					Panel.Top=m_oNavigator.GetGroupRect(this).Bottom;

					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					{				
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this))
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this);
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+3)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+3;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+2)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+2;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
				}
				else
				{
					Panel.Left=m_oNavigator.GroupSize;

					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize-2;
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
						this.Panel.Width=m_oNavigator.Width-m_oNavigator.GroupSize;
					else
						this.Panel.Width=m_oNavigator.Width-1-m_oNavigator.GroupSize;				
					int nTop=0;
					if(this.Index==m_oNavigator.Groups.Count-1)
					{
						nTop=m_oNavigator.Height-Panel.Height;
					}
					else
					{
						Group gr=m_oNavigator.GetGroupAt(this.Index+1);
						nTop=m_oNavigator.GetGroupRect(gr).Top-Panel.Height;
					}
					Panel.Top=nTop;
					
					if(m_oNavigator.Style.BorderStyle==(BorderStyle.Sunken) 
						|| m_oNavigator.Style.BorderStyle==(BorderStyle.Raised))
					{				
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this))
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this);
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else if(m_oNavigator.Style.BorderStyle==(BorderStyle.None))
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+3)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+3;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
					else
					{
						if(Panel.Height>m_oNavigator.GetGroupDrawingHeight(this)+2)
						{
							int nNewHeight=m_oNavigator.GetGroupDrawingHeight(this)+2;
							if(nNewHeight>1)
								Panel.Height=nNewHeight;
						}
					}
				}
			}
			else if(m_oNavigator.Theme==(NavigatorTheme.Messenger))
			{
				if(this.Panel.Dock==GroupPanelDock.Top)
				{
					Panel.Left=31;
					Panel.Width=m_oNavigator.Width-32;				
					Panel.Top=31;
					if(Panel.Height>m_oNavigator.Height-35)
					{
						int nNewHeight=m_oNavigator.Height-35;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
				else
				{
					Panel.Left=31;
					Panel.Width=m_oNavigator.Width-32;
					Panel.Top=m_oNavigator.Height-Panel.Height-1;
					if(Panel.Height>m_oNavigator.Height-35)
					{
						int nNewHeight=m_oNavigator.Height-35;
						if(nNewHeight>1)
							Panel.Height=nNewHeight;
					}
				}
				
			}
			// The panel is linked back to this group before it is shown.
			Panel.Group = this;
			Panel.Show();
		}
		#endregion

		#region IComparable Members

		/// <summary>
		/// Compares 2 groups based on their Text property. Supports alphabetic sorting.
		/// </summary>
		public int CompareTo(object obj)
		{
			// A null argument, or one that is not a Group, counts as equal (0), so mixed lists
			// still sort.
			Group oGroup = obj as Group;
			if(oGroup==null)
				return 0;
			// Null text sorts as empty. The comparison lowercases both texts, so sorting ignores
			// case.
			string sCur = (Text==null) ? "" : Text;
			string sObj = (oGroup.Text==null) ? "" : oGroup.Text;
			return String.Compare(sCur.ToLower(), sObj.ToLower());
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Moves the group to the top of the collection.
		/// </summary>
		public void MoveTop() 
		{			
			if(this.Index==0)
				return;
			// Reordering raises Before/After position events around the move and suppresses node
			// events while the group is briefly out of the collection.
			Navigator.InvokeBeforeGroupPositionChange(this); 
			// remember currently selected group
			Group sel=this.Navigator.SelectedGroup;
			this.Navigator.CanFireNodeEvent=false;
			Collection.Remove(this);
			Collection.Insert(0,this);
			this.Navigator.CanFireNodeEvent=true;
			this.Navigator.SetSelectedGroup(sel);
			Navigator.InvokeAfterGroupPositionChange(this); 
			Navigator.Invalidate();
		}

		/// <summary>
		/// Moves the group to the bottom of the collection.
		/// </summary>
		public void MoveBottom() 
		{
			// Already last: nothing happens and no events are raised.
			if(this.Index==this.Collection.Count-1)
			{
				return;
			}
			Navigator.InvokeBeforeGroupPositionChange(this); 

			// remember currently selected group
			Group sel=this.Navigator.SelectedGroup;
			this.Navigator.CanFireNodeEvent=false;
			Collection.Remove(this);
			Collection.Add(this);
			this.Navigator.CanFireNodeEvent=true;
			this.Navigator.SetSelectedGroup(sel);
			Navigator.InvokeAfterGroupPositionChange(this); 
			Navigator.Invalidate();
		}

		/// <summary>
		/// Moves the group up.
		/// </summary>
		public void MoveUp() 
		{
			int nIndex = this.Index;
			if (nIndex == 0) 
			{
				return;
			}
			Navigator.InvokeBeforeGroupPositionChange(this); 
			// remember currently selected group
			Group sel=this.Navigator.SelectedGroup;
			this.Navigator.CanFireNodeEvent=false;
			Collection.Remove(this);
			// Removing first shifts the later items down by one; nIndex-1 is then the slot just
			// above the old position.
			Collection.Insert(nIndex-1, this);
			this.Navigator.CanFireNodeEvent=true;
			this.Navigator.SetSelectedGroup(sel);
			Navigator.InvokeAfterGroupPositionChange(this); 
			Navigator.Invalidate();
		}

		/// <summary>
		/// Moves the group down.
		/// </summary>
		public void MoveDown() 
		{		
			int nIndex=this.Index;			
			if (nIndex == Collection.Count - 1) 
			{
				return;
			}						
			Navigator.InvokeBeforeGroupPositionChange(this); 
			// remember currently selected group
			Group sel=this.Navigator.SelectedGroup;
			this.Navigator.CanFireNodeEvent=false;
			Collection.Remove(this);
			// After removal the old slot holds the next group, so nIndex+1 lands just below it.
			Collection.Insert(nIndex+1,this);
			this.Navigator.CanFireNodeEvent=true;
			this.Navigator.SetSelectedGroup(sel);
			Navigator.InvokeAfterGroupPositionChange(this);
			Navigator.Invalidate();
		}

		/// <summary>
		/// Removes the group from the collection.
		/// </summary>
		public void Remove() 
		{
			Collection.Remove(this);
		}

		/// <summary>
		/// Selects the group. This includes the event handling for events:
		/// BeforeGroupCollapse, BeforeGroupExpand, AfterGroupCollapse, AfterGroupExpand.
		/// </summary>
		public void Select() 
		{
			// The method returns when already selected, or when no navigator owns the group.
			if (this.IsSelected) 
			{
				return;
			}
			if(this.Navigator==null)
			{
				return;
			}

			// the old group
			Group oldGroup = Navigator.SelectedGroup; 

			// raise the events
			System.ComponentModel.CancelEventArgs args=new System.ComponentModel.CancelEventArgs(false);
			
			// Event order: BeforeGroupCollapse on the old group, then BeforeGroupExpand on this
			// one, then AfterGroupCollapse, then AfterGroupExpand. A cancel in either Before event
			// stops the switch after a redraw.
			if(oldGroup!=null)
			{
				if(!object.ReferenceEquals(oldGroup, this) && oldGroup.IsSelected)
					Navigator.InvokeBeforeGroupCollapse(oldGroup, args);
			}

			if(args.Cancel)
			{				
				Draw();
				return;
			}
			// The same args object is reused, so Cancel is reset before the second event.
			args.Cancel=false;
			this.Navigator.InvokeBeforeGroupExpand(this, args);
			if(args.Cancel)
			{				
				Draw();
				return;
			}
			if (oldGroup != null) 
			{
				if(!object.ReferenceEquals(oldGroup, this) && oldGroup.IsSelected)
					Navigator.InvokeAfterGroupCollapse(oldGroup);
			}						

			// clear selection of all other groups
			foreach (Group grp in Collection) 
			{
				// All flags are cleared first, then the other panels are hidden, so only this
				// group's panel can stay visible.
				if (grp.IsSelected) 
				{
					grp.ClearSelection();
				}
			}
			foreach (Group grp in Collection) 
			{
				if (object.ReferenceEquals(grp, this)==false && grp.Panel != null) 
				{
					grp.Panel.Hide();
				}
			}			
			
			this.m_bIsSelected = true;
			this.Navigator.SetSelectedGroup(this);
			Navigator.InvokeAfterGroupExpand(this);
			Navigator.Invalidate();
			// ShowPanel repositions the panel before showing it; a panel that is already visible
			// is left where it is.
			if (Panel != null && Panel.Visible == false) 
			{
				ShowPanel();
			}			
		}

		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		/// <returns>Total count of nodes.</returns>
		public int GetNodeCount() 
		{
			// The total counts every descendant, not just direct children. For example, 2 nodes
			// with 3 children each give 2 + 6 = 8.
			int count = this.Nodes.Count;
			foreach (Node child in this.Nodes) 
			{
				count += GetNodeCount(child);
			}
			return count;
		}

		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		/// <param name="oNode">Node to inspect.</param>
		/// <returns>Total count of nodes.</returns>
		public int GetNodeCount(Node oNode) 
		{
			int nCount = oNode.Nodes.Count;
			foreach(Node child in oNode.Nodes) 
			{
				// Leaves add nothing beyond their parent's Count, so recursion is skipped for
				// them.
				if(child.Nodes!=null && child.Nodes.Count>0)
					nCount+=GetNodeCount(child);
			}
			return nCount;
		}

		/// <summary>
		/// Collapses all nodes.
		/// </summary>
		public void CollapseAll() 
		{
			foreach(Node node in Nodes) 
			{
				node.CollapseAll();
			}
		}

		/// <summary>
		/// Expands all nodes.
		/// </summary>
		public void ExpandAll() 
		{
			foreach(Node node in Nodes) 
			{
				node.ExpandAll();			
			}			
		}

		/// <summary>
		/// Applies defined style to the group and its nodes.
		/// </summary>
		/// <param name="oGroupStyle">Style to apply.</param>
		/// <param name="oNodeStyle">Style to apply.</param>
		public void ApplyStyle(GroupStyle oGroupStyle, NodeStyle oNodeStyle) 
		{
			// This overload copies the group style even when UseDefaultStyle is true, as long as a
			// GroupStyle exists. The single-argument overload does not.
			if(GroupStyle!=null)
				GroupStyle.ApplyStyle(oGroupStyle);
			foreach(Node node in Nodes) 
			{
				node.ApplyStyle(oNodeStyle);
			}
		}

		/// <summary>
		/// Applies defined style to the group.
		/// </summary>
		/// <param name="oGroupStyle">Style to apply.</param>
		public void ApplyStyle(GroupStyle oGroupStyle) 
		{
			if(GroupStyle!=null && !this.UseDefaultStyle)
				GroupStyle.ApplyStyle(oGroupStyle);
		}

		/// <summary>
		/// Copies the properties of the source group.
		/// </summary>
		/// <param name="oGroup">Source for copying.</param>
		internal void Copy(Group oGroup) 
		{
			this.ContextMenu=oGroup.ContextMenu;
			this.ContextMenuSource=oGroup.ContextMenuSource;
			this.Image=oGroup.Image;			
			this.ImageIndex=oGroup.ImageIndex;
			this.Text=oGroup.Text;
		}

		/// <summary>
		/// Gets the appropriate context menu.
		/// </summary>
		/// <returns>Context menu.</returns>
		internal ContextMenu GetContextMenu() 
		{
			// Local returns the group's own menu. Any other non-None source falls back to the
			// navigator's menu.
			if (this.ContextMenuSource == ContextMenuSource.None) 
			{
				return null;
			}
			
			if (this.ContextMenuSource == ContextMenuSource.Local) 
			{
				return this.ContextMenu;
			}

			return this.Navigator.ContextMenu;
		}
		#endregion


		#region Internal methods

		/// <summary>
		/// Prepares detailed nodes info internally for drawing.
		/// </summary>
		internal void PrepareNodeDrawing() 
		{			
			// Styles need a navigator reference before drawing; the default style is wired up as
			// well as this group's own style.
			Navigator.Style.DefaultGroupStyle.Navigator=Navigator;
			Navigator.Style.DefaultGroupStyle.TreeStyle.Navigator=Navigator;
			if(GroupStyle!=null)
			{
				GroupStyle.Navigator=Navigator;
				GroupStyle.TreeStyle.Navigator=Navigator;
			}
			foreach(Node node in Nodes) 
			{
				node.PrepareNodeDrawing(this);
			}
		}

		/// <summary>
		/// Gets the node in this group by order.
		/// </summary>
		/// <param name="nOrder">Order.</param>
		/// <returns>Node found or null.</returns>
		internal Node GetNodeByOrder(int nOrder) 
		{
			// The search is depth-first: each top node is checked before its subtree, and the
			// first match wins.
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
		#endregion

		#region Get nodes by tag

		/// <summary>
		/// Gets nodes based on associated node tag.
		/// </summary>
		/// <param name="oTag">Object value in Tag property of the node.</param>
		/// <returns>Array of matched nodes.</returns>
		public Node[] GetNodesByTag(object oTag) 
		{
			ArrayList ar=new ArrayList();
			foreach(Node node in Nodes) 
			{
				Node[] a = node.GetNodesByTag(oTag);
				if(a != null && a.Length>0)
					ar.AddRange(a);
			}
			// The result is never null; with no matches it is an empty array.
			return ar.ToArray(typeof(Node)) as Node[];
		}
		#endregion


		#region Style handling

		/// <summary>
		/// Retrieves correct group style instance taking into account the
		/// Navigator's default style property.
		/// </summary>
		/// <returns>An instance of the group style.</returns>
		public GroupStyle GetGroupStyle() 
		{
			// Style resolution: the navigator default when UseDefaultStyle is set or no own style
			// exists, otherwise the group's style.
			if(UseDefaultStyle)			
				return m_oNavigator.Style.DefaultGroupStyle;
			
			if(GroupStyle==null)
				return m_oNavigator.Style.DefaultGroupStyle;
			else
				return GroupStyle;
		}

		/// <summary>
		/// Retrieves correct back color of the group.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal System.Drawing.Color GetBackColor() 
		{
			// Hover takes precedence over selection for back colours. GetForeColor checks
			// selection first instead.
			if (IsHover) 
			{
				return GetHoverBackColor();
			}
			if (IsSelected) 
			{
				return GetSelectedBackColor();
			}
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.BackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.BackColor;
				return Color.Beige;
			}
			else 
				return GroupStyle.BackColor;
		}
		/// <summary>
		/// Retrieves correct back fade color of the group.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal System.Drawing.Color GetBackFadeColor() 
		{
			if (IsHover) 
			{
				return GetHoverBackFadeColor();
			}
			if (IsSelected) 
			{
				return GetSelectedBackFadeColor();
			}
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.BackFadeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.BackFadeColor;
				return Color.White;
			}
			else 
				return GroupStyle.BackFadeColor;
		}


		/// <summary>
		/// Gets the back color for tree area.
		/// </summary>
		/// <returns>Color instance.</returns>
		internal Color GetTreeBackColor() 
		{

			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.TreeStyle.BackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.TreeStyle.BackColor;
				return Color.White;
			}
			else 
				return GroupStyle.TreeStyle.BackColor;
		}

		/// <summary>
		/// Gets the vertical node spacing.
		/// </summary>
		/// <returns>Node spacing.</returns>
		internal int GetTreeNodeSpace() 
		{

			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeSpace;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.TreeStyle.NodeSpace;
				return 0;
			}
			else 
				return GroupStyle.TreeStyle.NodeSpace;
		}

		/// <summary>
		/// Retrieves underline style.
		/// </summary>
		/// <returns>Underline style.</returns>
		internal UnderlineStyle GetUnderlineStyle() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.UnderlineStyle;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.UnderlineStyle;
				return UnderlineStyle.Solid;
			}
			else 
				return GroupStyle.UnderlineStyle;
		}

		/// <summary>
		/// Retrieves underline color.
		/// </summary>
		/// <returns>Underline color.</returns>
		internal Color GetUnderlineColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.UnderlineColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.UnderlineColor;
				return Color.Red;
			}
			else 
				return GroupStyle.UnderlineColor;
		}

		
		/// <summary>
		/// Retrieves correct back color of the group on mouse hover.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetHoverBackColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.HoverBackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.HoverBackColor;
				return GetBackColor();
			}
			else 
				return GroupStyle.HoverBackColor;
		}

		/// <summary>
		/// Retrieves correct back fade color of the group on mouse hover.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetHoverBackFadeColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.HoverBackFadeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.HoverBackFadeColor;
				return GetBackFadeColor();
			}
			else 
				return GroupStyle.HoverBackFadeColor;
		}

		/// <summary>
		/// Retrieves correct fore color of the group on mouse hover.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetHoverForeColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.HoverForeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.HoverForeColor;
				return GetForeColor();
			}
			else 
				return GroupStyle.HoverForeColor;
		}

		/// <summary>
		/// Retrieves correct back color of the group on selection.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetSelectedBackColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.SelectedBackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.SelectedBackColor;
				return Color.White;
			}
			else 
				return GroupStyle.SelectedBackColor;
		}

		/// <summary>
		/// Retrieves correct back fade color of the group on selection.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetSelectedBackFadeColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.SelectedBackFadeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.SelectedBackFadeColor;
				return Color.White;
			}
			else 
				return GroupStyle.SelectedBackFadeColor;
		}

		/// <summary>
		/// Retrieves correct color for group icon area.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetIconColor() 
		{
			if(IsHover)
			{
				return GetHoverIconColor();
			}
			if(IsSelected)
			{
				return GetSelectedIconColor();
			}
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.IconBackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null)

					return m_oNavigator.Style.DefaultGroupStyle.IconBackColor;
				return Color.White;
			}
			else 
				return GroupStyle.IconBackColor;
		}

		/// <summary>
		/// Retrieves correct color for group icon area on hover.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetHoverIconColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.IconHoverBackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null)
					return m_oNavigator.Style.DefaultGroupStyle.IconHoverBackColor;
				return Color.White;
			}
			else 
				return GroupStyle.IconHoverBackColor;
		}

		/// <summary>
		/// Retrieves correct color for group icon area on selection.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetSelectedIconColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.IconSelectedBackColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.IconSelectedBackColor;
				return Color.White;
			}
			else 
				return GroupStyle.IconSelectedBackColor;
		}

		/// <summary>
		/// Retrieves correct fade color for group icon area.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetIconFadeColor() 
		{
			if(IsHover)
			{
				return GetHoverIconFadeColor();
			}
			if(IsSelected)
			{
				return GetSelectedIconFadeColor();
			}
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.IconBackFadeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.IconBackFadeColor;
				return Color.White;
			}
			else 
				return GroupStyle.IconBackFadeColor;
		}
        		
		/// <summary>
		/// Retrieves correct fade color for group icon area on hover.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetHoverIconFadeColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.IconHoverBackFadeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.IconHoverBackFadeColor;
				return Color.White;
			}
			else 
				return GroupStyle.IconHoverBackFadeColor;
		}

		/// <summary>
		/// Retrieves correct fade color for group icon area on selection.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetSelectedIconFadeColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.IconSelectedBackFadeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null && m_oNavigator.Style.DefaultGroupStyle!=null) 
					return m_oNavigator.Style.DefaultGroupStyle.IconSelectedBackFadeColor;
				return Color.White;
			}
			else 
				return GroupStyle.IconSelectedBackFadeColor;
		}

		/// <summary>
		/// Retrieves correct fore color of the group.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetForeColor() 
		{
			if (IsSelected) 
			{
				return GetSelectedForeColor();
			}
			if (IsHover) 
			{
				return GetHoverForeColor();
			}

			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.ForeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null)
					return m_oNavigator.Style.DefaultGroupStyle.ForeColor;
				return Color.Black;
			}
			else 
				return GroupStyle.ForeColor;
		}

		/// <summary>
		/// Retrieves correct fore color of the group on selection.
		/// </summary>
		/// <returns>An instance of the Color class.</returns>
		internal Color GetSelectedForeColor() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.SelectedForeColor;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null)
					return m_oNavigator.Style.DefaultGroupStyle.SelectedForeColor;
				return Color.Black;
			}
			else 
				return GroupStyle.SelectedForeColor;
		}


		/// <summary>
		/// Retrieves whether the plus/minus signs are shown in the tree.
		/// </summary>
		/// <returns>True or False</returns>
		internal bool GetShowPlusMinus() 
		{
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.TreeStyle.ShowPlusMinus;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null)
					return m_oNavigator.Style.DefaultGroupStyle.TreeStyle.ShowPlusMinus;
				return true;
			}
			else 
				return GroupStyle.TreeStyle.ShowPlusMinus;
		}

		/// <summary>
		/// Retrieves correct font of the group.
		/// </summary>
		/// <returns>An instance of the Font class.</returns>
		internal Font GetFont() 
		{			
			if(UseDefaultStyle)
				return m_oNavigator.Style.DefaultGroupStyle.Font;
			else if(GroupStyle==null)
			{
				if(m_oNavigator!=null)
					return m_oNavigator.Style.DefaultGroupStyle.Font;
				// In this fallback a new Font is created on every call.
				return new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold);
			}
			else 
				return GroupStyle.Font;
		}
		#endregion

		#region Auxilliary

		/// <summary>
		/// Redraws the group.
		/// </summary>
		internal void Draw() 
		{
			if (m_oNavigator == null) 
			{
				return;
			}
			m_oNavigator.Invalidate();
			// Only the selected group's panel is shown on redraw.
			if (m_bIsSelected) 
			{
				ShowPanel();
			}
		}

		internal bool DesignHighlighted;
		internal void ClearDesignHighlight()
		{			
			DesignHighlighted=false;
			foreach(Node node in Nodes) 
			{
				node.ClearDesignHighlight();
			}
		}
		internal bool DesignSelected;
		internal void ClearDesignSelection()
		{
			DesignSelected=false;
			foreach(Node node in Nodes) 
			{
				node.ClearDesignSelection();
			}
		}

		/// <summary>
		/// Clears associated flags.
		/// </summary>
		internal void ClearSelection() 
		{
			m_bIsSelected = false;
			Draw();
		}

		/// <summary>
		/// Evaluates the group panel subcontrol.
		/// </summary>
		/// <param name="handle">Handle to evaluate.</param>
		/// <returns>True if the control belongs to the group panel, False otherwise.</returns>
		internal bool IsPanelSubControlHandle(IntPtr handle) 
		{
			if (Panel == null) 
			{
				return false;
			}
			foreach (Control c in Panel.Controls) 
			{				
				// The panel's descendants are checked recursively, so handles of nested controls
				// match too.
				if (c.Handle == handle) 
				{
					return true;
				}
				if (c.Controls.Count > 0 && IsPanelSubControlHandle(c, handle)) 
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Evaluates the group panel subcontrol.
		/// </summary>
		/// <param name="control">Control.</param>
		/// <param name="handle">Handle to evaluate.</param>
		/// <returns>True if the control belongs to the group panel, False otherwise.</returns>
		internal bool IsPanelSubControlHandle(Control control, IntPtr handle) 
		{						
			foreach (Control c in control.Controls) 
			{				
				if (c.Handle == handle) 
				{
					return true;
				}
				if (c.Controls.Count > 0 && IsPanelSubControlHandle(c, handle)) 
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Removes the separator from the text of the group and all its nodes.
		/// </summary>
		/// <param name="sNewSeparator">New separator.</param>
		internal void UpdateNodeGroupTextSeparator(string sNewSeparator) 
		{
			// An empty or null separator leaves the text unchanged; nodes are processed either
			// way.
			if (m_sText != null && sNewSeparator != null && sNewSeparator.Length>0)
				m_sText = m_sText.Replace(sNewSeparator, "");

			foreach (Node n in Nodes) 
			{
				n.UpdateNodeGroupTextSeparator(sNewSeparator);
			}
		}

		/// <summary>
		/// Destroys all nodes of the group.
		/// </summary>
		internal void DestroyComponent(IDesignerHost oDesignerHost) 
		{
			// This loop ends only if each DestroyComponent call removes the first node from Nodes.
			while(Nodes.Count>0)
			{
				Nodes[0].DestroyComponent(oDesignerHost);
			}			
			oDesignerHost.DestroyComponent(this);						
		}

		/// <summary>
		/// Destroys all nodes of the group.
		/// </summary>
		internal void DestroyComponentNoRemove(IDesignerHost oDesignerHost) 
		{
			// A snapshot is taken because the nodes are destroyed without being removed from the
			// collection.
			Node[] aNodes=Nodes.ToNodeArray();
			foreach(Node node in aNodes) 
			{
				node.DestroyComponentNoRemove(oDesignerHost);
			}			
			oDesignerHost.DestroyComponent(this);						
		}
		#endregion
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
				m_oNavigator = value;
				if(CancelDraw==false)
					Draw();
			}
		}

		/// <summary>
		/// Visual style for the group exclusively.
		/// </summary>
		[DefaultValue(null)]
		[Description("Represents the visual style of the Group.")]
		[Category("Appearance")]
		public GroupStyle GroupStyle 
		{
			get 
			{
				return m_oGroupStyle;
			}
			set 
			{
				// Assigning any style, including null, turns off UseDefaultStyle. ResetGroupStyle
				// restores it.
				m_bDefaultStyle = false;
				m_oGroupStyle = value;
				if(CancelDraw==false)
					Draw();
			}
		}
		private void ResetGroupStyle() 
		{
			m_oGroupStyle = null;
			m_bDefaultStyle = true;
			if(CancelDraw==false)
				Draw();
		}

		/// <summary>
		/// Gets/Sets whether to underline the Group
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Defines whether the Group should be underlined.")]
		public bool Underline
		{
			get{return m_bIsUnderline;}
			set{
				m_bIsUnderline = value;
				Draw();
			}
		}

		#region ContextMenu support
		/// <summary>
		/// Allows to choose between designtime ("default") context menu or locally supplied one.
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
		/// Direct control to the context menu associated with the group.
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
		#endregion

		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public NodeCollection Nodes 
		{
			get 
			{
				return m_aNodes;
			}
		}

		/// <summary>
		/// Owning collection.
		/// </summary>
		[Browsable(false)]
		public GroupCollection Collection 
		{
			get 
			{				
				return m_oNavigator.Groups;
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
				// When the group is not yet selected, setting true runs Select with its events.
				// Setting false only clears the flag.
				if (value && m_bIsSelected == false) 
				{
					Select();
				}
				// This covers a Select that returned early or was cancelled: the navigator's
				// current group is still forced off.
				if (value && m_oNavigator != null && m_oNavigator.SelectedGroup != null && object.ReferenceEquals(m_oNavigator.SelectedGroup, this) ==false) 
				{					
					m_oNavigator.SelectedGroup.ClearSelection();
					m_oNavigator.SetSelectedGroup(this);
				}
				m_bIsSelected = value;
			}
		}

		/// <summary>
		/// Gets the referenced imagelist.
		/// </summary>
		[Browsable(false)]
		public ImageList ImageList 
		{
			get 
			{
				return Navigator.GroupImageList;
			}
		}
		
		/// <summary>
		/// Image index from ImageList.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TypeConverter(typeof(ObriRex.Navigator.Design.ImageIndexConverter))]
		[Description("When GroupImageList in Navigator is set, you can choose the image from the List here.")]
		[DefaultValue(-1)]
		[Editor(typeof(ObriRex.Navigator.Design.ImageIndexEditor),typeof(UITypeEditor))]
		public int ImageIndex 
		{
			get { return m_nImageIndex; }
			set 
			{ 
				m_nImageIndex = value; 
				if(CancelDraw==false)
					Draw();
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
		private void ResetImage() 
		{
			m_oImage = null;
			Draw();
		}

		/// <summary>
		/// Index of the group in its host.
		/// </summary>
		[Browsable(false)]
		public int Index 
		{
			get 
			{
				// When the navigator is sorted, the index is the position in text order, which can
				// differ from the position in Collection.
				if(m_oNavigator!=null && m_oNavigator.Sorted)
				{
					ArrayList ar=new ArrayList();
					foreach (Group o in Collection)					
					{
						ar.Add(o);
					}
					ar.Sort();
					return ar.IndexOf(this);
				}
				else
					return Collection.IndexOf(this);
			}
		}

		/// <summary>
		/// Gets/Sets the group tag.
		/// </summary>
		[Description("The Tag value associated with the Group.")]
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
		/// Text representing the group.
		/// </summary>
		[Description("Text representing the Group.")]
		[Category("Appearance")]		
		public string Text 
		{
			get 
			{
				// Outside design mode the formatting markup is stripped; FormattedText returns the
				// raw text. A group with no navigator yet is not in design mode.
				if(m_oNavigator==null || !m_oNavigator.IsDesignMode)
					return StringDrawUtils.GetInstance().GetTextFromFormattedString(m_sText);
				else return m_sText;
			}
			set 
			{
				// A new text invalidates the cached formatting test.
				m_UseFormatting=false;
				m_FormattingTested=false;
				// The navigator's path separator is removed, so group text never contains it.
				if (value != null && m_oNavigator!=null)
					m_sText = value.Replace(m_oNavigator.PathSeparator, "");
				else
					m_sText=value;
				if(CancelDraw==false)
					Draw();
				
			}
		}

		/// <summary>
		/// Text representing the group which might be formatted.
		/// </summary>
		[Browsable(false)]
		public string FormattedText
		{
			get{return m_sText;}
		}

		/// <summary>
		/// Hover status.
		/// </summary>
		internal bool IsHover 
		{
			get 
			{
				return m_bHover;
			}
			set 
			{
				// Hover is exclusive: every group is cleared before this one is set.
				foreach (Group grp in Collection) 
				{
					grp.SetHover(false);
				}
				m_bHover = value;
				if(CancelDraw==false)
					Draw();
			}
		}

		/// <summary>
		/// Defines the style to be used for drawing.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("When True style for the Group is taken from Navigator, when False, the style in the Style property is used.")]
		public bool UseDefaultStyle 
		{
			get 
			{
				return m_bDefaultStyle;
			}
			set 
			{
				m_bDefaultStyle=value;
				// Turning off the default style with no own style creates one copied from the
				// navigator default, so custom colours start from the current look.
				if(GroupStyle==null && value==false) 
				{					
					m_oGroupStyle=new GroupStyle(this);
					if(m_oNavigator!=null) 
					{			
						m_oGroupStyle.ApplyStyle(m_oNavigator.Style.DefaultGroupStyle);
						m_oGroupStyle.Parent=this;
						m_oGroupStyle.TreeStyle.Parent=this;
						m_oGroupStyle.Navigator=m_oNavigator;
						m_oGroupStyle.TreeStyle.Navigator=m_oNavigator;
					}
				}
				Draw();
			}
		}

		/// <summary>
		/// Defines the image list for subsequent nodes.
		/// </summary>
		[Description("Defines the image list for subsequent nodes.")]
		[Category("Appearance")]
		[DefaultValue(null)]
		public ImageList NodeImageList 
		{
			get 
			{
				return m_aImages;
			}
			set 
			{
				m_aImages=value;
				if(CancelDraw==false)
					Draw();
			}
		}

		private string m_ToolTip=string.Empty;
		/// <summary>
		/// Gets/Sets the value of group tooltip.
		/// </summary>
		[Category("Appearance")]
		[Description("Gets/Sets the value of group tooltip.")]
		[DefaultValue("")]
		public string Tooltip
		{
			get{return m_ToolTip;}
			set{m_ToolTip=value;}
		}

		/// <summary>
		/// Active panel of the group.
		/// </summary>
		private GroupPanel m_Panel;

		/// <summary>
		/// Represents active panel for the group.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		public GroupPanel Panel 
		{
			get 
			{
				return m_Panel;
			}
			set 
			{
				// Assigning null detaches the current panel from the navigator first.
				if(value==null)
					RemovePanel();
				m_Panel = value;
				if(m_Panel!=null)
				{
					m_Panel.Group=this;
					m_Panel.Parent=m_oNavigator;
				}
				if(m_Panel!=null)
					m_Panel.SizeChanged += new EventHandler(OnPanelSizeChanged);				
				Draw();
			}
		}

		/// <summary>
		/// Used to set Panel value without calling the Remove method. Internal only.
		/// </summary>
		/// <param name="panel">Panel to set.</param>
		internal void SetPanel(GroupPanel panel) 
		{
			m_Panel = panel;
		}

		/// <summary>
		/// Fires when panel is resized.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event args.</param>
		private void OnPanelSizeChanged(object sender, EventArgs e) 
		{
			if (m_oNavigator != null) 
			{
				m_oNavigator.Invalidate();
			}
		}
		
		internal bool UseFormatting
		{
			get
			{
				if(m_FormattingTested)
					return m_UseFormatting;
				m_FormattingTested=true;
				// The result is computed once from the raw text and reused until Text changes.
				return m_UseFormatting=StringDrawUtils.GetInstance().IsFormattedText(FormattedText);
			}
		}
	}
}
