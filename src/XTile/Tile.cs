/*
 * A camera tile that carries the view switches, the lens filters, zoom state and a motion-grid
 * buffer, and records what XScreen hands it during a drag. With digital zoom on, its lower-right
 * quarter is a picture-in-picture area that FindRegion reports as P2_IMAGE. A figure starts at the
 * first left-button move after a non-left one, and its end follows each later left move.
 */
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;
using CommonLib.Control;
using DxLibDirect3D;

namespace XTile
{
    /// <summary>
    /// 카메라 타일
    /// </summary>
    public class Tile : BaseTile
    {
        public bool bEnableFisheye;
        public bool bMotionGrid;
        public bool bRealSize;
        public FilterMgr m_FilterMgr = new FilterMgr();

        public PointF m_ptDigitalZoomCenter = new PointF(0.5f, 0.5f);
        public Rectangle m_rcAreaZoom;
        public Point m_ptFigureStart;
        public Point m_ptFigureEnd;
        public bool bShowPlaybackBar;
        public Vector3 m_v3DPointInMap;

        private bool m_bFigureDrawing;
        private int m_nGridHeight;
        private int m_nGridWidth;
        private byte[,] m_MotionGrid;

        // PIP는 타일의 우하단 1/4 영역
        public Rectangle PipRect
        {
            // For a 400 by 400 tile at (0, 0) this is (200, 200, 200, 200). With odd sizes,
            // integer division drops the remainder.
            get { return new Rectangle(TileRect.X + TileRect.Width / 2, TileRect.Y + TileRect.Height / 2, TileRect.Width / 2, TileRect.Height / 2); }
        }

        public Rectangle DispRect
        {
            get { return TileRect; }
        }

        public override REGION_TYPE FindRegion(int x, int y)
        {
            if (bDigitalZoom && PipRect.Contains(x, y))
                return REGION_TYPE.P2_IMAGE;
            return base.FindRegion(x, y);
        }

        public void SetDigitalZoomCenter(float x, float y)
        {
            m_ptDigitalZoomCenter = new PointF(x, y);
        }

        public void SetAreaZoomRect(int x, int y, int w, int h, bool b)
        {
            m_rcAreaZoom = new Rectangle(x, y, w, h);
        }

        public void SetMotionGrid(int nHeight, int nWidth, byte[,] grid)
        {
            m_nGridHeight = nHeight;
            m_nGridWidth = nWidth;
            m_MotionGrid = grid;
        }

        public void GetMotionGrid(ref int nHeight, ref int nWidth, ref byte[,] grid)
        {
            // Both sizes are always written, as 0 if never set, but the grid ref is left as the
            // caller passed it when no buffer exists. The array handed back is the stored one, so
            // the caller's writes land in it.
            nHeight = m_nGridHeight;
            nWidth = m_nGridWidth;
            if (m_MotionGrid != null)
                grid = m_MotionGrid;
        }

        public void Mouse_Move_For_Figure(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                m_bFigureDrawing = false;
                return;
            }
            // The figure starts at the first left move, not at the press, so a press at (100, 100)
            // followed by a move to (120, 130) starts the figure at (120, 130).
            if (!m_bFigureDrawing)
            {
                m_bFigureDrawing = true;
                m_ptFigureStart = e.Location;
            }
            m_ptFigureEnd = e.Location;
        }

        public void Mouse_Move_For_Playback(MouseEventArgs e)
        {
            bShowPlaybackBar = TileRect.Contains(e.Location);
        }
    }
}
