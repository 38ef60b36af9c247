// Stand-in for the Direct3D render library and its lens filters (ImmerVision and fisheye dewarp).
// The renderer is not rebuilt: each move method only keeps the last point it was given, so a host
// or a test can see what the control handed on.
using System.Drawing;
using CommonLib;

namespace DxLibDirect3D
{
    public enum eViewType { VIEW_360_RECTILINEAR, VIEW_180_PANORAMA, VIEW_180_PANORAMA_SPLIT }

    public struct RECT
    {
        public int left, top, right, bottom;
    }

    public class FilterMgr
    {
        public ImmerVision m_ImmerVision = new ImmerVision();
        public FishEye m_FishEye = new FishEye();
    }

    public class ImmerVision
    {
        public eViewType currentViewType;
        public Point m_ptLastMove;

        public void IMV_MouseMove(int x, int y)
        {
            m_ptLastMove = new Point(x, y);
        }
    }

    public class FishEye
    {
        public Point m_ptLastMove;
        public PTZ_INSTALL_TYPE m_nInstType;

        public void FishEye_MouseMove(int x, int y, PTZ_INSTALL_TYPE nInstType)
        {
            m_ptLastMove = new Point(x, y);
            m_nInstType = nInstType;
        }
    }
}
