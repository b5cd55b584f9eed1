/*
 * Shows a unit's detail popup with status and skill tabs, a voice-actor label, an animated model
 * and an optional story button. Create instantiates the prefab under a parent. SetData fills the
 * views from raw values or from a GachaFeatureModel and rebuilds every button and tab subscription
 * in disposables. The story button loads the unit's first story quest and then closes the popup.
 * Closing hides the model first and destroys it once the close completes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Adv;
using Jallalio.Model;
using Jallalio.UI;
using Jallalio.Home.Gacha.Model;
using Jallalio.Home.UnitSettings;

namespace Jallalio.Home.Gacha.UI {
	public class GachaFeatureUnitDetailPopup : PopupBase {
		private enum TabType {
			Status,
			Skill
		}

		/// <summary>
		/// Pairs a tab button with the switch component that highlights it.
		/// </summary>
		[Serializable]
		private class Tab {
			[SerializeField]
			private ButtonEx btn;
			[SerializeField]
			private SwitchComponent switchComponent;

			public IObservable<Unit> OnClick {
				get { return btn.OnClickAsObservable (); }
			}

			public void Switch (bool on)
			{
				switchComponent.Switch (on);
			}
		}

		[SerializeField]
		private UnitCard unitCard = null;
		[SerializeField]
		private ButtonEx btnStory = null;
		[SerializeField]
		private GameObject statusParent = null;
		[SerializeField]
		private NamePlateContentUI namePlate = null;
		[SerializeField]
		private Text txtCV = null;
		[SerializeField]
		private StatusContentUI statusContent = null;
		[SerializeField]
		private Transform spineParent = null;
		[SerializeField]
		private GameObject skillParent = null;
		[SerializeField]
		private DetailSkillView skillContent = null;
		[SerializeField]
		private Tab tabStatus = null;
		[SerializeField]
		private Tab tabSkill = null;

		private MenuSpineUnit menuSpineUnit;

		// 現在のタブ
		private ReactiveProperty<TabType> currentTab = new ReactiveProperty<TabType> (TabType.Status);

		// イベントの購読情報
		private CompositeDisposable disposables;

		/// <summary>
		/// Presenter of the story that is loading; each StartADV disposes the previous one.
		/// </summary>
		private AdvPresenter advPresenter;

		// 親Transformの配下に生成します。
		public static GachaFeatureUnitDetailPopup Create (Transform parent)
		{
			var asset = ResourceLoader.Load<UnityEngine.Object> ("Prefabs/UI/Gacha/GachaFeatureUnitDetailPopup");
			var obj = UnityEngine.Object.Instantiate (asset) as GameObject;
			obj.transform.SetParent (parent, false);
			return obj.GetComponent<GachaFeatureUnitDetailPopup> ();
		}

		public void SetData (
			int unitId, string name, string nickname, Rarity rarity, Style style, string cv,
			Jallalio.Model.Parameter parameter)
		{
			// 前回のイベント購読情報を破棄
			disposables.DisposeSafe ();
			// A fresh container on each SetData call keeps a repeated call from stacking handlers
			// on the same buttons.
			disposables = new CompositeDisposable ();

			unitCard.SetUnit (unitId);

			// キャラごとの最初のアドベンチャーストーリーがなければボタンを非表示
			var storyADVFileName = TryGetUnitFirstADV (unitId);
			// TryGetUnitFirstADV returns an empty string when the unit has no story quest, and
			// that hides the button.
			btnStory.gameObject.SetActive (!string.IsNullOrEmpty (storyADVFileName));

			namePlate.SetView (name, nickname, rarity, style);
			txtCV.text = cv;
			statusContent.SetView (parameter);

			spineParent.gameObject.SetActive (true);
			// Reactivated here because OnClose deactivates the parent; each call creates a new
			// model.
			menuSpineUnit = MenuSpineUnit.Create (spineParent, unitId);

			skillContent.SetView (unitId, 0);

			// ステータスタブを表示した状態にする
			currentTab.Value = TabType.Status;

			// ステータスとスキルタブに切り替える
			tabStatus.OnClick
				.Select (_ => TabType.Status)
				.Merge (tabSkill.OnClick.Select (_ => TabType.Skill))
				.Subscribe (type => {
				// Clicks on both tabs merge into one stream that only writes currentTab; the view
				// changes happen in the currentTab subscription below.
				currentTab.Value = type;
			}).AddTo (disposables);

			// ストーリーを再生する
			btnStory.OnClickAsObservable ()
				.Select (_ => storyADVFileName)
				.Where (adv => !string.IsNullOrEmpty(adv))
				.Subscribe (adv => {
				StartADV (adv);
			}).AddTo (disposables);

			// 閉じる
			// ポップアップを押下した場合も閉じるため
			OnRaiseCloseEvent
				.Subscribe (_ => {
				PopupManager.CloseLatest ();
			}).AddTo (disposables);

			// 現在のタブによる動作制御
			currentTab.Subscribe (type => {
				// 現在のタブを黄色くする
				tabStatus.Switch (type == TabType.Status);
				// ReactiveProperty pushes its current value on subscribe, so the Status state set
				// above is applied at once; each value leaves exactly one tab highlighted and one
				// panel visible.
				statusParent.SetActive (type == TabType.Status);
				tabSkill.Switch (type == TabType.Skill);
				skillParent.SetActive (type == TabType.Skill);
			}).AddTo (disposables);
		}

		public void SetData (GachaFeatureModel feature)
		{
			// Looks up the character for its voice-actor text, casts the unit's numeric rarity and
			// style to enums, and shows the max-level stats.
			var mCharacter = Master.Character.Get (feature.MasterUnit.character_id);
			SetData (
				feature.UnitId, feature.MasterUnit.Name,
				feature.MasterUnit.nickname, (Rarity)feature.MasterUnit.rarity,
				(Style)feature.MasterUnit.style, mCharacter.cv, feature.MaxLevelParamater);
		}

		// キャラ独自の最初のADVファイル名を取得する
		private string TryGetUnitFirstADV (int unitId)
		{
			// Walks the unit's missions in ascending order and returns the script of the first
			// whose quest has quest_type 2. For missions at order 1 (another type) and order 2
			// (type 2), order 2 wins. No match gives an empty string.
			var characterquestMissions = Master.CharacterquestMission.GetsByUnitId (unitId);
			if (!characterquestMissions.Any ()) {
				return string.Empty;
			}

			// 最初のADVクエストを探して返す
			var missions = characterquestMissions.OrderBy (m => m.order);
			foreach (var mission in missions) {
				var quest = Master.Quest.Get (mission.quest_id);
				if (quest == null) {
					// A mission that points at a quest missing from master data throws instead of
					// being skipped.
					throw new System.NullReferenceException ("mQuest 存在しないクエストid " + mission.quest_id);
				}
				// ADV以外のクエストは all area adv に対応していないため非推奨。
				if (quest.quest_type != 2) {
					continue;
				}
				var questAdv = Master.QuestAdv.Get (quest.quest_id);
				if (questAdv == null) {
					throw new System.NullReferenceException ("mQuestAdv 存在しないクエストid " + quest.quest_id);
				}

				return questAdv.script_file;
			}
			return string.Empty;
		}

		private void StartADV (string advFileName)
		{
			advPresenter.DisposeSafe ();
			advPresenter = new AdvPresenter (CanvasManager.Instance.OverlayPageParentExclXGA);

			// ローディングを表示
			Loading.Instance.Show (LoadingType.Mini);

			// アドベンチャーストーリーを読み込む
			advPresenter
				.LoadAdvAsync (advFileName)
				.Finally (() => {
				// Finally runs whether the load completes or fails, so the indicator is hidden and
				// the popup closed either way; a later SetData or OnDestroy disposes this
				// subscription.
				Loading.Instance.Hide ();
				PopupManager.CloseLatest ();
			})
				.Subscribe ()
				.AddTo (disposables);
		}

		protected override void OnClose ()
		{
			base.OnClose ();

			if (menuSpineUnit != null) {
				// Only the model's parent is hidden here; OnCloseComplete destroys the model
				// itself.
				spineParent.gameObject.SetActive (false);
			}
		}

		protected override void OnCloseComplete ()
		{
			base.OnCloseComplete ();

			UnityEngine.Object.Destroy (menuSpineUnit.gameObject);
			menuSpineUnit = null;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			currentTab.DisposeSafe ();

			// イベント購読のリソースを解放
			disposables.DisposeSafe ();

			advPresenter.DisposeSafe ();
		}
	}
}
