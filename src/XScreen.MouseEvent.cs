/*
 * Handles mouse movement over the multi-tile screen control and routes each move to the mini map,
 * the map tile or the currently selected video tile. The selected tile's handling depends on
 * screen mode, screen type, channel kind and the region where the left button went down. That
 * branch can be an ImmerVision view, a fisheye or PTZ drag, a PIP recenter, motion-grid painting,
 * drag-and-drop, real-size panning, an area or digital zoom rectangle, or moving the tile itself.
 * Press-time state lives in fields such as m_MouseLDownRegion, m_ptMouseLDown,
 * m_rcMouseLDownTileRect, m_ptTImageCenter and m_nDownGridX/Y. This code reads those fields but
 * only resets some of them after a drag-and-drop. IMV_XScreen_MouseMove is the ImmerVision branch:
 * it clamps the pointer into the active view and updates the zoom selection rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XTile;
using XMapTile;
using DxLibDirect3D;
using CommonLib;
using CommonLib.Control;
using CommonLib.Channels.Entities;

namespace XScreenCtrl
{
    public partial class XScreen : UserControl
    {
        /// <summary>
        /// Checks run in a fixed order. A held PTZ key blocks everything, then a mini map hit ends
        /// the handler. Otherwise the map tile under the cursor is fed first, and then the selected
        /// tile is handled. Its IMV and fisheye branches return early so that the generic handling
        /// at the end does not run on top of them.
        /// </summary>
        private void XScreen_MouseMove(object sender, MouseEventArgs e)
        {
            // While m_bPtzKeyDown is set, every movement is ignored, including map and tile
            // updates.
            if (m_bPtzKeyDown)
                return;

            Point ptMouse = new Point(e.X, e.Y);

            // The mini map sits above the other tiles, so a hit there consumes the move and
            // nothing else sees it.
            if (bRenderMiniMap && m_TileCenter.GetMiniMapTileByMousePoint(ptMouse.X, ptMouse.Y))
            {
                m_TileCenter.MiniMapTile.XMapControls_MouseMove(sender, e, false);
                return;
            }

            // The tile under the cursor and the selected tile can differ. All zoom, grid and drag
            // logic below works on the selected tile, not the one under the cursor.
            BaseTile tile = m_TileCenter.GetMapTileByMousePoint(ptMouse.X, ptMouse.Y);
            BaseTile seltile = m_TileCenter.GetSelectedTile();

            // An exact type comparison is used, so only objects whose runtime type is MapTile
            // itself take this branch, not subclasses.
            if (tile != null && tile.GetType() == typeof(MapTile))
            {
                MapTile maptile = (MapTile)tile;

                // In search or composite view the map gets the move unless the cursor is over a
                // camera tile. In that case it gets the move only while multi-select is on, so the
                // selection box handles can still be dragged.
                if ((m_Params.nScreenMode == SCREEN_MODE.VIEWER_SEARCH)
                    || (m_Params.nScreenMode == SCREEN_MODE.VIEWER_COMPOSITE))
                {
                    if(m_TileCenter.IsMousePointOnCameraTile(ptMouse.X, ptMouse.Y) == false)
                        maptile.XMapControls_MouseMove(sender, e, false);
                    else
                    {
                        if (maptile.bMultiSelect)      // 멀티 선택이 활성화되어있는 경우 마우스 보드 핸들 움직이게 함.
                        {
                           maptile.XMapControls_MouseMove(sender, e, false);
                        }
                    }
                }

                // Because && binds tighter than ||, this reads as (neither search nor composite
                // mode) or setup mode. In setup mode inside search or composite view, both this
                // block and the one above run, so the map can receive two move calls for one
                // event. The third argument is true only when the cursor is over a camera tile.
                if (m_Params.nScreenMode != SCREEN_MODE.VIEWER_SEARCH && m_Params.nScreenMode != SCREEN_MODE.VIEWER_COMPOSITE|| bSetupMode)
                {
                    //동작중 Map 타일 선택문제 방지 코드
                    if (m_TileCenter.IsMousePointOnCameraTile(ptMouse.X, ptMouse.Y))
                        maptile.XMapControls_MouseMove(sender, e, true);
                    else if (seltile == null || seltile.GetType() != typeof(Tile) || e.Button == MouseButtons.None)
                        maptile.XMapControls_MouseMove(sender, e, false);
                }
            }


            // Figure drawing is forwarded only while a figure mode is active and the cursor is
            // over the selected tile, matched by nTileID. The playback move is forwarded for every
            // move on a selected Tile.
            if (seltile != null && seltile.GetType() == typeof(Tile)) 
            {
                if (m_nFigureMode != FIGURE_MODE.NONE) 
                {
                    // GetTileByMousePoint is used here rather than GetMapTileByMousePoint, so the
                    // comparison is against the video tile under the cursor.
                    BaseTile mousetile = m_TileCenter.GetTileByMousePoint(ptMouse.X, ptMouse.Y);
                    if (mousetile != null && mousetile.nTileID == seltile.nTileID)
                        ((Tile)seltile).Mouse_Move_For_Figure(sender, e);
                }
                ((Tile)seltile).Mouse_Move_For_Playback(e);
            }

            // The selected tile is sorted into the ImmerVision path, the fisheye path, or the
            // generic path further down. Time-lapse screens skip both special paths.
            if (seltile != null && seltile.GetType() == typeof(Tile)) {
                // m_nChannelSubType is a bit mask, so the IMV_CAM bit is tested with & rather than
                // equality.
                if ((m_Params.nScreenType & XScreenType.TIMELAPSE) != XScreenType.TIMELAPSE &&
                    (((Tile)seltile).Status.m_nChannelSubType & (int)ChannelSubType.IMV_CAM) == (int)ChannelSubType.IMV_CAM) {
                    //ImmerVision의 AreaZoom 기준
                    if ((m_Params.nScreenMode != SCREEN_MODE.VIEWER_SEARCH && m_Params.nScreenMode != SCREEN_MODE.VIEWER_COMPOSITE)
                            || seltile.bAreaZoom)
                    {
                        // A press that began in the PIP image makes the move recenter the digital
                        // zoom, but only while the cursor is still inside the PIP.
                        if (m_MouseLDownRegion == REGION_TYPE.P2_IMAGE)
                        {
                            if (seltile.FindRegion(ptMouse.X, ptMouse.Y) == REGION_TYPE.P2_IMAGE)
                            {
                                Rectangle rect = ((Tile)seltile).PipRect;
                                // The position is normalised to 0..1 within PipRect. For example,
                                // Left 100, Width 200 and mouse X 150 give x = 0.25.
                                float x = (float)(ptMouse.X - rect.Left) / rect.Width;
                                float y = (float)(ptMouse.Y - rect.Top) / rect.Height;

                                ((Tile)seltile).SetDigitalZoomCenter(x, y);
                            }
                        }
                        else if (m_MouseLDownRegion != REGION_TYPE.VERT_RESIZE_LEFT && m_MouseLDownRegion != REGION_TYPE.VERT_RESIZE_RIGHT
                            && m_MouseLDownRegion != REGION_TYPE.HORZ_RESIZE_TOP && m_MouseLDownRegion != REGION_TYPE.HORZ_RESIZE_BOTTOM)
                        {
                            // Presses on the four resize edges are excluded so that resizing does
                            // not also drive the ImmerVision view.
                            IMV_XScreen_MouseMove(seltile, ptMouse, seltile.bAreaZoom, seltile.Status.m_nPtzInstType);
                        }

                        // This return keeps the generic handling from running for an IMV tile. In
                        // search or composite view without area zoom, execution falls through to
                        // it instead.
                        return;
                    }
                }
                else if ((m_Params.nScreenType & XScreenType.TIMELAPSE) != XScreenType.TIMELAPSE && ((Tile)seltile).bEnableFisheye == true)
                {
                    //TIMELAPSE 스크린 타입은 FisheyeWarp.cs에서 Tile을 받아서 처리를 함.
                    //다시 돌리지 않는다.
                    //FISHEYE, VIRTUALPTZ만 관련되어있으므로 (VIRTUALPTZ은 FISHEYE type임)
                    //FishEye_Tile.cs에서 FISHEYE type 체크해서 처리.

                    //FISHEYE, VIRTUALPTZ 스크린 타입 예외. (실제 semi로 받는 AreaZoom 좌표값도 이상함)
                    if ((m_Params.nScreenMode != SCREEN_MODE.VIEWER_SEARCH && m_Params.nScreenMode != SCREEN_MODE.VIEWER_COMPOSITE)
                        || seltile.bAreaZoom)
                    {
                        // This is the same PIP recentering as in the IMV branch, applied to
                        // fisheye tiles.
                        if (m_MouseLDownRegion == REGION_TYPE.P2_IMAGE)
                        {
                            if (seltile.FindRegion(ptMouse.X, ptMouse.Y) == REGION_TYPE.P2_IMAGE)
                            {
                                Rectangle rect = ((Tile)seltile).PipRect;
                                float x = (float)(ptMouse.X - rect.Left) / rect.Width;
                                float y = (float)(ptMouse.Y - rect.Top) / rect.Height;

                                ((Tile)seltile).SetDigitalZoomCenter(x, y);
                            }
                        }
                        else if (m_MouseLDownRegion != REGION_TYPE.VERT_RESIZE_LEFT && m_MouseLDownRegion != REGION_TYPE.VERT_RESIZE_RIGHT
                            && m_MouseLDownRegion != REGION_TYPE.HORZ_RESIZE_TOP && m_MouseLDownRegion != REGION_TYPE.HORZ_RESIZE_BOTTOM)
                        {
                            // With dewarping on, the move goes entirely to the fisheye handler,
                            // and the PTZ drag below is not reached.
                            if (((Tile)seltile).Status.m_bFishEyeDewarpOn)
                            {
                                Fisheye_XScreen_MouseMove((Tile)seltile, ptMouse, seltile.bAreaZoom, seltile.Status.m_nPtzInstType);
                                return;
                            }
                           

                            // A drag is turned into a PTZ step only when the camera reports
                            // DIO_SIGNAL_INPUT, is in VENDOR_SPECIFIC_C view mode, and the left
                            // button is held.
                            if((((Tile)seltile).Status.m_nProfileCap & (long)ProfileCapabilities.DIO_SIGNAL_INPUT) == (long)ProfileCapabilities.DIO_SIGNAL_INPUT 
                                 && ((Tile)seltile).Status.m_nCameraViewMode == CAMERA_VIEW_MODE.VENDOR_SPECIFIC_C 
                                 && m_LeftMouseBtnDowned )
                            {
                                    // The offset is measured from the press point, not from the
                                    // previous move, so the direction follows the whole drag so
                                    // far.
                                    int dx = ptMouse.X - m_ptMouseLDown.X;
                                    int dy = ptMouse.Y - m_ptMouseLDown.Y;

                                    PTZ_ACTION direction = PTZ_ACTION.NULL;

                                    // The dominant axis wins, and a tie counts as horizontal. For
                                    // example, dx = 30 and dy = -10 gives UI_PTZ_RIGHT, and dx =
                                    // -5 with dy = 20 gives UI_PTZ_DOWN.
                                    if (Math.Abs(dx) >= Math.Abs(dy))
                                    {
                                        if (dx > 0)
                                            direction = PTZ_ACTION.UI_PTZ_RIGHT;
                                        else if (dx < 0)
                                            direction = PTZ_ACTION.UI_PTZ_LEFT;
                                    }
                                    else
                                    {
                                        // Screen Y grows downward, so a negative dy means up.
                                        if (dy < 0)
                                            direction = PTZ_ACTION.UI_PTZ_UP;
                                        else if (dy > 0)
                                            direction = PTZ_ACTION.UI_PTZ_DOWN;
                                    }

                                // A request is sent on every qualifying move. When the pointer is
                                // back on the press point (dx = dy = 0), the direction sent is
                                // PTZ_ACTION.NULL.
                                Req_PtzControl((Tile)seltile, direction);                                        
                            }
                        }
                        // Fisheye tiles in these modes never reach the generic handling, whether
                        // or not a PTZ request was made.
                        return;
                    }
                }
            
                // The generic path below handles ordinary tiles and any IMV or fisheye tile in
                // search or composite view without area zoom.
                if (m_MouseLDownRegion == REGION_TYPE.P2_IMAGE)    // PIP 영역
                {
                    if (seltile.FindRegion(ptMouse.X, ptMouse.Y) == REGION_TYPE.P2_IMAGE)
                    {
                        Rectangle rect = ((Tile)seltile).PipRect;
                        float x = (float)(ptMouse.X - rect.Left) / rect.Width;
                        float y = (float)(ptMouse.Y - rect.Top) / rect.Height;

                        ((Tile)seltile).SetDigitalZoomCenter(x, y);
                    }
                }
                else if (m_MouseLDownRegion == REGION_TYPE.HeaderC )    // Header C
                {
                    // Motion Grid
                    if (e.Button == MouseButtons.Left)
                    {
                        // Motion-grid editing paints a rectangle of cells between the cell under
                        // the press and the cell under the cursor.
                        if (((Tile)seltile).bMotionGrid)
                        {
                            int nGridWidth = 0;
                            int nGridHeight = 0;
                            // The 64 by 64 buffer matches the < 64 bounds checks in the fill
                            // loops. GetMotionGrid fills it along with the grid dimensions.
                            byte[,] gridArr = new byte[64, 64];
                            ((Tile)seltile).GetMotionGrid(ref nGridHeight, ref nGridWidth, ref gridArr);
                            // A zero grid height means there is no grid, and it would also make
                            // the factor below divide by zero.
                            if (nGridHeight > 0)
                            {
                                Rectangle tileRect = seltile.TileRect;
                                // This gives the pixels per cell along each axis. For example, a
                                // tile 640 wide with nGridHeight 16 gives factorX = 40, and a
                                // mouse 250 px right of the tile's left edge lands in cell 6.
                                float factorX = (float)tileRect.Width / nGridHeight;
                                float factorY = (float)tileRect.Height / nGridWidth;
                                float movedGridX = (ptMouse.X - tileRect.Left) / factorX;
                                float movedGridY = (ptMouse.Y - tileRect.Top) / factorY;

                                // The first array index comes from the vertical position and the
                                // second from the horizontal one, matching how gridArr is indexed
                                // below.
                                int movedGridXInt = (int)movedGridY;
                                int movedGridYInt = (int)movedGridX;

                                // When dragging down and to the right of the press cell, the
                                // rectangle painted on the previous move is cleared first. The new
                                // one is then filled, so shrinking the drag removes cells.
                                if (movedGridXInt > m_nDownGridX && movedGridYInt > m_nDownGridY)
                                {
                                    for (int i = 0; i <= m_nMovedGridX - m_nDownGridX; i++)
                                    {
                                        for (int k = 0; k <= m_nMovedGridY - m_nDownGridY; k++)
                                        {
                                            if (m_nDownGridX + i < 64 && m_nDownGridY + k < 64)
                                                gridArr[m_nDownGridX + i, m_nDownGridY + k] = 0;
                                        }
                                    }

                                    // This fills every cell from the press cell through the
                                    // current cell inclusive.
                                    for (int i = 0; i <= movedGridXInt - m_nDownGridX; i++)
                                    {
                                        for (int k = 0; k <= movedGridYInt - m_nDownGridY; k++)
                                        {
                                            if (m_nDownGridX + i < 64 && m_nDownGridY + k < 64)
                                                gridArr[m_nDownGridX + i, m_nDownGridY + k] = 1;
                                        }
                                    }

                                    ((Tile)seltile).SetMotionGrid(nGridHeight, nGridWidth, gridArr);
                                    // The moved cell is stored so the next move can clear exactly
                                    // this rectangle.
                                    m_nMovedGridX = movedGridXInt;
                                    m_nMovedGridY = movedGridYInt;
                                }
                                else if (movedGridXInt < m_nDownGridX && movedGridYInt < m_nDownGridY)
                                {
                                    // When dragging up and to the left, cells from the press cell
                                    // back to the current cell are set to 0, and nothing is set to
                                    // 1.
                                    for (int i = 0; i <= m_nDownGridX - movedGridXInt; i++)
                                    {
                                        for (int k = 0; k <= m_nDownGridY - movedGridYInt; k++)
                                        {
                                            if (m_nDownGridX - i >= 0 && m_nDownGridY - k >= 0)
                                                gridArr[m_nDownGridX - i, m_nDownGridY - k] = 0;
                                        }
                                    }
                                    ((Tile)seltile).SetMotionGrid(nGridHeight, nGridWidth, gridArr);
                                    m_nMovedGridX = movedGridXInt;
                                    m_nMovedGridY = movedGridYInt;
                                }
                            }

                        }
                        // tile 드래그 앤 드롭
                        else if ((m_nViewerType == MAN_TYPE.View_LocationAlarm) || (m_nViewerType == MAN_TYPE.View_LocationMgr))
                        {
                            // Drag-and-drop for file saving is offered only in the location alarm
                            // and location manager viewers, and only for the listed stream types.
                            if (seltile.Status.m_nStreamType == STREAM_TYPE.TIME_LAPSE || seltile.Status.m_nStreamType == STREAM_TYPE.HLS || (int)seltile.Status.m_nStreamType == 2048)
                            {
                                // The drag starts only when no zoom or real-size mode is active,
                                // the press was not on the map tile, and the cursor is over no
                                // special region of the tile.
                                if (!seltile.bAreaZoom && !((Tile)seltile).bRealSize && !seltile.bDigitalZoom && !m_LeftMouseBtnDownedOnMapTile &&
                                  seltile.FindRegion(ptMouse.X, ptMouse.Y) == REGION_TYPE.NONE)
                                {
                                    MediaReq mediaReq = new MediaReq();
                                    mediaReq.Uuid = seltile.Status.m_CamUuid;
                                    mediaReq.m_nStreamType = seltile.Status.m_nStreamType;
                                    mediaReq.m_nMediaID = seltile.Status.m_nMediaID;

                                    // The request carries the camera's UUID, stream type and media
                                    // ID, addressed to the current viewer type, so the drop target
                                    // can find the media.
                                    RequestObj reqObj = new RequestObj();
                                    reqObj.m_nCommand = REQ_TYPE.DRAG_N_DROP_FOR_FILESAVE;
                                    reqObj.m_DestMan = m_nViewerType;
                                    reqObj.m_lstData.Add(mediaReq);
                                    reqObj.m_nScreenID = nScreenID;

                                    // DoDragDrop runs until the drop ends. The press state is then
                                    // cleared so that later moves do not start another drag.
                                    this.DoDragDrop(reqObj, DragDropEffects.Copy);

                                    m_LeftMouseBtnDowned = false;
                                    if (m_curOld != null)
                                        this.Cursor = m_curOld;

                                    m_MouseLDownRegion = REGION_TYPE.NONE;
                                    m_ptMouseLDown.X = m_ptMouseLDown.Y = 0;
                                }
                            }
                        }
                    }

                    // In real-size mode the drag pans the image. The center is moved opposite to
                    // the pointer, measured in tile-width fractions from the press-time center.
                    if (((Tile)seltile).bRealSize == true)                        // 원픽스얼
                    {
                        
                        if (seltile.FindRegion(ptMouse.X, ptMouse.Y) != REGION_TYPE.NONE)
                        {
                            Rectangle rect = seltile.TileRect;

                            float x, y;
                            // For example, a center of 0.5, a drag 40 px to the right and a tile
                            // 400 wide give 0.5 - 0.1 = 0.4.
                            x = m_ptTImageCenter.X - ((float)(ptMouse.X - m_ptMouseLDown.X) / rect.Width);
                            y = m_ptTImageCenter.Y - ((float)(ptMouse.Y - m_ptMouseLDown.Y) / rect.Height);
                            ((Tile)seltile).SetDigitalZoomCenter(x, y);
                        }
                    }
                    else if (seltile.bAreaZoom == true || seltile.bDigitalZoom == true)   // Area Zoom
                    {
                        // The zoom rectangle is only updated while the cursor is over some region
                        // of the selected tile.
                        if (seltile.FindRegion(ptMouse.X, ptMouse.Y) != REGION_TYPE.NONE)
                        {
                            int x = ptMouse.X - m_ptMouseLDown.X;
                            int y = ptMouse.Y - m_ptMouseLDown.Y;

                            // The top-left corner is rebuilt from whichever of the press and
                            // current points is smaller. For example, a press at (100,80) and a
                            // mouse at (60,120) give a 40 by 40 rectangle at (60,80).
                            if (seltile.bAreaZoom == true)
                            {
                                //마우스 다운 위치와 결과값에 의한 시작좌표 (scale 계산용).
                                Point pt = new Point(x > 0 ? m_ptMouseLDown.X : ptMouse.X,
                                                     y > 0 ? m_ptMouseLDown.Y : ptMouse.Y);
                                ((Tile)seltile).SetAreaZoomRect(pt.X, pt.Y, Math.Abs(x), Math.Abs(y), false);
                                if (m_curZoomIn != null)
                                    this.Cursor = m_curZoomIn;
                            }
                            else if (seltile.bDigitalZoom == true)
                            {
                                // digital zoom은 선택영역이 좌상단에서 우하단으로 갈 때만 체크 가능하다.
                                if (x >= 0 && y >= 0)
                                {
                                    Point pt = new Point((x > 0 ? m_ptMouseLDown.X : ptMouse.X),
                                                         (y > 0 ? m_ptMouseLDown.Y : ptMouse.Y));
                                    ((Tile)seltile).SetAreaZoomRect(pt.X, pt.Y, Math.Abs(x), Math.Abs(y), false);
                                    if (m_curZoomIn != null)
                                        this.Cursor = m_curZoomIn;
                                }
                                // 좌하단에서 우상단으로 going... 이외의 선택영역도 같이 refresh 해준다.
                                else
                                {
                                    ((Tile)seltile).SetAreaZoomRect(0, 0, 0, 0, false);
                                }
                            }
                        }
                    }
                    else if ((m_Params.nScreenMode == SCREEN_MODE.VIEWER_SEARCH)
                        || (m_Params.nScreenMode == SCREEN_MODE.VIEWER_COMPOSITE))
                    {
                        // In search or composite view, dragging without a zoom mode moves the
                        // whole tile, except for panorama layout tiles.
                        if (seltile.Status.m_bPanoramaLayoutTile == false)
                        {
                            // The new position is the tile rectangle recorded at press time,
                            // shifted by the total drag offset.
                            Rectangle rc = m_rcMouseLDownTileRect;
                            rc.Offset(ptMouse.X - m_ptMouseLDown.X, ptMouse.Y - m_ptMouseLDown.Y);
                            // The tile is kept at least one pixel inside the screen. An X of 0 or
                            // 1 becomes 1.
                            if (rc.X < 2)
                                rc.X = 1;
                            if (rc.Y < 2)
                                rc.Y = 1;

                            // If the right edge would pass the screen, the tile is moved back. For
                            // example, a screen 1920 wide and a tile 640 wide at X 1300 become X =
                            // 1920 - 641 = 1279.
                            if (rc.X + rc.Width > m_TileCenter.ScreenSize.Width)
                                rc.X = m_TileCenter.ScreenSize.Width - (rc.Width + 1);
                            if (rc.Y + rc.Height > m_TileCenter.ScreenSize.Height)
                                rc.Y = m_TileCenter.ScreenSize.Height - (rc.Height + 1);

                            seltile.SetTileRect(rc, m_TileCenter.ScreenSize);

                            // The tile's 3D point in the map is recomputed from the new rectangle,
                            // and the map is flagged as changed.
                            Set3DPointByTileRectInMap((Tile)seltile);

                            MapTile maptile = m_TileCenter.GetMapTile();
                            if (maptile != null)
                                maptile.bChanged = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// IMV 줌이나 이동 마우스 체크
        /// </summary>
        private void IMV_XScreen_MouseMove(BaseTile imvTile, Point pos, bool bAreaZoom, PTZ_INSTALL_TYPE nInstType)
        {

            // The view is clamped and the zoom rectangle is built only for an area-zoom drag with
            // the left button held. Every other move is passed unchanged to the ImmerVision
            // filter.
            if (bAreaZoom == true && m_LeftMouseBtnDowned == true)
            {
                //// 현재 뷰타입에 따른 viewer 영역 체크 (UDP의 화면영역과 screen의 멀티 화면 영역을 고려해서)
                switch (((Tile)imvTile).m_FilterMgr.m_ImmerVision.currentViewType)
                {
                    // The pointer is clamped one pixel inside DispRect. For example, with DispRect
                    // (0,0,800,600) a pointer at X 900 becomes 799 and one at X 0 becomes 1.
                    case eViewType.VIEW_360_RECTILINEAR:
                        if (pos.X > ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width - 1)
                        {
                            pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width - 1;
                        }
                        if (pos.X < ((Tile)imvTile).DispRect.X + 1)
                        {
                            pos.X = ((Tile)imvTile).DispRect.X + 1;
                        }
                        if (pos.Y > ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height - 1)
                        {
                            pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height - 1;
                        }
                        if (pos.Y < ((Tile)imvTile).DispRect.Y + 1)
                        {
                            pos.Y = ((Tile)imvTile).DispRect.Y + 1;
                        }
                        break;
                    // The 180 panorama view does not draw a zoom rectangle. The move goes straight
                    // to the filter and the rectangle logic below is skipped.
                    case eViewType.VIEW_180_PANORAMA:

                        //180 PANORAMA는 Zoom을 쓰지 않으므로 201빼고 처리함.

                        ((Tile)imvTile).m_FilterMgr.m_ImmerVision.IMV_MouseMove(pos.X, pos.Y);


                        return;

                    // In split view m_nImvViewNum selects a quadrant: 1 is top-left, 2 top-right,
                    // 3 bottom-left and 4 bottom-right. The pointer is kept inside that quadrant.
                    // For example, with DispRect (0,0,800,600) in view 4, a pointer at (100,100)
                    // becomes (401,301).
                    case eViewType.VIEW_180_PANORAMA_SPLIT:
                        //move mouse
                        switch (m_nImvViewNum)
                        {
                            case 1:
                                if (pos.X > ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1;
                                }
                                if (pos.X < ((Tile)imvTile).DispRect.X + 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + 1;
                                }
                                if (pos.Y > ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1;
                                }
                                if (pos.Y < ((Tile)imvTile).DispRect.Y + 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + 1;
                                }
                                break;
                            case 2:
                                if (pos.X > ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width - 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width - 1;
                                }
                                if (pos.X < ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1;
                                }
                                if (pos.Y > ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1;
                                }
                                if (pos.Y < ((Tile)imvTile).DispRect.Y + 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + 1;
                                }
                                break;
                            case 3:
                                if (pos.X > ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1;
                                }
                                if (pos.X < ((Tile)imvTile).DispRect.X + 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + 1;
                                }
                                if (pos.Y > ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height - 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height - 1;
                                }
                                if (pos.Y < ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1;
                                }
                                break;
                            case 4:
                                if (pos.X > ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width - 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width - 1;
                                }
                                if (pos.X < ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1)
                                {
                                    pos.X = ((Tile)imvTile).DispRect.X + ((Tile)imvTile).DispRect.Width / 2 + 1;
                                }
                                if (pos.Y > ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height - 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height - 1;
                                }
                                if (pos.Y < ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1)
                                {
                                    pos.Y = ((Tile)imvTile).DispRect.Y + ((Tile)imvTile).DispRect.Height / 2 + 1;
                                }
                                break;
                        }
                        break;
                }

                // 마우스 다운 포인트에 따른 런치 좌표 값 결정
                if (pos.X < m_ptMouseLDown.X && pos.Y < m_ptMouseLDown.Y)
                {
                    m_ImvSelectRect.left = pos.X;
                    m_ImvSelectRect.top = pos.Y;
                    m_ImvSelectRect.right = m_ptMouseLDown.X;
                    m_ImvSelectRect.bottom = m_ptMouseLDown.Y;
                }
                else if (pos.X > m_ptMouseLDown.X && pos.Y < m_ptMouseLDown.Y)
                {
                    m_ImvSelectRect.left = m_ptMouseLDown.X;
                    m_ImvSelectRect.top = pos.Y;
                    m_ImvSelectRect.right = pos.X;
                    m_ImvSelectRect.bottom = m_ptMouseLDown.Y;
                }
                else if (pos.X > m_ptMouseLDown.X && pos.Y > m_ptMouseLDown.Y)
                {
                    m_ImvSelectRect.left = m_ptMouseLDown.X;
                    m_ImvSelectRect.top = m_ptMouseLDown.Y;
                    m_ImvSelectRect.right = pos.X;
                    m_ImvSelectRect.bottom = pos.Y;
                }
                else if (pos.X < m_ptMouseLDown.X && pos.Y > m_ptMouseLDown.Y)
                {
                    m_ImvSelectRect.left = pos.X;
                    m_ImvSelectRect.top = m_ptMouseLDown.Y;
                    m_ImvSelectRect.right = m_ptMouseLDown.X;
                    m_ImvSelectRect.bottom = pos.Y;
                }

                // The drawn rectangle is built the same way as the generic area zoom, from the
                // clamped position, so it stays inside the active view.
                int x, y;
                x = pos.X - m_ptMouseLDown.X;
                y = pos.Y - m_ptMouseLDown.Y;

                Point pt = new Point(x > 0 ? m_ptMouseLDown.X : pos.X,
                                              y > 0 ? m_ptMouseLDown.Y : pos.Y);
                ((Tile)imvTile).SetAreaZoomRect(pt.X, pt.Y, Math.Abs(x), Math.Abs(y), false);
                if (m_curZoomIn != null)
                    this.Cursor = m_curZoomIn;
            }
            else
            {
                ((Tile)imvTile).m_FilterMgr.m_ImmerVision.IMV_MouseMove(pos.X, pos.Y);
            }
        }

    }
}
