/*
 * Builds a window with an XScreen on the left and a gray panel on the right that accepts drops. It
 * fills the screen's TileCenter with a full-size map, two camera tiles and a mini map, then runs
 * the message loop. Requests raised through OnRequest are printed. A RequestObj dropped on the
 * panel is printed with the fields of its MediaReq.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using XMapTile;
using XScreenCtrl;
using XTile;

// The host's part: an XScreen with a map, two camera tiles and a mini map, beside a drop target.
static class Program
{
    static void Main()
    {
        var form = new Form { Text = "XScreen example", ClientSize = new Size(1000, 500) };
        var screen = new XScreen(new XScreenParams { nScreenMode = SCREEN_MODE.VIEWER_COMPOSITE }, MAN_TYPE.View_LocationMgr)
        {
            Bounds = new Rectangle(0, 0, 700, 500),
            bRenderMiniMap = true,
        };
        var dropPanel = new Panel { Bounds = new Rectangle(700, 0, 300, 500), BackColor = Color.LightGray, AllowDrop = true };
        form.Controls.Add(screen);
        form.Controls.Add(dropPanel);

        TileCenter center = screen.TileCenter;
        // The map goes in first, so the camera tiles added after it sit above it when TileCenter
        // looks for the topmost tile under the pointer.
        center.AddTile(NewTile(new MapTile(), 1, new Rectangle(0, 0, 700, 500), center.ScreenSize));
        Tile camera = NewTile(new Tile(), 2, new Rectangle(50, 50, 200, 150), center.ScreenSize);
        camera.Status.m_CamUuid = "camera-1";
        center.AddTile(camera);
        Tile hls = NewTile(new Tile(), 3, new Rectangle(300, 50, 200, 150), center.ScreenSize);
        hls.Status.m_CamUuid = "camera-2";
        hls.Status.m_nStreamType = STREAM_TYPE.HLS;
        hls.Status.m_nMediaID = 1;
        center.AddTile(hls);
        // The mini map is only assigned to MiniMapTile and is never added to the list, so
        // GetTileByMousePoint never returns it.
        center.MiniMapTile = NewTile(new MapTile(), 4, new Rectangle(540, 380, 150, 110), center.ScreenSize);

        // Reads the first two data slots, which Req_PtzControl fills with the camera id and then
        // the action.
        screen.OnRequest += req => Console.WriteLine("request: {0} {1} {2}", req.m_nCommand, req.m_lstData[0], req.m_lstData[1]);
        dropPanel.DragEnter += (sender, e) => e.Effect = DragDropEffects.Copy;
        dropPanel.DragDrop += (sender, e) =>
        {
            // The dragged data is looked up by the RequestObj type, and its first data item is
            // taken as a MediaReq.
            var req = (RequestObj)e.Data.GetData(typeof(RequestObj));
            var media = (MediaReq)req.m_lstData[0];
            Console.WriteLine("dropped: {0} {1} {2} {3}", req.m_nCommand, media.Uuid, media.m_nStreamType, media.m_nMediaID);
        };

        Application.Run(form);
    }

    /// <summary>
    /// Sets the id and rectangle on any tile type and hands back the same object, so the caller
    /// keeps its concrete type.
    /// </summary>
    static T NewTile<T>(T tile, int nTileID, Rectangle rc, Size screenSize) where T : BaseTile
    {
        tile.nTileID = nTileID;
        tile.SetTileRect(rc, screenSize);
        return tile;
    }
}
