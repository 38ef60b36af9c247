/*
 * A WinForms control that owns one TileCenter. It turns left presses and arrow keys into tile
 * selection, drag state and PTZ requests, and raises those requests to the host through OnRequest.
 * MouseDown picks the topmost tile and records what later moves need: the press point, the region,
 * the tile's rectangle, the zoom center, the motion-grid cell and the IMV quadrant. MouseUp clears
 * the press state and restores the cursor. An arrow key press sends a move for the selected camera
 * tile, and its release sends a stop.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;
using XTile;
using XMapTile;
using DxLibDirect3D;
using CommonLib;
using CommonLib.Control;

namespace XScreenCtrl
{
    /// <summary>
    /// 비디오 월 스크린: 맵 위의 카메라 타일과 미니맵
    /// </summary>
    public partial class XScreen : UserControl
    {
        public bool bRenderMiniMap;
        public bool bSetupMode;
        public int nScreenID;

        // 호스트에 보내는 요청 (PTZ 등)
        public event Action<RequestObj> OnRequest;

        private readonly XScreenParams m_Params;
        private readonly MAN_TYPE m_nViewerType;
        private readonly TileCenter m_TileCenter = new TileCenter();
        private FIGURE_MODE m_nFigureMode = FIGURE_MODE.NONE;
        /// <summary>
        /// Set when an arrow key sent a PTZ move, so that a key release sends a stop only after a
        /// matching press.
        /// </summary>
        private bool m_bPtzKeyDown;

        // 마우스 다운 상태
        private bool m_LeftMouseBtnDowned;
        private bool m_LeftMouseBtnDownedOnMapTile;
        private Point m_ptMouseLDown;
        private REGION_TYPE m_MouseLDownRegion = REGION_TYPE.NONE;
        private Rectangle m_rcMouseLDownTileRect;
        private PointF m_ptTImageCenter;
        private int m_nDownGridX, m_nDownGridY, m_nMovedGridX, m_nMovedGridY;
        private int m_nImvViewNum;
        private RECT m_ImvSelectRect;

        // 줌 커서 파일이 없으므로 기본 커서로 대신함.
        private Cursor m_curZoomIn = Cursors.Cross;
        private Cursor m_curOld;

        public XScreen(XScreenParams param, MAN_TYPE nViewerType)
        {
            m_Params = param;
            m_nViewerType = nViewerType;
            m_TileCenter.ScreenSize = ClientSize;
            ClientSizeChanged += (sender, e) => m_TileCenter.ScreenSize = ClientSize;

            MouseMove += XScreen_MouseMove;
            MouseDown += XScreen_MouseDown;
            MouseUp += XScreen_MouseUp;
            KeyDown += XScreen_KeyDown;
            KeyUp += XScreen_KeyUp;
        }

        public TileCenter TileCenter
        {
            get { return m_TileCenter; }
        }

        public void SetFigureMode(FIGURE_MODE nMode)
        {
            m_nFigureMode = nMode;
        }

        private void XScreen_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // Takes focus so that arrow keys pressed afterwards reach KeyDown on this control.
            Focus();
            BaseTile tile = m_TileCenter.GetTileByMousePoint(e.X, e.Y);
            // A press on empty space selects null, and PTZ keys then do nothing until a camera
            // tile is pressed.
            m_TileCenter.SetSelectedTile(tile);

            m_LeftMouseBtnDowned = true;
            m_ptMouseLDown = e.Location;
            // Saved so that MouseUp can restore the cursor that was showing before the drag
            // changed it.
            m_curOld = this.Cursor;
            m_LeftMouseBtnDownedOnMapTile = tile is MapTile;
            // The region comes from the tile's own FindRegion, so a camera tile with digital zoom
            // reports P2_IMAGE inside its PIP.
            m_MouseLDownRegion = tile != null ? tile.FindRegion(e.X, e.Y) : REGION_TYPE.NONE;
            if (tile == null)
                return;
            // Rectangle is a struct, so this is a copy that keeps the press-time rectangle even if
            // the tile moves later.
            m_rcMouseLDownTileRect = tile.TileRect;

            Tile camTile = tile as Tile;
            if (camTile == null)
                return;
            m_ptTImageCenter = camTile.m_ptDigitalZoomCenter;

            // Motion Grid 기준 셀 (MouseMove와 같은 계산)
            int nGridWidth = 0;
            int nGridHeight = 0;
            byte[,] gridArr = null;
            // The ref values start at 0 and stay 0 for a tile with no grid set, which skips the
            // cell calculation below.
            camTile.GetMotionGrid(ref nGridHeight, ref nGridWidth, ref gridArr);
            if (nGridHeight > 0)
            {
                Rectangle tileRect = tile.TileRect;
                // Worked case: a 640-pixel tile with 16 cells gives 40 pixels per cell, so a press
                // at (45, 45) stores 1 in both cell fields.
                float factorX = (float)tileRect.Width / nGridHeight;
                float factorY = (float)tileRect.Height / nGridWidth;
                m_nDownGridX = m_nMovedGridX = (int)((e.Y - tileRect.Top) / factorY);
                m_nDownGridY = m_nMovedGridY = (int)((e.X - tileRect.Left) / factorX);
            }

            // IMV 180 분할 뷰: 1 좌상, 2 우상, 3 좌하, 4 우하
            Rectangle disp = camTile.DispRect;
            // For a 400 by 400 display, a press at (300, 300) gives 2 + 2 = 4, the lower-right
            // view. A point exactly on a halfway line counts as right or bottom.
            m_nImvViewNum = (e.X < disp.X + disp.Width / 2 ? 1 : 2) + (e.Y < disp.Y + disp.Height / 2 ? 0 : 2);
        }

        private void XScreen_MouseUp(object sender, MouseEventArgs e)
        {
            // Runs for every button, so releasing any button ends a left drag.
            m_LeftMouseBtnDowned = false;
            m_LeftMouseBtnDownedOnMapTile = false;
            m_MouseLDownRegion = REGION_TYPE.NONE;
            // m_curOld stays null until the first left press, so a release before any press leaves
            // the cursor alone.
            if (m_curOld != null)
                this.Cursor = m_curOld;
        }

        private static PTZ_ACTION GetPtzAction(Keys key)
        {
            switch (key)
            {
                case Keys.Left: return PTZ_ACTION.UI_PTZ_LEFT;
                case Keys.Right: return PTZ_ACTION.UI_PTZ_RIGHT;
                case Keys.Up: return PTZ_ACTION.UI_PTZ_UP;
                case Keys.Down: return PTZ_ACTION.UI_PTZ_DOWN;
                default: return PTZ_ACTION.NULL;
            }
        }

        // 방향키는 PTZ 키로 사용
        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, arrow keys are used for focus navigation and never reach KeyDown.
            // keyData includes modifier bits, so only bare arrows are claimed here.
            return GetPtzAction(keyData) != PTZ_ACTION.NULL || base.IsInputKey(keyData);
        }

        private void XScreen_KeyDown(object sender, KeyEventArgs e)
        {
            PTZ_ACTION action = GetPtzAction(e.KeyCode);
            // The selection must be a camera tile; with a map selected or nothing selected, no
            // request is sent.
            Tile tile = m_TileCenter.GetSelectedTile() as Tile;
            if (action == PTZ_ACTION.NULL || tile == null)
                return;

            m_bPtzKeyDown = true;
            // Holding a key repeats KeyDown, and each repeat sends another move request.
            Req_PtzControl(tile, action);
        }

        private void XScreen_KeyUp(object sender, KeyEventArgs e)
        {
            // A release with no accepted press before it, such as after pressing on a map, sends
            // no stop.
            if (GetPtzAction(e.KeyCode) == PTZ_ACTION.NULL || !m_bPtzKeyDown)
                return;

            m_bPtzKeyDown = false;
            Tile tile = m_TileCenter.GetSelectedTile() as Tile;
            if (tile != null)
                Req_PtzControl(tile, PTZ_ACTION.NULL);
        }

        private void Req_PtzControl(Tile tile, PTZ_ACTION action)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nCommand = REQ_TYPE.PTZ_CONTROL;
            // The viewer type given to the constructor becomes the destination. The list order is
            // camera id, then action, and the host reads them by index.
            reqObj.m_DestMan = m_nViewerType;
            reqObj.m_nScreenID = nScreenID;
            reqObj.m_lstData.Add(tile.Status.m_CamUuid);
            reqObj.m_lstData.Add(action);
            OnRequest?.Invoke(reqObj);
        }

        /// <summary>
        /// Fisheye 줌이나 이동 마우스 체크
        /// </summary>
        private void Fisheye_XScreen_MouseMove(Tile tile, Point pos, bool bAreaZoom, PTZ_INSTALL_TYPE nInstType)
        {
            // Area zoom applies only while the left button is held. Any other move goes to the
            // fisheye filter together with the install type.
            if (bAreaZoom == true && m_LeftMouseBtnDowned == true)
            {
                int x = pos.X - m_ptMouseLDown.X;
                int y = pos.Y - m_ptMouseLDown.Y;
                // Normalizes the drag to a top-left corner and a positive size. For example, a
                // press at (100, 100) moved to (50, 150) gives x = -50 and y = 50, which yields
                // the rectangle (50, 100, 50, 50).
                tile.SetAreaZoomRect(x > 0 ? m_ptMouseLDown.X : pos.X, y > 0 ? m_ptMouseLDown.Y : pos.Y, Math.Abs(x), Math.Abs(y), false);
            }
            else
            {
                tile.m_FilterMgr.m_FishEye.FishEye_MouseMove(pos.X, pos.Y, nInstType);
            }
        }

        /// <summary>
        /// 타일 영역 중심으로 맵 위의 3D 좌표 설정
        /// </summary>
        private void Set3DPointByTileRectInMap(Tile tile)
        {
            // The first map in the list is the reference. With no map, the tile's 3D point is left
            // unchanged.
            MapTile maptile = m_TileCenter.GetMapTile();
            if (maptile == null)
                return;

            Rectangle rc = tile.TileRect;
            // The tile center relative to the map origin, minus the map's pan. A 200 by 100 tile
            // at (110, 120), on a map at (0, 0) panned by (10, 20), gives (200, 150, 0).
            tile.m_v3DPointInMap = new Vector3(rc.X + rc.Width / 2f - maptile.TileRect.X - maptile.m_ptPanOffset.X,
                                               rc.Y + rc.Height / 2f - maptile.TileRect.Y - maptile.m_ptPanOffset.Y, 0);
        }
    }
}
