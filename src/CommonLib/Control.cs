/*
 * REGION_TYPE is what a tile's FindRegion reports for a point, and FIGURE_MODE is what
 * XScreen.SetFigureMode stores.
 */
namespace CommonLib.Control
{
    public enum REGION_TYPE { NONE, P2_IMAGE, HeaderC, VERT_RESIZE_LEFT, VERT_RESIZE_RIGHT, HORZ_RESIZE_TOP, HORZ_RESIZE_BOTTOM }

    public enum FIGURE_MODE { NONE, LINE }
}
