/*
 * Pause menu view built from a prefab under the overlay page parent. It exposes its four sections,
 * the mission name text, the enemy tab cover and the close button to the presenter. It merges the
 * four tab buttons into one stream of PauseCategoryType values. UpdateTab marks the matching tab
 * and shows only the matching section. The tab dictionary is filled in Awake, so UpdateTab must
 * not run before Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home;
using Jallalio.Home.Achievement.UI;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Pause.UI
{
    public class QuestPauseView : ViewBase
    {
		#region property
		[SerializeField]
        private GameObject root;

        /// <summary>
        /// 所持ユニットタブ.
        /// </summary>
        [SerializeField]
        private CategoryTab tabMembers;

        /// <summary>
        /// 発見した敵タブ.
        /// </summary>
        [SerializeField]
        private CategoryTab tabEnemies;

        /// <summary>
        /// 中断する.
        /// </summary>
        [SerializeField]
        private CategoryTab tabRetire;

        /// <summary>
        /// 設定.
        /// </summary>
        [SerializeField]
        private CategoryTab tabSettings;

        [SerializeField]
        private PauseMembersUI membersView;

        [SerializeField]
        private PauseEnemiesUI enemiesView;

        [SerializeField]
        private PauseRetireUI retireView;

        [SerializeField]
        private PauseSettingsUI settingsView;

        /// <summary>
        /// 閉じる.
        /// </summary>
        [SerializeField]
        private ButtonEx btnClose;

        /// <summary>
        /// クエスト名.
        /// </summary>
        [SerializeField]
        private Text txtMissionName;

        /// <summary>
        /// 敵タブに対するカバーオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject goEnemiesTabCover;

        // カテゴリタブの参照用.
        private Dictionary<PauseCategoryType, CategoryTab> tabDic;
        #endregion

        #region generator
        /// <summary>
        /// Generator.
        /// </summary>
        public static QuestPauseView Create()
        {
            // Resource path of the pause view prefab; the created component is placed under the
            // overlay page parent.
            var resourcePath = "Prefabs/Quest/QuestPauseView";
            var component = Jallalio.UI.UICreator.Create<QuestPauseView>(resourcePath, CanvasManager.Instance.OverlayPageParent);
            return component;
        }
        #endregion

        #region property
        /// <summary>
        /// ユニット一覧画面.
        /// </summary>
        public PauseMembersUI Members
        {
            get
            {
                return membersView;
            }
        }
        
        /// <summary>
        /// 敵一覧画面.
        /// </summary>
        public PauseEnemiesUI Enemies
        {
            get
            {
                return enemiesView;
            }
        }
        
        /// <summary>
        /// 中断画面.
        /// </summary>
        public PauseRetireUI Retire
        {
            get
            {
                return retireView;
            }
        }
        
        /// <summary>
        /// 設定画面.
        /// </summary>
        public PauseSettingsUI Settings
        {
            get
            {
                return settingsView;
            }
        }

        /// <summary>
        /// 敵タブのカバーオブジェクト.
        /// </summary>
        public GameObject EnemyesTabCover => goEnemiesTabCover;

        /// <summary>
        /// クエスト名
        /// </summary>
        public Text TextMissionName => txtMissionName;

        /// <summary>
        /// タブのクリックイベントソース.
        /// </summary>
        public IObservable<PauseCategoryType> OnClickTab
        {
            get
            {
                // A new merged stream is built on each read, and each tab's click maps to its own
                // category, so one subscription handles all four tabs.
                return Observable.Merge
                (
                    tabMembers.OnClick.Select(_ => PauseCategoryType.Members),
                    tabEnemies.OnClick.Select(_ => PauseCategoryType.Enemies),
                    tabRetire.OnClick.Select(_ => PauseCategoryType.Retire),
                    tabSettings.OnClick.Select(_ => PauseCategoryType.Settings)
                );
            }
        }

        /// <summary>
        /// 閉じるボタンのクリックイベントソース.
        /// </summary>
        public IObservable<Unit> OnClose => btnClose.OnClickAsObservable();
        #endregion

        #region Unity function
        private void Awake()
        {
            // Keyed by category so UpdateTab can switch every tab in one pass; all four categories
            // must be present, or those tabs are never switched.
            tabDic = new Dictionary<PauseCategoryType, CategoryTab>()
            {
                { PauseCategoryType.Members, tabMembers },
                { PauseCategoryType.Enemies, tabEnemies },
                { PauseCategoryType.Retire, tabRetire },
                { PauseCategoryType.Settings, tabSettings }
            };
		}
		#endregion

		#region function
		/// <summary>
		/// 指定したタブが選択状態になって欲しい.
		/// </summary>
		public void UpdateTab(PauseCategoryType categoryType)
        {
            // Each tab is switched, and the flag is true only for the requested category.
            tabDic.ForEach(pair => pair.Value.Switch(pair.Key == categoryType));
            // Exactly one section is active afterwards, provided the type is one of the four.
            ChangeView(categoryType);
            // Each category runs its own hook after the tabs and sections have been switched.
            switch (categoryType)
            {
                case PauseCategoryType.Members:
                    SetMembers();
                    break;
                case PauseCategoryType.Enemies:
                    SetEnemies();
                    break;
                case PauseCategoryType.Retire:
                    SetRetire();
                    break;
                case PauseCategoryType.Settings:
                    SetSettings();
                    break;
            }
        }

        /// <summary>
        /// 表示エリアを変更する.
        /// </summary>
        public void ChangeView(PauseCategoryType type)
        {
            // Each section is set by its own comparison, so repeated calls with the same type give
            // the same result.
            Members.SetActive(type == PauseCategoryType.Members);
            Enemies.SetActive(type == PauseCategoryType.Enemies);
            Retire.SetActive(type == PauseCategoryType.Retire);
            Settings.SetActive(type == PauseCategoryType.Settings);
        }

        public void SetMembers()
        {

        }

        public void SetEnemies()
        {

        }

        public void SetRetire()
        {

        }

        public void SetSettings()
        {

        }

        #endregion
    }
}
