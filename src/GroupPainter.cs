/*
 * Draws the group headers of a Navigator control and, for the expanded group, its body of nodes,
 * in a look chosen by the navigator's Theme. WindowsXP uses the Theme2 strip images, Messenger
 * uses the Theme1 tab images, and any other theme is drawn with GroupSize-based squares, fills and
 * border lines. A caller passes a running y position by ref to PaintGroupClosed or
 * PaintGroupExpanded for each group. Each call paints at that position and advances it; the
 * expanded paths either jump it so the later groups stack at the bottom or step it by the tab
 * height. While painting, the methods record each header rectangle in the navigator's group maps
 * and copy the node, sub-item and item-box rectangles gathered by NodePainter into its other maps.
 * The pen and brush fields are shared by all helpers and re-coloured as they go.
 */
namespace ObriRex.Navigator
{
	using System;
	using System.Reflection;
	using System.Drawing;
	using System.Drawing.Text;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Collections;
	using System.IO;

	/// <summary>
	/// A painter is bound to one Navigator for its lifetime. Every method reads that navigator's
	/// size, Theme, Style, scroll state and GroupImageList afresh and writes rectangles back into
	/// its maps, so the painter keeps no layout of its own beyond the reused pen and brush.
	/// </summary>
	internal sealed class GroupPainter
	{
        #region Images

        /// <summary>
        /// Static initializers run once, before the class is first used, so all painters share
        /// these images. m_Theme1Selected1 is the ear of the expanded Messenger tab and also sets
        /// the size of the Messenger icon box. m_Theme1Selected2 is not drawn here; only its Width
        /// is read, to place the expanded body and caption.
        /// </summary>
        private static Image m_Theme1Selected1 = LoadImage("Theme1_SelectedTab1.png");
        private static Image m_Theme1Selected2 = LoadImage("Theme1_SelectedTab2.png");
        private static Image m_Theme1Unselected = LoadImage("Theme1_UnselectedTab.png");
        private static Image m_Theme1UnselectedHover = LoadImage("Theme1_UnselectedTab_Hover.png");

        /// <summary>
        /// WindowsXP header strip: a left cap at x 0, the middle image repeated once per pixel
        /// column between the caps, and a right cap flush with the right edge. m_Theme2Left.Height
        /// also marks where the expanded body's edge lines start, and m_Theme2Middle.Height where
        /// its background fill starts.
        /// </summary>
        private static Image m_Theme2Left = LoadImage("Theme2_LeftSideOfTab.png");
        private static Image m_Theme2Middle = LoadImage("Theme2_MiddleOfTab.png");
        private static Image m_Theme2Right = LoadImage("Theme2_RightSideOfTab.png");

        /// <summary>
        /// Drawn instead of the plain strip while a closed group is under the mouse or highlighted
        /// in the designer.
        /// </summary>
        private static Image m_Theme2LeftHover = LoadImage("Theme2_LeftSideOfTab_Hover.png");
        private static Image m_Theme2MiddleHover = LoadImage("Theme2_MiddleOfTab_Hover.png");
        private static Image m_Theme2RightHover = LoadImage("Theme2_RightSideOfTab_Hover.png");

        /// <summary>
        /// Strip for the expanded group. m_Theme2MiddleSelected is also re-tiled behind a selected
        /// group's caption. Its Height sets the top of the body clip and the first node row in the
        /// Messenger expanded path.
        /// </summary>
        private static Image m_Theme2LeftSelected = LoadImage("Theme2_LeftSideOfTab_Selected.png");
        private static Image m_Theme2MiddleSelected = LoadImage("Theme2_MiddleOfTab_Selected.png");
        private static Image m_Theme2RightSelected = LoadImage("Theme2_RightSideOfTab_Selected.png");

        /// <summary>
        /// Loads an embedded PNG named under the "ObriRex.Navigator.Images." prefix and returns
        /// null when no such resource exists. The themed paint paths draw these images without a
        /// null check, and Graphics.DrawImage throws on a null image, so every file named above
        /// must be embedded for its theme to paint.
        /// </summary>
        private static Image LoadImage(string imageName)
        {
            // The resource name is the fixed prefix plus the file name, so
            // "Theme2_MiddleOfTab.png" is looked up as
            // "ObriRex.Navigator.Images.Theme2_MiddleOfTab.png" in the assembly that defines
            // GroupPainter.
            System.IO.Stream oStream = Assembly.GetAssembly(typeof(GroupPainter)).GetManifestResourceStream("ObriRex.Navigator.Images." + imageName);

            if (oStream == null)
                return null;

            // The stream is not closed here. An Image built by Image.FromStream needs its stream
            // kept open for as long as the image is used, and these images live in static fields.
            return Image.FromStream(oStream);
        }

        #endregion Images

        /// <summary>
        /// Assigned once by the constructor; every paint method dereferences it without a null
        /// check.
        /// </summary>
        Navigator						m_oNavigator	= null;
		/// <summary>
		/// Shared by the border and edge-line helpers. It starts white and solid. The border
		/// methods overwrite its Color and DashStyle and do not restore them, so lines drawn later
		/// with it, such as the bottom edge lines, use whatever colour and dash style were set
		/// last.
		/// </summary>
		Pen								m_oPen			= new Pen(Brushes.White);
		/// <summary>
		/// Reused for solid fills. Every method that fills with it sets its Color first, so no
		/// colour carries over between calls.
		/// </summary>
		System.Drawing.SolidBrush		m_oBrush		= new System.Drawing.SolidBrush(Color.Black);


		/// <summary>
		/// Keeps the navigator reference only; nothing is measured or painted until a paint method
		/// runs.
		/// </summary>
		public GroupPainter(Navigator oNavigator)
		{
			m_oNavigator		= oNavigator;
		}

        #region Themes


        /// <summary>
        /// Closed WindowsXP header, always 26 pixels tall whatever GroupSize is. It is reached
        /// through PaintGroupClosed, which passes nTopItemY without subtracting m_nScrollPos, so
        /// this header is not moved by the scroll position. The order is strip, then caption, then
        /// icon, then underline. That lets PaintGroupTextTheme2 re-tile the strip behind a selected
        /// caption without covering the icon.
        /// </summary>
        private void PaintGroupClosedTheme2(Group oGroup, System.Drawing.Graphics oGraphics, ref int nTopItemY)
        {
            int nX = 0;
            int nY = nTopItemY;
            // Fixed header height for this theme; the hit rectangle and the final advance use the
            // same 26.
            int nHeight = 26;

            int nNodeDataY = nY;
            int nNodeDataX = nX;

            // Hover and designer highlight share one look; in every other case the plain images
            // are used.
            if (oGroup.IsHover || oGroup.DesignHighlighted)
            {
                oGraphics.DrawImage(m_Theme2LeftHover, nX, nY);

                // One DrawImage per pixel column. With a 200-pixel-wide navigator and 4-pixel
                // caps, i runs from 4 to 195, so 192 copies of the middle image fill the gap
                // between the caps.
                for (int i = m_Theme2LeftHover.Width; i < m_oNavigator.Width - m_Theme2RightHover.Width; i++)
                {
                    oGraphics.DrawImage(m_Theme2MiddleHover, i, nY);
                }

                // The cap is placed by its own width so that it ends exactly at the right edge,
                // whatever the control width.
                oGraphics.DrawImage(m_Theme2RightHover, m_oNavigator.Width - m_Theme2RightHover.Width, nY);
            }
            else
            {
                oGraphics.DrawImage(m_Theme2Left, nX, nY);

                for (int i = m_Theme2Left.Width; i < m_oNavigator.Width - m_Theme2Right.Width; i++)
                {
                    oGraphics.DrawImage(m_Theme2Middle, i, nY);
                }

                oGraphics.DrawImage(m_Theme2Right, m_oNavigator.Width - m_Theme2Right.Width, nY);
            }

            PaintGroupTextTheme2(oGroup, oGraphics, nNodeDataX, nNodeDataY);
            PaintGroupIconTheme2(oGroup, oGraphics, nX, nY);

            if (oGroup.Underline == true)
            {
                // The underline starts at x 2 here rather than after an icon column, and its
                // height inside PaintGroupUnderline is taken from GroupSize.
                PaintGroupUnderline(oGroup, oGroup.Text, oGraphics, 2, nY);
            }

            // Only the last group in its collection can need a bottom edge. When its header top is
            // lower than Height - 27, the line is drawn along the last pixel row. With Height 300
            // that is any nY of 274 or more.
            if (oGroup.Index == oGroup.Collection.Count - 1)
            {
                if (nY > m_oNavigator.Height - nHeight - 1)
                {
                    oGraphics.DrawLine(m_oPen, 0, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);
                }
            }

            // The hit rectangle starts at x 1 and is Width - 3 wide, leaving the outer columns
            // out. It is exactly the 26-pixel header tall.
            Rectangle oGroupRect = new Rectangle(1, nY, m_oNavigator.Width - 3, nHeight);

            try
            {
                // Any exception from Add is swallowed so painting carries on. The two maps are
                // filled in separate try blocks, so a failure in one does not stop the other.
                m_oNavigator.m_mapGroupToRect.Add(oGroup, oGroupRect);
            }
            catch
            {
            }

            try
            {
                m_oNavigator.m_mapRectToGroup.Add(oGroupRect, oGroup);
            }
            catch
            {
            }

            // The test uses the navigator's Groups count rather than oGroup.Collection, so the
            // line under the strip is drawn for the last group the navigator holds.
            if (oGroup.Index == m_oNavigator.Groups.Count - 1)
            {
                PaintGroupBorderClosedTheme2(oGraphics, nNodeDataX, nNodeDataY);
            }

            // PaintGroupDesignHighlight tests DesignHighlighted itself, so this call draws nothing
            // for a group that is not highlighted.
            PaintGroupDesignHighlight(oGroup, oGraphics, nY);

            // update the y writing position
            nTopItemY += nHeight;
        }

        /// <summary>
        /// Closed Messenger tab: a fixed image at x 0 plus the group icon, with no caption, stacked
        /// down the left side. The tab takes 26 * 2 - 8 = 44 pixels vertically. Its hit rectangle
        /// is only as wide as the tab image, not the control. nTopItemY is used as it is, without
        /// the scroll offset.
        /// </summary>
        internal void PaintGroupClosedTheme1(ObriRex.Navigator.Group oGroup, System.Drawing.Graphics oGraphics, ref int nTopItemY)
        {
            int nX = 0;
            int nY = nTopItemY;
            int nHeight = 26;

            int nNodeDataY = nY;
            int nNodeDataX = nX;


            // Hover and designer highlight both select the hover image.
            if (!oGroup.IsHover && !oGroup.DesignHighlighted)
            {
                oGraphics.DrawImage(m_Theme1Unselected, nX, nY);
            }
            else
            {

                oGraphics.DrawImage(m_Theme1UnselectedHover, nX, nY);
            }

            // The icon is centred in a box derived from m_Theme1Selected1, so closed and expanded
            // tabs place it alike.
            PaintGroupIconTheme1(oGroup, oGraphics, nNodeDataX, nNodeDataY);

            // Tab height 26 * 2 - 8 = 44, matching the advance at the end.
            Rectangle oGroupRect = new Rectangle(1, nY, m_Theme1Unselected.Width, nHeight * 2 - 8);

            try
            {
                // Unlike the other header paths, the key is checked first. A rectangle already
                // recorded for this group or rectangle is kept, and Add is not attempted again.
                if (!m_oNavigator.m_mapGroupToRect.Contains(oGroup))
                {
                    m_oNavigator.m_mapGroupToRect.Add(oGroup, oGroupRect);
                }
            }
            catch
            {
            }

            try
            {
                if (!m_oNavigator.m_mapRectToGroup.Contains(oGroupRect))
                {
                    m_oNavigator.m_mapRectToGroup.Add(oGroupRect, oGroup);
                }
            }
            catch
            {
            }

            // Advances by the same 44 pixels as the hit rectangle, so the next tab starts directly
            // below.
            nTopItemY += nHeight * 2 - 8;
        }

        #endregion

        /// <summary>
        /// Entry point for a collapsed group. The group's panel is hidden first, so only the
        /// expanded group shows its panel. WindowsXP and Messenger are handed off before anything
        /// else is drawn. The remaining path draws a GroupSize icon square, the caption band to its
        /// right, an optional underline, a bottom edge and the outline. It then records the header
        /// rectangle and moves nTopItemY down by GroupSize.
        /// </summary>
        public void PaintGroupClosed(Group oGroup, System.Drawing.Graphics oGraphics, ref int nTopItemY)
		{
			if(oGroup.Panel != null)
			{
				oGroup.Panel.Hide();
			}

			int nX = 0;
			// Drawing position in control coordinates is the logical y minus the scroll offset, so
			// nTopItemY 120 with m_nScrollPos 40 paints at 80. nTopItemY itself stays logical and
			// is advanced by GroupSize at the end.
			int nY = nTopItemY - m_oNavigator.m_nScrollPos;
            int nHeight = m_oNavigator.GroupSize;

			int nNodeDataY = nY;
			int nNodeDataX = nX;

			// The themed painters receive the unadjusted nTopItemY and do their own advancing.
			if(m_oNavigator.Theme == NavigatorTheme.WindowsXP)
			{
                PaintGroupClosedTheme2(oGroup, oGraphics, ref nTopItemY);
                return;
			}

            if (m_oNavigator.Theme == NavigatorTheme.Messenger)
            {
                PaintGroupClosedTheme1(oGroup, oGraphics, ref nTopItemY);
                return;
            }

			// The icon goes first, then the caption band. PaintGroupText fills the band from x
			// GroupSize onwards, so the two do not overlap.
			PaintGroupIcon(oGroup, oGraphics, nNodeDataX, nNodeDataY);
			PaintGroupText(oGroup, oGraphics, nNodeDataX, nNodeDataY);
		
			if(oGroup.Underline == true)
			{
				// The underline starts past the icon column, at nX + GroupSize.
				PaintGroupUnderline(oGroup, oGroup.Text, oGraphics, nX + m_oNavigator.GroupSize, nY);
			}

			// Classic draws the bottom edge only when a border is set, and uses GroupSize as the
			// header height. With Height 300 and GroupSize 24, the last group gets the line when
			// nY exceeds 275.
			if(m_oNavigator.Theme == NavigatorTheme.Classic)
			{
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					if(oGroup.Index == oGroup.Collection.Count - 1)
					{
						if(nY > m_oNavigator.Height - m_oNavigator.GroupSize - 1)
						{
							oGraphics.DrawLine(m_oPen, 0, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);
						}
					}
				}
			}
			else
			{
				if(oGroup.Index == oGroup.Collection.Count - 1)
				{
					// Other themes use the fixed 26-pixel height in this test, whatever GroupSize
					// is.
					if(nY > m_oNavigator.Height - 26 - 1)
					{
						oGraphics.DrawLine(m_oPen, 0, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);
					}
				}
			}

            // Hit rectangle at the scrolled y, x 1 and Width - 3 wide, one GroupSize tall.
            Rectangle oGroupRect = new Rectangle(1, nY, m_oNavigator.Width - 3, nHeight);
			
			try
			{
				m_oNavigator.m_mapGroupToRect.Add(oGroup, oGroupRect);
			}
			catch
			{
			}

			try
			{
				m_oNavigator.m_mapRectToGroup.Add(oGroupRect, oGroup);
			}
			catch
			{
			}

			// The outline is drawn after the fills so its lines are not covered. It uses the
			// scrolled y held in nNodeDataY.
			PaintGroupBorderClosed(oGraphics, nNodeDataX, nNodeDataY);
			PaintGroupDesignHighlight(oGroup, oGraphics, nY);

			// update the y writing position
            nTopItemY += nHeight;
		}

        #region Themes

        /// <summary>
        /// Expanded WindowsXP group. It shows the group panel, draws the selected strip and the
        /// body background, and paints the nodes under a clip that excludes the header. It then
        /// draws the caption, icon and border under a clip that starts at the header, and records
        /// every rectangle. Finally it sets nTopItemY so the later groups sit in 26-pixel rows at
        /// the bottom of the control.
        /// </summary>
        public void PaintGroupExpandedTheme2(Group oGroup, Graphics oGraphics, ref int nTopItemY)
        {
            // The panel is shown only if it is hidden, so an already visible panel is left alone.
            if (oGroup.Panel != null)
            {
                if (oGroup.Panel.Visible == false)
                {
                    oGroup.Panel.Show();
                }
            }

            int nX = 0;
            // Unlike the closed WindowsXP header, the scroll offset is subtracted here, so an
            // expanded header moves with m_nScrollPos.
            int nY = nTopItemY - m_oNavigator.m_nScrollPos;

            // Called once per paint, before the node loop below.
            oGroup.PrepareNodeDrawing();

            int nNodeDataY = nY;
            int nNodeDataX = nX;

            oGraphics.DrawImage(m_Theme2LeftSelected, nX, nY);

            for (int i = m_Theme2LeftSelected.Width; i < m_oNavigator.Width - m_Theme2RightSelected.Width; i++)
            {
                oGraphics.DrawImage(m_Theme2MiddleSelected, i, nY);
            }

            oGraphics.DrawImage(m_Theme2RightSelected, m_oNavigator.Width - m_Theme2RightSelected.Width, nY);

            // Fills from one pixel below the middle image down to the bottom of the control, using
            // the group's tree back colour.
            PaintGroupBackgroundTheme2(oGroup, oGraphics, nX, nY);

            // Nodes can only paint from 26 pixels below the header top downwards. With nY 52 the
            // clip starts at 78, so a node shifted upwards cannot overwrite the header.
            Rectangle oBodyClip = new Rectangle(nX, nY + 26, m_oNavigator.Width, m_oNavigator.Height);
            oGraphics.SetClip(oBodyClip);

            // Node x starts 5 pixels in, or 17 when plus/minus boxes are shown, to leave room for
            // them.
            nX += 5;

            if (oGroup.GetShowPlusMinus() == true)
            {
                nX += 12;
            }

            // The first node row sits 6 pixels below the 26-pixel header, at nY + 32 from the
            // scrolled header top.
            nY = nY + 26 + 6;

            if (oGroup.Panel != null)
            {
                // A top-docked panel pushes the nodes to 4 pixels under its bottom edge. A
                // bottom-docked panel leaves them in place.
                if (oGroup.Panel.Dock == GroupPanelDock.Top)
                {
                    nY = oGroup.Panel.Bottom + 4;
                }
            }

            // The extra node offset applies only while the scroll bar is one of the navigator's
            // child controls. The selected group is looked up once and cached in m_oSelectedGroup:
            // it is the first group in order whose IsSelected is true. If none is selected, no
            // offset is added.
            if (m_oNavigator.Controls.Contains(m_oNavigator.m_oScrollBar) == true)
            {
                if (m_oNavigator.m_oSelectedGroup == null)
                {
                    foreach (Group oGroup2 in m_oNavigator.Groups)
                    {
                        if (oGroup2.IsSelected == true)
                        {
                            m_oNavigator.m_oSelectedGroup = oGroup2;
                            break;
                        }
                    }
                }

                if (m_oNavigator.m_oSelectedGroup != null)
                {
                    int nScrollVal = 0;

                    try
                    {
                        // If the lookup or the cast to int throws, nScrollVal stays 0 and the
                        // nodes are not shifted.
                        nScrollVal = (int)m_oNavigator.m_mapScrollPos[m_oNavigator.m_oSelectedGroup];
                    }
                    catch
                    {
                    }

                    // The stored value is added unchanged to the node y, so its sign decides the
                    // direction of the shift.
                    nY += nScrollVal;
                }
            }

            // nX and nY go to PaintNode by ref, so any position change it makes carries over to
            // the next node.
            NodePainter oPainter = new NodePainter(m_oNavigator);

            // These are fresh tables for this paint only. PaintNode gets them by ref, and after
            // the loop their entries are copied into the navigator's maps.
            Hashtable oSubItemMap = new Hashtable();
            Hashtable oSubItemRectMap = new Hashtable();
            Hashtable oItemBoxRectMap = new Hashtable();
            Hashtable oItemBoxMap = new Hashtable();

            // With sorting on, the nodes are copied to an ArrayList and sorted there.
            // ArrayList.Sort orders them by Node's own IComparable comparison, and oGroup.Nodes
            // keeps its stored order.
            if (m_oNavigator.m_bSorted == true)
            {
                ArrayList oSortedNodes = new ArrayList();

                foreach (Node oNode in oGroup.Nodes)
                {
                    oSortedNodes.Add(oNode);
                }

                oSortedNodes.Sort();

                for (int i = 0; i < oSortedNodes.Count; i++)
                {
                    Node oENode = oSortedNodes[i] as Node;

                    if (oENode != null)
                    {
                        // Hidden nodes are still painted in design mode, so they appear in the
                        // designer.
                        if (oENode.Visible == true || m_oNavigator.IsDesignMode)
                        {
                            oPainter.PaintNode(oENode, oGraphics, ref nX, ref nY, m_oNavigator.Width, ref oSubItemMap, ref oSubItemRectMap, ref oItemBoxRectMap, ref oItemBoxMap);
                        }
                    }
                }
            }
            else
            {
                foreach (Node oNode in oGroup.Nodes)
                {
                    if (oNode.Visible == true || m_oNavigator.IsDesignMode)
                    {
                        oPainter.PaintNode(oNode, oGraphics, ref nX, ref nY, m_oNavigator.Width, ref oSubItemMap, ref oSubItemRectMap, ref oItemBoxRectMap, ref oItemBoxMap);
                    }
                }
            }

            // The four tables are copied entry by entry into the navigator's maps: sub-item to
            // rectangle and back, and item box to rectangle and back.
            foreach (Node oSubItem in oSubItemMap.Keys)
            {
                m_oNavigator.m_mapSubItemToRect.Add(oSubItem, (Rectangle)oSubItemMap[oSubItem]);
            }

            foreach (Rectangle oSubItemRect in oSubItemRectMap.Keys)
            {
                m_oNavigator.m_mapRectToSubItem.Add(oSubItemRect, oSubItemRectMap[oSubItemRect] as Node);
            }

            foreach (Rectangle oItemBoxRect in oItemBoxRectMap.Keys)
            {
                m_oNavigator.m_mapRectToItemBox.Add(oItemBoxRect, oItemBoxRectMap[oItemBoxRect] as Node);
            }

            foreach (Node oItemBoxItem in oItemBoxMap.Keys)
            {
                m_oNavigator.m_mapItemBoxToRect.Add(oItemBoxItem, (Rectangle)oItemBoxMap[oItemBoxItem]);
            }

            // The clip is moved back up to the header top so the caption, icon and border can
            // draw. It still extends to the control height below.
            Rectangle oGroupClip = new Rectangle(0, nNodeDataY, m_oNavigator.Width, m_oNavigator.Height);
            oGraphics.SetClip(oGroupClip);
            // Text goes before the icon, as in the closed header, because a selected caption
            // re-tiles the strip and would otherwise cover the icon.
            PaintGroupTextTheme2(oGroup, oGraphics, nNodeDataX, nNodeDataY);
            PaintGroupIconTheme2(oGroup, oGraphics, nNodeDataX, nNodeDataY);
            PaintGroupBorderExpandedTheme2(oGraphics, nNodeDataX, nNodeDataY);

            if (oGroup.Underline == true)
            {
                PaintGroupUnderline(oGroup, oGroup.Text, oGraphics, 2, nNodeDataY);
            }

            if (oGroup.DesignSelected == true)
            {
                PaintGroupDesignSelection(oGroup, oGraphics, nNodeDataY);
            }

            if (oGroup.DesignHighlighted == true)
            {
                PaintGroupDesignHighlight(oGroup, oGraphics, nNodeDataY);
            }

            // When focus is in the navigator but no node is selected, the header gets a dotted
            // focus box 2 pixels inside and 22 pixels high.
            if (m_oNavigator.SelectedNode == null && m_oNavigator.m_bUserFocus == true)
            {
                Pen oPen = new Pen(Color.Black, 1.0F);
                oPen.DashStyle = DashStyle.Dot;
                oGraphics.DrawRectangle(oPen, 2, nNodeDataY + 2, m_oNavigator.Width - 5, 22);
                oPen.Dispose();
            }

            // Records the 26-pixel header only, not the body below it.
            Rectangle oGroupRect = new Rectangle(1, nNodeDataY, m_oNavigator.Width - 3, 26);
            try
            {
                m_oNavigator.m_mapGroupToRect.Add(oGroup, oGroupRect);
            }
            catch
            {
            }

            try
            {
                m_oNavigator.m_mapRectToGroup.Add(oGroupRect, oGroup);
            }
            catch
            {
            }

            // Draws the bottom edge across the full width and the right edge from the bottom of
            // the strip down. Both use m_oPen still set to the solid colour
            // PaintGroupBorderExpandedTheme2 chose.
            oGraphics.DrawLine(m_oPen, 0, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);
            oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 1, nNodeDataY + m_Theme2Left.Height, m_oNavigator.Width - 1, m_oNavigator.Height - 1);
            // Skips to where the remaining groups start: Height minus 26 for each later group,
            // minus 1. With Height 400, five groups and this one at index 1, nTopItemY becomes 400
            // - 3 * 26 - 1 = 321, so the three closed headers after it occupy rows 321 to 399.
            nTopItemY = m_oNavigator.Height - (m_oNavigator.Groups.Count - oGroup.Index - 1) * 26 - 1;
        }

        /// <summary>
        /// Full expanded Messenger paint. The overload with onlyEar set to true draws just the tab
        /// ear and a 2-pixel strip.
        /// </summary>
        public void PaintGroupExpandedTheme1(ObriRex.Navigator.Group oGroup, System.Drawing.Graphics oGraphics, ref int nTopItemY)
        {
            PaintGroupExpandedTheme1(oGroup, oGraphics, ref nTopItemY, false);
        }

        /// <summary>
        /// Expanded Messenger group. The tab ear is drawn at nTopItemY, while the body, node rows
        /// and caption use fixed positions measured from the top of the control. With onlyEar set,
        /// only the ear, a thin strip, the icon, the caption and the hit rectangle are painted, and
        /// nodes are skipped. As with the closed tab, the position advances by 44.
        /// </summary>
        public void PaintGroupExpandedTheme1(ObriRex.Navigator.Group oGroup, System.Drawing.Graphics oGraphics, ref int nTopItemY, bool onlyEar)
        {
            int nX = 0;
            int nY = nTopItemY;
            int nHeight = 26;

            int nNodeDataY = nY;
            int nNodeDataX = nX;

            oGraphics.DrawImage(m_Theme1Selected1, nX, nY);

            if (onlyEar == false)
            {
                m_oBrush.Color = oGroup.GetTreeBackColor();
                // Three fills shape the body to the right of the ear: a 2-pixel band at the top,
                // the main area from y 2 to Height - 2, and a 1-pixel row at Height - 2 starting 2
                // pixels further right. With Width 200 and m_Theme1Selected2 40 wide, the first
                // fill is 158 wide at x 38, the second 161 wide at x 38, and the last 158 wide at
                // x 40.
                oGraphics.FillRectangle(m_oBrush, m_Theme1Selected2.Width - 2, 0, m_oNavigator.Width - (m_Theme1Selected2.Width + 2), 2);
                oGraphics.FillRectangle(m_oBrush, m_Theme1Selected2.Width - 2, 2, m_oNavigator.Width - (m_Theme1Selected2.Width) + 1, m_oNavigator.Height - 4);
                oGraphics.FillRectangle(m_oBrush, m_Theme1Selected2.Width, m_oNavigator.Height - 2, m_oNavigator.Width - (m_Theme1Selected2.Width + 2), 1);
            }
            else
            {
                m_oBrush.Color = oGroup.GetTreeBackColor();
                // Only a 2-pixel column next to the ear is filled, from the top down to Height -
                // 2.
                oGraphics.FillRectangle(m_oBrush, m_Theme1Selected2.Width - 2, 0, 2, m_oNavigator.Height - 2);
            }

            PaintGroupIconTheme1(oGroup, oGraphics, nNodeDataX, nNodeDataY);

            if (onlyEar == false)
            {
                oGroup.PrepareNodeDrawing();

                // The node clip begins 2 pixels left of the ear's width, below a band as tall as
                // the WindowsXP selected middle image, so nodes cannot paint over the caption
                // area.
                Rectangle oBodyClip = new Rectangle(m_Theme1Selected2.Width - 2, m_Theme2MiddleSelected.Height, m_oNavigator.Width, m_oNavigator.Height);
                oGraphics.SetClip(oBodyClip);

                // Nodes start 3 pixels right of the ear's width (width - 2 + 5), plus 12 more when
                // plus/minus boxes are shown.
                nX = nX + m_Theme1Selected2.Width - 2 + 5;

                if (oGroup.GetShowPlusMinus() == true)
                {
                    nX += 12;
                }

                // The first node row is at the selected middle image height plus 7, measured from
                // the top of the control rather than from nTopItemY.
                nY = m_Theme2MiddleSelected.Height + 7;

                if (oGroup.Panel != null)
                {
                    if (oGroup.Panel.Dock == GroupPanelDock.Top)
                    {
                        nY = oGroup.Panel.Bottom + 4;
                    }
                }

                // Same cached selected-group lookup and scroll offset as the WindowsXP path.
                if (m_oNavigator.Controls.Contains(m_oNavigator.m_oScrollBar) == true)
                {
                    if (m_oNavigator.m_oSelectedGroup == null)
                    {
                        foreach (Group oGroup2 in m_oNavigator.Groups)
                        {
                            if (oGroup2.IsSelected == true)
                            {
                                m_oNavigator.m_oSelectedGroup = oGroup2;
                                break;
                            }
                        }
                    }

                    if (m_oNavigator.m_oSelectedGroup != null)
                    {
                        int nScrollVal = 0;

                        try
                        {
                            nScrollVal = (int)m_oNavigator.m_mapScrollPos[m_oNavigator.m_oSelectedGroup];
                        }
                        catch
                        {
                        }

                        nY += nScrollVal;
                    }
                }

                NodePainter oPainter = new NodePainter(m_oNavigator);

                Hashtable oSubItemMap = new Hashtable();
                Hashtable oSubItemRectMap = new Hashtable();
                Hashtable oItemBoxRectMap = new Hashtable();
                Hashtable oItemBoxMap = new Hashtable();

                if (m_oNavigator.m_bSorted == true)
                {
                    ArrayList oSortedNodes = new ArrayList();

                    foreach (Node oNode in oGroup.Nodes)
                    {
                        oSortedNodes.Add(oNode);
                    }

                    oSortedNodes.Sort();

                    for (int i = 0; i < oSortedNodes.Count; i++)
                    {
                        Node oENode = oSortedNodes[i] as Node;

                        if (oENode != null)
                        {
                            if (oENode.Visible == true || m_oNavigator.IsDesignMode)
                            {
                                oPainter.PaintNode(oENode, oGraphics, ref nX, ref nY, m_oNavigator.Width, ref oSubItemMap, ref oSubItemRectMap, ref oItemBoxRectMap, ref oItemBoxMap);
                            }
                        }
                    }
                }
                else
                {
                    foreach (Node oNode in oGroup.Nodes)
                    {
                        if (oNode.Visible == true || m_oNavigator.IsDesignMode)
                        {
                            oPainter.PaintNode(oNode, oGraphics, ref nX, ref nY, m_oNavigator.Width, ref oSubItemMap, ref oSubItemRectMap, ref oItemBoxRectMap, ref oItemBoxMap);
                        }
                    }
                }

                foreach (Node oSubItem in oSubItemMap.Keys)
                {
                    m_oNavigator.m_mapSubItemToRect.Add(oSubItem, (Rectangle)oSubItemMap[oSubItem]);
                }

                foreach (Rectangle oSubItemRect in oSubItemRectMap.Keys)
                {
                    m_oNavigator.m_mapRectToSubItem.Add(oSubItemRect, oSubItemRectMap[oSubItemRect] as Node);
                }

                foreach (Rectangle oItemBoxRect in oItemBoxRectMap.Keys)
                {
                    m_oNavigator.m_mapRectToItemBox.Add(oItemBoxRect, oItemBoxRectMap[oItemBoxRect] as Node);
                }

                foreach (Node oItemBoxItem in oItemBoxMap.Keys)
                {
                    m_oNavigator.m_mapItemBoxToRect.Add(oItemBoxItem, (Rectangle)oItemBoxMap[oItemBoxItem]);
                }

                // The clip is reset to the whole control so the caption and the tabs painted after
                // this group are not cut off.
                oBodyClip = new Rectangle(0, 0, m_oNavigator.Width, m_oNavigator.Height);
                oGraphics.SetClip(oBodyClip);
            }

            // In the Messenger theme, PaintGroupText first paints the white and gradient caption
            // band. It then draws the caption at x - 2, which puts the text at
            // m_Theme1Selected2.Width.
            PaintGroupText(oGroup, oGraphics, m_Theme1Selected2.Width + 2, 0);

            if (oGroup.DesignSelected == true)
            {
                PaintGroupDesignSelection(oGroup, oGraphics, nNodeDataY);
            }

            // The focus box uses fixed coordinates over the caption band and is not tied to
            // nTopItemY.
            if (m_oNavigator.SelectedNode == null && m_oNavigator.m_bUserFocus == true)
            {
                Pen oPen = new Pen(Color.Black, 1.0F);
                oPen.DashStyle = DashStyle.Dot;
                oGraphics.DrawRectangle(oPen, 1, 2, m_oNavigator.Width - 3, 31);
                oPen.Dispose();
            }


            // The hit rectangle covers the ear only: as wide as m_Theme1Selected2 and 44 pixels
            // tall at nTopItemY.
            Rectangle oGroupRect = new Rectangle(1, nNodeDataY, m_Theme1Selected2.Width, nHeight * 2 - 8);
            try
            {
                m_oNavigator.m_mapGroupToRect.Add(oGroup, oGroupRect);
            }
            catch
            {
            }

            try
            {
                m_oNavigator.m_mapRectToGroup.Add(oGroupRect, oGroup);
            }
            catch
            {
            }

            // Advance by the ear height so the next closed tab goes directly below.
            nTopItemY += nHeight * 2 - 8;
        }

        #endregion

        /// <summary>
		/// Paints an expanded group.
		/// </summary>
		public void PaintGroupExpanded(Group oGroup, System.Drawing.Graphics oGraphics, ref int nTopItemY)
		{			
			// WindowsXP and Messenger have their own painters. Everything below is for the
			// remaining themes and uses GroupSize for the header.
			if(m_oNavigator.Theme == NavigatorTheme.WindowsXP)
			{
				PaintGroupExpandedTheme2(oGroup, oGraphics, ref nTopItemY);
				return;
			}

			if(m_oNavigator.Theme == NavigatorTheme.Messenger)
			{
				PaintGroupExpandedTheme1(oGroup, oGraphics, ref nTopItemY);
				return;
			}

			if(oGroup.Panel != null)
			{
				if(oGroup.Panel.Visible == false)
				{
					oGroup.Panel.Show();
				}
			}

			int nX = 0;
			// Scrolled drawing position, as in PaintGroupClosed.
			int nY = nTopItemY - m_oNavigator.m_nScrollPos;
			
			oGroup.PrepareNodeDrawing();

			int nNodeDataY = nY;
			int nNodeDataX = nX;

			// The icon square goes at the header's left, then the body background from GroupSize
			// to the right and GroupSize down.
			PaintGroupIcon(oGroup, oGraphics, nNodeDataX, nNodeDataY);
			PaintGroupBackground(oGroup, oGraphics, nNodeDataX, nNodeDataY);

			// The clip keeps nodes below the header. With nY 0 and GroupSize 24, the node loop
			// cannot paint anything above y 24.
			Rectangle oBodyClip = new Rectangle(nNodeDataX, nNodeDataY + m_oNavigator.GroupSize, m_oNavigator.Width, m_oNavigator.Height);
			oGraphics.SetClip(oBodyClip);

			// Node x is the icon column plus 5, for example 29 for GroupSize 24, or 41 when
			// plus/minus boxes are shown.
			nX = nX + m_oNavigator.GroupSize + 5;

			if(oGroup.GetShowPlusMinus() == true)
			{
				nX += 12;
			}
			
			// The first node row is 6 pixels below the header.
			nY = nY + m_oNavigator.GroupSize + 6;

			if(oGroup.Panel != null)
			{
				if(oGroup.Panel.Dock == GroupPanelDock.Top)
				{
					nY = oGroup.Panel.Bottom + 4;
				}
			}

			// Same cached selected-group lookup and scroll offset as the WindowsXP path; a failed
			// lookup leaves the offset at 0.
			if(m_oNavigator.Controls.Contains(m_oNavigator.m_oScrollBar) == true)
			{
                if(m_oNavigator.m_oSelectedGroup == null)
                {
                    foreach(Group oGroup2 in m_oNavigator.Groups)
                    {
                        if (oGroup2.IsSelected == true)
                        {
                            m_oNavigator.m_oSelectedGroup = oGroup2;
                            break;
                        }
                    }
                }

                if (m_oNavigator.m_oSelectedGroup != null)
                {
                    int nScrollVal = 0;

                    try
                    {
                        nScrollVal = (int)m_oNavigator.m_mapScrollPos[m_oNavigator.m_oSelectedGroup];
                    }
                    catch
                    {
                    }

                    nY += nScrollVal;
                }
			}

			NodePainter oPainter = new NodePainter(m_oNavigator);

			Hashtable oSubItemMap = new Hashtable();
			Hashtable oSubItemRectMap = new Hashtable();
			Hashtable oItemBoxRectMap = new Hashtable();
			Hashtable oItemBoxMap = new Hashtable();

			// Sorting works as in the themed paths: a sorted copy is painted and the group's own
			// list stays in place.
			if(m_oNavigator.m_bSorted == true)
			{
				ArrayList oSortedNodes = new ArrayList();

				foreach(Node oNode in oGroup.Nodes)
				{
					oSortedNodes.Add(oNode);
				}

				oSortedNodes.Sort();

				for(int i = 0; i < oSortedNodes.Count; i++)
				{
					Node oENode = oSortedNodes[i] as Node;

					if(oENode != null)
					{
						if(oENode.Visible == true || m_oNavigator.IsDesignMode)
						{
							oPainter.PaintNode(oENode, oGraphics, ref nX, ref nY, m_oNavigator.Width, ref oSubItemMap, ref oSubItemRectMap, ref oItemBoxRectMap, ref oItemBoxMap);
						}
					}
				}
			}
			else
			{
				foreach(Node oNode in oGroup.Nodes)
				{
					if(oNode.Visible == true || m_oNavigator.IsDesignMode)
					{
						oPainter.PaintNode(oNode, oGraphics, ref nX, ref nY, m_oNavigator.Width, ref oSubItemMap, ref oSubItemRectMap, ref oItemBoxRectMap, ref oItemBoxMap);
					}
				}
			}

			foreach (Node oSubItem in oSubItemMap.Keys)
			{
				m_oNavigator.m_mapSubItemToRect.Add(oSubItem, (Rectangle) oSubItemMap[oSubItem]);
			}

			foreach (Rectangle oSubItemRect in oSubItemRectMap.Keys)
			{
				m_oNavigator.m_mapRectToSubItem.Add(oSubItemRect, oSubItemRectMap[oSubItemRect] as Node);
			}

			foreach (Rectangle oItemBoxRect in oItemBoxRectMap.Keys)
			{
				m_oNavigator.m_mapRectToItemBox.Add(oItemBoxRect, oItemBoxRectMap[oItemBoxRect] as Node);
			}

			foreach (Node oItemBoxItem in oItemBoxMap.Keys)
			{
				m_oNavigator.m_mapItemBoxToRect.Add(oItemBoxItem, (Rectangle) oItemBoxMap[oItemBoxItem]);
			}

            // The clip is raised to the header top so the caption band and border can paint over
            // the area the node clip excluded.
            Rectangle oGroupClip = new Rectangle(0, nNodeDataY, m_oNavigator.Width, m_oNavigator.Height);
			oGraphics.SetClip(oGroupClip);

			// Caption band and text come first, then the border that wraps the icon column and the
			// header top.
			PaintGroupText(oGroup, oGraphics, nNodeDataX, nNodeDataY);
			PaintGroupBorderExpanded(oGraphics, nNodeDataX, nNodeDataY);

			if(oGroup.Underline == true)
			{
				PaintGroupUnderline(oGroup, oGroup.Text, oGraphics, nNodeDataX + m_oNavigator.GroupSize, nNodeDataY);
			}

			if(oGroup.DesignSelected == true)
			{
				PaintGroupDesignSelection(oGroup, oGraphics, nNodeDataY);
			}

			if(oGroup.DesignHighlighted == true)
			{
				PaintGroupDesignHighlight(oGroup, oGraphics, nNodeDataY);
			}

			// Draws a dotted focus box GroupSize - 4 tall inside the header when the navigator has
			// user focus and no node is selected.
			if(m_oNavigator.SelectedNode == null && m_oNavigator.m_bUserFocus == true)
			{
				Pen oPen = new Pen(Color.Black, 1.0F);
				oPen.DashStyle = DashStyle.Dot;
				oGraphics.DrawRectangle(oPen, 2, nNodeDataY + 2, m_oNavigator.Width - 5, m_oNavigator.GroupSize - 4);
				oPen.Dispose();
			}

            // Hit rectangle for the header row only.
            Rectangle oGroupRect = new Rectangle(1, nNodeDataY, m_oNavigator.Width - 3, m_oNavigator.GroupSize);
			try
			{
				m_oNavigator.m_mapGroupToRect.Add(oGroup, oGroupRect);
			}
			catch{}

			try{
				m_oNavigator.m_mapRectToGroup.Add(oGroupRect, oGroup);
			}catch{}

            // Draws the outer right edge of the body and, for the last group, its bottom edge. The
            // vertical line runs from the top of the closed groups below, Height - laterGroups *
            // GroupSize, up to nTopItemY - 1, the logical header top. With Height 400, five
            // groups, index 1 and GroupSize 24, it starts at 400 - 72 = 328.
            if (m_oNavigator.Theme == NavigatorTheme.Classic)
            {
                if (m_oNavigator.Style.BorderStyle != BorderStyle.None)
                {
                    if (oGroup.Collection.Count > 1)
                    {
                        // Raised and Sunken are inset by 2 pixels, so their lines sit at Width - 3
                        // and Height - 3 instead of the last column and row.
                        if (m_oNavigator.Style.BorderStyle != BorderStyle.Sunken && m_oNavigator.Style.BorderStyle != BorderStyle.Raised)
                        {
                            if (oGroup.Index == m_oNavigator.Groups.Count - 1)
                                oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);

                            oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 1, m_oNavigator.Height - (m_oNavigator.Groups.Count - (oGroup.Index + 1)) * m_oNavigator.GroupSize, m_oNavigator.Width - 1, nTopItemY - 1);
                        }
                        else
                        {
                            if (oGroup.Index == m_oNavigator.Groups.Count - 1)
                                oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 3, m_oNavigator.Width - 3, m_oNavigator.Height - 3);

                            oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 3, m_oNavigator.Height - 3 - (m_oNavigator.Groups.Count - (oGroup.Index + 1)) * m_oNavigator.GroupSize, m_oNavigator.Width - 3, nTopItemY + 1);
                        }
                    }
                    else
                    {
                        // A lone group has no closed rows below it, so the right edge spans the
                        // whole height.
                        if (m_oNavigator.Style.BorderStyle != BorderStyle.Sunken && m_oNavigator.Style.BorderStyle != BorderStyle.Raised)
                        {
                            if (oGroup.Index == m_oNavigator.Groups.Count - 1)
                                oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);

                            oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 1, m_oNavigator.Height - 1, m_oNavigator.Width - 1, 0);
                        }
                        else
                        {
                            // This branch sets a solid pen in the border colour before drawing.
                            // The other branches use the pen as the outline helpers left it.
                            m_oPen.DashStyle = DashStyle.Solid;
                            m_oPen.Color = m_oNavigator.Style.BorderColor;
                            oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 3, 2, m_oNavigator.Width - 3, m_oNavigator.Height - 3);

                            if (oGroup.Index == m_oNavigator.Groups.Count - 1)
                                oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 3, m_oNavigator.Width - 1, m_oNavigator.Height - 3);
                        }
                    }
                }
            }
            else
            {
                // Themes other than Classic that reach this point get the same lines as a flat
                // Classic border.
                if (oGroup.Collection.Count > 1)
                {
                    if (oGroup.Index == m_oNavigator.Groups.Count - 1)
                        oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);

                    oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 1, m_oNavigator.Height - (m_oNavigator.Groups.Count - (oGroup.Index + 1)) * m_oNavigator.GroupSize, m_oNavigator.Width - 1, nTopItemY - 1);

                }
                else
                {
                    if (oGroup.Index == m_oNavigator.Groups.Count - 1)
                        oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 1, m_oNavigator.Width - 1, m_oNavigator.Height - 1);

                    oGraphics.DrawLine(m_oPen, m_oNavigator.Width - 1, m_oNavigator.Height - 1, m_oNavigator.Width - 1, 0);
                }
            }

            // Moves the position to where the closed groups after this one begin, so they stack at
            // the bottom. With Height 400, five groups, index 1 and GroupSize 24, the result is
            // 400 - 72 - 1 = 327 with a border and 328 with BorderStyle.None. Raised and Sunken
            // take their 2-pixel inset off the 327, giving 325.
            if (m_oNavigator.Theme == NavigatorTheme.Classic)
            {
                if (m_oNavigator.Style.BorderStyle != BorderStyle.None)
                {
                    nTopItemY = m_oNavigator.Height - (m_oNavigator.Groups.Count - oGroup.Index - 1) * m_oNavigator.GroupSize - 1;
                }
                else
                {
                    nTopItemY = m_oNavigator.Height - (m_oNavigator.Groups.Count - oGroup.Index - 1) * m_oNavigator.GroupSize;
                }

                if (m_oNavigator.Style.BorderStyle == BorderStyle.Raised || m_oNavigator.Style.BorderStyle == BorderStyle.Sunken)
                {
                    nTopItemY -= 2;
                }
            }
            else
            {
                nTopItemY = m_oNavigator.Height - (m_oNavigator.Groups.Count - oGroup.Index - 1) * m_oNavigator.GroupSize - 1;
            }
		}

		private void PaintGroupBorderClosed(System.Drawing.Graphics oGraphics, int nX, int nY)
		{
			if(m_oNavigator.Theme == NavigatorTheme.Classic)
			{
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					if(m_oNavigator.Style.BorderStyle != BorderStyle.Sunken && m_oNavigator.Style.BorderStyle != BorderStyle.Raised)
					{
						m_oPen.Color = m_oNavigator.Style.BorderColor;
						m_oPen.DashStyle = m_oNavigator.GetBorderStyle(m_oNavigator.Style.BorderStyle);
						oGraphics.DrawLine(m_oPen, nX, nY, nX, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX, nY + m_oNavigator.GroupSize, nX + m_oNavigator.Width - 1, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX, nY, nX + m_oNavigator.Width - 1, nY);
						oGraphics.DrawLine(m_oPen, nX + m_oNavigator.Width - 1, nY + m_oNavigator.GroupSize, nX + m_oNavigator.Width - 1, nY);
					}
					else
					{
						m_oPen.Color = m_oNavigator.Style.BorderColor;
						m_oPen.DashStyle = DashStyle.Solid;
						oGraphics.DrawLine(m_oPen, nX + 2, nY, nX + 2, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX + 2, nY + m_oNavigator.GroupSize, nX + m_oNavigator.Width - 3, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX + 2, nY, nX + m_oNavigator.Width - 3, nY);							
						oGraphics.DrawLine(m_oPen, nX + m_oNavigator.Width - 3, nY + m_oNavigator.GroupSize, nX + m_oNavigator.Width - 3, nY);
					}
				}
			}
			else
			{
				m_oPen.Color = m_oNavigator.Style.BorderColor;
				m_oPen.DashStyle = m_oNavigator.GetBorderStyle(m_oNavigator.Style.BorderStyle);
				oGraphics.DrawLine(m_oPen, nX, nY, nX, nY + m_oNavigator.GroupSize);
				oGraphics.DrawLine(m_oPen, nX, nY + m_oNavigator.GroupSize, nX + m_oNavigator.Width - 1, nY + m_oNavigator.GroupSize);
				oGraphics.DrawLine(m_oPen, nX, nY, nX + m_oNavigator.Width - 1, nY);
				oGraphics.DrawLine(m_oPen, nX + m_oNavigator.Width - 1, nY + m_oNavigator.GroupSize, nX + m_oNavigator.Width - 1, nY);
			}
		}

        /// <summary>
        /// A closed WindowsXP header gets only a single solid line under the 26-pixel strip, in a
        /// fixed RGB colour; the other sides come from the strip images.
        /// </summary>
        private void PaintGroupBorderClosedTheme2(Graphics oGraphics, int nX, int nY)
        {
            m_oPen.Color = Color.FromArgb(94, 111, 174);
            m_oPen.DashStyle = DashStyle.Solid;
            oGraphics.DrawLine(m_oPen, nX, nY + 26, nX + m_oNavigator.Width - 3, nY + 26);
        }

        /// <summary>
        /// Left edge of the expanded WindowsXP body, from the bottom of the strip to the last row.
        /// It leaves m_oPen in this colour for the edge lines drawn after it.
        /// </summary>
        private void PaintGroupBorderExpandedTheme2(Graphics oGraphics, int nX, int nY)
        {
            m_oPen.Color = Color.FromArgb(94, 111, 174);
            m_oPen.DashStyle = DashStyle.Solid;
            oGraphics.DrawLine(m_oPen, nX, nY + m_Theme2Left.Height, nX, m_oNavigator.Height - 1);
        }

        /// <summary>
        /// Outlines the expanded header so that it wraps the icon column: a full-width top line,
        /// the left side of the header, a line under the icon square only, and a vertical line from
        /// the icon square's corner down to the bottom. The non-Classic branch sets neither colour
        /// nor dash style, so it draws with whatever m_oPen holds.
        /// </summary>
        private void PaintGroupBorderExpanded(System.Drawing.Graphics oGraphics, int nX, int nY)
		{
			if(m_oNavigator.Theme == NavigatorTheme.Classic)
			{
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					if(m_oNavigator.Style.BorderStyle != BorderStyle.Sunken && m_oNavigator.Style.BorderStyle != BorderStyle.Raised)
					{
						m_oPen.Color = m_oNavigator.Style.BorderColor;
						m_oPen.DashStyle = m_oNavigator.GetBorderStyle(m_oNavigator.Style.BorderStyle);
						oGraphics.DrawLine(m_oPen, nX, nY, nX, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX, nY + m_oNavigator.GroupSize, nX + m_oNavigator.GroupSize - 1, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX, nY, nX + m_oNavigator.Width - 1, nY);										
						oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, nY + m_oNavigator.GroupSize, m_oNavigator.GroupSize- 1, m_oNavigator.Height - 1);
					}
					else
					{
						m_oPen.Color = m_oNavigator.Style.BorderColor;
						m_oPen.DashStyle = DashStyle.Solid;
						oGraphics.DrawLine(m_oPen, nX + 2, nY, nX + 2, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX + 2, nY + m_oNavigator.GroupSize, nX + m_oNavigator.GroupSize - 2, nY + m_oNavigator.GroupSize);
						oGraphics.DrawLine(m_oPen, nX + 2, nY, nX + m_oNavigator.Width - 3, nY);										
						oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, nY + m_oNavigator.GroupSize, m_oNavigator.GroupSize - 1, m_oNavigator.Height - 3);
					}
				}
			}
			else
			{
				oGraphics.DrawLine(m_oPen, nX, nY, nX, nY + m_oNavigator.GroupSize);
				oGraphics.DrawLine(m_oPen, nX, nY + m_oNavigator.GroupSize, nX + m_oNavigator.GroupSize - 1, nY + m_oNavigator.GroupSize);
				oGraphics.DrawLine(m_oPen, nX, nY, nX + m_oNavigator.Width - 1, nY);										
				oGraphics.DrawLine(m_oPen, m_oNavigator.GroupSize - 1, nY + m_oNavigator.GroupSize, m_oNavigator.GroupSize- 1, m_oNavigator.Height - 1);				
			}
		}

		/// <summary>
		/// Fills the GroupSize square that holds the group icon, then draws the image. Plain Flat
		/// and the Group-prefixed styles fill the square flat, while the plain fading styles and
		/// their Tab-prefixed forms shade it. PaintGroupText does the reverse for the caption band,
		/// so a Group style shades the band and a Tab style shades the icon.
		/// </summary>
		private void PaintGroupIcon(Group oItem, System.Drawing.Graphics oGraphics, int nX, int nY)
		{
			m_oBrush.Color = oItem.GetIconColor();
			
			if(m_oNavigator.Style.FillStyle == FillStyle.Flat 
				|| m_oNavigator.Style.FillStyle == FillStyle.GroupHorizontalFading 
				|| m_oNavigator.Style.FillStyle == FillStyle.GroupVerticalFading
				|| m_oNavigator.Style.FillStyle == FillStyle.GroupVistaFading)
			{
				// With a border, the fill is inset one pixel at the top and left so it does not
				// cover the border lines.
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					oGraphics.FillRectangle(m_oBrush, nX + 1, nY + 1, m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize - 1);
				}
				else
				{
					oGraphics.FillRectangle(m_oBrush, nX, nY, m_oNavigator.GroupSize, m_oNavigator.GroupSize);
				}
			}

			if(m_oNavigator.Style.FillStyle == FillStyle.HorizontalFading || m_oNavigator.Style.FillStyle == FillStyle.TabHorizontalFading)
			{
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					// Horizontal gradient from the fade colour at x 0 to the icon colour at x
					// GroupSize. The points are fixed at x 0, not at nX.
					LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(0, m_oNavigator.GroupSize), new Point(m_oNavigator.GroupSize, m_oNavigator.GroupSize), oItem.GetIconFadeColor(), m_oBrush.Color);
					oGraphics.FillRectangle(oLinearBrush, nX + 1, nY + 1, m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize - 1);
					oLinearBrush.Dispose();
				}
				else
				{
					LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(0, m_oNavigator.GroupSize), new Point(m_oNavigator.GroupSize, m_oNavigator.GroupSize), oItem.GetIconFadeColor(), m_oBrush.Color);
					oGraphics.FillRectangle(oLinearBrush, nX, nY, m_oNavigator.GroupSize, m_oNavigator.GroupSize);
					oLinearBrush.Dispose();
				}
			}

			if(m_oNavigator. Style.FillStyle == FillStyle.VerticalFading || m_oNavigator.Style.FillStyle == FillStyle.TabVerticalFading)
			{
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					// Vertical gradient from the fade colour at the header top to the icon colour
					// GroupSize below.
					LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(nX, nY), new Point(nX, nY + m_oNavigator.GroupSize), oItem.GetIconFadeColor(), m_oBrush.Color);
					oGraphics.FillRectangle(oLinearBrush, nX + 1, nY + 1, m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize - 1);
					oLinearBrush.Dispose();
				}
				else
				{
					LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(nX, nY), new Point(nX, nY + m_oNavigator.GroupSize), oItem.GetIconFadeColor(), m_oBrush.Color);
					oGraphics.FillRectangle(oLinearBrush, nX, nY, m_oNavigator.GroupSize, m_oNavigator.GroupSize);
					oLinearBrush.Dispose();
				}
			}

			// Vista fading is handed to AreaPainter with the icon and fade colours and no border.
			if(m_oNavigator.Style.FillStyle == FillStyle.VistaFading || m_oNavigator.Style.FillStyle == FillStyle.TabVistaFading)
			{
				if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
				{
					AreaPainter.PaintRectangle(oGraphics, nX + 1, nY + 1, m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize - 1, AreaFillStyle.VistaFading, m_oBrush.Color, oItem.GetIconFadeColor(), BorderStyle.None, Color.White);
				}
				else
				{
					AreaPainter.PaintRectangle(oGraphics, nX, nY, m_oNavigator.GroupSize, m_oNavigator.GroupSize, AreaFillStyle.VistaFading, m_oBrush.Color, oItem.GetIconFadeColor(), BorderStyle.None, Color.White);
				}
			}

			// An explicit Image takes precedence over ImageIndex. Images no larger than GroupSize
			// - 2 in either direction are centred in the square; larger ones are scaled into it.
			if(oItem.Image != null)
			{
				if(oItem.Image.Width <= m_oNavigator.GroupSize - 2 && oItem.Image.Height <= m_oNavigator.GroupSize - 2)
				{
					// Centring example: with GroupSize 24 and a 16x16 image, nStartX = nX + 2 + 11
					// - 8 = nX + 5, and the same for y. Both halves are truncated to int before
					// the subtraction.
					int nStartX = nX + 2 + (int)((float)(m_oNavigator.GroupSize - 2) / 2F) - (int)((float)oItem.Image.Width / 2F);
					int nStartY = nY + 2 + (int)((float)(m_oNavigator.GroupSize - 2) / 2F) - (int)((float)oItem.Image.Height / 2F);
					oGraphics.DrawImage(oItem.Image, nStartX, nStartY);
				}
				else
				{
					// An image too large in either direction is drawn stretched to a GroupSize - 2
					// square at (nX + 2, nY + 2), which can change its aspect ratio.
					oGraphics.DrawImage(oItem.Image, nX + 2, nY + 2, m_oNavigator.GroupSize - 2, m_oNavigator.GroupSize - 2);
				}
			}
			else if(oItem.ImageIndex != -1)
			{
                // ImageIndex is drawn from GroupImageList only when the list exists and the index
                // is below its count. The list's ImageSize decides between centring and
                // stretching.
                if (m_oNavigator.GroupImageList != null)
                {
                    if (oItem.ImageIndex < m_oNavigator.GroupImageList.Images.Count)
                    {
                        if (m_oNavigator.GroupImageList.ImageSize.Width <= m_oNavigator.GroupSize - 2 && m_oNavigator.GroupImageList.ImageSize.Height <= m_oNavigator.GroupSize - 2)
                        {
                            int nStartX = nX + 2 + (int)((float)(m_oNavigator.GroupSize - 2) / 2F) - (int)((float)m_oNavigator.GroupImageList.ImageSize.Width / 2F);
                            int nStartY = nY + 2 + (int)((float)(m_oNavigator.GroupSize - 2) / 2F) - (int)((float)m_oNavigator.GroupImageList.ImageSize.Height / 2F);
                            m_oNavigator.GroupImageList.Draw(oGraphics, nStartX, nStartY, oItem.ImageIndex);
                        }
                        else
                        {
                            m_oNavigator.GroupImageList.Draw(oGraphics, nX + 2, nY + 2, m_oNavigator.GroupSize - 2, m_oNavigator.GroupSize - 2, oItem.ImageIndex);
                        }
                    }
                }
			}
		}

        /// <summary>
        /// Same logic as PaintGroupIcon, but with a fixed 24-pixel box starting at (nX + 2, nY + 2)
        /// and no background fill, since the strip images supply it. A 16x16 image lands at nX + 2
        /// + 12 - 8 = nX + 6.
        /// </summary>
        private void PaintGroupIconTheme2(Group oItem, System.Drawing.Graphics oGraphics, int nX, int nY)
        {
            if (oItem.Image != null)
            {
                if (oItem.Image.Width <= 24 && oItem.Image.Height <= 24)
                {
                    int nStartX = nX + 2 + 12 - (int)((float)oItem.Image.Width / 2F);
                    int nStartY = nY + 2 + 12 - (int)((float)oItem.Image.Height / 2F);
                    oGraphics.DrawImage(oItem.Image, nStartX, nStartY);
                }
                else
                {
                    oGraphics.DrawImage(oItem.Image, nX + 2, nY + 2, 24, 24);
                }
            }
            else if (oItem.ImageIndex != -1)
            {
                if (m_oNavigator.GroupImageList != null)
                {
                    if (oItem.ImageIndex < m_oNavigator.GroupImageList.Images.Count)
                    {
                        if (m_oNavigator.GroupImageList.ImageSize.Width <= 24 && m_oNavigator.GroupImageList.ImageSize.Height <= 24)
                        {
                            int nStartX = nX + 2 + 12 - (int)((float)m_oNavigator.GroupImageList.ImageSize.Width / 2F);
                            int nStartY = nY + 2 + 12 - (int)((float)m_oNavigator.GroupImageList.ImageSize.Height / 2F);
                            m_oNavigator.GroupImageList.Draw(oGraphics, nStartX, nStartY, oItem.ImageIndex);
                        }
                        else
                        {
                            m_oNavigator.GroupImageList.Draw(oGraphics, nX + 2, nY + 2, 24, 24, oItem.ImageIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Messenger icon box is m_Theme1Selected1.Width - 2 wide and m_Theme1Selected1.Height
        /// - 22 tall, at (nX + 2, nY + 2). Smaller images are centred in it and larger ones
        /// stretched to it. If that image were 36x66, the box would be 34x44, and a 16x16 icon
        /// would start at (nX + 11, nY + 16).
        /// </summary>
        private void PaintGroupIconTheme1(Group oItem, System.Drawing.Graphics oGraphics, int nX, int nY)
        {
            if (oItem.Image != null)
            {
                if (oItem.Image.Width <= m_Theme1Selected1.Width - 2 && oItem.Image.Height <= m_Theme1Selected1.Height - 22)
                {
                    int nStartX = nX + 2 + (int)((float)(m_Theme1Selected1.Width - 2) / 2F) - (int)((float)oItem.Image.Width / 2F);
                    int nStartY = nY + 2 + (int)((float)(m_Theme1Selected1.Height - 22) / 2F) - (int)((float)oItem.Image.Height / 2F);
                    oGraphics.DrawImage(oItem.Image, nStartX, nStartY);
                }
                else
                {
                    oGraphics.DrawImage(oItem.Image, nX + 2, nY + 2, m_Theme1Selected1.Width - 2, m_Theme1Selected1.Height - 22);
                }
            }
            else if (oItem.ImageIndex != -1)
            {
                if (m_oNavigator.GroupImageList != null)
                {
                    if (oItem.ImageIndex < m_oNavigator.GroupImageList.Images.Count)
                    {
                        if (m_oNavigator.GroupImageList.ImageSize.Width <= m_Theme1Selected1.Width - 2 && m_oNavigator.GroupImageList.ImageSize.Height <= m_Theme1Selected1.Height - 22)
                        {
                            int nStartX = nX + 2 + (int)((float)(m_Theme1Selected1.Width - 2) / 2F) - (int)((float)m_oNavigator.GroupImageList.ImageSize.Width / 2F);
                            int nStartY = nY + 2 + (int)((float)(m_Theme1Selected1.Height - 22) / 2F) - (int)((float)m_oNavigator.GroupImageList.ImageSize.Height / 2F);
                            m_oNavigator.GroupImageList.Draw(oGraphics, nStartX, nStartY, oItem.ImageIndex);
                        }
                        else
                        {
                            m_oNavigator.GroupImageList.Draw(oGraphics, nX + 2, nY + 2, m_Theme1Selected1.Width - 2, m_Theme1Selected1.Height - 22, oItem.ImageIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Body background for the expanded WindowsXP group, across the full width from one pixel
        /// below the middle strip image to the bottom of the control.
        /// </summary>
        private void PaintGroupBackgroundTheme2(Group oGroup, System.Drawing.Graphics oGraphics, int nX, int nY)
        {
            m_oBrush.Color = oGroup.GetTreeBackColor();
            oGraphics.FillRectangle(m_oBrush, nX, nY + m_Theme2Middle.Height + 1, m_oNavigator.Width, m_oNavigator.Height - m_Theme2Middle.Height - 1);
        }

        /// <summary>
        /// Classic body background to the right of the icon column and below the header. With a
        /// border it is one pixel narrower so the right border line stays visible. Its height,
        /// Height - nY, reaches past the bottom, and only the part inside the control shows.
        /// </summary>
        private void PaintGroupBackground(Group oGroup, System.Drawing.Graphics oGraphics, int nX, int nY)
		{
			m_oBrush.Color = oGroup.GetTreeBackColor();

			if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
			{
				oGraphics.FillRectangle(m_oBrush, nX + m_oNavigator.GroupSize, nY + m_oNavigator.GroupSize, m_oNavigator.Width - m_oNavigator.GroupSize - 1, m_oNavigator.Height - nY);
			}
			else
			{
                oGraphics.FillRectangle(m_oBrush, nX + m_oNavigator.GroupSize, nY + m_oNavigator.GroupSize, m_oNavigator.Width - m_oNavigator.GroupSize, m_oNavigator.Height - nY);
			}
		}

        /// <summary>
        /// WindowsXP caption: measures the full text, shifts right past the icon, and shortens the
        /// text with "..." if it would pass Width - 15. It then draws the text vertically centred
        /// on nY + 14.
        /// </summary>
        private void PaintGroupTextTheme2(Group oGroup, Graphics oGraphics, int nX, int nY)
        {
            Font oFont = oGroup.GetFont();
            Brush oBrush = new SolidBrush(oGroup.GetForeColor());
            SizeF oSizeF = oGraphics.MeasureString(oGroup.Text, oFont);

            int nWidth = (int)oSizeF.Width;

            // For a selected group, the selected middle image is tiled again behind the caption
            // while the caps are left alone. Both callers draw the icon after this, so the icon is
            // not covered.
            if (oGroup.IsSelected)
            {
                for (int i = m_Theme2LeftSelected.Width; i < m_oNavigator.Width - m_Theme2RightSelected.Width; i++)
                {
                    oGraphics.DrawImage(m_Theme2MiddleSelected, i, nY);
                }
            }

            // The caption is shifted right past the icon: image width + 4, capped at 28 for images
            // 24 pixels or wider. The shift comes first, so the truncation counts from it.
            if (oGroup.Image != null)
            {
                if (oGroup.Image.Width < 24)
                {
                    nX += oGroup.Image.Width + 4;
                }
                else
                {
                    nX += 28;
                }
            }
            else if (oGroup.ImageIndex != -1)
            {
                if (m_oNavigator.GroupImageList != null)
                {
                    if (oGroup.ImageIndex < m_oNavigator.GroupImageList.Images.Count)
                    {
                        if (m_oNavigator.GroupImageList.ImageSize.Width <= 24)
                        {
                            nX += m_oNavigator.GroupImageList.ImageSize.Width + 4;
                        }
                        else
                        {
                            nX += 28;
                        }
                    }
                }
            }

            string sText = oGroup.Text;

            // Worked example: Width 200, nX 28 after the icon shift, and a 20-character caption
            // measuring 180. 28 + 180 = 208 exceeds 185, each character is 9 wide, and (208 - 185)
            // / 9 truncates to 2; adding 3 gives 5. So 15 characters are kept and "..." is
            // appended.
            if (nX + nWidth > m_oNavigator.Width - 15)
            {
                // textwidth = received width
                // sText.Length = received length

                // XXXXX = textwidth / received length
                float fCharWidth = oSizeF.Width / float.Parse(sText.Length.ToString());

                // calculate how many characters it is to much
                int removeCharacters = (int)((nX + nWidth - m_oNavigator.Width + 15) / fCharWidth) + 3;
                if (removeCharacters < 0)
                    removeCharacters = 0;

                int newLength = sText.Length - removeCharacters;
                // When more characters would be removed than the text has, only "..." is drawn.
                if (newLength < 0)
                    newLength = 0;

                sText = sText.Substring(0, newLength) + "...";
            }

            // Formatted captions go through StringDrawUtils with the same font and brush. Both
            // branches place the top at nY + 14 minus half the measured height, for example nY + 7
            // for a string 14 pixels high.
            if (oGroup.UseFormatting == true)
            {
                CharacterFormat oFormatting = new CharacterFormat(oFont, oBrush, 0.0F, HotkeyPrefix.None, true);
                StringDrawUtils.GetInstance().DrawString(oGraphics, sText, new PointF(nX + 2, nY + 1 + (float)13- (int)(oSizeF.Height / 2F)), oFormatting, ParagraphAlignment.Left);
            }
            else
            {
                oGraphics.DrawString(sText, oFont, oBrush, nX + 2, nY + 1 + 13 - (int)(oSizeF.Height / 2F));
            }

            // Only the brush created here is disposed; the font comes from the group.
            oBrush.Dispose();
        }

        /// <summary>
        /// Caption for Classic headers and for the expanded Messenger tab. Classic first paints the
        /// band right of the icon column according to FillStyle. Messenger paints a white backing
        /// and a shaped gradient band at fixed coordinates. The text is then measured, shortened
        /// with "..." if needed, and drawn at the theme's own position.
        /// </summary>
        private void PaintGroupText(Group oGroup, System.Drawing.Graphics oGraphics, int nX, int nY)
		{
			if(m_oNavigator.Theme == NavigatorTheme.Classic)
			{
				m_oBrush.Color = oGroup.GetBackColor();
				
				if(m_oNavigator.Style.FillStyle == FillStyle.Flat 
					|| m_oNavigator.Style.FillStyle == FillStyle.TabHorizontalFading
					|| m_oNavigator.Style.FillStyle == FillStyle.TabVerticalFading
					|| m_oNavigator.Style.FillStyle == FillStyle.TabVistaFading)
				{
					// With a border, the band starts one pixel down and stops one pixel short of
					// the right edge so the border lines stay visible. Without one, it is a pixel
					// wider than the space to the right.
					if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
					{
						oGraphics.FillRectangle(m_oBrush, nX + m_oNavigator.GroupSize, nY + 1, m_oNavigator.Width - m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize - 1);
					}
					else
					{
						oGraphics.FillRectangle(m_oBrush, nX + m_oNavigator.GroupSize, nY, m_oNavigator.Width - m_oNavigator.GroupSize + 1, m_oNavigator.GroupSize);
					}
				}

				if(m_oNavigator.Style.FillStyle == FillStyle.HorizontalFading || m_oNavigator.Style.FillStyle == FillStyle.GroupHorizontalFading)
				{
					if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
					{
						// Gradient from the back colour at the band's top-left to the fade colour
						// at (Width + 1, header bottom), so it runs diagonally across the band.
						LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(nX + m_oNavigator.GroupSize, nY), new Point(m_oNavigator.Width + 1, nY + m_oNavigator.GroupSize), m_oBrush.Color, oGroup.GetBackFadeColor());
						oGraphics.FillRectangle(oLinearBrush, nX + m_oNavigator.GroupSize, nY + 1, m_oNavigator.Width - m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize - 1);
						oLinearBrush.Dispose();
					}
					else
					{
						LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(nX + m_oNavigator.GroupSize, nY), new Point(m_oNavigator.Width + 1, nY + m_oNavigator.GroupSize), m_oBrush.Color, oGroup.GetBackFadeColor());
						oGraphics.FillRectangle(oLinearBrush, nX + m_oNavigator.GroupSize, nY, m_oNavigator.Width - m_oNavigator.GroupSize + 1, m_oNavigator.GroupSize);
						oLinearBrush.Dispose();
					}					
				}

				if(m_oNavigator.Style.FillStyle == FillStyle.VerticalFading || m_oNavigator.Style.FillStyle == FillStyle.GroupVerticalFading)
				{
					if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
					{
						// Vertical gradient with the fade colour at the top and the back colour at
						// the bottom, the reverse colour order of the horizontal case.
						LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(nX + m_oNavigator.GroupSize, nY), new Point(nX + m_oNavigator.GroupSize, nY + m_oNavigator.GroupSize), oGroup.GetBackFadeColor(), m_oBrush.Color);
						oGraphics.FillRectangle(oLinearBrush, nX + m_oNavigator.GroupSize, nY + 1, m_oNavigator.Width - m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize);		
						oLinearBrush.Dispose();
					}
					else
					{
						LinearGradientBrush oLinearBrush = new LinearGradientBrush(new Point(nX + m_oNavigator.GroupSize, nY), new Point(nX + m_oNavigator.GroupSize, nY + m_oNavigator.GroupSize), oGroup.GetBackFadeColor(), m_oBrush.Color);
						oGraphics.FillRectangle(oLinearBrush, nX + m_oNavigator.GroupSize, nY, m_oNavigator.Width - m_oNavigator.GroupSize + 1, m_oNavigator.GroupSize);						
						oLinearBrush.Dispose();
					}
				}

				if(m_oNavigator.Style.FillStyle == FillStyle.VistaFading || m_oNavigator.Style.FillStyle == FillStyle.GroupVistaFading)
				{
					if(m_oNavigator.Style.BorderStyle != BorderStyle.None)
					{						
						AreaPainter.PaintRectangle(oGraphics, nX + m_oNavigator.GroupSize, nY + 1, m_oNavigator.Width - m_oNavigator.GroupSize - 1, m_oNavigator.GroupSize, AreaFillStyle.VistaFading, m_oBrush.Color, oGroup.GetBackFadeColor(), BorderStyle.None, Color.White);		
					}
					else
					{						
						AreaPainter.PaintRectangle(oGraphics, nX + m_oNavigator.GroupSize, nY, m_oNavigator.Width - m_oNavigator.GroupSize + 1, m_oNavigator.GroupSize, AreaFillStyle.VistaFading, m_oBrush.Color, oGroup.GetBackFadeColor(), BorderStyle.None, Color.White);					
					}
				}
			}
			if(m_oNavigator.Theme == NavigatorTheme.Messenger)
			{
				m_oBrush.Color = Color.White;
				// White backing at fixed positions right of the ear, plus a small block at the
				// bottom-right of the band.
				oGraphics.FillRectangle(m_oBrush, 31, 1, m_oNavigator.Width - 37, 30);
				oGraphics.FillRectangle(m_oBrush, m_oNavigator.Width - 7, 28, 7, 3);

                // Gradient from the selected back colour to its fade colour over the band
                // rectangle, tilted 8 degrees. The blend keeps the colour close to the start for
                // most of the way: it reaches 20% of the change at 60% of the gradient and the
                // full fade colour only at the far end.
                LinearGradientBrush oVistaBrush = new LinearGradientBrush(
                    new System.Drawing.Rectangle(39, 1, m_oNavigator.Width - 39, 29),
                    oGroup.GetSelectedBackColor(), oGroup.GetSelectedBackFadeColor(), 8.0F,
                    true);

                Blend oBlend = new Blend();

                oBlend.Positions = new float[] { 0.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F };
                oBlend.Factors = new float[] { 0.0F, 0.0F, 0.1F, 0.15F, 0.17F, 0.19F, 0.20F, 0.30F, 0.50F, 0.70F, 1.0F };

                oVistaBrush.Blend = oBlend;

                // Outline of the band from x 40 to the right edge between y 1 and y 29, with a
                // stepped notch at the top-right corner. AddLine joins consecutive segments into
                // one figure.
                GraphicsPath oShapePath = new GraphicsPath();
                oShapePath.AddLine(40, 1, m_oNavigator.Width - 4, 1);
				oShapePath.AddLine(m_oNavigator.Width - 4, 1, m_oNavigator.Width - 4, 2);
				oShapePath.AddLine(m_oNavigator.Width - 4, 2, m_oNavigator.Width - 2, 2);
				oShapePath.AddLine(m_oNavigator.Width - 2, 2, m_oNavigator.Width - 2, 4);
				oShapePath.AddLine(m_oNavigator.Width - 3, 4, m_oNavigator.Width - 1, 4);
				oShapePath.AddLine(m_oNavigator.Width - 1, 4, m_oNavigator.Width - 1, 29);
                oShapePath.AddLine(m_oNavigator.Width - 1, 29, 40, 29);
                oShapePath.AddLine(40, 29, 40, 1);
				
                // The gradient fills only the region built from this path, so it does not paint
                // the pixels cut away by the stepped corner.
                Region oRegion = new Region(oShapePath);
				oGraphics.FillRegion(oVistaBrush, oRegion);
				oVistaBrush.Dispose();

				// A line in the fade colour along y 29, from the right edge back to
				// m_Theme1Selected2.Width - 1, closes the band's lower edge.
				Pen oFillPen = new Pen(oGroup.GetSelectedBackFadeColor());
				oGraphics.DrawLine(oFillPen, m_oNavigator.Width - 1, 29, m_Theme1Selected2.Width - 1, 29);
				oFillPen.Dispose();
				oRegion.Dispose();
				oShapePath.Dispose();
			}

			Font oFont = oGroup.GetFont();
			Brush oBrush = new SolidBrush(oGroup.GetForeColor());
			SizeF oSizeF = oGraphics.MeasureString(oGroup.Text, oFont);

			int nWidth = (int) oSizeF.Width;

			// Truncation and drawing use FormattedText, while the width used for the test and the
			// height used for vertical centring come from measuring Text.
			string sText = oGroup.FormattedText;

			// Same estimate as the WindowsXP caption: average character width, excess pixels, plus
			// 3 characters to make room for "...". The Classic caption starts right of the icon
			// column, so its excess is counted from there.
			int nTextX = (m_oNavigator.Theme == NavigatorTheme.Classic) ? nX + m_oNavigator.GroupSize : nX;
			if(nTextX + nWidth > m_oNavigator.Width - 15)
			{
				// textwidth = received width
				// sText.Length = received length
			
				// XXXXX = textwidth / received length
				float fCharWidth = oSizeF.Width / float.Parse(sText.Length.ToString());
			
				// calculate how many characters it is to much
				int removeCharacters = (int) ((nTextX + nWidth - m_oNavigator.Width + 15) / fCharWidth) + 3;
				if(removeCharacters < 0)
					removeCharacters = 0;

				int newLength = sText.Length - removeCharacters;
				if(newLength < 0)
					newLength = 0;

				sText = sText.Substring(0, newLength) + "...";
			}

			// The Classic caption starts 2 pixels right of the icon column and is vertically
			// centred. With GroupSize 24 and a 14-pixel string, y = nY + 12 - 7 = nY + 5.
			if(m_oNavigator.Theme == NavigatorTheme.Classic)
			{
				if(oGroup.UseFormatting == true)
				{
					CharacterFormat oFormatting = new CharacterFormat(oFont, oBrush, 0.0F, HotkeyPrefix.None, true);
					StringDrawUtils.GetInstance().DrawString(oGraphics, sText, new PointF(nX + m_oNavigator.GroupSize + 2, nY + (float)m_oNavigator.GroupSize / 2F - (int)(oSizeF.Height / 2F)), oFormatting, ParagraphAlignment.Left);
				}
				else
				{
                    oGraphics.DrawString(sText, oFont, oBrush, nX + m_oNavigator.GroupSize + 2, nY + (float)m_oNavigator.GroupSize / 2F - (int)(oSizeF.Height / 2F));
				}
			}
			else if(m_oNavigator.Theme == NavigatorTheme.Messenger)
			{
				if(oGroup.UseFormatting == true)
				{
					CharacterFormat oFormatting = new CharacterFormat(oFont, oBrush, 0.0F, HotkeyPrefix.None, true);
					StringDrawUtils.GetInstance().DrawString(oGraphics, sText, new PointF(nX - 2, nY + 2 + (float)13 - (int)(oSizeF.Height / 2F)), oFormatting, ParagraphAlignment.Left);;
				}
				else
				{
				    oGraphics.DrawString(sText, oFont, oBrush, nX - 2, nY + 2 + (float)13 - (int)(oSizeF.Height / 2F));
				}
			}

			oBrush.Dispose();
		}

		/// <summary>
		/// Designer selection frame: a solid black rectangle with a dotted one a pixel inside it.
		/// Classic follows GroupSize and insets 2 more pixels for Raised and Sunken. WindowsXP uses
		/// the fixed 24-pixel header at nY. The Messenger frame sits at fixed coordinates over its
		/// caption band and ignores nY.
		/// </summary>
		private void PaintGroupDesignSelection(Group oGroup, System.Drawing.Graphics oGraphics, int nY)
		{
			if(m_oNavigator.Theme == NavigatorTheme.Classic)
			{
				// Only the Classic branch tests DesignSelected again. The other branches draw
				// whenever called, and every caller checks DesignSelected before calling.
				if(oGroup.DesignSelected)
				{
					Pen oPen;

					if(m_oNavigator.Style.BorderStyle != BorderStyle.Raised && m_oNavigator.Style.BorderStyle != BorderStyle.Sunken)
					{
						oPen = new Pen(Color.Black, 1.0F);
						oGraphics.DrawRectangle(oPen, 1, nY + 1, m_oNavigator.Width - 3, m_oNavigator.GroupSize - 2);
						oPen.DashStyle = DashStyle.Dot;
						oGraphics.DrawRectangle(oPen, 2, nY + 2, m_oNavigator.Width - 5, m_oNavigator.GroupSize - 4);
						oPen.Dispose();
					}
					else
					{
						oPen = new Pen(Color.Black, 1.0F);
						oGraphics.DrawRectangle(oPen, 3, nY + 1, m_oNavigator.Width - 6, m_oNavigator.GroupSize - 2);
						oPen.DashStyle = DashStyle.Dot;
						oGraphics.DrawRectangle(oPen, 4, nY + 2, m_oNavigator.Width - 8, m_oNavigator.GroupSize - 4);
						oPen.Dispose();
					}
				}
			}
			else
			{
                if (m_oNavigator.Theme == NavigatorTheme.WindowsXP)
                {
                    Pen oPen = new Pen(Color.Black, 1.0F);
                    oGraphics.DrawRectangle(oPen, 1, nY + 1, m_oNavigator.Width - 3, 24);
                    oPen.DashStyle = DashStyle.Dot;
                    oGraphics.DrawRectangle(oPen, 2, nY + 2, m_oNavigator.Width - 5, 22);
                    oPen.Dispose();
                }
                else
                {
                    Pen oPen = new Pen(Color.Black, 1.0F);
                    oGraphics.DrawRectangle(oPen, 32, 2, m_oNavigator.Width - 35, 24);
                    oPen.DashStyle = DashStyle.Dot;
                    oGraphics.DrawRectangle(oPen, 33, 3, m_oNavigator.Width - 37, 22);
                    oPen.Dispose();
                }
			}
		}

		/// <summary>
		/// Single solid black rectangle for a highlighted group. It is 24 pixels high in every
		/// theme but Classic, where it follows GroupSize and shifts right by 2 for Raised and
		/// Sunken borders.
		/// </summary>
		private void PaintGroupDesignHighlight(Group oGroup, System.Drawing.Graphics oGraphics, int nY)
		{
			if(oGroup.DesignHighlighted)
			{
				if(m_oNavigator.Theme != NavigatorTheme.Classic)
				{
					oGraphics.DrawRectangle(Pens.Black, 1, nY + 1, m_oNavigator.Width - 3, 24);
				}
				else
				{
					if(m_oNavigator.Style.BorderStyle != BorderStyle.Raised && m_oNavigator.Style.BorderStyle != BorderStyle.Sunken)
					{
						oGraphics.DrawRectangle(Pens.Black, 1, nY + 1, m_oNavigator.Width - 3, m_oNavigator.GroupSize - 2);
					}
					else
					{
						oGraphics.DrawRectangle(Pens.Black, 3, nY + 1, m_oNavigator.Width - 7, m_oNavigator.GroupSize - 2);
					}
				}
			}
		}

		/// <summary>
		/// Underlines the measured width of sText. The line height comes from GroupSize in every
		/// theme: y = nY + (GroupSize / 2 + text height / 2) - 2. With GroupSize 24 and a 14-pixel
		/// string, the solid line sits at nY + 17.
		/// </summary>
		private void PaintGroupUnderline(Group oGroup, string sText, System.Drawing.Graphics oGraphics, int nX, int nY)
		{
			UnderlineStyle oStyle = oGroup.GetUnderlineStyle();
			Pen oPen = new Pen(oGroup.GetUnderlineColor(), 1.0F);
			SizeF oSize = oGraphics.MeasureString(sText, oGroup.GetFont());

			// Tilde builds a wave from three rows at the base y - 2, - 1 and 0. The first and
			// third rows step by 4 pixels starting at nX + 4 and nX + 6, and the middle row steps
			// by 2 from nX + 5. Each step draws a short segment in the underline colour and the
			// next one in the background colour, so the gaps are painted over rather than left as
			// they are.
			if(oStyle == UnderlineStyle.Tilde)
			{
				Pen oBackgroundPen = null;

				// The gap colour matches the header fill the caption sits on: the back colour when
				// unselected, the selected back colour otherwise.
				if(oGroup.IsSelected == false)
				{
					oBackgroundPen = new Pen(oGroup.GetBackColor(), 1.0F);
				}
				else
				{
					oBackgroundPen = new Pen(oGroup.GetSelectedBackColor(), 1.0F);
				}

				// The loops run while nX + 4 + i is left of nX + text width, so a caption 4 pixels
				// wide or less gets no tilde.
				for(int i = 0; nX + 4 + i < nX + oSize.Width; i += 4)
				{
					oGraphics.DrawLine(oPen, nX + 4 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 2, nX + 5 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 2);
					oGraphics.DrawLine(oBackgroundPen, nX + 5 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 2, nX + 6 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 2);
				}

				for(int i = 0; nX + 4 + i < nX + oSize.Width; i += 2)
				{
					oGraphics.DrawLine(oPen, nX + 5 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 1, nX + 6 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 1);
					oGraphics.DrawLine(oBackgroundPen, nX + 6 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 1, nX + 7 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 1);
				}

				for(int i = 0; nX + 4 + i < nX + oSize.Width; i += 4)
				{
					oGraphics.DrawLine(oPen, nX + 6 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)), nX + 7 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)));
					oGraphics.DrawLine(oBackgroundPen, nX + 7 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)), nX + 8 + i, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)));
				}

				oBackgroundPen.Dispose();
			}
			else
			{
				// Dash and Dot change the pen's dash style; any other style keeps the solid
				// default.
				if(oStyle == UnderlineStyle.Dash)
				{
					oPen.DashStyle = DashStyle.Dash;
				}

				if(oStyle == UnderlineStyle.Dot)
				{
					oPen.DashStyle = DashStyle.Dot;
				}

				// A single line from nX + 4 to the end of the measured text, 2 pixels above the
				// base y.
				oGraphics.DrawLine(oPen, nX + 4, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 2, nX + oSize.Width, nY + (int)(((float)m_oNavigator.GroupSize / 2.0F) + (oSize.Height / 2.0F)) - 2);
			}			

			oPen.Dispose();
		}

	}
}
