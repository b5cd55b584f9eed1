/*
 * Shows buff, debuff, ailment and other-effect icons in one row. The icons come from a pool that
 * grows as needed and never shrinks. Each Set call hides every pooled icon and then reuses them
 * from index 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jallalio.UI;

namespace Jallalio.Quest.Pause.UI
{
    public class PauseStatusEffectUI : MonoBehaviour
    {
        [SerializeField] Transform iconParent = default;
        List<StatusEffectIcon> iconList = new List<StatusEffectIcon>();

        /// <summary>
        /// Icons are only hidden, not destroyed, so later calls can reuse them.
        /// </summary>
        public void DisableIcons()
        {
            this.iconList.ForEach(icon => icon.SetActive(false));
        }

        // バフ、デバフ、状態異常、効果
        public void Set(IEnumerable<int> buffs, IEnumerable<int> debuffs,
            IEnumerable<int> ailments, IEnumerable<int> otherEffects)
        {
            // One counter runs through all four groups, so they sit in a single row in order. With
            // two buffs and one debuff, icons 0 and 1 show buffs and icon 2 shows the debuff. Any
            // icons left from an earlier, longer call stay hidden.
            this.DisableIcons();
            var i = 0;
            buffs.ForEach(id =>
            {
                var icon = this.GetOrCreate(i);
                icon.SetBuff(id);
                icon.SetActive(true);
                i++;
            });
            debuffs.ForEach(id =>
            {
                var icon = this.GetOrCreate(i);
                icon.SetDebuff(id);
                icon.SetActive(true);
                i++;
            });
            ailments.ForEach(id =>
            {
                var icon = this.GetOrCreate(i);
                icon.SetAilment(id);
                icon.SetActive(true);
                i++;
            });
            otherEffects.ForEach(id =>
            {
                var icon = this.GetOrCreate(i);
                icon.SetInterval(id);
                icon.SetActive(true);
                i++;
            });
        }

        /// <summary>
        /// ElementAtOrDefault gives null for an index past the end, and a new icon is then created
        /// and appended. Set asks for indexes in order from 0, so the appended icon lands at the
        /// requested index.
        /// </summary>
        StatusEffectIcon GetOrCreate(int index)
        {
            var icon = this.iconList.ElementAtOrDefault(index);
            if (icon == null)
            {
                icon = StatusEffectIcon.Create(this.iconParent);
                this.iconList.Add(icon);
            }
            return icon;
        }
    }
}
