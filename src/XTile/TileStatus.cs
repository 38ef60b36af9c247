/*
 * Per-tile channel data: camera id, stream type, media id, PTZ install type, fisheye dewarp, view
 * mode, and flag values kept as a raw int and long.
 */
using CommonLib;

namespace XTile
{
    /// <summary>
    /// 타일에 연결된 채널 상태
    /// </summary>
    public class TileStatus
    {
        public int m_nChannelSubType;
        public PTZ_INSTALL_TYPE m_nPtzInstType;
        public bool m_bFishEyeDewarpOn;
        public long m_nProfileCap;
        public CAMERA_VIEW_MODE m_nCameraViewMode;
        public STREAM_TYPE m_nStreamType;
        public string m_CamUuid;
        public int m_nMediaID;
        public bool m_bPanoramaLayoutTile;
    }
}
