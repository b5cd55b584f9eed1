/*
 * Groups five skill icon slots for a gacha unit view. OnLongPressing merges their long-press
 * streams into one, and SetData assigns the passive, active, follow and sb skill ids from a
 * UnitSkill record.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;
using Jallalio.Master;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaSkillArea : MonoBehaviour
    {
        [SerializeField] GachaSkillIconParent passiveSkill;
        [SerializeField] GachaSkillIconParent activeSkill;
        [SerializeField] GachaSkillIconParent followSkill;
        [SerializeField] GachaSkillIconParent jallalioActionSkill;
        [SerializeField] GachaSkillIconParent jallalioBurstSkill;

        public IObservable<int> OnLongPressing
        {
            get
            {
                // Each read builds a new merged stream; the slots' icons exist only after their
                // Awake has run, so reading this earlier reaches an unset icon.
                return Observable.Merge(
                    passiveSkill.OnLongPressing,
                    activeSkill.OnLongPressing,
                    followSkill.OnLongPressing,
                    jallalioActionSkill.OnLongPressing,
                    jallalioBurstSkill.OnLongPressing
                );
            }
        }

        public void SetData(UnitSkill unitSkill)
        {
            passiveSkill.SetSkillIcon(unitSkill.passive_skill_id);
            activeSkill.SetSkillIcon(unitSkill.active_skill_id);
            followSkill.SetSkillIcon(unitSkill.follow_skill_id);
            jallalioBurstSkill.SetSkillIcon(unitSkill.sb_skill_id);
        }
    }
}
