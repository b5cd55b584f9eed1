/*
 * Runs the scenario archive home page: it fills the event, main, sub, character and tips tabs from
 * ScenarioArchiveModel and sends content clicks to the matching story-select page. Prepare may
 * first upload tips read flags stored on the device. Open builds or reuses the view, model and
 * character list and wires the click streams into a CompositeDisposable. Close destroys the view
 * and releases these objects. The selected tab is kept in model.CurrentCategory so the back stack
 * can reopen the same tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy;
using Jallalio.Networking;
using UniRx;
using UnityEngine;
using Jallalio.Home.QuestSelect.CharacterQuest.UI;
using Jallalio.Home.ContentList.CharacterList;

namespace Jallalio.Home.ScenarioArchive
{
    public class ScenarioArchivePage : PageBase, IDisposable
    {
        /// <summary>
        /// Open reads this key and RegisterToBackStack writes it; its value must be a CategoryType
        /// because Open casts it directly.
        /// </summary>
        public const string DATA_KEY_FIRST_VIEW_TYPE = "first_view_type";

        ScenarioArchiveView view;
        ScenarioArchiveModel model;

        CharacterListPresenter characterListPresenter;
        CharacterListModelInArchive characterListModel;

        FilterPopup filterPopup;
        /// <summary>
        /// Holds the subscriptions made in Initialize; it is replaced on every Open and cleared by
        /// Dispose.
        /// </summary>
        CompositeDisposable disposable;

        TipsOverlayPage tipsOverlayPage;

        /// <summary>
        /// An event click opens the event story select with the event id and with unit_id_1 of the
        /// ArchiveEventChapter row for that id.
        /// </summary>
        Action<int> ToEvent = id =>
        {
            var unitId = Master.ArchiveEventChapter.Get(id).unit_id_1;
            var data = new Dictionary<string, object>
            {
                {
                    "event_id", id
                },
                {
                    "unit_id", unitId
                }
            };
            HomePresenter.Instance.ChangePage(PageType.ScenarioArchiveEventStorySelect, data);
        };

        Action<int> ToMain = chapterId =>
        {
            var data = new Dictionary<string, object>
            {
                {
                    "chapter_id",
                    chapterId
                }
            };
            HomePresenter.Instance.ChangePage(PageType.ScenarioArchiveMainQuestSelect, data);
        };

        Action<int> ToSub = subQuestId =>
        {
            var data = new Dictionary<string, object>
            {
                {
                    "sub_quest_id", subQuestId
                }
            };
            HomePresenter.Instance.ChangePage(PageType.ScenarioArchiveSubChapterSelect, data);
        };

        /// <summary>
        /// Passed to CharacterListPresenter as its selection callback instead of being subscribed
        /// in Initialize.
        /// </summary>
        Action<int> ToCharacter = characterId =>
        {
            var data = new Dictionary<string, object>
            {
                {
                    "character_id",
                    characterId
                }
            };
            HomePresenter.Instance.ChangePage(PageType.ScenarioArchiveCharacterChapterSelect, data);
        };

        public override PageType PageType => PageType.ScenarioArchive;
        public override BGMType BGMType => BGMType.Base;
        public override BGType BGType => BGType.Archive;

        /// <summary>
        /// The upload is skipped when there are no local flags or when every flagged tip id is
        /// already in AlreadyShowTipsIdList. Otherwise the local flags are cleared before TipsSave
        /// is requested, and the user's tips list is updated from the response. Zip lets
        /// preparation finish only after both the base preparation and the save have emitted.
        /// </summary>
        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            var flags = LocalTipsReadFlag.GetFlags();
            if (!flags.Any()) return base.Prepare(data);
            if (flags.All(t => LocalUser.Instance.AlreadyShowTipsIdList.Any(i => i == t))) return base.Prepare(data);
            LocalTipsReadFlag.ClearFlags();

            var tipsSaveStream = API.TipsSave(flags).Do(res => {
                LocalUser.Instance.Update(res.Response.TUserTipsList);
            }).Select(_ => Unit.Default);

            return Observable.Zip(new IObservable<Unit>[]
            {
                base.Prepare(data),
                tipsSaveStream
            }).Select(_ => Unit.Default);
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("scenario_archive_title"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back |
                                                CommonHeaderPresenter.ElementFlag.Title);
            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.ScenarioArchivePage);
            // Drops the subscriptions from a previous Open before a new set is created, so click
            // handlers are not registered twice.
            Dispose();
            disposable = new CompositeDisposable();

            if (view == null) view = ScenarioArchiveView.Create();
            if (model == null) model = new ScenarioArchiveModel();

            // Event is the default tab unless the back stack data names another one.
            model.CurrentCategory = CategoryType.Event;
            if (data != null && data.ContainsKey(DATA_KEY_FIRST_VIEW_TYPE))
            {
                model.CurrentCategory = (CategoryType) data[DATA_KEY_FIRST_VIEW_TYPE];
            }

            if (characterListModel == null) characterListModel = new CharacterListModelInArchive();
            // The model has to exist before this call, because its constructor refreshes the
            // archive detail that DisplayCharacterIds reads.
            characterListModel.UpdateCharacters(ScenarioArchiveModel.DisplayCharacterIds);
            // Any earlier presenter is disposed before a new one is built on the same view.
            if (characterListPresenter != null)
            {
                characterListPresenter.Dispose();
                characterListPresenter = null;
            }

            characterListPresenter = new CharacterListPresenter(view.CharacterView.CharacterListView,
                characterListModel, filterPopup, ToCharacter, true);

            view.EventView.SetView(ScenarioArchiveModel.DisplayEventIds);
            view.MainView.SetView(ScenarioArchiveModel.DisplayMain);
            view.SubView.SetView(ScenarioArchiveModel.DisplaySub);
            view.TipsView.SetView(model.DisplayTips);

            // Item2 false marks a character with something unread or incomplete, so these ids get
            // the exclamation mark; the query runs again here.
            var readCharacterIds = ScenarioArchiveModel.DisplayCharacterIds
                .Where(d => !d.Item2)
                .Select(d => d.Item1);
            view.CharacterView.SetExclamation(readCharacterIds);

            Initialize();

            view.SwitchTab(model.CurrentCategory);
            view.Show();
        }

        private void Initialize()
        {
            // CurrentCategory is set before the tab switches, so RegisterToBackStack records the
            // last tab chosen.
            view.OnClickTab.Do(category => { model.CurrentCategory = category; })
                .Subscribe(category => { view.SwitchTab(category); })
                .AddTo(disposable);

            // The ?. skips both Subscribe and AddTo when a view has no click stream.
            view.EventView.OnContentClick?.Subscribe(chapterId => ToEvent?.Invoke(chapterId)).AddTo(disposable);
            view.MainView.OnContentClick?.Subscribe(chapterId => ToMain?.Invoke(chapterId)).AddTo(disposable);
            view.SubView.OnContentClick?.Subscribe(subQuestId => ToSub?.Invoke(subQuestId)).AddTo(disposable);
            view.TipsView.OnContentClick?.Subscribe(tipsId => OpenTips(tipsId)).AddTo(disposable);
        }

        /// <summary>
        /// Destroys the view and clears view and model, so the next Open builds new ones and
        /// refreshes the archive detail; subscriptions are disposed last.
        /// </summary>
        public override void Close(PageType destination)
        {
            GameObject.Destroy(view.gameObject);
            GameObject.Destroy(filterPopup);
            view = null;
            model = null;
            characterListPresenter.Dispose();
            characterListPresenter = null;
            base.Close(destination);
            Dispose();
        }

        public override void RegisterToBackStack()
        {
            // Reads model.CurrentCategory, so it must run while the model is set, that is, before
            // Close clears it.
            BackManager.Register(PageType, new Dictionary<string, object>
            {
                {
                    DATA_KEY_FIRST_VIEW_TYPE, model.CurrentCategory
                }
            });
        }

        void OpenTips(int id)
        {
            // Id 0 is ignored. The overlay is created on first use and then reused, and it
            // receives the lazy DisplayTips, which is evaluated whenever the overlay enumerates
            // it.
            if (id == 0) return;
            if(tipsOverlayPage == null) { tipsOverlayPage = new TipsOverlayPage();}
            tipsOverlayPage.Open(id,model.DisplayTips);
        }

        public void Dispose()
        {
            // A second call does nothing, because disposable is already null.
            disposable?.Dispose();
            disposable = null;
        }
    }
}
