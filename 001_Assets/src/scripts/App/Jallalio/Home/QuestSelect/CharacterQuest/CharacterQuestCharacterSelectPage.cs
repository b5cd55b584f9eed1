/*
 * Builds the character story selection page. Open resets the page's subscriptions and creates the
 * view and model if they are missing. It then builds one card DTO per character that has a chapter
 * in its open period, and wires the view's scroll, center, click and filter events. The model's
 * CharacterQuests dictionary is shared by the name plate, the filter popup and the filter
 * subscription. The DivisionIdFilter property decides which cards the list shows. Close disposes
 * the subscriptions and the model and destroys the view, so the next Open rebuilds both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Jallalio.Home.QuestSelect.CharacterQuest.Model;
using Jallalio.Home.QuestSelect.CharacterQuest.UI; using FilterPopup = Jallalio.Home.QuestSelect.CharacterQuest.UI.FilterPopup;
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.CharacterQuest
{
    /// <summary>
    /// The page presenter lives across several Open/Close cycles, so each field below is created
    /// lazily and reset where noted.
    /// </summary>
    public class CharacterQuestCharacterSelectPage : PageBase, IDisposable
    {
        /// <summary>
        /// The same key is used three ways: incoming data to pre-center a card, outgoing data to
        /// the unit select page, and the back stack entry.
        /// </summary>
        public const string DATA_KEY_CENTER_CHARACTER_ID = "character_id";

        public override PageType PageType
        {
            get { return PageType.CharacterQuestCharacterSelect; }
        }

        public override BGMType BGMType
        {
            get { return BGMType.Briefing; }
        }

        private CharacterQuestCharacterSelectPageView view;
        /// <summary>
        /// The filter popup is created on the first filter click and reused for the rest of the
        /// page's lifetime. Close does not destroy it.
        /// </summary>
        private FilterPopup filterPopup;

        private CharacterQuestCharacterSelectPageModel model;

        /// <summary>
        /// This holds the OK/Close subscriptions for the current popup opening only. It is replaced
        /// on every filter click, so handlers from an earlier opening cannot fire again.
        /// </summary>
        private CompositeDisposable popupDisposables;
        /// <summary>
        /// This holds every subscription made in Open. It is disposed at the next Open and in
        /// Dispose.
        /// </summary>
        private CompositeDisposable disposables;

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_character_story"));

            // チュートリアル
            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.CharacterQuestCharacterSelectPage, true);

            // 古いデータを削除
            if (disposables != null)
            {
                // Without this, reopening the page would stack a second set of handlers on the
                // same view streams.
                disposables.Dispose();
            }

            disposables = new CompositeDisposable();

            // 画面作成
            if ((view == null))
            {
                // The view is created only once per Close. Close destroys it and nulls the field
                // so it is rebuilt here.
                view = CharacterQuestCharacterSelectPageView.Create();
            }
            view.SetActive(true);

            if (model == null)
            {
                // Dispose nulls the model, so after a Close the filter starts again at null, which
                // shows all characters.
                model = new CharacterQuestCharacterSelectPageModel();
            }

            // 開催中キャラのIDを抽出
            var openCharacterIds = CharacterquestChapter.GetAll()
                .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                .Select(m => m.character_id).Distinct()
                .OrderBy(id => id);

            // Cards are built here from the lazily evaluated, distinct, ascending ids above. A
            // character with several open chapters still gets one card.
            var dtos = new List<CharacterQuestGroupDTO>();

            // キャラクターストーリーカード一覧取得
            openCharacterIds.ForEach(characterId =>
                                     {
                                         // リリース済みか
                                         var isRelease = LocalUser.Instance.IsHaveCharacter(characterId);

                                         //キャラクターデータ取得
                                         var mCharacter = Character.Get(characterId);

                                         // This collects the quest ids of every mission unit in
                                         // this character's in-period chapters.
                                         var questMIdList = CharacterquestChapter
                                             .GetsByCharacterId(characterId)
                                             .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                                             .SelectMany(m => CharacterquestMission.GetsByUnitId(m.unit_id)
                                                         .Select(mcm => mcm.quest_id));
                                         // NEW requires that the character is owned and that at
                                         // least one quest is uncleared, released and never
                                         // accessed. For example, with quest A cleared and quest B
                                         // released but unopened, the card is NEW. For a character
                                         // that is not owned, the quest checks are skipped.
                                         var isNew = isRelease &&
                                             questMIdList.Where(q => !UserQuestProgressHelper.IsClearQuest(q))
                                             .Where(UserQuestProgressHelper.CheckIsRelease)
                                             .Any(q => !UserQuestProgressHelper.IsAccessedQuest(q));

                                         // DivisionId is copied here so that the filter and the
                                         // division image need no master lookup later. IsView is
                                         // always true on this page.
                                         var dto = new CharacterQuestGroupDTO
                                         {
                                             CharacterId = characterId,
                                             DivisionId = mCharacter.division_id,
                                             IsView = true,
                                             IsRelease = isRelease,
                                             IsNew = isNew
                                         };

                                         dtos.Add(dto);
                                     });

            // CharacterQuests初期化
            model.CharacterQuests = dtos
                .OrderBy(d => d.CharacterId)
                .ToDictionary(d => d.CharacterId, d => d);

            // キャラクタークエストカードリスト初期化
            view.namePlate.SetActive(false);
            // The plate and the division image stay hidden until a card reaches the center.
            view.SetActiveDivisionImage(false);
            // Both are hidden while scrolling and shown again by the OnCenter handler below.
            view.OnScrollStart
                .Subscribe(_ =>
                           {
                               view.namePlate.SetActive(false);
                               view.SetActiveDivisionImage(false);
                           })
                .AddTo(disposables);

            // Center events with a null DTO are dropped, which leaves the plate hidden.
            view.OnCenter
                .Where(pair => pair.Item1 != null)
                .Select(pair => pair.Item1)
                .Subscribe(dto =>
                           {
                               view.namePlate.SetActive(true);
                               
                               view.SetActiveDivisionImage(true);

                               view.SetDivisionImage(dto.DivisionId);

                               // A locked character shows placeholder text and never the NEW
                               // badge.
                               if (dto.IsRelease)
                               {
                                   view.namePlate.SetName(dto.mCharacter.name, dto.mCharacter.code_name);
                                   view.namePlate.SetNew(dto.IsNew);
                               }
                               else
                               {
                                   view.namePlate.SetNew(false);
                                   view.namePlate.SetName("????", "????????");
                               }
                           })
                .AddTo(disposables);

            // タップされたらUnit一覧画面へ
            view.OnClickCharacter
                .ThrottleFirst(TimeSpan.FromSeconds(0.2))
                .Where(pair => pair.Item1 != null && view.CenterItem != null)
                .Where(pair => pair.Item1 != view.CenterItem.Item1 || pair.Item2 != view.CenterItem.Item2)
                .Subscribe(pair =>
                           {
                               // This handles a tap on a card that is not centered: the card
                               // scrolls to the center instead of opening. A card counts as
                               // centered only if both its DTO and its transform match CenterItem.
                               // ThrottleFirst ignores further taps for 0.2 seconds.
                               view.Scroll(pair.Item2, false);
                           })
                .AddTo(disposables);

            // This handles a tap on the centered card and is not throttled. A locked character
            // passes the checks above but is filtered out, so the tap does nothing.
            view.OnClickCharacter
                .Where(pair => pair.Item1 != null && view.CenterItem != null)
                .Where(pair => pair.Item1 == view.CenterItem.Item1 && pair.Item2 == view.CenterItem.Item2)
                .Select(pair => pair.Item1)
                .Where(dto => dto.IsRelease)
                .Subscribe(dto =>
                           {
                               //キャラクターのチェックは終わっているので、Apiの発行はしない。
                               var id = dto.CharacterId;

                                var pageData = new Dictionary<string, object>
                                    {
                                        { DATA_KEY_CENTER_CHARACTER_ID, id }
                                    };

                                // The unit select page receives the character id under
                                // DATA_KEY_CENTER_CHARACTER_ID.
                                HomePresenter.Instance.ChangePage(PageType.CharacterQuestUnitSelect, pageData, true, false, false);
                           })
                .AddTo(disposables);

            // dataのcharacter_idがあればスクロールしておく
            if (data != null && data.ContainsKey(DATA_KEY_CENTER_CHARACTER_ID))
            {
                // Unboxing requires the stored value to be a boxed int.
                var centerCharacterId = (int)data[DATA_KEY_CENTER_CHARACTER_ID];
                // An id whose character has no chapter in its period is ignored, and the list
                // keeps its default position.
                if ((model.CharacterQuests.ContainsKey(centerCharacterId)))
                {
                    // The list is first filled by the DivisionIdFilter subscription at the end of
                    // Open, which emits synchronously. Deferring one frame makes the scroll run
                    // after that data is set.
                    Observable.NextFrame()
                        .Subscribe(_ =>
                        {
                            view.Scroll(model.CharacterQuests[centerCharacterId], true);
                        })
                        .AddTo(disposables);
                }
            }

            view.OnClickFilter
                .Subscribe(_ =>
                           {
                               // 古いデータを削除
                               popupDisposables.DisposeSafe();

                               // The division choices come from all cards, not only the filtered
                               // ones. For example, cards in divisions 3, 1 and 3 give the choices
                               // [1, 3].
                               popupDisposables = new CompositeDisposable();

                               // 担当をなめらかにするために作成したキャッシュ
                               if (filterPopup == null)
                               {
                                   // Creation happens only once; later clicks reuse the cached
                                   // popup with fresh data.
                                   filterPopup = FilterPopup.Create();
                               }

                               // 選択できる部隊id
                               var divisions = model.CharacterQuests.Values
                                   .Select(c => c.DivisionId)
                                   .Distinct()
                                   .OrderBy(id => id)
                                   .ToArray();

                               // OpenPopup呼ぶ前に、updateを呼んでおかないと、変な位置からなめらかに動いてしまう
                               filterPopup.SetData(model.DivisionIdFilter.Value, divisions);

                               // Writing the chosen id into the filter triggers the
                               // DivisionIdFilter subscription below, which rebuilds the list.
                               filterPopup.OnClickOK
                                   .Subscribe(id =>
                                              {
                                                  model.DivisionIdFilter.Value = id;
                                                  // Both OK and Close dismiss the popup through
                                                  // CloseLatest.
                                                  PopupManager.CloseLatest();
                                              })
                                   .AddTo(popupDisposables);

                               filterPopup.OnClickClose
                                   .Subscribe(__ =>
                                              {
                                                  PopupManager.CloseLatest();
                                              })
                                   .AddTo(popupDisposables);

                               Jallalio.UI.PopupManager.Open(filterPopup);
                           })
                .AddTo(disposables);

            // ReactiveProperty emits its current value on subscribe, so this also performs the
            // list's first fill in Open. Its initial value is null, which shows every card.
            model.DivisionIdFilter
                .Subscribe(id =>
                           {
                               if (id != null)
                               {
                                   // The master division record is looked up only for the filter
                                   // button's label.
                                   var division = Division.Get(id.Value);
                                   view.filterButton.SetDivision(id.Value, division.name);
                                    // Only the cards whose division matches the chosen id are
                                    // passed to the list.
                                    view.SetData(model.CharacterQuests.Values
                                        .Where(c => c.DivisionId == id && id != null)
                                        .ToArray());
                               }
                               else
                               {
                                   // Null means no filter: the button shows "all" and every card
                                   // is listed.
                                   view.filterButton.SetAll();
                                   view.SetData(model.CharacterQuests.Values.ToArray());
                               }
                           })
                .AddTo(disposables);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);

            // Disposing here also drops the model, so the filter choice does not survive a Close.
            Dispose();
            if ((view != null))
            {
                // Only the view is destroyed; the cached filter popup is kept.
                GameObject.Destroy(view.gameObject);
                view = null;
            }
        }

        #region Backstack
        public override void RegisterToBackStack()
        {
            // The centered character is recorded so that returning through the back stack
            // re-centers it via Open's data path. This reads view.CenterItem.Item1, so it expects
            // the view to exist and a card to be centered.
            BackManager.Register(PageType, new Dictionary<string, object>{ { DATA_KEY_CENTER_CHARACTER_ID, view.CenterItem.Item1.CharacterId }});
        }
        #endregion

        /// <summary>
        /// The two composites are disposed but stay referenced. Open and the filter click replace
        /// them before adding new subscriptions.
        /// </summary>
        public void Dispose()
        {
            
            if ((disposables != null))
            {
                disposables.Dispose();
            }

            if ((popupDisposables != null))
            {
                popupDisposables.Dispose();
            }

            if ((model != null))
            {
                // Disposing the model completes the DivisionIdFilter property.
                model.Dispose();
                model = null;
            }
        }
    }
}
