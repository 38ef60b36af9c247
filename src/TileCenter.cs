/*
 * Keeps one screen's tiles in insertion order and answers hit tests on them. The last added tile
 * under a point counts as the topmost one, while map lookups return the first map. It also holds
 * the selected tile, the mini map (which sits outside the list) and the screen size that XScreen
 * keeps current.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using XTile;
using XMapTile;

namespace XScreenCtrl
{
    /// <summary>
    /// 한 스크린의 타일 관리. 나중에 추가된 타일이 위에 놓인다.
    /// </summary>
    public class TileCenter
    {
        private readonly List<BaseTile> m_lstTile = new List<BaseTile>();
        private BaseTile m_SelectedTile;

        public Size ScreenSize { get; set; }
        public MapTile MiniMapTile { get; set; }

        public void AddTile(BaseTile tile)
        {
            m_lstTile.Add(tile);
        }

        public void SetSelectedTile(BaseTile tile)
        {
            m_SelectedTile = tile;
        }

        public BaseTile GetSelectedTile()
        {
            return m_SelectedTile;
        }

        public bool GetMiniMapTileByMousePoint(int x, int y)
        {
            return MiniMapTile != null && MiniMapTile.TileRect.Contains(x, y);
        }

        public MapTile GetMapTileByMousePoint(int x, int y)
        {
            // Takes the first match, so when maps overlap the earliest one added wins.
            return m_lstTile.OfType<MapTile>().FirstOrDefault(t => t.TileRect.Contains(x, y));
        }

        public bool IsMousePointOnCameraTile(int x, int y)
        {
            return m_lstTile.OfType<Tile>().Any(t => t.TileRect.Contains(x, y));
        }

        public BaseTile GetTileByMousePoint(int x, int y)
        {
            // Returns null when no tile holds the point, and XScreen then stores that null as the
            // selection.
            return m_lstTile.LastOrDefault(t => t.TileRect.Contains(x, y));
        }

        public MapTile GetMapTile()
        {
            return m_lstTile.OfType<MapTile>().FirstOrDefault();
        }
    }
}
