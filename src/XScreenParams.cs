/*
 * Construction settings for XScreen: the screen mode, plus a flag set whose TIMELAPSE bit marks a
 * time-lapse screen.
 */
using System;
using CommonLib;

namespace XScreenCtrl
{
    [Flags]
    public enum XScreenType { NONE = 0, TIMELAPSE = 1 }

    public class XScreenParams
    {
        public SCREEN_MODE nScreenMode;
        public XScreenType nScreenType;
    }
}
