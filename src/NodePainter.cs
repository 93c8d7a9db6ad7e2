/*
 * Paints the rows of a Navigator's node tree onto a Graphics and records hit-test rectangles in
 * four hashtables owned by the caller. PaintNode is the entry point: it sends expanded nodes to
 * PaintNodeExpanded, which paints the row and then calls PaintNode for each visible child with X
 * indented by 12. Both methods add the row height plus node spacing to the shared nY, so when a
 * call returns, nY is where the next sibling starts. Within a row, background is painted first,
 * then the plus/minus box, then connecting lines, then text. The connecting lines depend on box
 * rectangles recorded earlier in the same pass.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace ObriRex.Navigator
{
	/// <summary>
	/// NodePainter is used to paint a node and its subnodes.
	/// </summary>
	internal sealed class NodePainter
	{
		private const int KSideBarWidth = 25;
		private const int KDefItemHeight = 25;
		/// <summary>
		/// Right edge used by the background helpers. PaintNode sets it on every call, so it always
		/// holds the most recent nWidth.
		/// </summary>
		private int Width;
		private Navigator m_oNavigator;
		/// <summary>
		/// Counts painted nodes in depth-first order. Nothing in this class resets it, so the
		/// numbering keeps increasing across calls on the same painter.
		/// </summary>
		private int m_nNodeOrder = 0;
		/// <summary>
		/// A single brush kept for the painter's lifetime. Its Color is reassigned before each
		/// fill.
		/// </summary>
		private SolidBrush m_oBrush = new SolidBrush(Color.Black);

		public NodePainter(Navigator oNavigator)
		{
			m_oNavigator = oNavigator;
		}
		
		/// <summary>
		/// Paints an expanded node and then its visible children. Unlike the collapsed path, it
		/// records the row in the hit maps before the visibility test, so rows outside the group's
		/// band are still listed. In design mode it paints every row, whatever its position.
		/// </summary>
		private void PaintNodeExpanded(Node oNode, Graphics oGraphics, ref int nX, 
			ref int nY, int nWidth, ref System.Collections.Hashtable m_mapSubItemToRect, 
			ref System.Collections.Hashtable m_mapRectToSubItem, 
			ref System.Collections.Hashtable m_mapRectToItemBox, 
			ref System.Collections.Hashtable m_mapItemBoxToRect)
		{
			// The right edge stops 5 pixels short of nWidth, and the height covers the node's own
			// row only, not its children.
			Rectangle NodeRect = new Rectangle(nX, nY, (nWidth - nX) - 5, oNode.GetHeight(oGraphics));

			// The order is assigned before the children are painted, so a parent always numbers
			// below its descendants.
			oNode.NodeOrder = m_nNodeOrder;
			m_nNodeOrder++;
			
			// Computes the vertical band between the group headers above and below. Example: 3
			// groups, GroupSize 25, Height 300, GroupOrder 1 gives nMinTop 25 and nMaxTop 300 - 25
			// = 275. A row is painted only when 25 < nY < 275.
			int nGroupOrder = oNode.Group.GroupOrder;
			int nGroupsAfter = oNode.Group.Collection.Count - nGroupOrder - 1;
			int nMaxTop = oNode.Navigator.Height - (nGroupsAfter * oNode.Navigator.GroupSize);
			int nMinTop = nGroupOrder * oNode.Navigator.GroupSize;

			// The Messenger theme widens the band to 0..Height+50, so rows are not hidden behind
			// group headers.
			if(m_oNavigator.Theme == NavigatorTheme.Messenger)
			{
				nMaxTop = m_oNavigator.Height + 50;
				nMinTop = 0;
			}

			try
			{
				// Hashtable.Add throws on a duplicate key and the exception is swallowed, so the
				// first entry recorded in a pass wins. Rectangle keys compare by value, so two
				// rows with identical bounds keep the first node.
				m_mapSubItemToRect.Add(oNode, NodeRect);
			}
			catch {}
			try
			{
				m_mapRectToSubItem.Add(NodeRect, oNode);
			}
			catch {}

			if(oNode.BackgroundStyle != null)
			{
				if(oNode.BackgroundStyle.Visible)
				{
					// The background spans from the row's left edge to the navigator width, minus
					// the scroll bar, IndentLevel and 1. GetFullHeight covers the children too, so
					// it is painted before any child row draws over it.
					int nBackWidth = oNode.GetNavigator().Width - NodeRect.Left - oNode.GetNavigator().GetScrollBarWidth() - oNode.IndentLevel - 1;

					AreaPainter.PaintRectangle(oGraphics, NodeRect.Left, NodeRect.Top - 1, nBackWidth, oNode.GetFullHeight(oGraphics) - 1, 
						FillStyle2AreaFillStyle(oNode.BackgroundStyle.FillStyle), oNode.BackgroundStyle.BackColor, oNode.BackgroundStyle.FadeColor, BorderStyle.None, Color.White);
				}
			}

			if((nY > nMinTop && nY < nMaxTop) || oNode.Navigator.IsDesignMode)
			{
				PaintNodeBackground(oNode, oGraphics, NodeRect);
				// The design-time selection border is drawn only on this expanded path.
				PaintNodeBackgroundDesignSelection(oNode, oGraphics, NodeRect);

				// The box comes before the lines. PaintNodeLines reads the box rectangles of the
				// parent and the previous sibling, which were recorded when those rows were
				// painted earlier in the pass.
				PaintNodeBox(oNode, oGraphics, nX, nY, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
				PaintNodeLines(oNode, oGraphics, nX, nY, m_mapItemBoxToRect);
				PaintNodeText(oNode, oGraphics, nX, nY);

				if(oNode.DesignHighlighted)
					oGraphics.DrawRectangle(System.Drawing.Pens.Black, NodeRect.Left + 2, NodeRect.Top - 1, nWidth - NodeRect.Left - 7 - m_oNavigator.GetScrollBarWidth(), NodeRect.Height - 2);
			}
			
			//Paint the top of the next node if its scrolls below the group header
			if(nY <= nMinTop)
			{
				// Outside the band and outside design mode, the box is still processed, so its
				// rectangle is recorded for the children's connecting lines.
				if(!oNode.Navigator.IsDesignMode)
				{
					PaintNodeBox(oNode, oGraphics, nX, nY, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
				}
			}

			//Paint the top of the next node if its scrolls above the group bottom
			if(nY >= nMaxTop)
			{
				if(!oNode.Navigator.IsDesignMode)
				{
					PaintNodeBox(oNode, oGraphics, nX, nY, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
					PaintNodeLines(oNode, oGraphics, nX, nY, m_mapItemBoxToRect);
				}
			}

			// nY advances even when the row was not drawn, so the rows below keep their positions
			// while scrolling.
			nY = nY + (oNode.GetHeight(oGraphics) + oNode.GetNodeSpace());

			// ArrayList.Sort uses each Node's default comparison. The collection itself is left in
			// its order.
			if(oNode.Navigator.Sorted)
			{
				//Sort the nodes first them paint them
				System.Collections.ArrayList arrNodes = new System.Collections.ArrayList();
				foreach(Node oChild in oNode.Nodes)
					arrNodes.Add(oChild);
				arrNodes.Sort();

				for(int nCnt = 0; nCnt < arrNodes.Count; nCnt++)
				{
					Node oSubNode = arrNodes[nCnt] as Node;
					if(oSubNode != null)
					{
						if(oSubNode.Visible)
						{
							// Each depth level adds 12 pixels, and the value is restored after
							// each child so siblings share one X. Example: a parent at 20 puts its
							// children at 32 and its grandchildren at 44.
							int nIndent = nX;
							nX = nX + 12;
							this.PaintNode(oSubNode, oGraphics, ref nX, ref nY, nWidth, ref m_mapSubItemToRect, ref m_mapRectToSubItem, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
							nX = nIndent;
						}
					}
				}
			}
			else
			{
				// The SortedList is keyed by m_nCollectionOrder. A value of -1 means it was never
				// set, and it is first seeded from Index.
				System.Collections.SortedList oNodes = new System.Collections.SortedList();
				foreach(Node oChild in oNode.Nodes)
				{
					if(oChild.m_nCollectionOrder == -1)
						oChild.m_nCollectionOrder = oChild.Index;
				
					try
					{
						oNodes.Add(oChild.m_nCollectionOrder, oChild);
					}
					catch
					{
						// A duplicate collection order falls back to Index as the key. If that key
						// is already taken too, the exception propagates.
						oNodes.Add(oChild.Index, oChild);
					}
				}

				for(int nCnt = 0; nCnt < oNodes.Count; nCnt++)
				{
					// GetByIndex walks the list in ascending key order.
					Node oSubNode = (Node)oNodes.GetByIndex(nCnt);
					if(oSubNode.Visible)
					{
						int nIndent = nX;
						nX = nX + 12;
						this.PaintNode(oSubNode, oGraphics, ref nX, ref nY, nWidth, ref m_mapSubItemToRect, ref m_mapRectToSubItem, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
						nX = nIndent;
					}
				}
			}
		}
		
		/// <summary>
		/// Paints one node and advances nY. A null node returns with nY unchanged. A collapsed node
		/// paints only its own row and enters the hit maps only while inside the band.
		/// </summary>
		internal void PaintNode(Node oNode, Graphics oGraphics, ref int nX, ref int nY,
			int nWidth, ref System.Collections.Hashtable m_mapSubItemToRect, 
			ref System.Collections.Hashtable m_mapRectToSubItem, ref System.Collections.Hashtable m_mapRectToItemBox,
			ref System.Collections.Hashtable m_mapItemBoxToRect)
		{
			if(oNode == null)
				return;

			Width = nWidth;

			if(oNode.IsExpanded)
			{
				PaintNodeExpanded(oNode, oGraphics, ref nX, ref nY, nWidth, ref m_mapSubItemToRect, 
					ref m_mapRectToSubItem, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
				return;
			}

			Rectangle NodeRect = new Rectangle(nX, nY, (Width - nX) - 5, oNode.GetHeight(oGraphics));

			oNode.NodeOrder = m_nNodeOrder;
			m_nNodeOrder++;
			
			int nGroupOrder = oNode.Group.GroupOrder;
			int nGroupsAfter = oNode.Group.Collection.Count - nGroupOrder - 1;
			int nMaxTop = oNode.Navigator.Height - (nGroupsAfter * oNode.Navigator.GroupSize);
			int nMinTop = nGroupOrder * oNode.Navigator.GroupSize;
		
			if(m_oNavigator.Theme == NavigatorTheme.Messenger)
			{
				nMaxTop = m_oNavigator.Height + 50;
				nMinTop = 0;
			}
		
			if(oNode.BackgroundStyle != null)
			{
				if(oNode.BackgroundStyle.Visible)
				{
					int nBackWidth = oNode.GetNavigator().Width - NodeRect.Left - oNode.GetNavigator().GetScrollBarWidth() - oNode.IndentLevel - 1;

					AreaPainter.PaintRectangle(oGraphics, NodeRect.Left, NodeRect.Top - 1, nBackWidth, oNode.GetFullHeight(oGraphics) - 1, 
						FillStyle2AreaFillStyle(oNode.BackgroundStyle.FillStyle), oNode.BackgroundStyle.BackColor, oNode.BackgroundStyle.FadeColor, BorderStyle.None, Color.White);
				}
			}

			// Unlike the expanded path, design mode does not override the band test here.
			if(nY > nMinTop && nY < nMaxTop)
			{
				PaintNodeBackground(oNode, oGraphics, NodeRect);

				PaintNodeBox(oNode, oGraphics, nX, nY, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
				PaintNodeLines(oNode, oGraphics, nX, nY, m_mapItemBoxToRect);
				PaintNodeText(oNode, oGraphics, nX, nY);

				try
				{
					m_mapSubItemToRect.Add(oNode, NodeRect);
				}
				catch {}
				try
				{
					m_mapRectToSubItem.Add(NodeRect, oNode);
				}
				catch {}
			}
			
			//Paint the top of the next node if its scrolls below the group header
			if(nY <= nMinTop)
				PaintNodeBox(oNode, oGraphics, nX, nY, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
			//Paint the top of the next node if its scrolls above the group bottom
			if(nY >= nMaxTop)
			{
				PaintNodeBox(oNode, oGraphics, nX, nY, ref m_mapRectToItemBox, ref m_mapItemBoxToRect);
				PaintNodeLines(oNode, oGraphics, nX, nY, m_mapItemBoxToRect);
			}

			// Adds the same row advance as the expanded path, so sibling spacing is identical
			// whether or not a node is expanded.
			nY = nY + (oNode.GetHeight(oGraphics) + oNode.GetNodeSpace());
		}
		
		/// <summary>
		/// Selected rows get an outer fill in the border color, then an inner fill inset by one
		/// pixel in the chosen style. Example: Width 200, X 20, scroll bar 17 gives nRight 19, an
		/// outer width of 200 - 23 - 19 = 158 and an inner width of 156.
		/// </summary>
		private void PaintNodeBackground(Node oNode, Graphics oGraphics, Rectangle oNodeRect)
		{
			if(oNode.IsSelected)
			{
				int nRight = 2;
				nRight += m_oNavigator.GetScrollBarWidth();

				m_oBrush.Color = oNode.GetSelectedBorderColor();
				oGraphics.FillRectangle(m_oBrush, oNodeRect.X + 1, oNodeRect.Y - 2, Width - (oNodeRect.X + 3) - nRight, oNodeRect.Height);

				m_oBrush.Color = oNode.GetSelectedBackColor();
				// The fill styles are tested one after another, and only the one that matches
				// paints.
				if(oNode.GetSelectedFillStyle() == SelectedFillStyle.Flat)
					oGraphics.FillRectangle(m_oBrush, oNodeRect.X + 2, oNodeRect.Y - 1, Width - (oNodeRect.X + 5) - nRight, oNodeRect.Height - 2);
				if(oNode.GetSelectedFillStyle() == 
					SelectedFillStyle.VistaFading)
				{
					AreaPainter.PaintRectangle(oGraphics, oNodeRect.X + 2, oNodeRect.Y - 1, 
						Width - (oNodeRect.X + 5) - nRight, oNodeRect.Height - 2, 
						AreaFillStyle.VistaFading, 
						oNode.GetSelectedBackColor(), oNode.GetSelectedBackFadeColor(), 
						BorderStyle.None, Color.Black);
				}
				if(oNode.GetSelectedFillStyle() == 
					SelectedFillStyle.HorizontalFading)
				{
					// The gradient runs diagonally from the inner top-left to the bottom-right,
					// going from the back color to the fade color.
					System.Drawing.Drawing2D.LinearGradientBrush oBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
						new Point(oNodeRect.X + 1, oNodeRect.Y - 1), 
						new Point(Width - nRight - 3, oNodeRect.Y - 1 + oNodeRect.Height - 2), 
						m_oBrush.Color, oNode.GetSelectedBackFadeColor());

					oGraphics.FillRectangle(oBrush, oNodeRect.X + 2, oNodeRect.Y - 1, Width - (oNodeRect.X + 5) - nRight, oNodeRect.Height - 2);
					oBrush.Dispose();
				}
				if(oNode.GetSelectedFillStyle() == 
					SelectedFillStyle.VerticalFading)
				{
					// The vertical gradient reverses the pair: the fade color is at the top and
					// the back color at the bottom.
					System.Drawing.Drawing2D.LinearGradientBrush oBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
						new Point(oNodeRect.X + 2, oNodeRect.Y - 2), 
						new Point(oNodeRect.X + 2, oNodeRect.Y - 1 + oNodeRect.Height - 2), 
						oNode.GetSelectedBackFadeColor(), m_oBrush.Color);

					oGraphics.FillRectangle(oBrush, oNodeRect.X + 2, oNodeRect.Y - 1, Width - (oNodeRect.X + 5) - nRight, oNodeRect.Height - 2);
					oBrush.Dispose();
				}
				// A dotted focus rectangle is drawn inside the fill while the navigator holds user
				// focus.
				if(oNode.Navigator.m_bUserFocus)
				{
					Pen oDotted = new Pen(Color.Black, 1);
					oDotted.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					oGraphics.DrawRectangle(oDotted, oNodeRect.X + 2, oNodeRect.Y - 1, Width - (oNodeRect.X + 6) - nRight, oNodeRect.Height - 3);
					oDotted.Dispose();
				}
			}
			else
			{
				// An unselected HighlightedNode gets a flat fill with the same outer geometry as
				// the selected border.
				if(oNode == oNode.Navigator.HighlightedNode)
				{
					int nRight = 2;
					nRight += m_oNavigator.GetScrollBarWidth();

					m_oBrush.Color = oNode.GetHighlightedBackColor();
					oGraphics.FillRectangle(m_oBrush, oNodeRect.X + 1, oNodeRect.Y - 2, Width - (oNodeRect.X + 3) - nRight, oNodeRect.Height);
				}
			}
		}
		
		/// <summary>
		/// Draws a solid one-pixel border, plus a dotted border one pixel inside it, around
		/// design-selected rows.
		/// </summary>
		private void PaintNodeBackgroundDesignSelection(Node oNode, Graphics oGraphics, Rectangle oNodeRect)
		{
			if(oNode.DesignSelected)
			{
				int nRight = 2;
				nRight += m_oNavigator.GetScrollBarWidth();

				Pen oBorderPen = new Pen(Color.Black, 1);
				oGraphics.DrawRectangle(oBorderPen, oNodeRect.X + 1, oNodeRect.Y - 2, Width - (oNodeRect.X + 3) - nRight, oNodeRect.Height);

				oBorderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				oGraphics.DrawRectangle(oBorderPen, oNodeRect.X + 2, oNodeRect.Y - 1, Width - (oNodeRect.X + 3) - nRight - 2, oNodeRect.Height - 2);
				oBorderPen.Dispose();
			}
		}

		private void PaintNodeLines(Node oNode, Graphics oGraphics, int nX, int nY, System.Collections.Hashtable mapItemBoxToRect)
		{
			
			if(oNode.GetShowLines() && oNode.Parent != null)
			{
				int nAlpha = oNode.Navigator.GetNodeAlpha(oNode);
				int nSpacer = 0;
				if(oNode.GetShowPlusMinus() == false)
					nSpacer = 15;

				Pen oPen = null;

				// A flashing node is drawn fully opaque.
				if(oNode.Flash == true)
					nAlpha = 255;

				Color oColor = oNode.GetLineColor();
				if(nAlpha != 255)
					oColor = Color.FromArgb(nAlpha, oColor.R, oColor.G, oColor.B);

				oPen = new Pen(oColor, 1);

				oPen.DashStyle = Navigator.GetLineStyle(oNode.GetLineStyle());

				// Only a non-first, non-flashing node outside the selected path joins the previous
				// sibling. Every other node runs its vertical line up to its parent's box.
				if(oNode.m_nCollectionOrder != 0 && oNode.Flash == false && oNode.IsInSelectedPath() == false)
				{
					Node oPreviousNode = null;
					foreach(Node oSearch in oNode.Collection)
					{
						if(oSearch.m_nCollectionOrder == oNode.m_nCollectionOrder - 1)
						{
							oPreviousNode = oSearch;
							break;
						}
					}

					// If the sibling or parent has no recorded box, for example because it was
					// never painted, no line is drawn.
					if(oPreviousNode != null)
					{
						object oRect = mapItemBoxToRect[oPreviousNode];

						if(oRect != null)
						{
							Rectangle PreviousRect = (Rectangle)oRect;
							if(oNode.ShowLines)
								oGraphics.DrawLine(oPen, nX - 19 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics)/ (float)2) - 3, nX - 14 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);

							// The box top is nY + h/2 - 8, so PreviousRect.Y + 5 is exactly the
							// previous sibling's stub level. Example: h 16 puts both at the box
							// top + 5.
							oGraphics.DrawLine(oPen, nX - 19 + nSpacer, PreviousRect.Y + 5, nX - 19 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
						}
					}
					else
					{
						object oRect = mapItemBoxToRect[oNode.Parent];
						if(oRect != null)
						{
							Rectangle ParentRect = (Rectangle)oRect;
							if(oNode.ShowLines)
								oGraphics.DrawLine(oPen, nX - 19 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics)/ (float)2) - 3, nX - 14 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
							// ParentRect.Y + 13 is 3 pixels below the bottom of the parent's
							// 10-pixel box.
							oGraphics.DrawLine(oPen, nX - 19 + nSpacer, ParentRect.Y + 13, nX - 19 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
						}
					}
				}
				else
				{
					
					object oRect = mapItemBoxToRect[oNode.Parent];

					if(oRect != null)
					{
						Rectangle ParentRect = (Rectangle)oRect;
						if(oNode.ShowLines)
							oGraphics.DrawLine(oPen, nX - 19 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics)/ (float)2) - 3, nX - 14 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
						oGraphics.DrawLine(oPen, nX - 19 + nSpacer, ParentRect.Y + 13, nX - 19 + nSpacer, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
					}
				}

				oPen.Dispose();
			}
		}

		/// <summary>
		/// Builds a 10x10 box ending 2 pixels left of nX. Example: for a row height of 16, the box
		/// top is nY + 8 - 8 = nY. Drawing happens only when both the GetShowPlusMinus() check and
		/// the node's own ShowPlusMinus are true.
		/// </summary>
		private void PaintNodeBox(Node oNode, Graphics oGraphics, int nX, int nY, 
			ref System.Collections.Hashtable m_mapRectToItemBox, ref System.Collections.Hashtable m_mapItemBoxToRect)
		{
			int nAlpha = oNode.Navigator.GetNodeAlpha(oNode);
			Rectangle NodeBox = new Rectangle(nX - 12, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 8, 10, 10);

			if(oNode.GetShowPlusMinus() == true && oNode.ShowPlusMinus == true)
			{
				if(oNode.Nodes.Count > 0)
				{
					// A collapsed node with children gets a plus. Example, height 16: the bar runs
					// from nX-9 to nX-5 at nY+5, and the upright runs at nX-7 from nY+7 to nY+3.
					if(oNode.IsExpanded == false)
					{
						Pen oPen = null;

						if(oNode.Flash == true)
							nAlpha = 255;

						Color oColor = oNode.GetLineColor();
						if(nAlpha != 255)
							oColor = Color.FromArgb(nAlpha, oColor.R, oColor.G, oColor.B);

						oPen = new Pen(oColor, 1);
						oGraphics.DrawRectangle(oPen, NodeBox);
						oGraphics.DrawLine(oPen, nX - 9, nY + (int) ((float) oNode.GetHeight(oGraphics)/ (float)2) - 3, nX - 5, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
						oGraphics.DrawLine(oPen, nX - 7, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 1, nX - 7, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 5);
						oPen.Dispose();
					}
					else
					{
						// An expanded node gets only the horizontal bar, forming a minus.
						Pen oPen = null;

						if(oNode.Flash == true)
							nAlpha = 255;

						Color oColor = oNode.GetLineColor();
						if(nAlpha != 255)
							oColor = Color.FromArgb(nAlpha, oColor.R, oColor.G, oColor.B);

						oPen = new Pen(oColor, 1);
						oGraphics.DrawRectangle(oPen, NodeBox);
						oGraphics.DrawLine(oPen, nX - 9, nY + (int) ((float) oNode.GetHeight(oGraphics)/ (float)2) - 3, nX - 5, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3);
						oPen.Dispose();
					}
				}
				else
				{
					Pen oPen = null;

					if(oNode.Flash == true)
						nAlpha = 255;

					Color oColor = oNode.GetLineColor();
					if(nAlpha != 255)
						oColor = Color.FromArgb(nAlpha, oColor.R, oColor.G, oColor.B);

					oPen = new Pen(oColor, 1);
					oGraphics.DrawRectangle(oPen, NodeBox);
					// A childless node gets a short vertical tick from mid-3 to mid-2 at nX-7
					// inside the box.
					oGraphics.DrawLine(oPen, nX - 7, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 3, nX - 7, nY + (int) ((float) oNode.GetHeight(oGraphics) / (float)2) - 2);
					oPen.Dispose();
				}
			}
			
			// The box rectangle is recorded even when nothing was drawn, so connecting lines can
			// still find it.
			try
			{
				m_mapRectToItemBox.Add(NodeBox, oNode);
			}
			catch {}
			try
			{
				m_mapItemBoxToRect.Add(oNode, NodeBox);
			}
			catch {}
		}

		/// <summary>
		/// Measures the unformatted text, draws an icon and moves nX past it, shortens the text
		/// with "..." if it would overflow, then draws it, adding the children indicator and the
		/// underline.
		/// </summary>
		private void PaintNodeText(Node oNode, Graphics oGraphics, int nX, int nY)
		{
			int nAlpha = oNode.Navigator.GetNodeAlpha(oNode);
			Font oChoiceFont = oNode.GetFont();

			if(oNode.Flash == true)
				nAlpha = 255;

			//Calculate the text positions and draw the text

			//Set the reset the text width for the node
			SizeF sfSize = oGraphics.MeasureString(oNode.UnformattedText, oChoiceFont);
			int nNodeWidth = (int) sfSize.Width;
			// TextWidth holds the untruncated width.
			oNode.TextWidth = nNodeWidth;

			// An explicit Image takes precedence over the group's ImageList index.
			if(oNode.Image != null)
			{
				oGraphics.DrawImage(oNode.Image, nX + 4, nY + (int)(sfSize.Height/2) - (oNode.Image.Height/2));
				nX = nX + oNode.Image.Width + 2;
			}
			else
			{
				if(oNode.ImageIndex != -1 && oNode.Group.NodeImageList != null)
				{
					// An index outside the list draws nothing and leaves nX unchanged.
					if(oNode.ImageIndex < oNode.Group.NodeImageList.Images.Count)
					{
						oNode.Group.NodeImageList.Draw(oGraphics, nX + 2, nY + (int)(sfSize.Height/2) - (oNode.Group.NodeImageList.ImageSize.Height/2), oNode.ImageIndex);
						nX = nX + oNode.Group.NodeImageList.ImageSize.Width;
					}
				}
			}

			string sText = oNode.FormattedText;

			// The text overflows when it passes the draw width minus 14. The shortened text starts
			// from UnformattedText, so formatting markup is dropped.
			if(nX + nNodeWidth > oNode.Navigator.GetDrawWidth() - 14)
			{
				sText = oNode.UnformattedText;
				float fCharWidth = sfSize.Width / float.Parse(sText.Length.ToString());
				// Drops the overflow divided by the average character width, plus 3 characters to
				// leave room for "...". Example: 100 px for 20 characters is 5 px each, and a 12
				// px overflow drops (int)2.4 + 3 = 5 characters, keeping 15. The count is clamped
				// so the substring length never drops below 0.
				int nChars = (int)((nX + nNodeWidth - (oNode.Navigator.GetDrawWidth() - (14))) / fCharWidth) + 3;
				if(nChars < 0)
					nChars = 0;
				int nSubStrLen = sText.Length - nChars;
				if(nSubStrLen < 0)
					nSubStrLen = 0;
				sText = sText.Substring(0, nSubStrLen) + "...";
				// Nothing in this class sets TextTruncated back to false.
				oNode.TextTruncated = true;
			}

			Color oColor = oNode.GetForeColor();
			if(nAlpha != 255)
				oColor = Color.FromArgb(nAlpha, oColor.R, oColor.G, oColor.B);

			Brush oBrush = new SolidBrush(oColor);

			if(oNode.UseFormatting)
			{
				// Formatted text goes through StringDrawUtils with a CharacterFormat built from
				// the same font and brush. Otherwise a plain DrawString is used.
				CharacterFormat oFormat = new CharacterFormat(oChoiceFont, oBrush, 0.0F, HotkeyPrefix.None, true);
				StringDrawUtils.GetInstance().DrawString(oGraphics, sText, new PointF(nX + 2, nY), oFormat, ParagraphAlignment.Left);
			}
			else
				oGraphics.DrawString(sText, oChoiceFont, oBrush, nX + 2, nY);

			oBrush.Dispose();

			if(oNode.GetShowSubitemsIndicator())
			{
				if(oNode.Nodes.Count > 0)
				{
					if(!oNode.IsExpanded)
					{
						// The indicator sits 5 pixels after the full measured width, not the
						// truncated width. It is drawn as four short lines forming a small stepped
						// mark near the text baseline.
						int nX1 = (int)(sfSize.Width) + nX + 5;
						Pen oMorePen = new Pen(Color.FromArgb(nAlpha, oNode.GetForeColor()), 1);
						oGraphics.DrawLine(oMorePen, (float)nX1, (float)nY + sfSize.Height - (float)4,(float)nX1 + (float)3,(float)nY + sfSize.Height - (float)4);
						oGraphics.DrawLine(oMorePen, (float)nX1 + (float)1, (float)nY + sfSize.Height - (float)5,(float)nX1 + (float)3,(float)nY + sfSize.Height - (float)5);
						oGraphics.DrawLine(oMorePen, (float)nX1 + (float)2, (float)nY + sfSize.Height - (float)6,(float)nX1 + (float)3,(float)nY + sfSize.Height - (float)6);
						oGraphics.DrawLine(oMorePen, (float)nX1 + (float)3, (float)nY + sfSize.Height - (float)6,(float)nX1 + (float)3,(float)nY + sfSize.Height - (float)7);
						oMorePen.Dispose();
					}
				}
			}

			// The underline is measured from the text actually drawn, so a truncated node is
			// underlined to its "..." end.
			if(oNode.Underline)
				PaintNodeUnderline(oNode, sText, oGraphics, nX, nY);
		}

		private void PaintNodeUnderline(Node oNode, string sText, Graphics oGraphics, int nX, int nY)
		{
			UnderlineStyle style = oNode.GetUnderlineStyle();

			Pen UnderlinePen = new Pen(oNode.GetUnderlineColor());
			// The width comes from the text with formatting markup removed, plus 2 pixels.
			SizeF sfSize = oGraphics.MeasureString(StringDrawUtils.GetInstance().GetTextFromFormattedString(sText), oNode.GetFont());
			sfSize.Width = sfSize.Width + 2;

			if(style == UnderlineStyle.Tilde)
			{
				// Selected rows use the selection back color for the gaps, so they blend into the
				// fill.
				Pen oBackgroundPen = null;
				if(!oNode.IsSelected)
					oBackgroundPen = oNode.GetUnderlineBackPen();
				else
					oBackgroundPen = new Pen(oNode.GetSelectedBackColor(), 1);

				// Three rows of one-pixel segments, at height-2 and height stepping by 4 and at
				// height-1 stepping by 2, alternate the underline pen and the gap pen to form a
				// wave. Each loop runs while n < width - 4.
				for(int n = 0; (nX + 4 + n) < (nX + sfSize.Width); n+=4)
				{				
					oGraphics.DrawLine(UnderlinePen, nX + 4 + n, nY + sfSize.Height - 2, nX + 5 + n, nY + sfSize.Height - 2);
					oGraphics.DrawLine(oBackgroundPen, nX + 5 + n, nY + sfSize.Height - 2, nX + 6 + n, nY + sfSize.Height - 2);
				}
				for(int n = 0; (nX + 4 + n) < (nX + sfSize.Width); n+=2)
				{				
					oGraphics.DrawLine(UnderlinePen, nX + 5 + n, nY + sfSize.Height - 1, nX + 6 + n, nY + sfSize.Height - 1);
					oGraphics.DrawLine(oBackgroundPen, nX + 6 + n, nY + sfSize.Height - 1, nX + 7 + n, nY + sfSize.Height - 1);
				}
				for(int n = 0; (nX + 4 + n) < (nX + sfSize.Width); n+=4)
				{				
					oGraphics.DrawLine(UnderlinePen, nX + 6 + n, nY + sfSize.Height, nX + 7 + n, nY + sfSize.Height);
					oGraphics.DrawLine(oBackgroundPen, nX + 7 + n, nY + sfSize.Height, nX + 8 + n, nY + sfSize.Height);
				}

				oBackgroundPen.Dispose();
			}
			else
			{
				if(style == UnderlineStyle.Dash)
					UnderlinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				if(style == UnderlineStyle.Dot)
					UnderlinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				
				// The other styles draw one line from nX+4 to nX+width at height-2, dashed or
				// dotted when requested.
				oGraphics.DrawLine(UnderlinePen, nX + 4, nY + sfSize.Height - 2, nX + sfSize.Width, nY + sfSize.Height - 2);
			}

			UnderlinePen.Dispose();
		}
		
		/// <summary>
		/// Unknown fill styles fall back to Flat.
		/// </summary>
		private AreaFillStyle FillStyle2AreaFillStyle(SelectedFillStyle fs)
		{
			// Maps each named style to the AreaFillStyle of the same name, for the BackgroundStyle
			// painting in both paint paths.
			if(fs == SelectedFillStyle.Flat)
				return AreaFillStyle.Flat;
			if(fs == SelectedFillStyle.HorizontalFading)
				return AreaFillStyle.HorizontalFading;
			if(fs == SelectedFillStyle.VerticalFading)
				return AreaFillStyle.VerticalFading;
			if(fs == SelectedFillStyle.VistaFading)
				return AreaFillStyle.VistaFading;

			return AreaFillStyle.Flat;
		}
	}
}
