// マップのマス一つ分の情報 (MapBase が位置とつながり先を読む)
using UnityEngine;

namespace Jallalio.UI
{
    /// <summary>
    /// Read-only; each square lists, by UniqueId, the squares it connects to.
    /// </summary>
    public interface IMapSquareDTO
    {
        int UniqueId { get; }
        Vector2 Position { get; }
        int[] ConnectTargetUniqueIds { get; }
    }
}
