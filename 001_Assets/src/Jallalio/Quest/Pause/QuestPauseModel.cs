/*
 * Holds the pause menu's state for the presenter. The open tab, the selected unit id and the
 * selected enemy order are ReactiveProperty values that the presenter subscribes to. The model
 * also keeps the unit and enemy lists, the mission info, the quest name and the settings items.
 * Update replaces the lists, reloads mission data for the quest id and resets the tab and both
 * selections, so each reopen starts on Members with nothing selected. Dispose releases the three
 * reactive properties.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Jallalio.Master;
using Jallalio.Model;
using UniRx;
using UnityEngine;
using Jallalio.Home.Option.Settings;

namespace Jallalio.Quest.Pause
{
    public class QuestPauseModel : IDisposable
    {
        #region property
        /// <summary>
        /// 現在表示しているタブ.
        /// </summary>
		public ReactiveProperty<PauseCategoryType> CurrentCategory { get; private set; } = new ReactiveProperty<PauseCategoryType>(PauseCategoryType.Members);

        /// <summary>
        /// 選択しているユニットID.
        /// 0の場合は未選択状態.
        /// </summary>
		public ReactiveProperty<int> SelectedUnitID  { get; private set; } = new ReactiveProperty<int>();

        /// <summary>
        /// 選択している敵order.
        /// -1の場合は未選択状態.
        /// </summary>
        public ReactiveProperty<int> SelectedEnemyOrder { get; private set; } = new ReactiveProperty<int>();

        /// <summary>
        /// Stored as passed by Update; the presenter calls First() on it, so it must hold at least
        /// one unit.
        /// </summary>
        public IEnumerable<PauseUnitDTO> Units { get; private set; }

        /// <summary>
        /// May be null; the presenter and view check for null or empty before using it.
        /// </summary>
        public IEnumerable<PauseEnemyDTO> Enemies { get; private set; }

        public PauseQuestMissionDTO QuestMissionDTO { get; private set; }

        public SettingItemBase[] SettingItems { get; private set; }

        public string MissionName { get; private set; }
        #endregion

        #region constractor/destructor
        /// <summary>
        /// Calls Update first, so quest data and the reset selections exist before the settings
        /// items are built. The settings array is created only here and is kept across later Update
        /// calls.
        /// </summary>
        public QuestPauseModel(int questId, IEnumerable<PauseUnitDTO> units, IEnumerable<PauseEnemyDTO> enemies)
        {
            Update(questId, units, enemies);

            SettingItems = new SettingItemBase[]
           {
                new BGMVolume(),
                new SEVolume(),
                new VoiceVolume(),
                new AutoActiveSkill(),
                new AutoJallalioBurst(),
           };
        }
        #endregion

        #region function
        /// <summary>
        /// 0 and -1 mean nothing is selected. The presenter sets real values right afterwards, and
        /// ReactiveProperty only notifies on a changed value, so resetting first makes that later
        /// set fire even when the same unit is chosen again. Example: unit 12 is selected and the
        /// menu is reopened, so the value goes 12 to 0 to 12 and the last step notifies.
        /// </summary>
        public void Update(int questId, IEnumerable<PauseUnitDTO> units, IEnumerable<PauseEnemyDTO> enemies)
        {
            Units = units;
            Enemies = enemies;
            SetQuestMission(questId);
            MissionName = UserQuestProgressHelper.GetQuestName(Jallalio.Master.Quest.Get(questId));
            CurrentCategory.Value = PauseCategoryType.Members;
            SelectedUnitID.Value = 0;
            SelectedEnemyOrder.Value = -1;
        }

        /// <summary>
        /// クエストミッション情報set.
        /// </summary>
        private void SetQuestMission(int quest_id)
        {
            var isClear1 = false;
            var isClear2 = false;
            var isClear3 = false;

            var questMissionModel = new QuestMissionModel(quest_id);
            // Without a user record for this quest, all three clear flags stay false, while the
            // descriptions still come from QuestMissionModel.
            if (LocalUser.Instance.UserQuestList.ContainsKey(quest_id))
            {
                var userQuestModel = LocalUser.Instance.UserQuestList[quest_id];
                isClear1 = userQuestModel.IsClearMission1;
                isClear2 = userQuestModel.IsClearMission2;
                isClear3 = userQuestModel.IsClearMission3;
            }

            QuestMissionDTO = new PauseQuestMissionDTO(questMissionModel.Description1, questMissionModel.Description2, questMissionModel.Description3, isClear1, isClear2, isClear3);
        }

        /// <summary>
        /// 指定したユニットを選択状態にする.
        /// </summary>
        public void SetSelectedUnit(int unitId)
        {
            SelectedUnitID.Value = unitId;
        }

        /// <summary>
        /// 指定した敵を選択状態にする.
        /// </summary>
        public void SetSelectedEnemyOrder(int order)
        {
            SelectedEnemyOrder.Value = order;
        }

        /// <summary>
        /// カテゴリのｐページを先頭に戻したい.
        /// </summary>
        public void CategoryReset()
        {
            // SetValueAndForceNotify re-sends the unchanged category, so subscribers such as the
            // view's tab update run again.
            if (CurrentCategory != null)
            {
                var category = CurrentCategory.Value;
                CurrentCategory.SetValueAndForceNotify(category);
            }
        }

        /// <summary>
        /// The order matters here. Stored values are reset first, then each item's Update runs
        /// after both resets, and only then are the values written to PlayerPrefs.
        /// </summary>
        public void ResetSettings()
        {
            UserSettings.Instance.ResetSound();
            UserSettings.Instance.ResetAutoSkills();
            SettingItems.ForEach(item => item.Update());
            // 設定変更をデバイスに反映する
            UserSettings.Instance.SaveToPlayerPrefs();
        }

        public void Dispose()
        {
            CurrentCategory?.Dispose();
            SelectedUnitID?.Dispose();
            SelectedEnemyOrder?.Dispose();
        }
        #endregion
    }
}
