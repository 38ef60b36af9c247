/*
 * Shared enums for screen modes, viewer types, requests, streams and PTZ, plus the RequestObj and
 * MediaReq classes that the control hands to its host.
 */
using System.Collections.Generic;

namespace CommonLib
{
    public enum SCREEN_MODE { VIEWER_LIVE, VIEWER_SEARCH, VIEWER_COMPOSITE }

    public enum MAN_TYPE { View_Live, View_LocationAlarm, View_LocationMgr }

    public enum REQ_TYPE { DRAG_N_DROP_FOR_FILESAVE, PTZ_CONTROL }

    public enum STREAM_TYPE { NONE, TIME_LAPSE, HLS }

    public enum PTZ_ACTION { NULL, UI_PTZ_LEFT, UI_PTZ_RIGHT, UI_PTZ_UP, UI_PTZ_DOWN }

    public enum PTZ_INSTALL_TYPE { CEILING }

    public enum CAMERA_VIEW_MODE { NONE, VENDOR_SPECIFIC_C }

    /// <summary>
    /// 컨트롤이 호스트에 보내는 요청
    /// </summary>
    public class RequestObj
    {
        public REQ_TYPE m_nCommand;
        public MAN_TYPE m_DestMan;
        /// <summary>
        /// What this list holds depends on m_nCommand. A PTZ_CONTROL request carries the camera id
        /// and then a PTZ_ACTION. A dropped request carries a MediaReq in the first slot.
        /// </summary>
        public List<object> m_lstData = new List<object>();
        public int m_nScreenID;
    }

    public class MediaReq
    {
        public string Uuid;
        public STREAM_TYPE m_nStreamType;
        public int m_nMediaID;
    }
}
