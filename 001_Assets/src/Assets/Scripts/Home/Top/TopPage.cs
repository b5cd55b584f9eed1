/*
 * Drives the home top page. Prepare loads the background and standing-unit bundles, the voice cue
 * sheets and the server index in parallel. Open wires up unit taps and runs a one-shot chain of
 * login bonus, then gacha ads, then the final display, while Close and Dispose tear the page down.
 * The server reply and the talk groups are kept on fields and on TopPageModel for Open to read, so
 * Prepare must finish before Open. Tapping a unit plays that unit's talks in turn through a
 * coroutine, one sentence at a time, and each voice is waited out before a half-second pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio.Networking;
using Jallalio.Gamecenter;
using Jallalio.Quest;
using Jallalio.Home.Model;
using Jallalio.Home.UI;
using Jallalio.Home.Top.UI;
using Jallalio.Home.LoginBonus;
using Zenject;
using Spy.Mypage;

namespace Jallalio.Home.Top
{
    public class TopPage : PageBase, System.IDisposable
    {
        /// <summary>
        /// Serves both as the pause after every sentence and as the window in which extra unit taps
        /// are dropped.
        /// </summary>
        const float TALK_SENTENCE_INTERVAL_TIME_SEC = 0.5f;

        TopPageModel model;

        TopView view;

        LoginBonusPage loginBonusPage;

        /// <summary>
        /// Voice playback for the sentence being spoken; it is replaced for each sentence and
        /// released when a talk ends.
        /// </summary>
        StandingUnitTalk standingUnitTalk;
        /// <summary>
        /// Subscription to the running talk coroutine; disposing it stops the talk.
        /// </summary>
        IDisposable talkDisposable;
        /// <summary>
        /// Holds every subscription made in Open; it is rebuilt on each Open and released by
        /// Dispose.
        /// </summary>
        CompositeDisposable pageDisposables;

        /// <summary>
        /// Both fields are filled only from the server index response in Prepare and are reset to
        /// null when Prepare starts, so null means there is nothing to show.
        /// </summary>
        Google.Protobuf.Collections.RepeatedField<ResponseIndex.Types.TUserLoginBonus> loginBonusResponse;
        Google.Protobuf.Collections.RepeatedField<ResponseIndex.Types.MAd> gachaAdvertisingList;

        public TopPage([Inject]TopView view)
        {
            this.view = view;
        }

        public override PageType PageType
        {
            get { return PageType.Top; }
        }

        public override BGType BGType
        {
            get { return BGType.User; }
        }

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // The model survives across visits, and only its fields are refreshed below.
            if (model == null)
            {
                model = new TopPageModel();
            }

            model.UnitIdOne = LocalUser.Instance.HomeUnitIdOne.Value;
            model.UnitIdTwo = LocalUser.Instance.HomeUnitIdTwo.Value;

            // Talk groups must be rebuilt before the cue sheet list further down, because that
            // list reads them.
            CreateTalkModel();

            loginBonusResponse = null;
            gachaAdvertisingList = null;

            // The flags are read before they are cleared, so the index request still carries them.
            var tipsReadFlags = LocalTipsReadFlag.GetFlags();
            LocalTipsReadFlag.ClearFlags();

            // Deferred: the API call runs only when the Zip returned below subscribes. This stream
            // emits once, after the server reply is applied and after the login bonus and ad
            // assets are ready.
            var load = Observable.Create<Unit>(observer =>
            {
                return Networking.API.MypageIndex(tipsReadFlags).Subscribe(res =>
                {
                    AccordionMenuPresenter.Instance.AchievementExclamation.Value = res.Response.ExistsNewClearAchievement == 1;
                    AccordionMenuPresenter.Instance.ItemShopExclamation.Value = res.Response.ShopNewItemFlag == 1;
                    AccordionMenuPresenter.Instance.OptionExclamation.Value = res.Response.ExistsFriendInvited == 1;

                    CommonHeaderPresenter.Instance.SetBanners(res.Response.MAppBannerList);
                    // ログインボーナスあったらリザルトに渡してログボ処理する
                    if (res.Response.TUserLoginBonusList.Count > 0)
                    {
                        loginBonusResponse = res.Response.TUserLoginBonusList;
                    }
                    if (!res.Response.MAdList.IsNullOrNotAny())
                    {
                        gachaAdvertisingList = res.Response.MAdList;
                    }
                        
                    //プレゼント受取可能数はユーザーサマリに入らないのでここでユーザー情報更新する
                    LocalUser.Instance.UpdatePresentCount(res.Response.PresentCount);
                    LocalUser.Instance.Update(res.Response.TUserCrystal);
                    LocalUser.Instance.UpdateExistsFriendInvited(res.Response.ExistsFriendInvited == 1);
                    LocalUser.Instance.Update(res.Response.TUserTipsList);
                    LocalUser.Instance.UpdateExistNewInfo(res.Response.NoReadInformationCount);

                    // これからGCにポストしなければならないAchievement
                    model.UnlockedGamecenterAchievementIds = res.Response.GamecenterIdList.ToArray();
                    // BAN処理用
                    model.t_user_ban = res.Response.TUserBan;

                    // A placeholder that emits at once keeps the chain below the same shape when
                    // there is no login bonus to prepare.
                    var loginBonusStream = Observable.ReturnUnit();
                    if (!loginBonusResponse.IsNullOrNotAny())
                    {
                        loginBonusPage = new LoginBonusPage();
                        loginBonusStream = loginBonusPage.Prepare(loginBonusResponse);
                    }

                    // ガチャバナー広告アセットロード
                    var gachaAdLoadStream = Observable.ReturnUnit();
                    if (!gachaAdvertisingList.IsNullOrNotAny())
                    {
                        List<string> gachaAdList = new List<string>();
                        foreach (var ad in gachaAdvertisingList)
                        {
                            gachaAdList.Add(AssetPath.ToGachaAdvertising(ad.TargetId));
                        }
                        // Every ad target's bundle is requested in one call, and the result is
                        // collapsed into a single completion value.
                        gachaAdLoadStream = ResourceLoader
                                            .LoadAssetBundles(gachaAdList.ToArray(), view.gameObject)
                                            .AsSingleUnitObservable();
                    }

                    // ログボ、ガチャ広告の準備ロードを完了してから出す
                    loginBonusStream
                        .SelectMany(_ =>
                        {
                            // The ad assets are awaited only after login bonus preparation emits;
                            // Take(1) lets the outer observer get exactly one value and one
                            // completion.
                            return gachaAdLoadStream;
                        })
                        .Take(1)
                        .Subscribe(_ =>
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        });

                });
            });

            List<string> downloadPath = new List<string>();
            // The list holds the background plus one standing unit per home slot; slot two is
            // skipped when its ID is 0.
            downloadPath.Add(AssetPath.ToBackground(Jallalio.Master.Background.Get(LocalUser.Instance.HomeBgId.Value).file_path));
            downloadPath.Add(StandingUnit.GetAssetPath(model.UnitIdOne));
            if (model.UnitIdTwo != 0)
            {
                downloadPath.Add(StandingUnit.GetAssetPath(model.UnitIdTwo));
            }

            var downloadStream = ResourceLoader
                .LoadAssetBundles(downloadPath.ToArray(), view.gameObject);

            // 会話ボイスのキューシートをロードしておく
            List<string> cueSheetNames = new List<string>();
            // Only units that have solo talks need their own cue sheet.
            foreach (UnitTalkGroupModel unitTalkGroupModel in model.UnitTalkGroupModels)
            {
                if (!unitTalkGroupModel.SingleTalkModels.Any())
                {
                    continue;
                }

                cueSheetNames.Add(CueSheetName.GetHomeTalkUnit(unitTalkGroupModel.UnitId));
            }
            // The first group always exists after CreateTalkModel. It has duets only when a second
            // unit is set, because the single-unit path passes an empty duet sequence.
            if (model.UnitTalkGroupModels.First().DuetTalkModels.Any())
            {
                var characterIdOne = Jallalio.Master.Unit.Get(model.UnitIdOne).character_id;
                var characterIdTwo = Jallalio.Master.Unit.Get(model.UnitIdTwo).character_id;

                if (characterIdOne != characterIdTwo)
                {
                    // The pair sheet is keyed with the lower ID first, so character IDs 7 and 3 in
                    // either slot both load the sheet for (3, 7).
                    cueSheetNames.Add(CueSheetName.GetHomeTalkCharacter(Mathf.Min(characterIdOne, characterIdTwo), Mathf.Max(characterIdOne, characterIdTwo)));
                }
                else
                {
                    Debug.LogError("同じキャラクターIDのユニットがホームに設定されている");
                }
            }

            // タイトルジングルのキューシートもロードしておく
            cueSheetNames.Add(CueSheetName.GetTitle());


            var cueSheetDownLoadStream = SoundManager.Instance.DownLoadAndRegisterCueSheets(cueSheetNames.ToArray());

            var indexNeedDownloadCueSheets = cueSheetNames.Where(c => SoundManager.Instance.IsNeedDownloadCueSheet(c));
            var indexNeedDownloadSpineUnits = downloadPath.Where(ResourceLoader.IsNeedDownload);
            // The download progress display is switched on only when cue sheets and bundles both
            // still need downloading.
            Loading.Instance.SetActiveDownloadProgress(indexNeedDownloadCueSheets.Any() && indexNeedDownloadSpineUnits.Any());

            // Overall progress is the plain average of the two streams; for example, bundles at
            // 0.4 and cue sheets at 0.8 show 0.6.
            var loadStream = Observable.CombineLatest(downloadStream, cueSheetDownLoadStream, (ab, v) => {
                    return (ab + v) / 2;
                })
                .Do(progress =>
                {
                    Loading.Instance.SetDownloadProgress(progress);
                });

            // Zip waits for one value from each of the three streams, so the page is ready only
            // after base preparation, the downloads and the server index have all finished.
            return Observable.Zip(new[] { base.Prepare(data), loadStream.AsSingleUnitObservable(), load.AsSingleUnitObservable() }).Select(_ => Unit.Default);
        }

        public override void PreOpen(Dictionary<string, object> data)
        {
            BackgroundManager.Instance.OutCover();
        }

        public override void Open(Dictionary<string, object> data)
        {
            BackManager.Clear();

            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.ForTopPage);
            AccordionMenuPresenter.Instance.SetActive(true);
            AccordionMenuPresenter.Instance.SetCampaign(true);
            // Clears subscriptions left over from an earlier Open before new ones are collected.
            Dispose(); // 前のページの残骸を除去する
            pageDisposables = new CompositeDisposable();

            // ユニット表示
            view.UnitArea.SetUnit(model.UnitIdOne, model.UnitIdTwo);
            // When the menu opens, the units shift left and the background zooms out; when it
            // closes, the centered view comes back.
            AccordionMenuPresenter.Instance.IsOpen.Subscribe(isOpen =>
            {
                if (isOpen)
                {
                    BackgroundManager.Instance.ZoomOut();
                    view.UnitArea.MoveToLeft();
                }
                else
                {
                    BackgroundManager.Instance.ZoomIn();
                    view.UnitArea.MoveToCenter();
                }
            }).AddTo(pageDisposables);

            // ユニット以外のアイテムを非表示
            AccordionMenuPresenter.Instance.IsOpen.Subscribe(isOpen =>
            {
                // The dots and the header are shown while the menu is open and hidden while it is
                // closed.
                SwitchUnitOnlyView(!isOpen);
            }).AddTo(pageDisposables);

            //ユニットをタッチしたときA,BのどちらがクリックされたかをStreamに流す
            Observable.Merge(
                view.UnitArea.OnClickUnitOne.Select(_ => 1),
                view.UnitArea.OnClickUnitTwo.Select(_ => 2)
            )
            .ThrottleFirst(TimeSpan.FromSeconds(TALK_SENTENCE_INTERVAL_TIME_SEC)) //トーク中にタップが立て続けに起こらないように
            .Subscribe(target =>{
                // The target is 1 or 2, taken from the merged tap streams. ThrottleFirst drops
                // taps within half a second of an accepted one, but a later tap can still cut into
                // a talk that is playing.
                OnClickUnit(target);
            })
            .AddTo(pageDisposables);

            // These three subjects chain the opening sequence: login bonus, then gacha ads, then
            // the top view. Each handler takes a single value, so the sequence runs once per Open.
            Subject<Unit> loginBonusStream = new Subject<Unit>();
            Subject<Unit> startGachaAdvertising = new Subject<Unit>();
            Subject<Unit> startTopShow = new Subject<Unit>();
            loginBonusStream.AddTo(pageDisposables);
            startGachaAdvertising.AddTo(pageDisposables);
            startTopShow.AddTo(pageDisposables);

            // ログボ処理
            loginBonusStream
                .Take(1)
                .Subscribe(_ =>
                {
                    // loginBonusPage was created in Prepare whenever this response was set.
                    if (loginBonusResponse != null)
                    {
                        // ログボページ出す。出してダイアログも閉じてから実証広告へ
                        loginBonusPage.OnCloseEvent += () =>
                        {
                            // The ad step starts before the bonus page is disposed, since a
                            // Subject delivers OnNext to its subscribers synchronously.
                            startGachaAdvertising.OnNext(Unit.Default);
                            loginBonusPage.Dispose();
                            loginBonusPage = null;
                        };
                        loginBonusPage.Open();
                        JallalioBurstPerformanceManager.Instance.Reset();
                    }
                    else
                    {
                        // ログボない場合は実証広告へ
                        startGachaAdvertising.OnNext(Unit.Default);
                    }
                })
                .AddTo(pageDisposables);

            // ガチャ広告処理
            startGachaAdvertising
                .Take(1)
                .Subscribe(_ =>
                {
                    // With no ads, the chain goes straight to the top view.
                    if (gachaAdvertisingList.IsNullOrNotAny())
                    {
                        // ガチャ広告なかったら即トップページ表示
                        startTopShow.OnNext(Unit.Default);
                    }
                    else
                    {
                        // ガチャ広告表示処理
                        AccordionMenuPresenter.Instance.SetActive(false);
                        CommonHeaderPresenter.Instance.gameObject.SetActive(false);
                        // Passed to SetData as the callback that restores the header and menu
                        // hidden above and then starts the top view.
                        Action completeAdEvent = () =>
                        {
                            AccordionMenuPresenter.Instance.SetActive(true);
                            CommonHeaderPresenter.Instance.gameObject.SetActive(true);
                            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.ForTopPage);
                            CommonHeaderPresenter.Instance.StartShowAnimation();

                            startTopShow.OnNext(Unit.Default);
                        };

                        var ga = GachaAdvertising.Create();
                        ga.SetData(gachaAdvertisingList, completeAdEvent);
                        // The first entry is shown at once, and each click advances to the next;
                        // the click subscription lives as long as the ad object.
                        ga.Next();
                        ga.OnClick.Subscribe(__ =>
                        {
                            ga.Next();
                        })
                        .AddTo(ga.gameObject)
                        ;
                    }
                })
                .AddTo(pageDisposables);

            // 起動時、広告表示が終わった後に表示しないとamazon審査落ち
            startTopShow
                .Take(1)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {                    
                    BackgroundManager.Instance.Reflect();
                    view.Show();

                    LocalPushManager.Initialize();
                    FirebaseManager.Instance.Initialize().Take(1).Subscribe();

                    // 最後にBAN判定。ポップが出ている時にゲームセンターのポップが出ると面倒なので
                    // 必ずここで
                    BanWarningHandler.Instance.ShowBanMessageIfNeeded(model.t_user_ban);

                    // The IDs come from the server index in Prepare; an empty list skips the
                    // Gamecenter call.
                    if (model.UnlockedGamecenterAchievementIds.Any())
                    {
                        GamecenterHelper.Instance.UnlockAchievements(model.UnlockedGamecenterAchievementIds);
                    }
                    AccordionMenuPresenter.Instance.SetHomeView();
                    AccordionMenuPresenter.Instance.Open(forceOpen:true);
                })
                .AddTo(pageDisposables);
            

            // Fired last, after every handler is subscribed, because a Subject does not replay
            // values to later subscribers.
            loginBonusStream.OnNext(Unit.Default);


        }

        /// <summary>
        /// ユニットと会話のモデルを作る
        /// </summary>
        void CreateTalkModel()
        {
            // Clearing first keeps exactly one group per home unit across repeated Prepare calls.
            model.UnitTalkGroupModels.Clear();

            // ユニット×1のときの処理

            // IdOneの単独会話
            IEnumerable<TalkModel> singleTalkModels1 = Jallalio.Master.HomeVoiceUnit.Gets(model.UnitIdOne)
                                            .OrderBy(m => m.order)
                                            .Select(m => new TalkModel(m));

            // ホームで設定してるユニットのみ変更
            if (model.UnitIdTwo == 0)
            {
                // With a single unit there is one group and no duet talks, which is why duet
                // checks elsewhere look only at the first group.
                model.UnitTalkGroupModels.Add(new UnitTalkGroupModel(model.UnitIdOne, singleTalkModels1, Enumerable.Empty<TalkModel>()));
                return;
            }

            // IdTwoの単独会話
            IEnumerable<TalkModel> singleTalkModels2 = Jallalio.Master.HomeVoiceUnit.Gets(model.UnitIdTwo)
                                                .OrderBy(m => m.order)
                                                .Select(m => new TalkModel(m));

            // 掛け合い会話
            var characterIdOne = Jallalio.Master.Unit.Get(model.UnitIdOne).character_id;
            var characterIdTwo = Jallalio.Master.Unit.Get(model.UnitIdTwo).character_id;
            // Rows are grouped by scene, and each scene becomes one talk with its phrases ordered
            // by phrase number. Scenes are ordered by scene number, so rows with scene numbers 2,
            // 1, 2 become two talks: scene 1, then scene 2.
            IEnumerable<TalkModel> duetTalkModels = Jallalio.Master.HomeVoiceCharacter.Gets(characterIdOne, characterIdTwo)
                                    .GroupBy(m => m.scene_no)
                                    .OrderBy(g =>
                                    {
                                        return g.First().scene_no;
                                    })
                                    // シーン×１個で一個のダイアログの繰り返し
                                    .Select(g =>
                                    {
                                        return new TalkModel(g.OrderBy(m => m.phrase_no)); // 会話シーン
                                    })
                                    ;

            // Both groups share the same duet sequence, so each unit's rotation covers its own
            // solos first and then every duet scene.
            model.UnitTalkGroupModels.Add(new UnitTalkGroupModel(model.UnitIdOne, singleTalkModels1, duetTalkModels));
            model.UnitTalkGroupModels.Add(new UnitTalkGroupModel(model.UnitIdTwo, singleTalkModels2, duetTalkModels));
        }

        void SwitchUnitOnlyView(bool unitOnly)
        {
            // unitOnly hides the dots and animates the header out; false brings both back.
            view.SetActiveDots(!unitOnly);
            if (unitOnly)
            {
                CommonHeaderPresenter.Instance.StartHideAnimation();
            }
            else
            {
                CommonHeaderPresenter.Instance.StartShowAnimation();
            }
        }

        /// <summary>
        /// ユニットがクリックされたときの処理
        /// </summary>
        /// <param name="clickedUnit">clickedUnit 1か2</param>
        void OnClickUnit(int clickedUnit)
        {
            Talk(clickedUnit);
        }

        void Talk(int clickedUnit)
        {
            // クリックされたユニットの情報を取得
            var unitTalkGroupModel = model.UnitTalkGroupModels[clickedUnit - 1];

            // クリックされたユニットの会話を探す
            var allTalkModels = unitTalkGroupModel.AllTalkModels;
            if (!allTalkModels.Any())
            {
                Debug.Log("会話がありません " + clickedUnit);
                return;
            }

            // インデックスを決める
            int? playIndex = unitTalkGroupModel.LastPlayedTalkIndex;
            // The stored value is the next index to play. It is null on the first tap, so playback
            // starts at 0, and a value past the end wraps around; with 5 talks, the sixth tap
            // plays index 0 again.
            if (playIndex == null)
            {
                playIndex = 0;
            }
            if (playIndex != null && playIndex >= unitTalkGroupModel.AllTalkModels.Length)
            {
                playIndex = 0;
            }

            // 会話させる
            var talkModel = unitTalkGroupModel.AllTalkModels[(int)playIndex];
            // Stops any talk still running before the new one starts.
            talkDisposable.DisposeSafe();
            // Finally runs however the coroutine ends, whether by completion, error or disposal,
            // and returns both units to their default animation and releases the voice.
            talkDisposable = Observable.ToObservable(TalkCoroutine(talkModel))
                                        .Finally(() =>
                                        {
                                            view.UnitArea.SpineUnitOne?.ToDefaultAnimation();
                                            view.UnitArea.SpineUnitTwo?.ToDefaultAnimation();
                                            standingUnitTalk.DisposeSafe();
                                        })
                                        .Subscribe();

            // 会話インデックスを次へ進める
            unitTalkGroupModel.LastPlayedTalkIndex = playIndex + 1;
        }

        IEnumerator TalkCoroutine(TalkModel talkModel)
        {
            // Solo talks name speakers by unit ID and duet talks by character ID; an ID that
            // matches neither unit throws, which ends the talk early.
            foreach (var sentence in talkModel.Sentences)
            {
                // 誰がしゃべるのか取得
                StandingUnit speaker = null;
                if (talkModel.TalkType == TalkType.Unit)
                {
                    if (sentence.speakerId == view.UnitArea.SpineUnitOne.UnitId)
                    {
                        speaker = view.UnitArea.SpineUnitOne;
                    }
                    else if (view.UnitArea.SpineUnitTwo != null && sentence.speakerId == view.UnitArea.SpineUnitTwo.UnitId)
                    {
                        speaker = view.UnitArea.SpineUnitTwo;
                    }
                    else
                    {
                        throw new NullReferenceException("無効なUnitID");
                    }
                }
                else
                {
                    // Duets need both slots filled, because speakers are matched against the
                    // character IDs of both units.
                    if (model.UnitIdTwo == 0)
                    {
                        throw new NullReferenceException("掛け合いなのにキャラが二人いない");
                    }

                    var cid1 = Jallalio.Master.Unit.Get(model.UnitIdOne).character_id;
                    var cid2 = Jallalio.Master.Unit.Get(model.UnitIdTwo).character_id;
                    if (sentence.speakerId == cid1)
                    {
                        speaker = view.UnitArea.SpineUnitOne;
                    }
                    else if (sentence.speakerId == cid2)
                    {
                        speaker = view.UnitArea.SpineUnitTwo;
                    }
                    else
                    {
                        throw new NullReferenceException("無効なCharacterID");
                    }
                }

                // Each sentence is awaited until its voice stops, followed by a fixed 0.5 s gap
                // before the next one.
                yield return TalkSentence(speaker, sentence.voice, sentence.faceAnim, sentence.bodyAnim, sentence.eyeAnim, sentence.cheekAnim, sentence.isLoop, sentence.endedToIdle);
                yield return new WaitForSeconds(TALK_SENTENCE_INTERVAL_TIME_SEC);
            }
        }

        IEnumerator TalkSentence(StandingUnit speaker, string voice, string faceAnim, string bodyAnim, string eyeAnim, string cheekAnim, bool isLoop, bool endedToIdle)
        {
            // An empty voice throws, which ends the whole talk through the Finally in Talk.
            if (string.IsNullOrEmpty(voice))
            {
                throw new Exception("ボイスが空");
            }

            // Releases the previous sentence's voice before the next one starts.
            standingUnitTalk.DisposeSafe();
            standingUnitTalk = new StandingUnitTalk(speaker);

            standingUnitTalk.Talk(voice);
            speaker.SetFaceAnimation(faceAnim, isLoop, endedToIdle, false, true);
            speaker.SetBodyAnimation(bodyAnim, isLoop, endedToIdle, false, true);

            // An empty eye or cheek animation falls back to the unit's default animation.
            if (string.IsNullOrEmpty(eyeAnim)) speaker.SetEyeAnimation(StandingUnit.DEFAULT_EYE_ANIM, false);
            else               speaker.SetEyeAnimation(eyeAnim, false);

            if (string.IsNullOrEmpty(cheekAnim)) speaker.SetCheekAnimation(StandingUnit.DEFAULT_CHEEK_ANIM, false);
            else                speaker.SetCheekAnimation(cheekAnim, false);

            // Polled once per frame until the voice has finished.
            while (standingUnitTalk.IsPlaying)
            {
                yield return null;
            }
        }


        public override void Close(PageType destination)
        {
            base.Close(destination);
            AccordionMenuPresenter.Instance.SetCampaign(false);

            BackgroundManager.Instance.ZoomOut();

            // The view may be null here; when it is present, the units return to their default
            // animation before it hides.
            if (view != null)
            {                
                view.UnitArea.SpineUnitOne?.SetDefaultAnimation();
                view.UnitArea.SpineUnitTwo?.SetDefaultAnimation();
                view.Hide();
            }

            // Releases the page subscriptions and any talk still running.
            Dispose();
        }

        public void Dispose()
        {
            // On the first Open, both fields may still be null when this runs.
            pageDisposables.DisposeSafe();

            talkDisposable.DisposeSafe();
        }
    }
}
