/*
 * Base class for map and camera tiles, holding an id, zoom flags, a rectangle in control
 * coordinates and a TileStatus created with the tile. Hit testing is by rectangle, and any point
 * inside the rectangle counts as the header region.
 */
using System.Drawing;
using CommonLib.Control;

namespace XTile
{
    /// <summary>
    /// 스크린 위 모든 타일의 기본 클래스
    /// </summary>
    public class BaseTile
    {
        public int nTileID;
        public bool bAreaZoom;
        public bool bDigitalZoom;

        public Rectangle TileRect { get; private set; }
        public TileStatus Status { get; } = new TileStatus();

        public void SetTileRect(Rectangle rc, Size screenSize)
        {
            TileRect = rc;
        }

        public virtual REGION_TYPE FindRegion(int x, int y)
        {
            return TileRect.Contains(x, y) ? REGION_TYPE.HeaderC : REGION_TYPE.NONE;
        }
    }
}
