/*
 * A timeline pin for a unit, built like the enemy pin but with a unit icon path and a priority
 * that can include a skill priority.
 */
using System;

namespace Jallalio.Quest.UI
{
    public class TimeLineUnit : TimeLinePin
    {
        public static TimeLineUnit Create(UnityEngine.Transform parent, int iconId, Side side)
        {
            TimeLineUnit prefab = ResourceLoader.Load<TimeLineUnit>("Prefabs/Quest/TimeLineUnit");
            prefab = UnityEngine.Object.Instantiate(prefab, parent);
            prefab.Initialize(iconId, side);
            return prefab;
        }

        public override void SetIcon(int id)
        {
            string path = AssetPath.GetTimeLineUnitIconPath(id);
            SetIcon(path);
        }

        public void SetPriority(QueueSequence sequence, int index)
        {
            SetPriority(sequence, 0, index);
        }

        public void SetPriority(QueueSequence sequence, int skillPriority, int index)
        {
            // Priority is the sum of the three, so skillPriority 5 and index 1 give (int)sequence
            // + 6; the two-argument overload passes 0.
            var priority = (int)sequence + skillPriority + index;
            SetPriority(priority);
        }
    }
}
