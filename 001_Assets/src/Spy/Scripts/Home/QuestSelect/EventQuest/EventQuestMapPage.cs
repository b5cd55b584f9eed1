/*
 * Loads one event's map state from the server, builds display data for every place on the map, and
 * routes taps to quest select, the story, achievement and shop pages, or to a detail window and
 * popups. Prepare must run before Open, because it creates the model, reuses or creates the view,
 * and makes the disposable container that holds every subscription from Open. UpdatePlacesModel
 * combines master tables, user progress and the shared per-event model into place DTOs and hands
 * them to the model, and Open's Places subscription draws them on the map. After an item unlock
 * the DTOs are rebuilt. Prepare and Close both call Dispose, which cancels the subscriptions, the
 * model, the ADV presenter and the first-access coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Adv;
using Jallalio.Home.Achievement;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Home.QuestSelect.EventQuest.UI;
using Jallalio.Master;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using Zenject;
using UserQuestProgressHelper = Jallalio.UserQuestProgressHelper;
using Jallalio.Home;
using Spy.Eventmap;
using Spy.Common;

namespace Jallalio.Home.QuestSelect.EventQuest
{
    /// <summary>
    /// Page presenter for an event map; constructed with an injected shared model and reused across
    /// visits, so per-visit state is reset in Prepare.
    /// </summary>
    public class EventQuestMapPage : PageBase, IDisposable
    {
        // 遷移時にdataで渡す用の定数
        public const string DATA_KEY_EVENT_ID = "event_id";
        /// <summary>
        /// Optional in Open's data: when present it picks the place to centre on.
        /// RegisterToBackStack writes it back from LastAccessedPlaceId.
        /// </summary>
        public const string DATA_KEY_PLACE_ID = "place_id";

        /// <summary>
        /// Holds the running tap coroutine so that a new tap can stop the previous one before
        /// starting its own.
        /// </summary>
        private Coroutine onClickPlaceCoroutine;

        /// <summary>
        /// Per-event state looked up with Get(model.EventId). It is written in Prepare and
        /// ReleaseByItemUse and read when building places and badges.
        /// </summary>
        private readonly EventQuestSharedModel eventQuestSharedModel;

        // model
        EventQuestMapPageModel model;

        // view
        EventQuestMapPageView view;

        // popups
        HowToPlayPopup howToPlayPopup;
        ConfirmReleasePlacePopup confirmReleasePlacePopup;

        /// <summary>
        /// Created only by PlayFirstADVCoroutine, so it stays null on visits with no first-access
        /// ADV. DisposeSafe is used on it in both places it is released.
        /// </summary>
        private AdvPresenter advPresenter;
        private Coroutine firstAccessEffectCoroutine;

        /// <summary>
        /// Replaced on every Prepare. Each subscription made in Open and ReleaseByItemUse is added
        /// here, so one Dispose call detaches them all.
        /// </summary>
        private CompositeDisposable pageDisposables;

        public EventQuestMapPage([Inject] EventQuestSharedModel eventQuestSharedModel)
        {
            this.eventQuestSharedModel = eventQuestSharedModel;
        }

        public override PageType PageType
        {
            get => PageType.EventQuestMap;
        }

        public override BGMType BGMType
        {
            get => BGMType.Briefing;
        }

        /// <summary>
        /// Returns a stream that emits one Unit once the server data, the logo and the background
        /// have all arrived.
        /// </summary>
        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Clears subscriptions, model and coroutine left from an earlier visit before new ones
            // are created.
            Dispose();

            pageDisposables = new CompositeDisposable();

            // The event id is required and must be a boxed int; a missing key throws
            // KeyNotFoundException and another boxed type throws InvalidCastException.
            var eventId = (int) data[DATA_KEY_EVENT_ID];
            model = new EventQuestMapPageModel(eventId);

            // Observable.Create defers the API request until the zipped stream is subscribed. The
            // callback copies the response into LocalUser and the shared model, then emits once
            // and completes.
            var loadStream = Observable.Create<Unit>(
                observer =>
                    API.EventMapGet(model.EventId).Subscribe(r =>
                    {
                        LocalUser.Instance.Update(r.Response.TUserQuestList);
                        LocalUser.Instance.Update(r.Response.TUserEvent);
                        LocalUser.Instance.Update(r.Response.TUserArchive);
                        LocalUser.Instance.Update(r.Response.TUserQuestList);

                        // IsFirstAccess decides in Open whether the intro effect plays;
                        // FirstADVQuestId is the quest whose ADV script PlayFirstADVCoroutine
                        // loads, with 0 meaning none.
                        model.IsFirstAccess = r.Response.IsFirstAccess;
                        model.FirstADVQuestId = r.Response.FirstAdvQuestId;
                        eventQuestSharedModel.Get(model.EventId).UserItemUsedList
                            .Update(r.Response.TUserEventMapItemUsedList);
                        eventQuestSharedModel.Get(model.EventId).ExistsNewClearEventAchievement =
                            r.Response.ExistsNewClearEventAchievement;

                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    })
            );

            // The view is built once and kept; later visits only reload logo and background into
            // it.
            if (view == null)
            {
                view = EventQuestMapPageView.Create();
            }

            // Stays hidden until Open so the map is not shown half-loaded.
            view.SetActive(false);
            var loadLogoStream = view.LoadLogo(model.EventId);
            var loadBgStream = view.LoadBG(model.mEventMap.map_id);
            // Zip pairs the first value of each of the three streams, so the result fires only
            // after the slowest of the API call, the logo load and the background load.
            return Observable.Zip(loadStream, loadLogoStream, loadBgStream)
                .Select(_ => Unit.Default);
        }

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back);

            // The effect runs as a coroutine alongside the rest of Open; it hides the header again
            // and restores it when it finishes.
            if (model.IsFirstAccess)
            {
                PlayFirstAccessEffect();
            }

            view.SetActive(true);

            // Must run before LatestReleasePlace and the Places subscription below, which both
            // read the DTOs it produces.
            UpdatePlacesModel();

            // Focus choice: a place id in data wins, for example 5 when returning through the back
            // stack; with null data or no key, the latest released place is used.
            int? centerPlaceId = null;
            if (data != null && data.ContainsKey(DATA_KEY_PLACE_ID))
            {
                centerPlaceId = (int) data[DATA_KEY_PLACE_ID];
            }

            if (centerPlaceId == null)
            {
                centerPlaceId = model.LatestReleasePlace().PlaceId;
            }

            // mapはレイアウトが絡むので次フレームでやる
            Observable.NextFrame()
                .Subscribe(_ => { view.map.FocusCenter(centerPlaceId.Value, true); })
                .AddTo(pageDisposables);

            view.LoadMapEffect(model.mEventMap.map_effect_id);

            // header
            view.Header.termArea.SetTerm(model.mEvent.start_at, model.mEvent.end_at);
            view.Header.currentEventPointArea.SetIcon(model.EventId);
            // The current amount comes from GetEventPoint and the total from GetEventMaxPoint; the
            // point-based unlock condition also compares against the max value.
            view.Header.currentEventPointArea.SetAmount(LocalUser.Instance.UserEventList.GetEventPoint(model.EventId));
            view.Header.totalEventPointArea.SetIcon(model.EventId);
            view.Header.totalEventPointArea.SetAmount(LocalUser.Instance.UserEventList.GetEventMaxPoint(model.EventId));
            view.Header.SetActiveHowToPlay(true);

            view.placeDetailWindow.SetActive(false);

            // Badges: achievement uses the flag saved in Prepare, story uses IsExistNewStory, and
            // shop is always off.
            view.btnAchievement.SetActiveExclamation(eventQuestSharedModel.Get(model.EventId)
                .ExistsNewClearEventAchievement);
            view.btnStory.SetActiveExclamation(IsExistNewStory());
            view.btnShop.SetActiveExclamation(false);

            // Places.Value が変更されたら実行する
            model.Places.Subscribe(_ =>
                {
                    // On each emission the map gets all squares, a connector up to the latest
                    // released place, and the unit placed between that place and the next one.
                    var latestReleasePlace = model.LatestReleasePlace();
                    view.map.SetData(model.Places.Value.ToArray());
                    view.map.SetConnector(latestReleasePlace.PlaceId);
                    var nextPlace = model.GetNextPlace(latestReleasePlace.PlaceId);
                    // -1 is passed as the destination when GetNextPlace returns null, i.e. the
                    // latest released place has no successor.
                    view.map.SetUnit(latestReleasePlace.PlaceId, nextPlace == null ? -1 : nextPlace.PlaceId,
                        model.mEventMap.unit_id);
                })
                .AddTo(pageDisposables);

            // mapのいずれかの面が押されたら実行
            view.map.Squares.Select(s => s.OnClick)
                .Merge()
                .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                .Subscribe(dto => OnClickPlace(dto))
                .AddTo(pageDisposables);

            // イベントストーリーボタン
            view.btnStory.OnClick.Subscribe(_ =>
                {
                    var nextData = new Dictionary<string, object>();
                    nextData.Add(DATA_KEY_EVENT_ID, model.EventId);
                    // The current map scroll position is passed under "bg_map_pos" together with
                    // the event id.
                    nextData.Add("bg_map_pos", view.map.GetCurrentScrollPosition);
                    HomePresenter.Instance.ChangePage(PageType.EventQuestStory, nextData);
                })
                .AddTo(pageDisposables);

            // 実績ボタン
            view.btnAchievement.OnClick.Subscribe(_ =>
                {
                    // Opens the achievement page on the Limited category.
                    var nextData = new Dictionary<string, object>
                    {
                        {"category", CategoryType.Limited}
                    };
                    HomePresenter.Instance.ChangePage(PageType.Achievement, nextData);
                })
                .AddTo(pageDisposables);

            // ショップボタン
            view.btnShop.OnClick.Subscribe(_ =>
                {
                    var nextData = new Dictionary<string, object>
                    {
                        {"shop_id", model.mEventShop.shop_id}
                    };
                    HomePresenter.Instance.ChangePage(PageType.Shop, nextData);
                })
                .AddTo(pageDisposables);

            // 地図をドラッグしたら詳細を閉じる
            view.map.OnBeginDrag.Subscribe(_ => { view.placeDetailWindow.SetActive(false); })
                .AddTo(pageDisposables);

            // ヘルプ
            view.Header.OnClickHowToPlay.Subscribe(_ => { OpenHowToPlayPopup(); })
                .AddTo(pageDisposables);

            // 詳細ウィンドウのItem解放ボタン
            view.placeDetailWindow.OnClickItemRelease.Where(dto => dto.IsLockedByItem)
                .Subscribe(dto => { OnClickItemRelease(dto); })
                .AddTo(pageDisposables);
        }

        /// <summary>
        /// Detaches everything and hides the view; the view object itself is kept for the next
        /// Prepare.
        /// </summary>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            Dispose();

            if (view != null)
            {
                view.SetActive(false);
            }
        }

        /// <summary>
        /// Saves the event id and, if a released place was opened, that place id, so returning here
        /// refocuses the same place through Open.
        /// </summary>
        public override void RegisterToBackStack()
        {
            var backData = new Dictionary<string, object>();
            backData.Add(DATA_KEY_EVENT_ID, model.EventId);
            if (model.LastAccessedPlaceId != null)
            {
                backData.Add(DATA_KEY_PLACE_ID, model.LastAccessedPlaceId.Value);
            }

            BackManager.Register(this.PageType, backData);
        }

        /// <summary>
        /// Stops any running intro before starting a new one, so two intros never overlap.
        /// </summary>
        private void PlayFirstAccessEffect()
        {
            if (firstAccessEffectCoroutine != null)
            {
                SharedMonoBehaviour.Instance.StopCoroutine(firstAccessEffectCoroutine);
                firstAccessEffectCoroutine = null;
            }

            firstAccessEffectCoroutine =
                SharedMonoBehaviour.Instance.StartCoroutine(FirstAccessEffectCoroutine());
        }

        /// <summary>
        /// Covers the map and hides header and accordion menu during the intro.
        /// introduction_pattern 1 plays the title then the ADV, 2 plays the ADV then the title, and
        /// any other value throws NotImplementedException inside the coroutine. On success the UI
        /// is restored and the how-to-play popup opens.
        /// </summary>
        private IEnumerator FirstAccessEffectCoroutine()
        {
            // Releases an ADV presenter from an earlier run before a new one may be created.
            advPresenter.DisposeSafe();

            view.effectCover.SetActive(true);
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.None);
            AccordionMenuPresenter.Instance.SetActive(false);

            if (model.mEvent.introduction_pattern == 1)
            {
                yield return PlayTitleEffectCoroutine();
                yield return PlayFirstADVCoroutine();
            }
            else if (model.mEvent.introduction_pattern == 2)
            {
                yield return PlayFirstADVCoroutine();
                yield return PlayTitleEffectCoroutine();
            }
            else
            {
                throw new NotImplementedException("対応していない model.mEvent.introduction_pattern " +
                                                  model.mEvent.introduction_pattern);
            }

            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back);
            AccordionMenuPresenter.Instance.SetActive(true);
            view.effectCover.SetActive(false);

            OpenHowToPlayPopup();
        }

        /// <summary>
        /// Shows the title effect only while its animation runs; StartAsCoroutine makes the
        /// observable awaitable here.
        /// </summary>
        private IEnumerator PlayTitleEffectCoroutine()
        {
            view.titleEffect.SetActive(true);

            yield return view.titleEffect.StartAnimation(model.EventId).StartAsCoroutine();

            view.titleEffect.SetActive(false);
        }

        /// <summary>
        /// Plays the event's first ADV and returns only after the presenter's end callback fires.
        /// An id of 0 logs an error and ends at once so the intro continues.
        /// </summary>
        private IEnumerator PlayFirstADVCoroutine()
        {
            if (model.FirstADVQuestId == 0)
            {
                Debug.LogError("ADVがありません");
                yield break;
            }

            var advScript = QuestAdv.Get(model.FirstADVQuestId).script_file;

            var advEnd = false;

            // The callback only sets a flag; the loop below polls it once per frame after loading
            // finishes.
            advPresenter = new AdvPresenter(() => { advEnd = true; });

            var advLoadStream = advPresenter.LoadAdvAsync(advScript);
            yield return advLoadStream.StartAsCoroutine();

            while (true)
            {
                if (advEnd)
                {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Rebuilds every place DTO and passes the array to model.UpdatePlaces.
        /// </summary>
        private void UpdatePlacesModel()
        {
            // Orders places into an unlock chain. It starts from the place whose release_place_id
            // is 0, then repeatedly takes the first unused place whose release_place_id equals the
            // previous place_id. Example: A(1,rel 0), B(2,rel 1), C(3,rel 2) gives A, B, C. Places
            // not reached along this single chain are left out, and First throws when no place has
            // release_place_id 0.
            Func<IEnumerable<EventMapPlace>, IEnumerable<EventMapPlace>> arrange = original =>
            {
                var ret = new List<EventMapPlace>();

                var q = original.First(m => m.release_place_id == 0);
                ret.Add(q);

                var previous = q;
                while (true)
                {
                    var r = original.Where(m => !ret.Contains(m))
                        .FirstOrDefault(dto => dto.release_place_id == previous.place_id);
                    if (r == null)
                    {
                        break;
                    }

                    ret.Add(r);
                    previous = r;
                }

                return ret;
            };

            var places = arrange(EventMapPlace.Gets(model.EventId));

            var list = new List<EventQuestMapPlaceDTO>();
            foreach (var place in places)
            {
                var dto = new EventQuestMapPlaceDTO(place);

                // ReleasePlaceのクリアが条件にあるなら判定
                if (dto.ReleasePlaceId != null)
                {
                    // A place is visible only when the place it depends on is released.
                    dto.IsView = list.First(d => d.PlaceId == dto.ReleasePlaceId).IsRelease;
                }
                else
                {
                    dto.IsView = true; // 条件なしならview =true
                }

                if (dto.ReleaseItemId != null)
                {
                    // item で解放する場所は、使用済みでなければロック
                    dto.IsLockedByItem =
                        !eventQuestSharedModel.Get(model.EventId).UserItemUsedList.IsUsed(model.EventId,
                            dto.PlaceId);
                }
                else
                {
                    dto.IsLockedByItem = false;
                }

                if (dto.IsView)
                {
                    // Places outside their start/end window get an extra failing line with the
                    // start time.
                    var isWithInPeriod = TimeEx.IsWithInPeriod(dto.mEventMapPlace.start_at, dto.mEventMapPlace.end_at);

                    var releaseConditions = EventMapPlaceCondition.Gets(model.EventId, dto.PlaceId);
                    var conditionDetails = releaseConditions.Select(m =>
                        EventMapConditionDetail.Get(m.condition_id, m.condition_detail_id));

                    // Each entry pairs a condition message with whether it is met; the detail
                    // window receives these pairs.
                    var conditionMessageAndStatusPairList = new List<Tuple<string, bool>>();
                    conditionDetails.ForEach(mEventMapConditionDetail =>
                    {
                        var status = CheckMapPlaceConditionDetail(mEventMapConditionDetail);
                        var message = GetReleaseConditionString(mEventMapConditionDetail);
                        conditionMessageAndStatusPairList.Add(new Tuple<string, bool>(message, status));
                    });

                    if (!isWithInPeriod)
                    {
                        var status = isWithInPeriod;
                        var message = GetReleaseTermString(dto.mEventMapPlace.start_at.Value);
                        conditionMessageAndStatusPairList.Add(new Tuple<string, bool>(message, status));
                    }

                    dto.ConditionMessageAndStatusPairList = conditionMessageAndStatusPairList.ToArray();

                    // binderで色処理させるために、解放条件を決定しておく
                    dto.IsRelease = isWithInPeriod &&
                                    !dto.IsLockedByItem &&
                                    dto.ConditionMessageAndStatusPairList.All(p => p.Item2);
                }
                else
                {
                    // Hidden places carry no condition lines and can never be released, cleared or
                    // completed.
                    dto.IsRelease = false;
                    dto.ConditionMessageAndStatusPairList = Array.Empty<Tuple<string, bool>>();
                }

                if (dto.IsRelease)
                {
                    var questIds = EventMapQuest.GetsByEventIdAndPlaceId(model.EventId, place.place_id)
                        .Select(m => m.quest_id);

                    // A completed place also counts as cleared; the clear check runs only when the
                    // place is not complete.
                    dto.IsComplete = UserQuestProgressHelper.IsCompleteQuests(questIds);

                    dto.IsClear = dto.IsComplete;
                    if (!dto.IsClear)
                    {
                        dto.IsClear = UserQuestProgressHelper.IsClearQuests(questIds);
                    }
                }
                else
                {
                    dto.IsClear = false;
                    dto.IsComplete = false;
                }

                list.Add(dto);
            }

            model.UpdatePlaces(list.ToArray());
        }

        /// <summary>
        /// The popup is created once and reused; its content is reset from the model on each open.
        /// </summary>
        private void OpenHowToPlayPopup()
        {
            if (howToPlayPopup == null)
            {
                howToPlayPopup = HowToPlayPopup.CreateForEvent();
            }

            howToPlayPopup.SetData(model.mEventHowToPlay.how_to_play_id);
            PopupManager.Open(howToPlayPopup);
        }

        /// <summary>
        /// Reached only for item-locked places, because of the filter in Open. Builds or reuses the
        /// confirm popup; Yes closes it and uses the item, No only closes it.
        /// </summary>
        private void OnClickItemRelease(EventQuestMapPlaceDTO dto)
        {
            if (confirmReleasePlacePopup == null)
            {
                confirmReleasePlacePopup = ConfirmReleasePlacePopup.Create();
            }

            confirmReleasePlacePopup.SetData(
                WordManager.GetWord("btn_yes"),
                WordManager.GetWord("btn_no"),
                () =>
                {
                    PopupManager.CloseLatest();
                    ReleaseByItemUse(dto);
                },
                () => { PopupManager.CloseLatest(); });

            // The message always states one item is consumed; the popup also receives the player's
            // current count of that item.
            const int num = 1;
            var message = string.Format(WordManager.GetWord("event_release_confirm"), dto.mEventMapPlace.name,
                dto.ReleaseItemMaster.item_name, num);
            confirmReleasePlacePopup.UpdateView(message, LocalUser.Instance.ItemCount(dto.ReleaseItemId.Value), dto);

            PopupManager.Open(confirmReleasePlacePopup);
        }

        /// <summary>
        /// Sends the unlock request under a mini loading indicator. On the response it updates the
        /// used-item list and items, rebuilds places, hides the window and hides the loading
        /// indicator.
        /// </summary>
        private void ReleaseByItemUse(EventQuestMapPlaceDTO dto)
        {
            Loading.Instance.Show(LoadingType.Mini);
            API.EventMapUseItem(model.EventId, dto.PlaceId, dto.ReleaseItemId.Value)
                .Subscribe(r =>
                {
                    eventQuestSharedModel.Get(model.EventId).UserItemUsedList
                        .Update(r.Response.TUserEventMapItemUsed);
                    LocalUser.Instance.Update(r.Response.TUserItemList);

                    UpdatePlacesModel();
                    view.placeDetailWindow.SetActive(false);

                    Loading.Instance.Hide();

                    // The old dto is stale after the rebuild, so the fresh one is fetched and
                    // handled like a tap: released opens quest select, otherwise the detail window
                    // shows the remaining conditions.
                    var latest = model.Places.Value.First(p => p.PlaceId == dto.PlaceId);
                    OnClickPlace(latest);
                })
                .AddTo(pageDisposables);
        }

        private void OnClickPlace(EventQuestMapPlaceDTO dto)
        {
            if (onClickPlaceCoroutine != null)
            {
                SharedMonoBehaviour.Instance.StopCoroutine(onClickPlaceCoroutine);
            }

            onClickPlaceCoroutine = SharedMonoBehaviour.Instance.StartCoroutine(OnClickPlaceCore(dto));
        }

        /// <summary>
        /// A released place is stored as LastAccessedPlaceId for the back stack and opens quest
        /// select. Otherwise input is blocked while the map pans the place to centre-left with its
        /// details shown, and unblocked after focusTimeSec.
        /// </summary>
        private IEnumerator OnClickPlaceCore(EventQuestMapPlaceDTO dto)
        {
            if (dto.IsRelease)
            {
                view.placeDetailWindow.SetActive(false);
                model.LastAccessedPlaceId = dto.PlaceId;
                var nextData = new Dictionary<string, object>
                {
                    {DATA_KEY_EVENT_ID, model.EventId},
                    {DATA_KEY_PLACE_ID, dto.PlaceId},
                    {"bg_map_pos", view.map.GetCurrentScrollPosition}
                };
                HomePresenter.Instance.ChangePage(PageType.EventQuestQuestSelect, nextData);
            }
            else
            {
                TouchGuard.Instance.Show();

                view.placeDetailWindow.SetActive(true);
                view.placeDetailWindow.SetData(dto);
                view.map.FocusCenterLeft(dto.PlaceId, false);

                yield return new WaitForSeconds(view.map.focusTimeSec);

                TouchGuard.Instance.Hide();
            }
        }

        /// <summary>
        /// True as soon as one event ADV quest is released but not yet accessed; false when there
        /// are none.
        /// </summary>
        private bool IsExistNewStory()
        {
            var eventAdvs = EventAdv.Gets(model.EventId);
            foreach (var eventAdv in eventAdvs)
            {
                var questId = eventAdv.quest_id;
                var isRelease = UserQuestProgressHelper.CheckIsRelease(questId);
                var isUnwatched = isRelease && !UserQuestProgressHelper.IsAccessedQuest(questId);
                if (isUnwatched)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides one unlock condition; the meaning of val_1 and val_2 depends on condition_id.
        /// Unknown ids throw and propagate out of UpdatePlacesModel.
        /// </summary>
        private bool CheckMapPlaceConditionDetail(EventMapConditionDetail eventMapConditionDetail)
        {
            switch ((EventMapPlaceReleaseConditionType) eventMapConditionDetail.condition_id)
            {
                case EventMapPlaceReleaseConditionType.TargetQuestCleared:
                    return UserQuestProgressHelper.IsClearQuest(eventMapConditionDetail.val_1);
                // val_1 is an event id, which need not be this event, and val_2 the required
                // total. For example, a required 500 with a max of 499 fails and with 500 passes.
                case EventMapPlaceReleaseConditionType.TotalEventPointCountReached:
                    var eventId = eventMapConditionDetail.val_1;
                    var point = eventMapConditionDetail.val_2;
                    int currentPoint = LocalUser.Instance.UserEventList.GetEventMaxPoint(eventId);
                    return point <= currentPoint;
                case EventMapPlaceReleaseConditionType.TargetQuestComplete:
                    return UserQuestProgressHelper.IsCompleteQuest(eventMapConditionDetail.val_1);
                default:
                    throw new NotImplementedException("対応していないConditionID " + eventMapConditionDetail.condition_id);
            }
        }

        /// <summary>
        /// Formats the item's name into the "event_condition_item" word.
        /// </summary>
        private string GetItemReleaseString(int itemId)
        {
            var item = Item.Get(itemId);
            return WordManager.GetWordFormat("event_condition_item", item.item_name);
        }

        /// <summary>
        /// The start time is shown as year/month/day and 24-hour hour:minute.
        /// </summary>
        private string GetReleaseTermString(DateTime startDate)
        {
            return WordManager.GetWordFormat("event_condition_term",
                startDate.ToString("yyyy/MM/dd HH:mm"));
        }

        /// <summary>
        /// Builds the message that matches each case of CheckMapPlaceConditionDetail; the two
        /// switches must keep the same cases.
        /// </summary>
        private string GetReleaseConditionString(EventMapConditionDetail eventMapConditionDetail)
        {
            switch ((EventMapPlaceReleaseConditionType) eventMapConditionDetail.condition_id)
            {
                case EventMapPlaceReleaseConditionType.TargetQuestCleared:
                    var questId = eventMapConditionDetail.val_1;
                    var quest = Master.Quest.Get(questId);
                    return WordManager.GetWordFormat("event_condition_quest_clear",
                        UserQuestProgressHelper.GetQuestName(quest));
                case EventMapPlaceReleaseConditionType.TotalEventPointCountReached:
                    var point = eventMapConditionDetail.val_2;
                    return WordManager.GetWordFormat("event_condition_event_point_reached", point);
                case EventMapPlaceReleaseConditionType.TargetQuestComplete:
                    var completeQuestId = eventMapConditionDetail.val_1;
                    var eventQuest = Master.Quest.Get(completeQuestId);
                    return WordManager.GetWordFormat("event_condition_quest_complete",
                        UserQuestProgressHelper.GetQuestName(eventQuest));
                default:
                    throw new NotImplementedException("対応していないConditionID " + eventMapConditionDetail.condition_id);
            }
        }

        #region IDisposable ----------

        /// <summary>
        /// Called from Prepare and Close. The DisposeSafe calls and the null check let it run
        /// before any page state exists.
        /// </summary>
        public void Dispose()
        {
            pageDisposables.DisposeSafe();
            model.DisposeSafe();
            advPresenter.DisposeSafe();

            if (firstAccessEffectCoroutine != null)
            {
                SharedMonoBehaviour.Instance.StopCoroutine(firstAccessEffectCoroutine);
                firstAccessEffectCoroutine = null;
            }
        }

        #endregion
    }
}
