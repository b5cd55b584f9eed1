/*
 * Shows the side-story chapter list for one sub quest. Open reads the sub quest id from the page
 * data and builds one ChapterGroupDTO per master chapter from the player's archived quests. It
 * sorts them by chapter id and hands only the viewable ones to the view. Clicking a chapter moves
 * to the sub quest select page, passing the chapter and sub quest ids. Close and Dispose release
 * the click subscription and the model, while the view is kept and reused on the next Open.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Jallalio.Home.QuestSelect.SubQuest.Model;
using Jallalio.Home.QuestSelect.SubQuest.UI;
using Jallalio.Master;

namespace Jallalio.Home.ScenarioArchive {
	public class SubScenarioChapterSelectPage : PageBase, IDisposable
	{
		/// <summary>
		/// Open unboxes this entry with an int cast, so the caller must store a boxed int under
		/// this key.
		/// </summary>
		public const string DATA_KEY_SUB_QUEST_ID = "sub_quest_id";

		public override PageType PageType { get { return PageType.ScenarioArchiveSubChapterSelect; } }
		public override BGMType BGMType { get { return BGMType.Base; } }
		public override BGType BGType { get { return BGType.Archive; } }

		private SubQuestChapterSelectPageModel model;
		private SubQuestChapterSelectPageView view;
		/// <summary>
		/// Kept from Prepare so RegisterToBackStack can register the same dictionary, which lets
		/// going back reopen the page for the same sub quest.
		/// </summary>
		private Dictionary<string, object> data;

		#region PageLifeCycle
		public override IObservable<Unit> Prepare(Dictionary<string, object> data)
		{
			this.data = data;
			
			var unit = Observable.ReturnUnit();

			// Zip waits for both the base preparation and the immediate unit, then emits a single
			// Unit.
			return Observable.Zip(base.Prepare(data), unit)
				.Select(_ => Unit.Default);
		}

		private CompositeDisposable disposables;

		public override void Open(Dictionary<string, object> data)
		{
			// ヘッダーを更新
			CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord(WordKey.page_title_side_story));
			
			// Drops the subscriptions and model left from an earlier Open, so reopening the page
			// does not stack a second click handler.
			Dispose();

			disposables = new CompositeDisposable();

			model = new SubQuestChapterSelectPageModel();
			
			if (view == null) {
				view = SubQuestChapterSelectPageView.Create();
			}
			
			view.SetActive(true);
			
			// サブストーリーID
			var subQuestId = (int)data[DATA_KEY_SUB_QUEST_ID];
			var subquest = Subquest.Get(subQuestId);
			
			// サブストーリーの画像を設定
			view.SetSubStoryImage(subquest.banner_img);

			var subquestChapters = SubquestChapter.Gets(subQuestId);

			var dtos = new List<ChapterGroupDTO>();
			
			// チャプター情報を作成
			subquestChapters.ForEach(mSubquestChapter => {
				var chapterId = mSubquestChapter.chapter_id;
				
				// quests is a deferred Select, so the isSecret check and questIds each enumerate
				// it again and call Quest.Get again.
				var quests = SubquestMission.Gets(subQuestId, chapterId).Select(sub => {
					var quest = Master.Quest.Get(sub.quest_id);
					return quest;
				});
			
				var questIds = quests.Select(m => m.quest_id);

				// このチャプターのシークレットクエストがアーカイブにあるかないか
				var isSecret = quests.Where(quest => quest.quest_type == 2).Any(quest => LocalUser.Instance.UserArchive.Contains(quest.quest_id));
			
				// A chapter is listed only when at least one of its type 2 quests is in the
				// archive. A chapter with no type 2 quests gets false from Any and is never shown.
				bool isView = isSecret;
				// The completion check over all quest ids of the chapter sets both IsClear and
				// IsComplete.
				bool isRelease = LocalUser.Instance.UserArchive.IsCompleteChapter(questIds);
				bool isClear = isRelease;
				bool isNew = false;

				var dto = new ChapterGroupDTO()
				{
					SubQuestId = subQuestId,
					ChapterId = chapterId,
					IsView = isView,
					IsRelease = isSecret,
					IsNew = isNew,
					IsClear = isClear,
					IsComplete = isRelease
				};

				dtos.Add(dto);
			});
			
			// Chapters are ordered by chapter id, whatever order the master returns them in.
			model.ChapterGroupDTOs = dtos.OrderBy(d => d.ChapterId).ToArray();

			view.SetChapters(model.ChapterGroupDTOs.Where(d => d.IsView).ToArray());

			view.OnClick
				.Subscribe(chapterId => {
					// subQuestId is captured from this Open call, and the chapter id comes from
					// the clicked item.
					HomePresenter.Instance.ChangePage(
						PageType.ScenarioArchiveSubQuestSelect,
						new Dictionary<string, object>
						{
							{"chapter_id", chapterId },
							{DATA_KEY_SUB_QUEST_ID, subQuestId }
						}
						,
						true, false, false);
				})
				.AddTo(disposables);
		}

		public override void Close(PageType destination)
		{
			base.Close(destination);

			// Disposal runs after the base close, and the view is only hidden so it can be shown
			// again.
			Dispose();

			if (view != null) {
				view.SetActive(false);
			}
		}

		public override void RegisterToBackStack()
		{
			BackManager.Register(this.PageType, data);
		}

		#endregion

		/// <summary>
		/// Each field is set to null after disposal, so repeated calls do nothing further.
		/// </summary>
		public void Dispose()
		{
			if (disposables != null) {
				disposables.Dispose();
				disposables = null;
			}

			if (model != null) {
				model.Dispose();
				model = null;
			}
		}
	}
}
