/*
 * Shows the pause menu's enemy list. A fixed set of icon slots from the Inspector is filled from
 * enemy DTOs, and the clicks of all slots are merged into one stream of enemy orders. A single
 * shared status-effect area shows the effects of whichever enemy the presenter selects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest.Pause.UI
{
    /// <summary>
    /// 中断画面：敵一覧画面.
    /// </summary>
    public class PauseEnemiesUI : MonoBehaviour
    {
        /// <summary>
        /// 敵アイコン.
        /// </summary>
        [SerializeField]
        private PauseEnemyUI[] enemyUIs;

        /// <summary>
        /// 状態変化UI.
        /// </summary>
        [SerializeField]
        private PauseStatusEffectUI statusEffectUI;

        public IObservable<int> OnClickEnemy {
            get {
                // A new merged stream is built on each read, and each slot's click reports that
                // slot's current Order.
                return Observable.Merge(enemyUIs.Select(u => u.OnClick));
            }
        }

        /// <summary>
        /// 敵情報の表示を更新する.
        /// </summary>
        public void SetEnemies(IEnumerable<PauseEnemyDTO> dtos)
        {
            // nullは処理しない.
            if (dtos.IsNullOrNotAny())
            {
                // When the input is null or empty, the slots keep whatever they showed before.
                return;
            }

            // UIは全て非表示.
            enemyUIs.ForEach(ui => ui.gameObject.SetActive(false));

            // 渡された数だけ、表示情報を更新する.
            dtos.ForEachWithIncr((i, dto) =>
            {
                // Slot i gets the i-th DTO, so there can be at most as many DTOs as slots, and
                // leftover slots stay hidden. Example: 3 enemies in 5 slots shows slots 0 to 2.
                var enemyUI = enemyUIs[i];
                enemyUI.Set(
                    dto.enemyModelId,
                    dto.order,
                    dto.name,
                    dto.style,
                    dto.currentHp,
                    dto.maxHp
                    );
                enemyUI.gameObject.SetActive(true);
                // Every filled slot starts unselected; the presenter's selection update highlights
                // the chosen slot afterwards.
                enemyUI.UpdateSelected(false);
            });
        }

        public void UpdateSelected(int order)
        {
            // Matches on order, not slot index; hidden slots are compared too, using the last
            // Order they were given.
            enemyUIs.ForEach(ui => ui.UpdateSelected(order == ui.Order));
        }

        /// <summary>
        /// 状態変化の情報表示を更新する.
        /// </summary>
        public void SetStatusEffects(StatusEffectDTO dto)
        {
            // 各情報をサンプルアイコンに指定する形式に変換する.
            statusEffectUI.Set(
                dto.buffs.Select(buff => (int)buff),
                dto.debuffs.Select(debuff => (int)debuff),
                dto.ailments.Select(ailment => (int)ailment),
                dto.otherEffects.Select(other => (int)other)
            );
        }

        /// <summary>
        /// 状態変化表示エリアアイコンを非表示化する.
        /// </summary>
        public void DisableStatusEffects()
        {
            // Used when the selected order matches no enemy.
            statusEffectUI.DisableIcons();
        }

        public void SetActive(bool active) => gameObject.SetActive(active);
    }
}
