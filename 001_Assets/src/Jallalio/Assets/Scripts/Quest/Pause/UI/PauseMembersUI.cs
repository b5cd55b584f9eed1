/*
 * Fills the pause screen's party panel from DTOs: unit slots, quest mission texts and status
 * effect icons. Clicks from each unit slot are merged into one stream of unit IDs. A caller can
 * pass a clicked ID back to UpdateSelected to highlight that slot. SetUnits clears every
 * highlight, so selection is applied after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Async;
using UnityEngine.UI;

using Jallalio.UI;
using static Jallalio.Constants;
using Jallalio.Home;

using Jallalio.Home.QuestSelect.UI;

namespace Jallalio.Quest.Pause.UI
{
    public class PauseMembersUI : MonoBehaviour
    {
        [SerializeField] QuestMissionDetail questMissionUI = default;
        [SerializeField] PauseUnitUI[] unitUIs = default;
        [SerializeField] PauseStatusEffectUI statusEffectUI = default;

        /// <summary>
        /// Each access builds a new merged observable from the slots' OnClick streams. Each one
        /// emits the UnitID of the slot that was clicked.
        /// </summary>
        public IObservable<int> OnClickUnit =>
            Observable.Merge(this.unitUIs.Select(u => u.OnClick));

        /// <summary>
        /// All slots are hidden first, so slots beyond the number of DTOs stay hidden. The index
        /// passed with each DTO picks its slot, and a DTO count larger than unitUIs throws on
        /// indexing.
        /// </summary>
        public void SetUnits(IEnumerable<PauseUnitDTO> dtos)
        {
            this.unitUIs.ForEach(ui => ui.gameObject.SetActive(false));
            dtos.ForEachWithIncr((i, dto) =>
            {
                var ui = this.unitUIs[i];
                ui.Set(
                    dto.model, dto.currentHp, dto.maxHp,
                    dto.currentSp, dto.maxSp
                );
                ui.gameObject.SetActive(true);
                ui.UpdateSelected(false);
            });
        }

        /// <summary>
        /// Only the slot whose UnitID equals unitId is highlighted. An ID that no slot holds leaves
        /// every slot unhighlighted.
        /// </summary>
        public void UpdateSelected(int unitId)
        {
            this.unitUIs.ForEach(ui =>
            {
                ui.UpdateSelected(unitId == ui.UnitID);
            });
        }

        public void SetQuestMission(PauseQuestMissionDTO dto)
        {
            this.questMissionUI.SetData(
                dto.description1, dto.description2, dto.description3,
                dto.isClear1, dto.isClear2, dto.isClear3
            );
        }

        /// <summary>
        /// The four effect collections are converted to int IDs and passed to the icon row in the
        /// same order.
        /// </summary>
        public void SetStatusEffects(StatusEffectDTO dto)
        {
            this.statusEffectUI.Set(
                dto.buffs.Select(buff => (int)buff),
                dto.debuffs.Select(debuff => (int)debuff),
                dto.ailments.Select(ailment => (int)ailment),
                dto.otherEffects.Select(other => (int)other)
            );
        }

        public void DisableStatusEffects()
        {
            this.statusEffectUI.DisableIcons();
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }
    }
}
