/*
 * Connects the pause view to its model. Open creates the model on first use or refreshes it,
 * builds the view the first time and fills it, then stores the home and close callbacks, pauses
 * sound effects and shows the view. Close resumes sound effects, hides the view and calls the
 * close callback. Subscriptions are wired once, when the view is first created: they turn view
 * clicks into model changes and model changes into view updates. Dispose ends those subscriptions
 * and disposes the model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Linq;
using Jallalio.Quest.Pause.UI;
using Jallalio.Model;
using DG.Tweening;
using Jallalio.Home;
using Jallalio.UI;
using Jallalio.Master;
using Jallalio.Home.Option.Settings;

namespace Jallalio.Quest.Pause
{
    public class QuestPausePresenter
    {
        #region property
        /// <summary>
        /// View処理.
        /// </summary>
        public QuestPauseView view;

        /// <summary>
        /// Model処理.
        /// </summary>
        public QuestPauseModel model;

        public System.Action OnClose { get; private set; }
        public System.Action OnBackHome { get; private set; }

        /// <summary>
        /// Owns every subscription made in UpdateDisplay; Dispose disposes it and then drops the
        /// reference.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();
        #endregion

        #region Open/Close
        /// <summary>
        /// ページ表示.
        /// </summary>
        public void Open(int questId, IEnumerable<PauseUnitDTO> units, IEnumerable<PauseEnemyDTO> enemies, System.Action onBackHome, System.Action onClose)
        {
            // Later opens reuse the same model, so its settings items and reactive properties
            // persist, while Update swaps in the new lists.
            if (model == null)
            {
                model = new QuestPauseModel(questId, units, enemies);
            }
            else
            {
                model.Update(questId, units, enemies);
            }
            UpdateView();
            OnBackHome = onBackHome;
            OnClose = onClose;
            // Sound effects are paused here and resumed only in Close.
            QuestManager.Instance.PausePlayingSE(true);
            view.Show();
        }

        /// <summary>
        /// ページ非表示化.
        /// </summary>
        public void Close()
        {
            QuestManager.Instance.PausePlayingSE(false);
            view.Hide();
            OnClose?.Invoke();
        }
        #endregion

        #region function
        /// <summary>
        /// 表示以外のパラメータ反映を行う.
        /// </summary>
        private void UpdateView()
        {
			// The view is built only once. UpdateDisplay is called only inside this branch, so
			// subscriptions are not added again on later opens.
			if (view == null)
			{
                view = QuestPauseView.Create();
                UpdateDisplay();
            }
            view.Members.SetUnits(model.Units);
            view.Enemies.SetEnemies(model.Enemies);
            view.Members.SetQuestMission(model.QuestMissionDTO);
            view.TextMissionName.text = model.MissionName;
            // The cover shows only when Enemies is null. Clicks on the Enemies tab are filtered
            // separately by IsNullOrNotAny in UpdateDisplay.
            view.EnemyesTabCover.SetActive(model.Enemies == null);
            // Units must be non-empty, because First() throws on an empty sequence. The model
            // reset the selection to 0 just before, so this set fires the unit subscription.
            var unitId = model.Units.First().model.UnitID;
            model.SetSelectedUnit(unitId);

            // With no enemies, the selected order stays at the reset value -1.
            if (model.Enemies.IsNullOrNotAny() == false)
            {
                var firstEnemyOrder = model.Enemies.FirstOrDefault().order;
                model.SetSelectedEnemyOrder(firstEnemyOrder);
            }
        }

        private void UpdateDisplay()
        {
            
            view.Settings.SetInit(model.SettingItems);
            
            // After a reset, SetInit runs again so the panel shows the restored values.
            view.Settings.OnReset.Subscribe(_ =>
            {
                model.ResetSettings();
                view.Settings.SetInit(model.SettingItems);
            }).AddTo(disposable);


            view.Members.OnClickUnit
                .Subscribe(unitId => model.SetSelectedUnit(unitId))
                .AddTo(disposable);

            view.Enemies.OnClickEnemy
                .Subscribe(order => model.SetSelectedEnemyOrder(order))
                .AddTo(disposable);

            // ReactiveProperty emits its current value on subscribe, so UpdateTab runs right away
            // with the current category, which is Members on first open.
            model.CurrentCategory
                .Subscribe(type => view.UpdateTab(type))
                .AddTo(disposable);

            model.SelectedUnitID
                .Subscribe(unitId =>
                {
                    // ユニット取得.
                    var unit = model.Units.FirstOrDefault(unit => unitId == unit.model.UnitID);

                    // An id with no matching unit, such as the reset value 0, hides the status
                    // icons instead of showing them.
                    if (unit != null)
                    {
                        view.Members.SetStatusEffects(unit.statusEffects);
                    }
                    else
                    {
                        view.Members.DisableStatusEffects();
                    }

                    // 表示更新.
                    view.Members.UpdateSelected(unitId);
                })
                .AddTo(disposable);

            model.SelectedEnemyOrder
                .Subscribe(enemyOrder =>
                {
                    // 敵一覧なしは表示はない.
                    if (model.Enemies == null)
                    {
                        // With a null list, neither the status icons nor the highlight are
                        // touched.
                        return;
                    }
                    // 敵情報取得.
                    var enemy = model.Enemies.FirstOrDefault(enemy => enemyOrder == enemy.order);

                    // An order with no matching enemy, such as -1, hides the status icons.
                    if (enemy != null)
                    {
                        view.Enemies.SetStatusEffects(enemy.statusEffects);
                    }
                    else
                    {
                        view.Enemies.DisableStatusEffects();
                    }

                    // 表示更新.
                    view.Enemies.UpdateSelected(enemyOrder);
                })
                .AddTo(disposable);

            // Clicks on the Enemies tab are dropped when there are no enemies; every other tab
            // always passes.
            view.OnClickTab
                .Where(type => type != PauseCategoryType.Enemies || !model.Enemies.IsNullOrNotAny())
                .Subscribe(type => model.CurrentCategory.Value = type)
                .AddTo(disposable);

            // Retire only calls the home callback and does not run Close.
            view.Retire.OnRetire
                .Subscribe(_ =>
                {
                    OnBackHome?.Invoke();
                })
                .AddTo(disposable);

            view.OnClose
                .Subscribe(_ => Close())
                .AddTo(disposable);
        }
        #endregion


        /// <summary>
        /// The field is set to null after disposal, so a second call skips it; the view object is
        /// left in place.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
            model?.Dispose();
        }
    }
}
