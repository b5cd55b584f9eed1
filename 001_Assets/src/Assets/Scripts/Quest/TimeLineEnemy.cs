/*
 * An enemy timeline pin: Create instantiates the enemy pin prefab and sets its icon and side, and
 * SetIcon resolves an enemy icon path.
 */
using System;

namespace Jallalio.Quest.UI
{
    public class TimeLineEnemy : TimeLinePin
    {
        public static TimeLineEnemy Create(UnityEngine.Transform parent, int iconId, Side side)
        {
            TimeLineEnemy prefab = ResourceLoader.Load<TimeLineEnemy>("Prefabs/Quest/TimeLineEnemy");
            prefab = UnityEngine.Object.Instantiate(prefab, parent);
            prefab.Initialize(iconId, side);
            return prefab;
        }

        public override void SetIcon(int id)
        {
            string path = AssetPath.GetTimeLineEnemyIcon(id);
            SetIcon(path);
        }

        public void SetPriority(QueueSequence sequence, int index)
        {
            // Adds a fixed 100 on top of the sequence and the index, so index 2 gives
            // (int)sequence + 102.
            var priority = (int)sequence + 100 + index;
            SetPriority(priority);
        }
    }
}
