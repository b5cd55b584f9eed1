/*
 * Lists the archived story quests of one side-story chapter and replays a quest's scenario when
 * one is clicked. Prepare disposes the previous state, creates a fresh model and stores the sub
 * quest and chapter ids from the page data. Open depends on that model to build the quest list and
 * subscribe clicks, which go to ReadArchive. After an ADV clear succeeds, the page rebuilds itself
 * through ReloadPage. Close hides the view and disposes the model, so Prepare must run again
 * before the next Open.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using Jallalio.Home.QuestSelect.SubQuest.UI;
using Jallalio.Master;

namespace Jallalio.Home.ScenarioArchive {
	public class SubScenarioQuestSelectPage : ScenarioSelectPageBase
	{
		public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
		/// <summary>
		/// Prepare and Open unbox these entries with int casts, so the values must be boxed ints.
		/// </summary>
		public const string DATA_KEY_SUB_QUEST_ID = "sub_quest_id";
		public const string DATA_KEY_CHAPTER_ID = "chapter_id";
		public const string DATA_KEY_IS_NEW = "is_new";

		public override PageType PageType { get { return PageType.ScenarioArchiveSubQuestSelect; } }
		public override BGMType BGMType { get { return BGMType.Base; } }
		public override BGType BGType { get { return BGType.Archive; } }

		private SubQuestQuestSelectPageModel model;
		private SubQuestQuestSelectPageView view;

		private CompositeDisposable disposables;

		#region PageLifeCycle

		public override IObservable<Unit> Prepare(Dictionary<string, object> data)
		{
			Dispose();

			disposables = new CompositeDisposable();

			model = new SubQuestQuestSelectPageModel();
			
			// The ids are stored on the model so ReloadPage and RegisterToBackStack can rebuild
			// page data without the original dictionary.
			model.SubQuestId = (int)data[DATA_KEY_SUB_QUEST_ID];
			model.ChapterId = (int)data[DATA_KEY_CHAPTER_ID];

			var unit = Observable.ReturnUnit();

			return Observable.Zip(base.Prepare(data), unit)
				.Select(_ => Unit.Default);
		}

		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord(WordKey.page_title_side_story));
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

			// 新規作成の時のみ、UIの作成を行う
			if (view == null) {
				// UIの作成
				view = SubQuestQuestSelectPageView.Create();
			}
			
			view.SetActive(true);
			// Shows or hides the new marker from the model's IsNew flag.
			view.SetActiveNew(model.IsNew);

			// チャプターID
			var chapterId = (int)data[DATA_KEY_CHAPTER_ID];

			// The sub quest comes from the model id, while the missions below use the chapter id
			// read from data.
			var subquest = Subquest.Get(model.SubQuestId);
			
			// サブストーリーの画像を設定
			view.SetSubStoryImage(subquest.banner_img);

			// サブクエスト
			var subquestMissions = SubquestMission.Gets(model.SubQuestId, chapterId);

			var dtos = new List<SubQuestDTO>();

			subquestMissions.ForEach(mSubquestMission => {
				var questId = mSubquestMission.quest_id;
				
				var archive = LocalUser.Instance.UserArchive.Find(questId);
				// A quest is listed only if it has an archive entry and an ADV record whose
				// situation_type is 0. Every other mission is left out of the list entirely.
				var adv = QuestAdv.Get(questId);

				if (archive != null && adv != null && adv.situation_type == 0) {
					// Every listed quest gets the same fixed state: cleared, released, visible,
					// not new, not complete, no stars and no unreleased reason.
					bool isComplete = false;
					bool isClear = true;
					bool[] stars = { false, false, false };
					bool isRelease = true;
					bool isView = true;
					bool isNew = false;
					string unreleasedReason = string.Empty;

					var dto = new SubQuestDTO() {
						mSubquestMission = mSubquestMission,
						QuestId = questId,
						IsNew = isNew,
						IsClear = isClear,
						IsComplete = isComplete,
						Stars = stars,
						IsRelease = isRelease,
						IsView = isView,
						UnreleasedReason = unreleasedReason
					};

					dtos.Add(dto);
				}
			});
			
			// Quests are ordered by the mission's order field.
			model.QuestDTOs = dtos.OrderBy (m => m.mSubquestMission.order).ToArray();
			
			// Every DTO sets IsView true, so this filter keeps all entries.
			view.questList.SetQuests(model.QuestDTOs.Where(d => d.IsView).Select(q => (QuestSelect.Model.IQuestDTO) q), false);
			view.questList.SetActiveStoryButtonQuestNumber(true);
			view.questList.OnClickQuest
				.Subscribe(
					id => ReadArchive(id))
				.AddTo(disposables);
		}

		protected override void OnADVStart()
		{
			base.OnADVStart();
			// The list is hidden while the ADV plays. It returns through ReloadPage after the
			// clear call succeeds.
			view.SetActive(false);
		}

		protected override void OnADVClearAPISuccessed ()
		{
			base.OnADVClearAPISuccessed();

			ReloadPage();
		}

		/// <summary>
		/// Rebuilds the page data from the model and calls Open again, which rereads the archive.
		/// The existing view is reused because it is not null.
		/// </summary>
		private void ReloadPage()
		{
			// 廃棄してからOpenメソッドを呼び出すと、disposableが廃棄されたのでModelもないと落ちてしまう
			// なので、disposablesのみ廃棄してからOpenを呼んであげる。
			disposables.DisposeSafe();
			disposables = new CompositeDisposable();

			var data = new Dictionary<string, object>();
			data.Add(DATA_KEY_SUB_QUEST_ID, model.SubQuestId);
			data.Add(DATA_KEY_CHAPTER_ID, model.ChapterId);
			data.Add(DATA_KEY_IS_NEW, model.IsNew);

			Open(data);
		}

		public override void Close(PageType destination)
		{
			base.Close(destination);
			
			if (view != null) {
				view.SetActive(false);
			}

			// After this the model is null, so RegisterToBackStack and ReloadPage need a new
			// Prepare before they can run.
			Dispose();
		}

		public override void RegisterToBackStack()
		{
			// A new dictionary is built from the model's ids rather than reusing the data passed
			// to Prepare.
			var data = new Dictionary<string, object>();
			data.Add(DATA_KEY_SUB_QUEST_ID, model.SubQuestId);
			data.Add(DATA_KEY_CHAPTER_ID, model.ChapterId);
			data.Add(DATA_KEY_IS_NEW, model.IsNew);
			
			BackManager.Register(this.PageType, data);
		}

		/// <summary>
		/// Called at the start of Prepare and at the end of Close.
		/// </summary>
		public override void Dispose()
		{
			disposables.DisposeSafe();
			model.DisposeSafe();
			model = null;
		}
		#endregion
	}
}
