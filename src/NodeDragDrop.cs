using System;
using System.Drawing;

namespace ObriRex.Navigator
{
    /// <summary>
    /// Represents the dragging and dropping of a node
    /// </summary>
    internal class NodeDragDrop
    {
        /// <summary>
        /// Contains the dropping node
        /// </summary>
        private Node m_oDropNode;
        /// <summary>
        /// Contains the drop mode, in front of, after or under the dropping node
        /// </summary>
        private NodeDropMode m_eDropMode;

        /// <summary>
        /// Initialises a new instance of NodeDragDrop class
        /// </summary>
        /// <param name="oDragNode">The dragged node; the drop marker does not depend on it</param>
        /// <param name="oDropNode"></param>
        /// <param name="eDropMode"></param>
        internal NodeDragDrop(Node oDragNode, Node oDropNode, NodeDropMode eDropMode)
        {
            m_oDropNode = oDropNode;
            m_eDropMode = eDropMode;
        }

        /// <summary>
        /// Paints the drag and drop graphic
        /// </summary>
        /// <param name="oNavigator">Navigator which contains the nodes</param>
        /// <param name="oGraphics">The graphics</param>
        internal void Paint(Navigator oNavigator, Graphics oGraphics)
        {
            // The caller's clip is kept and put back at the end, as in GroupDragDrop.
            Region oOldRegion = oGraphics.Clip;

            // Widens clipping to the whole control so the marker is drawn even outside the area
            // the caller is repainting.
            oGraphics.SetClip(new Rectangle(0, 0, oNavigator.Width, oNavigator.Height));

            Rectangle rDropRect = oNavigator.GetNodeRect(m_oDropNode);
            // A node that was not painted has no rectangle, so there is nothing to mark.
            if (!rDropRect.IsEmpty)
            {
                int nRight = rDropRect.Right;
                // Node rectangles run under the scroll bar, so the right end moves left by its
                // width when the bar is shown.
                if (oNavigator.Controls.Contains(oNavigator.m_oScrollBar))
                {
                    nRight = nRight - oNavigator.m_oScrollBar.Width;
                }

                // The line starts 3 px right of the node's left edge and sits 3 px inside its top
                // (in front) or its bottom (after). Under the node it starts one child indent
                // (12 px, as NodePainter indents children) further right, at the bottom.
                int nLeft = rDropRect.Left + 3;
                int nY = 0;
                bool bDraw = true;
                if (m_eDropMode == NodeDropMode.DropInfront)
                {
                    nY = rDropRect.Top + 3;
                }
                else if (m_eDropMode == NodeDropMode.DropAfter)
                {
                    nY = rDropRect.Bottom - 3;
                }
                else if (m_eDropMode == NodeDropMode.DropUnder)
                {
                    nLeft = nLeft + 12;
                    nY = rDropRect.Bottom - 3;
                }
                else
                {
                    // DropLeft and DropRight are never constructed and have no marker.
                    bDraw = false;
                }

                if (bDraw)
                {
                    oGraphics.DrawLine(Pens.Gray, nLeft, nY, nRight - 3, nY);
                    // Three vertical strokes of 7, 5 and 3 px at nRight - 3, - 4 and - 5, all
                    // centred on the line, form a small left-pointing arrowhead.
                    oGraphics.DrawLine(Pens.Gray, nRight - 3, nY - 3, nRight - 3, nY + 3);
                    oGraphics.DrawLine(Pens.Gray, nRight - 4, nY - 2, nRight - 4, nY + 2);
                    oGraphics.DrawLine(Pens.Gray, nRight - 5, nY - 1, nRight - 5, nY + 1);
                }
            }

            oGraphics.Clip = oOldRegion;
            oOldRegion.Dispose();
        }

        /// <summary>
        /// Dropping node
        /// </summary>
        internal Node DropNode
        {
            get { return m_oDropNode; }
        }
        /// <summary>
        /// Node drop mode
        /// </summary>
        internal NodeDropMode NodeDropMode
        {
            get { return m_eDropMode; }
        }
    }
}
