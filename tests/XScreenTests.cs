/*
 * xUnit tests that drive XScreen through Control's protected On* methods by reflection, so only
 * the drag-and-drop test needs a window and real input. Helpers build a 1000 by 800 screen, add
 * tiles with fresh ids, and replay presses and moves. Each test then checks tile fields, the
 * emitted RequestObj list or the cursor. The drag-and-drop test shows a form on its own STA thread
 * and moves the system pointer with xdotool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using DxLibDirect3D;
using XMapTile;
using XScreenCtrl;
using XTile;
using Xunit;

public class XScreenControlTests
{
    /// <summary>
    /// Shared across tests, so every added tile gets a distinct id.
    /// </summary>
    static int s_nTileID;

    static XScreen Screen(SCREEN_MODE mode = SCREEN_MODE.VIEWER_LIVE, XScreenType type = XScreenType.NONE, MAN_TYPE viewer = MAN_TYPE.View_Live)
    {
        return new XScreen(new XScreenParams { nScreenMode = mode, nScreenType = type }, viewer) { Size = new Size(1000, 800) };
    }

    static T Add<T>(XScreen s, T tile, int x, int y, int w, int h) where T : BaseTile
    {
        tile.nTileID = ++s_nTileID;
        tile.SetTileRect(new Rectangle(x, y, w, h), s.TileCenter.ScreenSize);
        s.TileCenter.AddTile(tile);
        return tile;
    }

    static void Raise(Control c, string name, EventArgs e)
    {
        // The On* methods are protected on Control. Invoking them runs the handlers that the
        // XScreen constructor attached to the matching events.
        typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
    }

    static void Mouse(XScreen s, string name, int x, int y, MouseButtons button = MouseButtons.Left)
    {
        // One click and zero wheel delta; the button defaults to left.
        Raise(s, "On" + name, new MouseEventArgs(button, 1, x, y, 0));
    }

    // Releases any earlier press, presses the left button at the first point and moves it through the others.
    static void Drag(XScreen s, params int[] xy)
    {
        Mouse(s, "MouseUp", xy[0], xy[1]);
        Mouse(s, "MouseDown", xy[0], xy[1]);
        for (int i = 2; i < xy.Length; i += 2)
            Mouse(s, "MouseMove", xy[i], xy[i + 1]);
    }

    static Tile DioTile(XScreen s, List<RequestObj> requests)
    {
        // Fisheye on, the DIO profile flag and the VENDOR_SPECIFIC_C view mode. With dewarp and
        // area zoom off, drags on this tile are expected to send PTZ requests.
        Tile t = Add(s, new Tile { bEnableFisheye = true }, 0, 0, 400, 400);
        t.Status.m_nProfileCap = (long)ProfileCapabilities.DIO_SIGNAL_INPUT;
        t.Status.m_nCameraViewMode = CAMERA_VIEW_MODE.VENDOR_SPECIFIC_C;
        s.OnRequest += requests.Add;
        return t;
    }

    // A 640 by 640 motion-grid tile with nCells by nCells cells in the 64 by 64 buffer.
    static byte[,] MotionGrid(XScreen s, int nCells)
    {
        // Cell counts above 64 fit the 64 by 64 buffer only up to its edge, which one test checks.
        Tile t = Add(s, new Tile { bMotionGrid = true }, 0, 0, 640, 640);
        var grid = new byte[64, 64];
        t.SetMotionGrid(nCells, nCells, grid);
        return grid;
    }

    static int Marked(byte[,] grid)
    {
        return grid.Cast<byte>().Count(b => b == 1);
    }

    [Fact]
    public void ArrowKeySendsPtzRequestsAndHoldsMouseMoves()
    {
        XScreen s = Screen(viewer: MAN_TYPE.View_LocationMgr);
        s.nScreenID = 3;
        Tile t = Add(s, new Tile(), 0, 0, 400, 400);
        t.Status.m_CamUuid = "cam-1";
        var requests = new List<RequestObj>();
        s.OnRequest += requests.Add;
        // The press and release on the tile select it, so the arrow key has a camera tile to
        // steer.
        Drag(s, 100, 100);
        Mouse(s, "MouseUp", 100, 100);

        Raise(s, "OnKeyDown", new KeyEventArgs(Keys.Left));
        // While the PTZ key is held, a hover over the tile is expected to leave the playback bar
        // alone. After release, the same hover shows it.
        Mouse(s, "MouseMove", 100, 100, MouseButtons.None);
        Assert.False(t.bShowPlaybackBar);
        Raise(s, "OnKeyUp", new KeyEventArgs(Keys.Left));
        Mouse(s, "MouseMove", 100, 100, MouseButtons.None);
        Assert.True(t.bShowPlaybackBar);

        Assert.Equal(new object[] { "cam-1", PTZ_ACTION.UI_PTZ_LEFT, "cam-1", PTZ_ACTION.NULL }, requests.SelectMany(r => r.m_lstData));
        Assert.All(requests, r => Assert.Equal(Tuple.Create(REQ_TYPE.PTZ_CONTROL, MAN_TYPE.View_LocationMgr, 3),
                                               Tuple.Create(r.m_nCommand, r.m_DestMan, r.m_nScreenID)));
    }

    [Fact]
    public void MiniMapTakesTheMoveAndPansOnLeftDrag()
    {
        XScreen s = Screen();
        s.bRenderMiniMap = true;
        MapTile map = Add(s, new MapTile(), 0, 0, 1000, 800);
        s.TileCenter.MiniMapTile = new MapTile();
        s.TileCenter.MiniMapTile.SetTileRect(new Rectangle(0, 0, 200, 150), s.TileCenter.ScreenSize);

        // The hover records the mini map's anchor and last point at (10, 10). The drag to (30, 20)
        // is then expected to pan the mini map by (20, 10) while the map below stays unchanged.
        Mouse(s, "MouseMove", 10, 10, MouseButtons.None);
        Drag(s, 10, 10, 30, 20);

        Assert.Equal(new Point(20, 10), s.TileCenter.MiniMapTile.m_ptPanOffset);
        Assert.False(map.bChanged);
    }

    [Fact]
    public void MapPansOnLeftDragAndOnlyTracksThePointerOverACameraTile()
    {
        XScreen s = Screen();
        MapTile map = Add(s, new MapTile(), 0, 0, 1000, 800);
        Add(s, new Tile(), 0, 0, 200, 200);
        // Hovering at (500, 500) sets the last point, and the drag to (520, 530) adds (20, 30).
        // The second drag starts on the camera tile and must not pan.
        Mouse(s, "MouseMove", 500, 500, MouseButtons.None);
        Drag(s, 500, 500, 520, 530);
        Assert.Equal(new Point(20, 30), map.m_ptPanOffset);
        Assert.True(map.bChanged);

        Drag(s, 100, 100, 150, 150);
        Assert.Equal(new Point(20, 30), map.m_ptPanOffset);
    }

    [Fact]
    public void MultiSelectMapStretchesItsRectangleOverACameraTile()
    {
        XScreen s = Screen(SCREEN_MODE.VIEWER_SEARCH);
        MapTile map = Add(s, new MapTile { bMultiSelect = true }, 0, 0, 1000, 800);
        Add(s, new Tile(), 0, 0, 200, 200);
        Mouse(s, "MouseMove", 300, 300, MouseButtons.None);
        // The anchor comes from the hover at (300, 300), and Min and Max turn the drag to (150,
        // 120) into FromLTRB(150, 120, 300, 300).
        Drag(s, 300, 300, 150, 120);

        Assert.Equal(Rectangle.FromLTRB(150, 120, 300, 300), map.m_rcMultiSelect);
        Assert.Equal(Point.Empty, map.m_ptPanOffset);
    }

    [Fact]
    public void FigureFollowsALeftDragOverTheSelectedTileOnly()
    {
        XScreen s = Screen();
        s.SetFigureMode(FIGURE_MODE.LINE);
        Tile t = Add(s, new Tile(), 0, 0, 400, 400);
        // The figure starts at the first move, (120, 130). The move to (500, 500) leaves the tile,
        // so the end stays at (150, 160).
        Drag(s, 100, 100, 120, 130, 150, 160, 500, 500);

        Assert.Equal(new Point(120, 130), t.m_ptFigureStart);
        Assert.Equal(new Point(150, 160), t.m_ptFigureEnd);
    }

    [Fact]
    public void PlaybackBarShowsWhileThePointerIsOnTheSelectedTile()
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile(), 0, 0, 400, 400);
        Drag(s, 100, 100, 200, 200);
        Assert.True(t.bShowPlaybackBar);
        // A buttonless move off the tile hides the bar again.
        Mouse(s, "MouseMove", 600, 600, MouseButtons.None);
        Assert.False(t.bShowPlaybackBar);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData((int)ChannelSubType.IMV_CAM, false)]
    [InlineData(0, true)]
    public void DragInPipMovesTheDigitalZoomCenter(int nChannelSubType, bool bEnableFisheye)
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile { bDigitalZoom = true, bEnableFisheye = bEnableFisheye }, 0, 0, 400, 400);
        t.Status.m_nChannelSubType = nChannelSubType;
        // The press at (250, 250) falls in the 200-pixel PIP at (200, 200). The expected center
        // equals the pointer's offset within the PIP: 100/200 and 150/200.
        Drag(s, 250, 250, 300, 350);
        Assert.Equal(new PointF(0.5f, 0.75f), t.m_ptDigitalZoomCenter);
    }

    [Fact]
    public void ImvAreaZoomIsClampedToTheViewAndOtherMovesNavigate()
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile { bAreaZoom = true }, 0, 0, 400, 400);
        t.Status.m_nChannelSubType = (int)ChannelSubType.IMV_CAM;
        // Dragging to (500, 50) leaves the 400-pixel view. The expected rectangle ends at x = 399,
        // giving a width of 299, and its top comes from the y = 50 end.
        Drag(s, 100, 100, 500, 50);
        Assert.Equal(new Rectangle(100, 50, 299, 50), t.m_rcAreaZoom);

        Mouse(s, "MouseUp", 500, 50);
        // With no button held, the move is expected to go to the ImmerVision filter.
        Mouse(s, "MouseMove", 120, 130, MouseButtons.None);
        Assert.Equal(new Point(120, 130), t.m_FilterMgr.m_ImmerVision.m_ptLastMove);

        t.m_FilterMgr.m_ImmerVision.currentViewType = eViewType.VIEW_180_PANORAMA;
        // In the 180 panorama view, the drag is expected to navigate the filter and leave the zoom
        // rectangle as it was.
        Drag(s, 100, 100, 150, 170);
        Assert.Equal(new Point(150, 170), t.m_FilterMgr.m_ImmerVision.m_ptLastMove);
        Assert.Equal(new Rectangle(100, 50, 299, 50), t.m_rcAreaZoom);
    }

    [Fact]
    public void ImvSplitViewClampsToTheQuadrantChosenAtMouseDown()
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile { bAreaZoom = true }, 0, 0, 400, 400);
        t.Status.m_nChannelSubType = (int)ChannelSubType.IMV_CAM;
        t.m_FilterMgr.m_ImmerVision.currentViewType = eViewType.VIEW_180_PANORAMA_SPLIT;

        // The press at (100, 100) picks the upper-left quarter, so the drag to (390, 390) is
        // expected to stop at 201, giving a width of 101. The press at (300, 300) picks the
        // lower-right quarter, and the drag back to (10, 10) is expected to stop at 201 from the
        // other side.
        Drag(s, 100, 100, 390, 390);
        Assert.Equal(new Rectangle(100, 100, 101, 101), t.m_rcAreaZoom);
        Drag(s, 300, 300, 10, 10);
        Assert.Equal(new Rectangle(201, 201, 99, 99), t.m_rcAreaZoom);
    }

    [Fact]
    public void DewarpedFisheyeGetsTheMovesAndDioViewSendsPtz()
    {
        XScreen s = Screen();
        var requests = new List<RequestObj>();
        Tile t = DioTile(s, requests);
        t.Status.m_bFishEyeDewarpOn = true;
        Drag(s, 100, 100);
        Mouse(s, "MouseUp", 100, 100);
        // With dewarp on, a buttonless move goes to the fisheye filter, as in
        // Fisheye_XScreen_MouseMove.
        Mouse(s, "MouseMove", 120, 130, MouseButtons.None);
        Assert.Equal(new Point(120, 130), t.m_FilterMgr.m_FishEye.m_ptLastMove);

        t.bAreaZoom = true;
        // Area zoom takes priority over the DIO PTZ path: the rectangle is normalized from (100,
        // 100) and (50, 150), and no request is sent.
        Drag(s, 100, 100, 50, 150);
        Assert.Equal(new Rectangle(50, 100, 50, 50), t.m_rcAreaZoom);
        Assert.Empty(requests);

        t.bAreaZoom = t.Status.m_bFishEyeDewarpOn = false;
        // With both off, a drag of 30 right and 10 down is expected to send exactly one
        // UI_PTZ_RIGHT request, since no release follows.
        Drag(s, 100, 100, 130, 110);
        Assert.Equal(PTZ_ACTION.UI_PTZ_RIGHT, Assert.Single(requests).m_lstData[1]);
    }

    [Fact]
    public void DioDragDirectionFollowsTheLargerAxis()
    {
        XScreen s = Screen();
        var requests = new List<RequestObj>();
        DioTile(s, requests);
        // The offsets from the press at (100, 100) are (10, -10), (-12, 5), (4, -9), (-4, 9) and
        // (0, 0). The expected results are right, left, up, down and stop, so the larger axis wins
        // and a tie goes to the horizontal.
        Drag(s, 100, 100, 110, 90, 88, 105, 104, 91, 96, 109, 100, 100);

        Assert.Equal(new object[] { PTZ_ACTION.UI_PTZ_RIGHT, PTZ_ACTION.UI_PTZ_LEFT, PTZ_ACTION.UI_PTZ_UP, PTZ_ACTION.UI_PTZ_DOWN, PTZ_ACTION.NULL },
                     requests.Select(r => r.m_lstData[1]));
    }

    [Fact]
    public void MotionGridDragMarksCellsFromTheAnchorAndUpLeftClearsThem()
    {
        XScreen s = Screen();
        byte[,] grid = MotionGrid(s, 16);

        // 16 cells over 640 pixels gives 40-pixel cells. The press at (45, 45) is cell 1, and the
        // move to (130, 90) reaches column 3 and row 2. Rows 1 to 2 by columns 1 to 3 make six
        // marks, and grid[2, 3] is indexed row first.
        Drag(s, 45, 45, 130, 90);
        Assert.Equal(6, Marked(grid));
        Assert.Equal(1, grid[2, 3]);

        // Dragging up and to the left over the same cells is expected to clear them.
        Drag(s, 130, 130, 45, 45);
        Assert.Equal(0, Marked(grid));
    }

    [Fact]
    public void MotionGridMarksStopAtTheBufferEdge()
    {
        XScreen s = Screen();
        byte[,] grid = MotionGrid(s, 100);

        // 100 cells over 640 pixels gives 6.4-pixel cells, so 380 is cell 59 and 630 is cell 98.
        // Marking stops at index 63, which leaves 5 by 5 = 25 cells.
        Drag(s, 380, 380, 630, 630);
        Assert.Equal(25, Marked(grid));
        Assert.Equal(1, grid[63, 63]);
    }

    [Fact]
    public void DraggingAnHlsTileOffItDropsItsMediaRequest()
    {
        RequestObj dropped = null;
        var thread = new Thread(() =>
        {
            // Borderless at (0, 0), so xdotool's screen coordinates match the controls' client
            // coordinates.
            var form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(0, 0, 800, 400) };
            XScreen s = new XScreen(new XScreenParams(), MAN_TYPE.View_LocationMgr) { Bounds = new Rectangle(0, 0, 400, 400) };
            Tile t = Add(s, new Tile(), 0, 0, 200, 200);
            t.Status.m_nStreamType = STREAM_TYPE.HLS;
            t.Status.m_CamUuid = "cam-9";
            t.Status.m_nMediaID = 7;
            var target = new Panel { Bounds = new Rectangle(400, 0, 400, 400), AllowDrop = true };
            target.DragEnter += (o, e) => e.Effect = DragDropEffects.Copy;
            target.DragDrop += (o, e) => dropped = (RequestObj)e.Data.GetData(typeof(RequestObj));
            form.Controls.Add(s);
            form.Controls.Add(target);
            // Input runs on another thread so the UI thread stays free to pump messages during the
            // drag. BeginInvoke closes the form back on the UI thread.
            form.Shown += (o, e) => new Thread(() =>
            {
                // Presses on the HLS tile at (100, 100), drags across to (600, 120) over the
                // target panel, and releases there.
                Process.Start("xdotool", "mousemove 100 100 sleep 0.5 mousedown 1 sleep 0.3 mousemove 150 100 sleep 0.3 mousemove 300 100 "
                    + "sleep 0.3 mousemove 500 100 sleep 0.3 mousemove 600 120 sleep 0.3 mouseup 1 sleep 0.5").WaitForExit();
                form.BeginInvoke((Action)form.Close);
            }).Start();
            Application.Run(form);
        }) { IsBackground = true };
        // OLE drag-and-drop needs a single-threaded apartment.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();

        // Fails instead of hanging if the form has not closed within 30 seconds.
        Assert.True(thread.Join(30000));
        Assert.NotNull(dropped);
        var media = (MediaReq)Assert.Single(dropped.m_lstData);
        Assert.Equal(REQ_TYPE.DRAG_N_DROP_FOR_FILESAVE, dropped.m_nCommand);
        Assert.Equal(Tuple.Create("cam-9", STREAM_TYPE.HLS, 7), Tuple.Create(media.Uuid, media.m_nStreamType, media.m_nMediaID));
    }

    [Fact]
    public void RealSizeDragPansTheImageCenterAgainstTheDrag()
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile { bRealSize = true }, 0, 0, 400, 400);
        // The drag moves 40 right and 20 up on a 400-pixel tile. The expected center is 0.5 -
        // 40/400 = 0.4 and 0.5 + 20/400 = 0.55, opposite to the drag.
        Drag(s, 200, 200, 240, 180);
        Assert.Equal(0.4, t.m_ptDigitalZoomCenter.X, 3);
        Assert.Equal(0.55, t.m_ptDigitalZoomCenter.Y, 3);
    }

    [Fact]
    public void AreaZoomDragSetsTheSelectionAndTheZoomCursor()
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile { bAreaZoom = true }, 0, 0, 400, 400);
        Drag(s, 100, 100, 50, 150);
        Assert.Equal(new Rectangle(50, 100, 50, 50), t.m_rcAreaZoom);
        // The cursor is expected to be m_curZoomIn, which is Cursors.Cross, during an area-zoom
        // drag.
        Assert.Equal(Cursors.Cross, s.Cursor);
    }

    [Fact]
    public void DigitalZoomSelectsOnlyFromTopLeftToBottomRight()
    {
        XScreen s = Screen();
        Tile t = Add(s, new Tile { bDigitalZoom = true }, 0, 0, 400, 400);
        Drag(s, 50, 50, 100, 150);
        Assert.Equal(new Rectangle(50, 50, 50, 100), t.m_rcAreaZoom);
        // A move above the press point is expected to clear the rectangle rather than flip it.
        Mouse(s, "MouseMove", 100, 20);
        Assert.Equal(Rectangle.Empty, t.m_rcAreaZoom);
    }

    [Fact]
    public void TileMoveFollowsTheDragAndMovesItsPointOnTheMap()
    {
        XScreen s = Screen(SCREEN_MODE.VIEWER_COMPOSITE);
        MapTile map = Add(s, new MapTile { m_ptPanOffset = new Point(10, 20) }, 0, 0, 1000, 800);
        Tile t = Add(s, new Tile(), 100, 100, 200, 100);
        // The drag of (10, 20) moves the tile to (110, 120). Set3DPointByTileRectInMap then gives
        // (200, 150, 0): the center (210, 170) minus the pan (10, 20).
        Drag(s, 150, 150, 160, 170);

        Assert.Equal(new Rectangle(110, 120, 200, 100), t.TileRect);
        Assert.Equal(new Vector3(200, 150, 0), t.m_v3DPointInMap);
        Assert.True(map.bChanged);
    }

    [Fact]
    public void TileMoveIsHeldInsideTheScreen()
    {
        XScreen s = Screen(SCREEN_MODE.VIEWER_SEARCH);
        Tile t = Add(s, new Tile(), 100, 100, 200, 100);
        Drag(s, 150, 150, 2000, 2000);
        // On the 1000 by 800 screen, a 200 by 100 tile is expected to stop one pixel inside the
        // edge: 1000 - 200 - 1 = 799 and 800 - 100 - 1 = 699, and 1 on the opposite side.
        Assert.Equal(new Rectangle(799, 699, 200, 100), t.TileRect);
        Drag(s, 850, 750, -1000, -1000);
        Assert.Equal(new Rectangle(1, 1, 200, 100), t.TileRect);
    }

    [Fact]
    public void TimelapseScreenSkipsTheImvAndFisheyePaths()
    {
        XScreen s = Screen(type: XScreenType.TIMELAPSE);
        Tile t = Add(s, new Tile { bRealSize = true, bEnableFisheye = true }, 0, 0, 400, 400);
        t.Status.m_nChannelSubType = (int)ChannelSubType.IMV_CAM;
        t.Status.m_bFishEyeDewarpOn = true;
        // The real-size pan still runs (0.5 - 40/400 = 0.4), but neither filter is expected to
        // receive a point.
        Drag(s, 100, 100, 140, 100);

        Assert.Equal(0.4, t.m_ptDigitalZoomCenter.X, 3);
        Assert.Equal(Point.Empty, t.m_FilterMgr.m_ImmerVision.m_ptLastMove);
        Assert.Equal(Point.Empty, t.m_FilterMgr.m_FishEye.m_ptLastMove);
    }
}
