/*
 * Draws the Navigator's current selection as a breadcrumb: a leading button, then the group, then
 * each ancestor down to the selected node, with an arrow after every entry that has children. Each
 * paint rebuilds m_MapBtn2Node, which maps hit rectangles to a Group, a Node or null for the
 * leading button. OnMouseMove uses that map to store the highlighted rectangle and which part of
 * it is under the mouse. ProcessMouseClick reads that stored part to either select the entry or
 * open a ContextMenu, and menu items feed back through m_MapItem2Node into the Navigator's
 * selection. When the path is too wide, the leading ancestors are dropped from view and listed in
 * the leading button's menu instead.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using ObriRex.Navigator.Design;

namespace ObriRex.Navigator
{
	/// <summary>
	/// <para>The NavigatorPathSelector control represents the control that display the
	/// currently selected path in the Navigator control. </para>
	/// </summary>
	[Serializable]
	[ToolboxBitmap(typeof(NavigatorPathSelector), "ObriRex.NavigatorPathSelector.bmp")]
	[Designer(typeof(NavigatorPathSelectorDesigner), typeof(ControlDesigner))]
	[ToolboxItem(true), DefaultEvent(""), DefaultProperty("Navigator")]
	public class NavigatorPathSelector : Control
	{
		#region Methods

		#region Private methods

		#region Painting

		/// <summary>
		/// Lays out and draws the breadcrumb for node, rebuilding the hit areas as it goes, so
		/// clicks and hover always match the last paint. A null node shows only the leading button
		/// and the selected group, if there is one.
		/// </summary>
		private void OnPaintNode( Node node, PaintEventArgs e )
		{
			m_MapBtn2Node.Clear();
			m_Nodes2Add.Clear();

			// The leading button is drawn at 4 and takes 14 pixels, so breadcrumb entries always
			// start at 17.
			int pos = 3;
			if ( node == null )
			{
				// Nothing is hidden, so the leading button shows its arrow, not the chevrons.
				m_Truncated = false;
				OnPaintDropDown( node, pos + 1, e );
				pos += 14;

				if ( this.Navigator.SelectedGroup != null )
					OnPaintDropDown( this.Navigator.SelectedGroup, pos, e );
				return;
			}

			// Walks up through Parent and inserts each node at the front, so path[0] is the
			// topmost ancestor and the last entry is the selected node.
			ArrayList path = new ArrayList();
			Node item = node;
			while ( item != null ) 
			{
				path.Insert( 0, item );
				item = item.Parent;
			}

			// The cast picks the Node overload, whose null branch draws the leading button using
			// the m_Truncated value from the previous paint.
			OnPaintDropDown( (Node)null, pos + 1, e );
			pos += 14;

			// This pass only measures. Example: group text 40 and nodes 30 and 50 wide give 3 + 14
			// + 56 + 44 + 64 = 181, which fits the default width of 248. The group adds 16 here
			// but only 14 when drawn, so the fit check is 2 pixels stricter than the drawn layout.
			SizeF sizef = e.Graphics.MeasureString( node.Group.Text, Font );
			pos += (int) sizef.Width + 16;

			foreach ( Node n in path )
			{
				sizef = e.Graphics.MeasureString( n.Text, Font );
				pos += (int) sizef.Width + 14;
			}
			
			// if path is truncated.

			bool needInvalidate = false;
			if ( pos > Width )
			{
				// The leading button was already drawn with the old truncation state, so a change
				// in that state needs one more paint to show the right glyph.
				if ( !m_Truncated )
				{
					needInvalidate = true;
				}
				m_Truncated = true;

				pos = Width - 4;

				// Walks back from the selected node and subtracts each width from Width - 4 until
				// there is no room left of 17. Example: width 100 leaves 96; a last node of 50
				// (+14) leaves 32, and a parent of 30 (+14) would give -12, so only the last node
				// is shown. startIdx starts at the last index, so the selected node is drawn even
				// when it alone overflows.
				int startIdx = path.Count - 1;
				for ( int i = path.Count - 1; i >= 0; i-- )
				{
					Node n = path[ i ] as Node;
					sizef = e.Graphics.MeasureString( n.Text, Font );

					pos -= (int) sizef.Width + 14;
					if ( pos <= 17 )
					{
						break;
					}
					startIdx = i;
				}

				// The hidden ancestors become the first entries of the leading button's menu. The
				// group is not drawn in this branch; it stays reachable through that menu's group
				// list.
				m_Nodes2Add.Clear();
                for (int i = 0; i < startIdx; i++)
				{
					Node n = path[ i ] as Node;
					m_Nodes2Add.Add( n );
				}

				pos = 17;
				for ( int i = startIdx; i < path.Count; i++ )
				{
					Node n = path[ i ] as Node;

					OnPaintDropDown( n, pos, e );
					sizef = e.Graphics.MeasureString( n.Text, Font );
					pos += (int) sizef.Width + 14;
				}
			}
			else
			{
				// When the path fits, nothing is hidden, and the group is drawn before every node
				// of the path.
				if ( m_Truncated )
				{
					needInvalidate = true;
				}
				m_Truncated = false;

				pos = 17;
				OnPaintDropDown( node.Group, pos, e );
				sizef = e.Graphics.MeasureString( node.Group.Text, Font );
				pos += (int) sizef.Width + 14;

				foreach ( Node n in path )
				{
					OnPaintDropDown( n, pos, e );
					sizef = e.Graphics.MeasureString( n.Text, Font );
					pos += (int) sizef.Width + 14;
				}
			}

			if ( needInvalidate )
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Draws one breadcrumb entry and records its hit rectangle. A null node stands for the
		/// leading button, which always owns the fixed rectangle from 0 to 16.
		/// </summary>
		private void OnPaintDropDown( Node node, int pos, PaintEventArgs e )
		{
			if ( node == null )
			{
				// Untruncated, the leading button shows a down arrow while its menu is open and a
				// right arrow otherwise. Truncated, it shows two chevrons instead.
				if ( !m_Truncated )
				{
					if ( m_FirstDropDownOn )
					{
						DrawDownArrow( e.Graphics, pos - 1 );
					}
					else
					{
						DrawRightArrow( e.Graphics, pos - 1 );
					}
				}
				else
				{
					DrawFirstButton( e.Graphics, pos + 2, 7 );
					DrawFirstButton( e.Graphics, pos + 6, 7 );
				}

				m_MapBtn2Node.Add( new Rectangle( 0, 0, 16, Height ), null );
				return;
			}

			SizeF size = e.Graphics.MeasureString( node.Text, Font );
			Brush brush = new SolidBrush( m_Style.ForeColor );
            e.Graphics.DrawString(node.Text, Font, brush, pos, 4);
			brush.Dispose();

			// A leaf has no arrow and its rectangle is the text width plus 4, so OnMouseMove
			// treats the whole of it as one Full area.
			if ( node.Nodes.Count == 0 )
			{
				m_MapBtn2Node.Add( new Rectangle( pos, 0, (int) size.Width+4, Height ), node );
				return;
			}

			// The arrow sits just after the text. The rectangle reaches 13 past the text, so its
			// last 12 pixels form the arrow zone that mouse handling and menu placement rely on.
			if ( node == m_DropDownNode )
			{
				DrawDownArrow( e.Graphics, pos + (int) size.Width + 1 );
			}
			else
			{
				DrawRightArrow( e.Graphics, pos + (int) size.Width + 1 );
			}
			m_MapBtn2Node.Add( new Rectangle( pos, 0, (int) size.Width + 13, Height ), node );
		}

		/// <summary>
		/// Same layout as the node overload, but the text is drawn in black rather than the style's
		/// fore color, and the down arrow follows m_GroupDropDown.
		/// </summary>
		private void OnPaintDropDown( Group grp, int pos, PaintEventArgs e )
		{
			SizeF size = e.Graphics.MeasureString( grp.Text, Font );
            e.Graphics.DrawString(grp.Text, Font, Brushes.Black, pos, 4);

            if (grp.Nodes.Count == 0)
            {
                m_MapBtn2Node.Add(new Rectangle(pos, 0, (int)size.Width + 4, Height), grp);
                return;
            }

            if (m_GroupDropDown)
            {
                DrawDownArrow(e.Graphics, pos + (int)size.Width + 1);
            }
            else
            {
                DrawRightArrow(e.Graphics, pos + (int)size.Width + 1);
            }
            m_MapBtn2Node.Add(new Rectangle(pos, 0, (int)size.Width + 13, Height), grp);
		}		

		private void DrawFirstButton( Graphics graphics, int pos, int top )
		{
			// The top argument is replaced by a value centred on the control's height. The five
			// rows step out to pos - 2 and back, forming a chevron that points left.
			top = Height / 2 - 2;
			Pen pen = new Pen( m_Style.ForeColor );
			graphics.DrawLine( pen, pos, top, pos + 2, top );
			graphics.DrawLine( pen, pos - 1, top + 1, pos + 1, top + 1 );
			graphics.DrawLine( pen, pos - 2, top + 2, pos + 0, top + 2 );
			graphics.DrawLine( pen, pos - 1, top + 3, pos + 1, top + 3 );
			graphics.DrawLine( pen, pos - 0, top + 4, pos + 2, top + 4 );
			pen.Dispose();
		}

		private void DrawDownArrow( Graphics graphics, int left )
		{
			Pen pen = new Pen( m_Style.ForeColor );

			// With a 12 pixel button, the rows span left + 2..8, then left + 3..7, then left +
			// 4..6, ending in a stem at left + 5: a downward triangle centred in the arrow zone.
			Rectangle buttonRect = new Rectangle( left, 0, 12, Height );
			graphics.DrawLine( pen,
                left + buttonRect.Width - buttonRect.Width / 2 - 4,
                buttonRect.Height / 2 - 2,
                left + buttonRect.Width - buttonRect.Width / 2 + 2,
                buttonRect.Height / 2 - 2);
            graphics.DrawLine( pen,
                left + buttonRect.Width - buttonRect.Width / 2 - 3,
				buttonRect.Height / 2 - 1,
                left + buttonRect.Width - buttonRect.Width / 2 + 1,
				buttonRect.Height / 2 - 1);
			graphics.DrawLine( pen,
                left + buttonRect.Width - buttonRect.Width / 2 - 2,
                buttonRect.Height / 2,
                left + buttonRect.Width - buttonRect.Width / 2 - 0,
				buttonRect.Height / 2 - 0);
            graphics.DrawLine(pen,
                left + buttonRect.Width - buttonRect.Width / 2 - 1,
                buttonRect.Height / 2,
                left + buttonRect.Width - buttonRect.Width / 2 - 1,
                buttonRect.Height / 2 + 1);
			pen.Dispose();
		}

		private void DrawRightArrow( Graphics graphics, int left )
		{
			Pen pen = new Pen( m_Style.ForeColor );

			int y = Height / 2;
			// Vertical strokes of height 7, 5 and 3, centred on the middle of the control, form a
			// triangle pointing right.
			left += 5;
			graphics.DrawLine( pen, left - 1, y - 3, left - 1, y + 3 );
			graphics.DrawLine( pen, left - 0, y - 2, left - 0, y + 2 );
			graphics.DrawLine( pen, left + 1, y - 1, left + 1, y + 1 );
			graphics.DrawLine( pen, left + 1, y - 0, left + 2, y );
			pen.Dispose();
		}
		#endregion Painting

		#region Event handler

		/// <summary>
		/// A new selection or an expanded group changes the path, so the breadcrumb is repainted.
		/// </summary>
		private void m_Navigator_AfterNodeSelect( Node oNode )
		{
			Invalidate();
		}

		private void m_Navigator_AfterGroupExpand( Group oGroup )
		{
			Invalidate();
		}

		protected override void OnMouseDown( MouseEventArgs e )
		{
			base.OnMouseDown( e );
		}

		protected override void OnMouseUp( MouseEventArgs e )
		{
			// Clicks are acted on at mouse up and use the highlight part stored by the latest
			// OnMouseMove.
			ProcessMouseClick( new Point(e.X, e.Y) );
			base.OnMouseUp( e );
		}

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the highlight lets OnPaintBackground stop drawing it after the next paint.
            m_HighlightRect = Rectangle.Empty;
            Invalidate();
        }

		internal void ProcessMouseClick( Point p )
		{
			// first save the mouse position.

			m_MousePos = p;

			// then check clicking location

			foreach ( Rectangle rect in m_MapBtn2Node.Keys )
			{
				if ( !rect.Contains( m_MousePos ) )
				{
					continue;
				}

				Group grp = m_MapBtn2Node[ rect ] as Group;
				if ( grp != null )	// group dropdown clicked
				{
					// The text part, or a group with no nodes, selects the group. The arrow zone
					// lists the group's nodes in a menu placed under the arrow.
					if ( m_HighlightRectType == HighlightRectType.Left || m_HighlightRectType == HighlightRectType.Full )
					{
                        this.Navigator.SelectedGroup = grp;
					}
					else if ( m_HighlightRectType == HighlightRectType.Right )
					{
						ContextMenu menu = new ContextMenu();
						m_MapItem2Node.Clear();
						foreach ( Node n in grp.Nodes )
						{
							MenuItem item = menu.MenuItems.Add( n.Text );
							m_MapItem2Node.Add( item, n );
							item.Click += new EventHandler( item_Click );
						}

                        // The flag is set and painted before the menu is shown, so the arrow
                        // points down while the menu is open; menu_Collapse clears it again.
                        m_GroupDropDown = true;
                        Refresh();
						menu.Collapse += new EventHandler( menu_Collapse );
						menu.Show( this, new Point( rect.Right - 12, Height ) );
					}
					break;
				}

				Node node = m_MapBtn2Node[ rect ] as Node;
				// A null value is the leading button. Its menu lists the hidden ancestors, then a
				// separator only if there were any, then every group of the Navigator.
				if ( node == null )	// first dropdown clicked
				{
					ContextMenu menu = new ContextMenu();
					m_MapItem2Node.Clear();
					bool addSep = false;
					foreach ( Node n in m_Nodes2Add )
					{
						addSep = true;
						MenuItem item = menu.MenuItems.Add( n.Text );
						m_MapItem2Node.Add( item, n );
						item.Click += new EventHandler( item_Click );
					}
					if ( addSep )
					{
						menu.MenuItems.Add( "-" );
					}

					foreach ( Group g in this.Navigator.Groups )
					{
						MenuItem item = menu.MenuItems.Add( g.Text );
						m_MapItem2Node.Add( item, g );
						item.Click += new EventHandler( item_Click );
					}
                    
                    m_FirstDropDownOn = true;
                    Refresh();
					menu.Collapse += new EventHandler( menu_Collapse );
					menu.Show( this, m_MousePos );
					break;
				}

				ContextMenu childMenu = new ContextMenu();
				m_MapItem2Node.Clear();
				// The text part, or a leaf, selects the node. The arrow zone opens a menu of its
				// children and marks it as the node whose arrow points down.
				if ( m_HighlightRectType == HighlightRectType.Left || m_HighlightRectType == HighlightRectType.Full )
				{
					this.Navigator.SelectedNode = node;
				}
				else if ( m_HighlightRectType == HighlightRectType.Right )
				{
					foreach ( Node n in node.Nodes )
					{
						MenuItem item = childMenu.MenuItems.Add( n.Text );
						m_MapItem2Node.Add( item, n );
						item.Click += new EventHandler( item_Click );
					}

					// Only one arrow can show as open at a time, so the other dropdown flags are
					// cleared.
					m_FirstDropDownOn = false;
                    m_GroupDropDown = false;
					m_DropDownNode = node;
					Refresh();
					childMenu.Collapse += new EventHandler( menu_Collapse );
					childMenu.Show( this, new Point( rect.Right - 12, Height ) );
				}
				break;
			}
		}

		/// <summary>
		/// Finds the hit rectangle under the mouse and splits entries with children into a text
		/// part and a 12 pixel arrow part. Example: a node at 17 with text 40 wide has Right 70, so
		/// X below 58 is Left and the rest is Right. The leading button is always Full.
		/// </summary>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );

			Point p = new Point( e.X, e.Y );
			foreach ( Rectangle rect in m_MapBtn2Node.Keys )
			{
				if ( !rect.Contains( p ) )
				{
					continue;
				}

				Node nod = m_MapBtn2Node[ rect ] as Node;
				Group grp = m_MapBtn2Node[ rect ] as Group;
				if ( nod == null && grp == null )
				{
					m_HighlightRect = rect;
					m_HighlightRectType = HighlightRectType.Full;
					Invalidate();
					return;
				}

				m_HighlightRect = rect;
				if ( nod != null )
				{
					if ( nod.Nodes.Count != 0 )
					{
						if ( p.X < rect.Right - 12 )
						{
							m_HighlightRectType = HighlightRectType.Left;
						}
						else
						{
							m_HighlightRectType = HighlightRectType.Right;
						}
					}
					else
					{
						m_HighlightRectType = HighlightRectType.Full;
					}
				}
				if ( grp != null )
				{
					if ( grp.Nodes.Count != 0 )
					{
						if ( p.X < rect.Right - 12 )
						{
							m_HighlightRectType = HighlightRectType.Left;
						}
						else
						{
							m_HighlightRectType = HighlightRectType.Right;
						}
					}
					else
					{
						m_HighlightRectType = HighlightRectType.Full;
					}
				}

				Invalidate();
				return;
			}

			// Outside every rectangle, the highlight is cleared.
			m_HighlightRect = Rectangle.Empty;
			Invalidate();
		}

		private void item_Click( object sender, EventArgs e )
		{
			MenuItem item = sender as MenuItem;
			// The menu maps hold either Nodes or Groups, so the item is tried as a Node first and
			// then as a Group. Either way all arrows return to their closed state.
			Node node = m_MapItem2Node[ item ] as Node;
			if ( node != null )
			{
				m_Navigator.SelectedNode = node;
				m_DropDownNode = null;
				m_FirstDropDownOn = false;
                m_GroupDropDown = false;

				return;
			}

			Group grp = m_MapItem2Node[ item ] as Group;
			if ( grp != null )
			{
				m_Navigator.SelectedGroup = grp;
				m_DropDownNode = null;
                m_FirstDropDownOn = false;
                m_GroupDropDown = false;
			}
		}

		/// <summary>
		/// A menu closed with no entry picked returns all arrows to their closed state too.
		/// </summary>
		private void menu_Collapse( object sender, EventArgs e )
		{
			m_DropDownNode = null;
			m_FirstDropDownOn = false;
			m_GroupDropDown = false;
			Invalidate();
		}

		// bump up the invalidate event from the style

		private void m_Style_Invalidate( object sender, EventArgs e )
		{
			Invalidate();
		}

		#endregion Event handler
		#endregion Private methods

		#endregion Methods

		#region Events and delegates


        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );
            // Height is pinned to the font height plus 8, which leaves 4 pixels above text drawn
            // at y = 4. Setting it raises another resize, which then finds the height already
            // equal.
            if ( Height != Font.Height + 8 )
            {
                Height = Font.Height + 8;
            }
        }

        protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );

			// With no Navigator there is nothing to draw; only the designer shows a hint.
			if ( this.Navigator == null )
			{
				if ( this.DesignMode )
				{
					e.Graphics.DrawString( "No Navigator associated, set Navigator property.", Font, Brushes.Black, 3, 2 );
				}
				return;
			}

			// In design mode no breadcrumb is painted, since it would depend on the Navigator's
			// runtime selection.
			if ( this.DesignMode )
			{
				return;
			}
            OnPaintNode(this.Navigator.SelectedNode, e);
		}

		protected override void OnPaintBackground( PaintEventArgs pevent )
		{
			// Draws the flat background and border first; any highlight is painted over them, and
			// OnPaint then draws the text and arrows on top.
			AreaPainter.PaintRectangle( pevent.Graphics, 0, 0,
				Width, Height, AreaFillStyle.Flat,
				m_Style.BackColor, m_Style.FadeColor,
				m_Style.BorderStyle, m_Style.BorderColor );

			if ( m_Style.BorderStyle == BorderStyle.Raised )
			{
				ControlPaint.DrawBorder3D( pevent.Graphics, 0, 0, Width, Height, Border3DStyle.Raised );
			}
			else if ( m_Style.BorderStyle == BorderStyle.Sunken )
			{
				ControlPaint.DrawBorder3D( pevent.Graphics, 0, 0, Width, Height, Border3DStyle.Sunken );
			}

			if ( m_HighlightRect == Rectangle.Empty )
			{
				return;
			}

			// Left fills the text part with the selection color and the arrow zone in light gray.
			// Right swaps the two colors. Any other type fills the whole rectangle. The 12 pixel
			// split matches the arrow zone used by OnMouseMove.
			if ( m_HighlightRectType == HighlightRectType.Left )
			{
				AreaPainter.PaintRectangle( pevent.Graphics, 
					m_HighlightRect.Left, 0, m_HighlightRect.Width - 12, Height,
					AreaFillStyle.VistaFading, m_Style.SelectionColor, Color.White,
					BorderStyle.None, Color.White );

				AreaPainter.PaintRectangle( pevent.Graphics,
					m_HighlightRect.Right - 12, 0, 12, Height,
					AreaFillStyle.VistaFading, Color.LightGray, Color.White,
					BorderStyle.None, Color.White );

				Pen pen = new Pen( m_Style.SelectionColor );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Left, 0, m_HighlightRect.Right - 12, 0 );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Left, 0, m_HighlightRect.Left, Height );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Left, Height - 1, m_HighlightRect.Right - 12, Height - 1 );

				pen.Color = Color.LightGray;
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Right, 0, m_HighlightRect.Right - 12, 0 );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Right, 0, m_HighlightRect.Right, Height );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Right, Height - 1, m_HighlightRect.Right - 12, Height - 1 );

				pen.Dispose();
			}
			else if ( m_HighlightRectType == HighlightRectType.Right )
			{
				AreaPainter.PaintRectangle( pevent.Graphics, 
					m_HighlightRect.Left, 0, m_HighlightRect.Width - 12, Height,
					AreaFillStyle.VistaFading, Color.LightGray, Color.White,
					BorderStyle.None, Color.White );

				AreaPainter.PaintRectangle( pevent.Graphics,
					m_HighlightRect.Right - 12, 0, 12, Height,
					AreaFillStyle.VistaFading, m_Style.SelectionColor, Color.White,
					BorderStyle.None, Color.White );

				Pen pen = new Pen( Color.LightGray );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Left, 0, m_HighlightRect.Right - 12, 0 );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Left, 0, m_HighlightRect.Left, Height );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Left, Height - 1, m_HighlightRect.Right - 12, Height - 1 );

				pen.Color = m_Style.SelectionColor;
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Right, 0, m_HighlightRect.Right - 12, 0 );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Right, 0, m_HighlightRect.Right, Height );
				pevent.Graphics.DrawLine( pen, m_HighlightRect.Right, Height - 1, m_HighlightRect.Right - 12, Height - 1 );

				pen.Dispose();
			}
			else
			{
				AreaPainter.PaintRectangle( pevent.Graphics, 
					m_HighlightRect.Left, 0, m_HighlightRect.Width, Height,
					AreaFillStyle.VistaFading, m_Style.SelectionColor, Color.White,
					BorderStyle.Solid, m_Style.SelectionColor );
			}
		}
		#endregion Events and delegates
		#region Properties

		#region Public properties

		#region Default Properties


		/// <summary>
		/// <para>Gets or sets the Navigator associated with the NavigatorPathSelector.</para>
		/// </summary>
		[Description( "Gets or sets the Navigator associated with the NavigatorPathSelector." )]
		public Navigator Navigator
		{
			get
			{
				return m_Navigator;
			}

			set
			{
				// Handlers are removed from the old Navigator before they are added to the new
				// one, so the control follows the events of one Navigator only.
				if ( m_Navigator != null )
				{
					m_Navigator.AfterGroupExpand -= new Navigator.AfterGroupExpandEventHandler( m_Navigator_AfterGroupExpand );
					m_Navigator.AfterNodeSelect -= new Navigator.AfterNodeSelectEventHandler( m_Navigator_AfterNodeSelect );
				}

				m_Navigator = value;

				if ( m_Navigator != null )
				{
					m_Navigator.AfterGroupExpand += new Navigator.AfterGroupExpandEventHandler( m_Navigator_AfterGroupExpand );
					m_Navigator.AfterNodeSelect += new Navigator.AfterNodeSelectEventHandler( m_Navigator_AfterNodeSelect );
				}

				Invalidate();
			}
		}


		/// <summary>
		/// <para>Gets or sets the style of the <see cref="NavigatorPathSelector"/>.</para>
		/// </summary>
		[Category( "Appearance" ),
		Description( "Gets or sets the style of the NavigatorPathSelector." )]
		public NavigatorPathSelectorStyle Style
		{
			get
			{
				return m_Style;
			}

			set
			{
				// The Invalidate subscription moves along with the style. Unlike the Navigator
				// setter, this setter does not repaint the control itself.
				if ( m_Style != null )
				{
					m_Style.Invalidate -= new EventHandler( m_Style_Invalidate );
				}

				m_Style = value;

				if ( m_Style != null )
				{
					m_Style.Invalidate += new EventHandler( m_Style_Invalidate );
				}
			}
		}
		#endregion Default Properties
		#endregion Public properties

		#endregion Properties

		#region Required Designer Variables
		private Navigator m_Navigator;
		/// <summary>
		/// Hit rectangle from the last paint mapped to a Group, a Node, or null for the leading
		/// button.
		/// </summary>
		private Hashtable m_MapBtn2Node = new Hashtable();
		/// <summary>
		/// Menu item of the open menu mapped to the Node or Group it selects; it is cleared
		/// whenever a new menu is built.
		/// </summary>
		private Hashtable m_MapItem2Node = new Hashtable();
		/// <summary>
		/// Ancestors hidden by truncation in the last paint, listed first in the leading button's
		/// menu.
		/// </summary>
		private ArrayList m_Nodes2Add = new ArrayList();
		private Point m_MousePos;
		private NavigatorPathSelectorStyle m_Style;
		/// <summary>
		/// Rectangle under the mouse, or Rectangle.Empty when none; m_HighlightRectType says which
		/// part of it is active.
		/// </summary>
		private Rectangle m_HighlightRect;
		private HighlightRectType m_HighlightRectType;
		/// <summary>
		/// Node whose child menu is open; its arrow is drawn pointing down.
		/// </summary>
		private Node m_DropDownNode;
		/// <summary>
		/// Whether the last paint hid leading ancestors; it picks chevrons or an arrow for the
		/// leading button.
		/// </summary>
		private bool m_Truncated;
		private bool m_FirstDropDownOn;
		private bool m_GroupDropDown;
		#endregion
		#region Auxilary Definitions
		/// <summary>
		/// Left is the text part, Right the 12 pixel arrow zone, Full the whole rectangle of a
		/// leaf, an empty group or the leading button.
		/// </summary>
		private enum HighlightRectType
		{
			Left, Right, Full
		};
		#endregion

		#region Constructors

		/// <summary>
		/// <para>Constructor</para>
		/// </summary>
		public NavigatorPathSelector()
		{
			// Double buffering limits flicker from the invalidate on every mouse move, and
			// ResizeRedraw is needed because truncation depends on Width.
			SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.ResizeRedraw, true );
			
			// Subscribing here lets style changes repaint the control from the start.
			m_Style = new NavigatorPathSelectorStyle();
			m_Style.Invalidate += new EventHandler( m_Style_Invalidate );

			Width = 248;
		}
		#endregion
	}
}
