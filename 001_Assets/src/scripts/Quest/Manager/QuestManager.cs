/*
 * Runs the quest scene. When scene data arrives it initializes the injected model and wires the
 * state machine's presenter transitions, each keyed on model.CurrentState. It then preloads quest
 * resources and sounds while reporting combined progress to the loading screen, and starts the
 * machine at the quest-start presenter. Update ticks the machine every frame unless the model
 * reports failure. Static helpers wrap the server calls for start, return, fail, retire, continue
 * and tutorial progress, raising a touch guard until the response arrives. Instance methods track
 * sound effects for pausing, build the pause popup from live actor state, and retire to the home
 * scene.
 */
using Google.Protobuf.Collections;
using Spy.Quest;
using Jallalio.Model;
using Jallalio.Quest.Model;
using Jallalio.Quest.Pause;
using Jallalio.Tutorial;
using Jallalio.UI;
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Google.Protobuf;
using CodeStage.AntiCheat.ObscuredTypes;
using Jallalio.Quest.UI;
using Jallalio.FSM;
using Jallalio.Networking;
using Tutorial = Jallalio.Tutorial;

namespace Jallalio.Quest {
    public class QuestManager : SceneManagerBase {
        /// <summary>
        /// Assigned in Awake to the most recently awakened manager and null before that.
        /// TutorialClearAPI ties its subscription to this instance's GameObject, so it needs a live
        /// manager.
        /// </summary>
        public static QuestManager Instance {
            get { return instance; }
        }
        /// <summary>
        /// Written only by GetContinueCrystalAPI from the server response. Being a static int, it
        /// reads 0 until that call has delivered a value.
        /// </summary>
        public static int ContinueCrystalAmount { get; private set; }

        /// <summary>
        /// The model, view, state machine and every presenter come from Zenject injection. Each
        /// presenter acts as one state, and SetTransition links them into the quest flow.
        /// </summary>
        [Inject]
        QuestModel model;
        [Inject]
        QuestView view;
        [Inject]
        FiniteStateMachine fsm;
        [Inject]
        QuestStartPresenter questStartPresenter;
        [Inject]
        ToNextWavePresenter toNextWavePresenter;
        [Inject]
        WaveStartPresenter waveStartPresenter;
        [Inject]
        WaveEndPresenter waveEndPresenter;
        [Inject]
        QuestClearPresenter questClearPresenter;
        [Inject]
        ResultPresenter resultPresenter;
        [Inject]
        BattleStartPresenter battleStartPresenter;
        [Inject]
        BattleFlowPresenter battleFlowPresenter;
        [Inject]
        BattleActionPresenter battleActionPresenter;
        [Inject]
        BattleWinPresenter battleWinPresenter;
        [Inject]
        SneakingStartPresenter sneakingStartPresenter;
        [Inject]
        SneakingSuccessPresenter sneakingSuccessPresenter;
        [Inject]
        SneakingFailedPresenter sneakingFailedPresenter;
        [Inject]
        BranchStartPresenter branchStartPresenter;

        static QuestManager instance = null;

        /// <summary>
        /// PlaySE appends every playback here and nothing in this class removes entries.
        /// PausePlayingSE therefore reaches every effect played through this manager since it was
        /// created.
        /// </summary>
        private List<CriAtomExPlayback> playingSE = new List<CriAtomExPlayback>();

        /// <summary>
        /// Scene-loading hook from the base class. It receives the keyed data dictionary handed
        /// over at scene change.
        /// </summary>
        public override void OnDataLoaded(IReadOnlyDictionary<string, object> data) {
            Initialize(data);
        }

        /// <summary>
        /// The model must be initialized first, because GetDownloadAssets reads QuestId, Deck,
        /// ItemModelList and TutorialData from it. The state machine only starts once every asset
        /// has finished preloading.
        /// </summary>
        private void Initialize(IReadOnlyDictionary<string, object> data) {
            model.Initialize(data);

            SetTransition();

            // The download progress bar is hidden during the tutorial and shown otherwise.
            Loading.Instance.SetActiveDownloadProgress(!model.IsTutorial);
            // NotifyOnSceneInitialized runs before StartFSM, so the scene reports itself ready
            // just as the first state begins. AddTo disposes the subscription with this
            // GameObject.
            GetDownloadAssets().Do(progress => {
                Loading.Instance.SetDownloadProgress(progress);
            }).DoOnCompleted(() => {
                NotifyOnSceneInitialized();
                fsm.StartFSM(questStartPresenter);
            }).Subscribe().AddTo(gameObject);
        }

        /// <summary>
        /// Splits the progress bar into two halves. Resource progress p is reported as p*0.5 and
        /// sound progress as 0.5+p*0.5, so resources finishing shows 0.5 and sound at 0.4 shows
        /// 0.7. Returning the inner subscription lets disposal of the outer observable cancel the
        /// preload chain.
        /// </summary>
        private IObservable<float> GetDownloadAssets() {
            return Observable.Create<float>(observer => {
                return QuestResourceManager.PreLoadQuestResources(model.QuestId, model.Deck.members, model.ItemModelList.Select(i => i.Id).ToArray(), model.TutorialData, gameObject)
                .Do(p => observer.OnNext(p * 0.5f))
                .SelectMany(_ =>
                     QuestResourceManager.PreLoadQuestSound(model.QuestId, model.Deck.members, model.TutorialData)
                    .Do(p => observer.OnNext(0.5f + p * 0.5f))
                ).AsSingleUnitObservable()
                .DoOnCompleted(() => observer.OnCompleted())
                .Subscribe();
            });
        }

        /// <summary>
        /// Builds the transition graph. The flow runs quest start, next wave, wave start, then one
        /// of sneaking, battle or branch, then wave end, which loops back to the next wave or goes
        /// to clear and result. Every predicate only compares model.CurrentState, and each
        /// SetTransition returns its presenter so calls chain.
        /// </summary>
        private void SetTransition() {
            questStartPresenter
                .SetTransition(
                    toNextWavePresenter,
                    (() => { return model.CurrentState == QuestState.ToNextWave; })
                );
            toNextWavePresenter
                .SetTransition(
                    waveStartPresenter,
                    (() => { return model.CurrentState == QuestState.WaveStart; })
                );
            // A wave branches three ways, depending on which start state the model holds.
            waveStartPresenter
                .SetTransition(
                    sneakingStartPresenter,
                    (() => { return model.CurrentState == QuestState.SneakingStart; })
                )
                .SetTransition(
                    battleStartPresenter,
                    (() => { return model.CurrentState == QuestState.BattleStart; })
                )
                .SetTransition(
                    branchStartPresenter,
                    (() => { return model.CurrentState == QuestState.BranchStart; })
                );
            // This is the per-wave loop. Wave end returns to ToNextWave for another wave, or moves
            // on to QuestClear.
            waveEndPresenter
                .SetTransition(
                    toNextWavePresenter,
                    (() => { return model.CurrentState == QuestState.ToNextWave; })
                )
                .SetTransition(
                    questClearPresenter,
                    (() => { return model.CurrentState == QuestState.QuestClear; })
                );
            questClearPresenter
                .SetTransition(
                    resultPresenter,
                    (() => { return model.CurrentState == QuestState.Result; })
                );
            battleStartPresenter
                .SetTransition(
                    battleFlowPresenter,
                    (() => { return model.CurrentState == QuestState.BattleFlow; })
                );
            // Battle flow and battle action alternate with each other until the model reaches
            // BattleWin.
            battleFlowPresenter
                .SetTransition(
                    battleActionPresenter,
                    (() => { return model.CurrentState == QuestState.BattleAction; })
                )
                .SetTransition(
                    battleWinPresenter,
                    (() => { return model.CurrentState == QuestState.BattleWin; })
                );
            battleActionPresenter
                .SetTransition(
                    battleFlowPresenter,
                    (() => { return model.CurrentState == QuestState.BattleFlow; })
                )
                .SetTransition(
                    battleWinPresenter,
                    (() => { return model.CurrentState == QuestState.BattleWin; })
                );
            battleWinPresenter
                .SetTransition(
                    waveEndPresenter,
                    (() => { return model.CurrentState == QuestState.WaveEnd; })
                );
            sneakingStartPresenter
                .SetTransition(
                    sneakingSuccessPresenter,
                    () => { return model.CurrentState == QuestState.SneakingSuccess; }
                )
                .SetTransition(
                    sneakingFailedPresenter,
                    () => { return model.CurrentState == QuestState.SneakingFailed; }
                );
            sneakingSuccessPresenter
                .SetTransition(
                    waveEndPresenter,
                    (() => { return model.CurrentState == QuestState.WaveEnd; })
                );
            // A failed sneak either ends the wave directly or falls through into a battle.
            sneakingFailedPresenter
                .SetTransition(
                    waveEndPresenter,
                    (() => { return model.CurrentState == QuestState.WaveEnd; })
                )
                .SetTransition(
                    battleStartPresenter,
                    (() => { return model.CurrentState == QuestState.BattleStart; })
                );
            branchStartPresenter.SetTransition(
                waveEndPresenter,
                () => { return model.CurrentState == QuestState.WaveEnd; }
            );
        }

        /// <summary>
        /// While IsFailed is true the state machine is not ticked, so the quest flow stays frozen
        /// in its current state.
        /// </summary>
        private void Update() {
            if (model.IsFailed.Value) return;

            fsm.UpdateState();
        }

        #region クエストシーン開始
        /// <summary>
        /// Shows the loading screen with tips and the progress bar, then packs the DTO fields under
        /// Constants keys and changes to the Quest scene. Any code reading the dictionary must use
        /// the same keys.
        /// </summary>
        public static void QuestStart(QuestStartDTO dto) {
            Loading.Instance.Show(LoadingType.Tips);
            Loading.Instance.SetActiveDownloadProgress(true);

            var data = new Dictionary<string, object>();
            data.Add(Constants.DATA_KEY_QUEST_ID, dto.QuestId);
            data.Add(Constants.DATA_KEY_TOKEN, dto.Token);
            data.Add(Constants.DATA_KEY_DECK_NO, dto.DeckNo);
            data.Add(Constants.DATA_KEY_FRIEND, dto.Friend);
            data.Add(Constants.DATA_KEY_ENEMY_DROP, dto.EnemyItemDropList);
            data.Add(Constants.DATA_KEY_GIMMICK_DROP, dto.GimmickItemDropList);
            data.Add(Constants.DATA_KEY_QUEST_ITEM, dto.ItemIdList);
            data.Add(Constants.DATA_KEY_BACK_TO_HOME, dto.BackToHome);
            LevelManager.Instance.ChangeTo(LevelManager.SceneType.Quest, data);
        }

        /// <summary>
        /// TouchGuard is shown as soon as this is called, but the request starts only when the
        /// returned observable is subscribed. A null friend is sent as user id 0, and Take(1) keeps
        /// only the first response. The token in the DTO comes from the server.
        /// </summary>
        public static IObservable<QuestStartDTO> QuestStartAPI(int questId, int deckNo, FriendUserUIModel friend, BackToHomeModel backToHome, int[] itemIdList) {
            TouchGuard.Instance.Show();

            var friendUserId = friend == null ? 0 : friend.UserId;
            return Observable.Create<QuestStartDTO>(observer => {
                return API.QuestStart(questId, deckNo, friendUserId, itemIdList).Take(1)
                .Subscribe(res => {
                    TouchGuard.Instance.Hide();
                    LocalUser.Instance.Update(res.Response.TUserWorker);
                    // Groups enemy drops by wave. Drops for waves 1, 1, 2 become {1: [a, b], 2:
                    // [c]}, keeping response order within each list.
                    var enemyItemDrop = new Dictionary<int, List<QuestEnemyItemDropModel>>();
                    foreach (var drop in res.Response.EnemyDropList) {
                        var waveId = drop.WaveId;
                        if (!enemyItemDrop.ContainsKey(waveId)) {
                            var list = new List<QuestEnemyItemDropModel>();
                            enemyItemDrop.Add(waveId, list);
                        }
                        var model = new QuestEnemyItemDropModel(
                            waveId, drop.EnemyGroupId, drop.EnenmyId, drop.PositionId
                        );
                        enemyItemDrop[waveId].Add(model);
                    }
                    // Only the first gimmick drop per wave is kept. Later entries with the same
                    // WaveId are skipped by the ContainsKey check.
                    var gimmickItemDrop = new Dictionary<int, QuestGimmickItemDropModel>();
                    foreach (var drop in res.Response.GimmickDropList) {
                        if (!gimmickItemDrop.ContainsKey(drop.WaveId)) {
                            var model = new QuestGimmickItemDropModel(
                                drop.WaveId, drop.DropNum
                            );
                            gimmickItemDrop.Add(drop.WaveId, model);
                        }
                    }
                    // Boost items are cleared before the DTO for the new quest is emitted.
                    QuestItemManager.ClearBoostItem();
                    var dto = new QuestStartDTO(
                        questId,
                        res.Response.Token,
                        deckNo,
                        friend,
                        enemyItemDrop,
                        gimmickItemDrop,
                        backToHome,
                        itemIdList,
                        res.ResponseStatusCode
                    );
                    observer.OnNext(dto);
                    observer.OnCompleted();
                });
            });
        }

        /// <summary>
        /// Rebuilds start data for a quest already in progress. The passed-in token is reused,
        /// while deck number and item ids come from the response. BackToHome is null, and the
        /// friend is null when the response carries no user profile.
        /// </summary>
        public static IObservable<QuestStartDTO> QuestReturnAPI(int questId, string token) {
            TouchGuard.Instance.Show();

            return Observable.Create<QuestStartDTO>(observer => {
                return API.QuestReturn(questId, token).Take(1)
                .Subscribe(res => {
                    TouchGuard.Instance.Hide();
					var userProfile = res.Response.UserProfile;
                    FriendUserUIModel friendUser = null;
                    if (userProfile != null) {
                        friendUser = new FriendUserUIModel(
                            userProfile.UserId,
                            userProfile.ViewUserId,
                            userProfile.Name,
                            userProfile.Comment,
                            userProfile.Lv,
                            userProfile.LastLogin,
                            userProfile.HomeUnitId1,
                            userProfile.HomeBackgroundId,
                            userProfile.FriendUnitId,
                            userProfile.FriendUnitRarity,
                            userProfile.FriendPoint);
                    }
                    // Groups enemy drops per wave and keeps the first gimmick drop per wave, the
                    // same way QuestStartAPI does.
                    var enemyItemDrop = new Dictionary<int, List<QuestEnemyItemDropModel>>();
                    foreach (var drop in res.Response.EnemyDropList) {
                        var waveId = drop.WaveId;
                        if (!enemyItemDrop.ContainsKey(waveId)) {
                            var list = new List<QuestEnemyItemDropModel>();
                            enemyItemDrop.Add(waveId, list);
                        }
                        var model = new QuestEnemyItemDropModel(
                            waveId, drop.EnemyGroupId, drop.EnenmyId, drop.PositionId
                        );
                        enemyItemDrop[waveId].Add(model);
                    }
                    var gimmickItemDrop = new Dictionary<int, QuestGimmickItemDropModel>();
                    foreach (var drop in res.Response.GimmickDropList) {
                        if (!gimmickItemDrop.ContainsKey(drop.WaveId)) {
                            var model = new QuestGimmickItemDropModel(
                                drop.WaveId, drop.DropNum
                            );
                            gimmickItemDrop.Add(drop.WaveId, model);
                        }
                    }
                    var dto = new QuestStartDTO(
                        questId,
                        token,
                        res.Response.DeckNo,
                        friendUser,
                        enemyItemDrop,
                        gimmickItemDrop,
                        null,
                        res.Response.ItemIdList.ToArray(),
                        res.ResponseStatusCode
                    );
                    observer.OnNext(dto);
                    observer.OnCompleted();
                });
            });
        }
        #endregion

        #region クエスト終了
        /// <summary>
        /// Each wave and used-item entry is forwarded to the server as an int pair. The local
        /// user's resources are then updated from the result before the single Unit is emitted.
        /// </summary>
        public static IObservable<Unit> QuestFailAPI(int questId, int deckNo, string token,
            Tuple<int, int>[] waveList, Tuple<int, int>[] useItemList) {
            TouchGuard.Instance.Show();

            return Observable.Create<Unit>(observer => {
                return API.QuestFail(questId, deckNo, token, waveList, useItemList).Take(1)
                .Subscribe(res => {
                    TouchGuard.Instance.Hide();
                    LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        /// <summary>
        /// The resource update is applied only when the response includes one, since it may be null
        /// here.
        /// </summary>
        public static IObservable<Unit> QuestRetireAPI(int questId, Tuple<int, int>[] useItemList) {
            TouchGuard.Instance.Show();

            return Observable.Create<Unit>(observer => {
                return API.QuestRetire(questId, useItemList).Take(1)
                .Subscribe(res => {
                    TouchGuard.Instance.Hide();
                    if (res.Response.UpdateResourceResult != null) {
                        LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                    }                    
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        /// <summary>
        /// The amount is stored before OnNext, so subscribers can read ContinueCrystalAmount inside
        /// their handler.
        /// </summary>
        public static IObservable<Unit> GetContinueCrystalAPI(int questId, string token) {
            TouchGuard.Instance.Show();

            return Observable.Create<Unit>(observer => {
                return API.GetContinueCrystal(questId, token).Take(1)
                .Subscribe(res => {
                    ContinueCrystalAmount = res.Response.ContinueCrystalAmount;
                    TouchGuard.Instance.Hide();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }

        /// <summary>
        /// On success the local resources are updated from the response.
        /// </summary>
        public static IObservable<Unit> QuestContinueAPI(int questId, string token) {
            TouchGuard.Instance.Show();

            return Observable.Create<Unit>(observer => {
                return API.QuestContinue(questId, token).Take(1)
                .Subscribe(res => {
                    TouchGuard.Instance.Hide();
                    LocalUser.Instance.UpdateResource(res.Response.UpdateResourceResult);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });
        }
        #endregion

        #region Tutorial
        /// <summary>
        /// Sends tutorial progress 30, then updates the local user from the response. The tutorial
        /// restarts from the status now stored on the local user.
        /// </summary>
        public static void TutorialClearAPI(TutorialStatus nextStatus) {
            Loading.Instance.Show(LoadingType.Tips);
            TouchGuard.Instance.Show();
            API.TutorialUpdateProgress(30)
            .Subscribe(res => {
                LocalUser.Instance.Update(res.Response.TUser);
                TutorialManager.Instance.StartByStatus(LocalUser.Instance.UserTutorial.TutorialStatus.Value);
                TouchGuard.Instance.Hide();
            }).AddTo(instance.gameObject);
        }
        #endregion

        #region Sound
        /// <summary>
        /// Keeps the playback handle so PausePlayingSE can pause or resume it later.
        /// </summary>
        public void PlaySE(string cueName) {
            playingSE.Add(SoundManager.Instance.PlaySE(cueName));
        }

        /// <summary>
        /// The sw flag is forwarded unchanged to every tracked playback.
        /// </summary>
        public void PausePlayingSE(bool sw) {
            foreach (var playback in playingSE) {
                playback.Pause(sw);
            }
        }
        #endregion

        /// <summary>
        /// Publishes this manager as Instance and turns touch effects on for the quest scene.
        /// </summary>
        void Awake() {
            instance = this;
            TouchEffectManager.Instance.SetEnabled(true);
        }

        /// <summary>
        /// Stops coroutines and all sound effects, and calls PausePlayingSE(false) so no tracked
        /// playback stays paused. It then disposes the model and the state machine.
        /// </summary>
        void OnDestroy() {
            StopAllCoroutines();
            SoundManager.Instance.StopSEAll();
            PausePlayingSE(false);
            model.DisposeSafe();
            fsm.DisposeSafe();
        }

        void OnApplicationPause(bool pause) {
        }

        #region Pause
        /// <summary>
        /// Time is paused before the popup opens and restarted by the popup's close callback. The
        /// ally and enemy status shown in the popup come from the live actors in ActorManager.
        /// </summary>
        public void OpenPausePopup() {
            TimeManager.Instance.Pause();
            QuestPausePresenter presenter = model.GetPausePresenter();

            int waveNo = model.QuestId;

            Actors ourActors = ActorManager.Instance.MyActors;
            Actors enemyActors = ActorManager.Instance.EnemyActors;

            var pauseUnitList = ourActors.Select(buddy => {
                // Each ally's main actor is cast to MyActor for its unit model. Enemies are cast
                // to EnemyActor the same way below.
                var myActor = (MyActor)buddy.MainActor;
                ObscuredInt currentHp = buddy.CurrentHp.Value;
                ObscuredInt maxHp = buddy.MaxHp.Value;
                ObscuredFloat currentSp = buddy.CurrentSp.Value;
                ObscuredInt maxSp = buddy.MaxSp.Value;
                UserUnitModel userUnitModel = myActor.UnitModel;

                List<StatusAilmentType> currentAilments = buddy.CurrentAilments();
                List<ParameterType> currentBuffs = buddy.CurrentBuffs();
                List<ParameterType> currentDebuffs = buddy.CurrentDebuffs();
                List<EffectType> currentOtherEffects = buddy.CurrentOtherEffects();

                StatusEffectDTO statusEffectDTO = new StatusEffectDTO(
                    currentAilments: currentAilments,
                    currentBuffs: currentBuffs,
                    currentDebuffs: currentDebuffs,
                    currentOtherEffects: currentOtherEffects
                );

                // SP is held as a float and cast to int, which truncates toward zero, so 12.7 is
                // shown as 12.
                return new PauseUnitDTO(userUnitModel, currentHp, maxHp, (int)currentSp, maxSp, statusEffectDTO);
            });

            // With no enemies, or a null enemy set, the popup receives a null enemy sequence
            // instead of an empty one.
            var pauseEnemyList = enemyActors.IsNullOrNotAny() ? default(IEnumerable<PauseEnemyDTO>) : enemyActors.
                Select(buddy => {

                    var enemyActor = (EnemyActor)buddy.MainActor;
                    ObscuredInt currentHp = buddy.CurrentHp.Value;
                    ObscuredInt maxHp = buddy.MaxHp.Value;

                    List<StatusAilmentType> currentAilments = buddy.CurrentAilments();
                    List<ParameterType> currentBuffs = buddy.CurrentBuffs();
                    List<ParameterType> currentDebuffs = buddy.CurrentDebuffs();
                    List<EffectType> currentOtherEffects = buddy.CurrentOtherEffects();


                    int enemyModelId = enemyActor.EnemyModelId;
                    int index = enemyActor.Index;
                    string name = enemyActor.Name;
                    int style = enemyActor.Style;

                    var statusEffectDTO = new StatusEffectDTO(
                        currentAilments: currentAilments,
                        currentBuffs: currentBuffs,
                        currentDebuffs: currentDebuffs,
                        currentOtherEffects: currentOtherEffects
                    );

                    return new PauseEnemyDTO(
                        enemyModelId: enemyModelId,
                        order: index,
                        name: name,
                        style: style,
                        currentHp: currentHp,
                        maxHp: maxHp,
                        statusEffects: statusEffectDTO
                    );
                });

            // Backing out to home from the popup calls Retire.
            presenter.Open(
                questId: waveNo,
                units: pauseUnitList,
                enemies: pauseEnemyList,
                onBackHome: Retire,
                onClose: TimeManager.Instance.Restart
            );
        }

        /// <summary>
        /// Reports the items used so far to the server as a retirement, and changes to the home
        /// scene once the response arrives.
        /// </summary>
        void Retire() {
            QuestRetireAPI(model.QuestId, ScoreEvent.Instance.GetUseItemList.ToArray()).Subscribe(_ => {
                ChangeToHome();
            }).AddTo(gameObject);
        }

        /// <summary>
        /// Passes the model's BackToHome under the literal key back_to_home_model.
        /// TimeManager.Reset is handed to the scene change along with the data.
        /// </summary>
        public void ChangeToHome() {
            var data = new Dictionary<string, object>();
            data.Add("back_to_home_model", model.BackToHome);
            Loading.Instance.Show(LoadingType.Tips);
            LevelManager.Instance.ChangeTo(
                LevelManager.SceneType.Home,
                TimeManager.Instance.Reset,
                data
            );
        }
        #endregion
    }
}
