using System;
using System.Drawing;

namespace ObriRex.Navigator
{
    /// <summary>
    /// Represents the dragging and dropping of a group
    /// </summary>
    internal class GroupDragDrop
    {
        /// <summary>
        /// Contains the dragging group
        /// </summary>
        private Group m_oDragGroup;
        /// <summary>
        /// Contains the dropping group
        /// </summary>
        private Group m_oDropGroup;
        /// <summary>
        /// Contains the drop mode, in front of or after dropping group
        /// </summary>
        private GroupDropMode m_eDropMode;

        /// <summary>
        /// Initialises a new instance of GroupDragDrop class
        /// </summary>
        /// <param name="oDragGroup"></param>
        /// <param name="oDropGroup"></param>
        /// <param name="eDropMode"></param>
        public GroupDragDrop(Group oDragGroup, Group oDropGroup, GroupDropMode eDropMode)
        {
            m_oDragGroup = oDragGroup;
            m_oDropGroup = oDropGroup;
            m_eDropMode = eDropMode;
        }

        /// <summary>
        /// Paints the drag and drop graphic
        /// </summary>
        /// <param name="oNavigator">Navigator which contains the groups</param>
        /// <param name="oGraphics">The graphics</param>
        internal void Paint(Navigator oNavigator, Graphics oGraphics)
        {
            // Graphics.Clip returns a copy, so the caller's clip is kept here and put back at the
            // end. Without that, later painting would use the widened clip.
            Region oOldRegion = oGraphics.Clip;

            // Widens clipping to the whole control so the marker is drawn even outside the area
            // the caller is repainting.
            oGraphics.SetClip(new Rectangle(0, 0, oNavigator.Width, oNavigator.Height));

            if (m_eDropMode == GroupDropMode.DropInfront)
            {
                Rectangle rDropRect = oNavigator.GetGroupRect(m_oDropGroup);
                int nRight = rDropRect.Right;
                // When the scroll bar is a child control, the right end moves left by its width so
                // the marker is not drawn under it.
                if (oNavigator.Controls.Contains(oNavigator.m_oScrollBar))
                {
                    nRight = nRight - oNavigator.m_oScrollBar.Width;
                }
                // Horizontal line 3 px below the drop group's top, from GroupSize + 3 to 3 px
                // short of the right end.
                oGraphics.DrawLine(Pens.Gray, oNavigator.GroupSize + 3, rDropRect.Top + 3, nRight - 3, rDropRect.Top + 3);
                // Three vertical strokes of 7, 5 and 3 px at nRight - 3, - 4 and - 5, all centred
                // on Top + 3, form a small left-pointing arrowhead.
                oGraphics.DrawLine(Pens.Gray, nRight - 3, rDropRect.Top, nRight - 3, rDropRect.Top + 6);
                oGraphics.DrawLine(Pens.Gray, nRight - 4, rDropRect.Top + 1, nRight - 4, rDropRect.Top + 5);
                oGraphics.DrawLine(Pens.Gray, nRight - 5, rDropRect.Top + 2, nRight - 5, rDropRect.Top + 4);
            }
            if (m_eDropMode == GroupDropMode.DropAfter)
            {
                Rectangle rDropRect = oNavigator.GetGroupRect(m_oDropGroup);
                int nRight = rDropRect.Right;
                if (oNavigator.Controls.Contains(oNavigator.m_oScrollBar))
                {
                    nRight = nRight - oNavigator.m_oScrollBar.Width;
                }
                // Same marker mirrored to the bottom edge, with the line and arrowhead centred on
                // Bottom - 3.
                oGraphics.DrawLine(Pens.Gray, oNavigator.GroupSize + 3, rDropRect.Bottom - 3, nRight - 3, rDropRect.Bottom - 3);
                oGraphics.DrawLine(Pens.Gray, nRight - 3, rDropRect.Bottom - 6, nRight - 3, rDropRect.Bottom);
                oGraphics.DrawLine(Pens.Gray, nRight - 4, rDropRect.Bottom - 5, nRight - 4, rDropRect.Bottom - 1);
                oGraphics.DrawLine(Pens.Gray, nRight - 5, rDropRect.Bottom - 4, nRight - 5, rDropRect.Bottom - 2);
            }

            oGraphics.Clip = oOldRegion;
            oOldRegion.Dispose();
        }

        /// <summary>
        /// Dragging group
        /// </summary>
        internal Group DragGroup
        {
            get { return m_oDragGroup; }
        }
        /// <summary>
        /// Dropping group
        /// </summary>
        internal Group DropGroup
        {
            get { return m_oDropGroup; }
        }
        /// <summary>
        /// Group drop mode
        /// </summary>
        internal GroupDropMode GroupDropMode
        {
            get { return m_eDropMode; }
        }
    }
}
