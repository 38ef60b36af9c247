/*
 * Turns pointer moves over a map into either a pan or a rubber-band selection. A move with no
 * button records the anchor for the next selection. A later left drag that is not over a camera
 * tile either pans by the step since the previous move or, with bMultiSelect, stretches a
 * rectangle from that anchor. Either way it marks the map as changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using XTile;

namespace XMapTile
{
    /// <summary>
    /// 맵 타일 (미니맵도 같은 클래스)
    /// </summary>
    public class MapTile : BaseTile
    {
        public bool bMultiSelect;
        public bool bChanged;
        public Point m_ptPanOffset;
        public Rectangle m_rcMultiSelect;

        private Point m_ptLastMouse;
        private Point m_ptSelectStart;

        public void XMapControls_MouseMove(object sender, MouseEventArgs e, bool bOnCameraTile)
        {
            if (e.Button == MouseButtons.Left && !bOnCameraTile)
            {
                if (bMultiSelect)
                {
                    // Min and Max put the corners in order, so a drag from (300, 300) to (150,
                    // 120) gives left 150, top 120, right 300, bottom 300.
                    m_rcMultiSelect = Rectangle.FromLTRB(Math.Min(m_ptSelectStart.X, e.X), Math.Min(m_ptSelectStart.Y, e.Y),
                                                         Math.Max(m_ptSelectStart.X, e.X), Math.Max(m_ptSelectStart.Y, e.Y));
                }
                else
                {
                    m_ptPanOffset.Offset(e.X - m_ptLastMouse.X, e.Y - m_ptLastMouse.Y);
                }
                bChanged = true;
            }
            else if (e.Button == MouseButtons.None)
            {
                m_ptSelectStart = e.Location;
            }
            // Updated on every call, so the next pan step is always measured from the latest
            // pointer position.
            m_ptLastMouse = e.Location;
        }
    }
}
