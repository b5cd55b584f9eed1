/*
 * Runs the gacha summon animation screen. Create builds the view under the default canvas with a
 * hidden result-effect child. InitView loads effect prefabs and sprites, reports their combined
 * progress, and on completion calls Init. Init sets animator parameters, shows only the chosen
 * lever, builds drag streams in this view's local coordinates, creates the skip button and
 * subscribes to the result effect's sound and end signals. Callers then move the lever with
 * SetLeverGroupTransform, advance scenes through the Tap trigger, and show the still result with
 * SetStillInfoStruct followed by Scene4StillEffect, during which IsTriggerGuard turns taps into
 * trigger resets. Sounds are kept by cue name in playbacks, so replaying a cue stops its earlier
 * playback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using UniRx;
using UniRx.Triggers;
using Jallalio.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Jallalio.Home.Gacha
{
    public class GachaEffectView : AnimationEventComponent
    {
        /// <summary>
        /// Drag screen positions are converted into this rect's local space, so the values from the
        /// On*DragAsObservable streams are relative to it.
        /// </summary>
        [SerializeField]
        private RectTransform myRect;

        /// <summary>
        /// 召喚開始ボタン
        /// </summary>
        [SerializeField]
        private ButtonEx animStartBtn;

        /// <summary>
        /// 召喚結果ボタン
        /// </summary>
        [SerializeField]
        private ButtonEx resultBtn;

        /// <summary>
        /// 静止時キャラ(レア、SR、SSR)
        /// </summary>
        [SerializeField]
        private UnitCard unitCard;

        /// <summary>
        /// 0: N, 1: SR, 2: SSR 
        /// </summary>
        [SerializeField, Header("0: N, 1: SR, 2: SSR ")]
        private RectTransform[] rectLevers;

        /// <summary>
        /// 選ばれるレバー用の小道具
        /// </summary>
        [SerializeField]
        private RectTransform rectProp;

        /// <summary>
        /// 選ばれるレバー用の影
        /// </summary>
        [SerializeField]
        private RectTransform rectShadow;

        /// <summary>
        /// シーン4 静止画グループ
        /// </summary>
        [SerializeField]
        private GameObject goScene4;

        [SerializeField]
        private GachaSpriteSetter spriteSetter;

        [SerializeField]
        private GachaPrefabSetter prefabSetter;

        /// <summary> TouchUp </summary>
        public IObservable<Unit> OnClickResultBtn => resultBtn.OnClickAsObservable();

        /// <summary> EventTrigger </summary>
        public ObservableEventTrigger EventTrigger { get; private set; }

        /// <summary> EventTriggerのOnBeginDrag </summary>
        private IObservable<Vector2> onBeginDrag;

        /// <summary> EventTriggerのOnBeginDrag </summary>
        public IObservable<Vector2> OnBeginDragAsObservable => onBeginDrag;

        /// <summary> EventTriggerのOnDrag </summary>
        private IObservable<Vector2> onDrag;

        /// <summary> EventTriggerのOnDrag </summary>
        public IObservable<Vector2> OnDragAsObservable => onDrag;

        /// <summary> EventTriggerのOnEndDrag </summary>
        private IObservable<Vector2> onEndDrag;

        /// <summary> EventTriggerのOnEndDrag </summary>
        public IObservable<Vector2> OnEndDragAsObservable => onEndDrag;

        /// <summary> ステートマシーン </summary>
        public ObservableStateMachineTrigger[] triggers { get; private set; }

        /// <summary> 毎フレーム </summary>
        public IObservable<Unit> OnUpdateEveryTime => this.UpdateAsObservable();

        /// <summary> スキップボタン(Sceneごとに変わる) </summary>
        public ButtonEx skipBtn { get; private set; }

        public ScreenFade screenFade { get; private set; }

        /// <summary>
        /// Data for the still-image result, stored by SetStillInfoStruct and read by
        /// InstantiateStillEffect; IsSkip is stored but not passed on to the result effect.
        /// </summary>
        public struct StillInfo
        {
            public int Rarity;
            public int UnitID;
            public int CharacterID;
            public string NickName;
            public int Style;
            public bool IsSkip;
            public bool IsNewUnit;
            public string Flaver;
        }

        #region LeverParams

        private static readonly float LEVER_MAX_DISTANCE = 219;           // レバー上画像の最大移動値

        private static readonly float PROP_MAX_DISTANCE = 196;            // レバー下画像の最大移動値

        private static readonly float LEVER_SHADOW_MAX_DISTANCE_Y = 185;  // レバー影画像の最大移動値(Y方向)

        private static readonly float LEVER_SHADOW_MAX_DISTANCE_X = 3.4f; // レバー影画像の最大移動値(X方向)

        private static readonly float SCALE_RANGE = 0.1f;                 // レバー画像の最大スケール差

        /// <summary>
        /// Captured in Init before any drag; lever offsets are always computed from these rather
        /// than from the current position, so a rate of 0 returns each image to where it started.
        /// </summary>
        private Vector2 leverDefaultPos;     // レバー上画像の最初の位置

        private Vector2 propDefaultPos;      // レバー下画像の最初の位置

        private Vector2 leverShadowDefaultPos;// レバー影画像の最初の位置

        #endregion
        /// <summary>
        /// Created by InstantiateGachaStartUI under the front parent and destroyed once the lever
        /// reaches full pull.
        /// </summary>
        private GameObject goGachaStartUI;  // レバーを動かす場所に出したレバーのUI

        private GameObject goSkip;          // スキップボタン

        /// <summary>
        /// Set by Create and kept inactive until InstantiateStillEffect shows it.
        /// </summary>
        private GachaResultEffect gachaResultEffect;    // シーン4で表示するエフェクト

        private Adv.AdvPresenter advPresenter;

        /// <summary>
        /// True from InstantiateStillEffect until the result effect reports its end, or until
        /// ResetStillUI clears it with state 5; while it is true, taps clear the Tap trigger
        /// instead of setting it.
        /// </summary>
        private bool IsTriggerGuard = false;

        /// <summary>
        /// Index into rectLevers, one less than the lever type passed to InitView.
        /// </summary>
        private int targetLeverType;

        private int currentUnitRarity;

        private GachaEffectView.StillInfo stillInfo;

        /// <summary>
        /// These mirror the animator's Tap trigger and DoorAction bool as set through this class,
        /// so repeated set or reset calls are skipped.
        /// </summary>
        private bool IsTapTriggerActive = false;
        private bool IsDoorActionActive = false;
        private bool IsTutorial = false;

        /// <summary>
        /// Once SkipFadeOut sets this, nothing in this class clears it, so PlayScene3SE stays
        /// silent for the rest of this view's life.
        /// </summary>
        private bool scene3SELock = false;  // SkipFadeOutしたらシーン３のSEを鳴らせなくする。

        /// <summary>
        /// Holds Init's subscriptions to the result effect; disposed in OnDestroy.
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        /// Created in InitView, so PlaySE and PlayVoice must not run before InitView has been
        /// called.
        /// </summary>
        private Dictionary<string, CriAtomExPlayback> playbacks;    // 鳴らしているSEをcueName, Playbackで管理

        /// <summary>
        /// Expects the GachaAnimation prefab to carry a GachaEffectView; the returned view still
        /// needs InitView before use.
        /// </summary>
        public static GachaEffectView Create()
        {
            GameObject main = GameObject.Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaAnimation"));
            var viewer = main.GetComponent<GachaEffectView>();

            viewer.transform.SetParent(CanvasManager.Instance.DefaultCanvas.transform,false);

            GameObject go = GameObject.Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaResultEffect"));
            go.transform.SetParent(viewer.transform, false);
            // After SetParent the new effect is the last child, and childCount - 2 moves it one
            // place earlier. With 6 children it goes to index 4, so the previously last child
            // keeps drawing above it.
            go.transform.SetSiblingIndex(viewer.transform.childCount - 2);  // 静止画エフェクトは最後から２th で

            viewer.gachaResultEffect = go.GetComponent<GachaResultEffect>();
            viewer.gachaResultEffect.gameObject.SetActive(false);

            return viewer;
        }

        /// <summary>
        /// レバーの種類を決める。今回のエフェクトの基となる、有用なデータを入れる。
        /// </summary>
        /// <param name="leverType"></param>
        public IObservable<float> InitView(int leverType, int Scene3Route, int firstUnitEffectType, bool isTutorial = false)
        {
            IsTutorial = isTutorial;
            // A fresh dictionary per InitView, so cues from an earlier run are no longer tracked.
            playbacks = new Dictionary<string, CriAtomExPlayback>();

            // Both sources must emit before anything is reported, and prefab progress weighs nine
            // times as much as sprite progress. Prefabs at 0.5 and sprites at 1 give (0.9 + 0.2) /
            // 2 = 0.55, and both at 1 give 1. Init runs only when the combined stream completes,
            // so nothing it sets up exists before then.
            return Observable.CombineLatest<float, float, float>(
                    prefabSetter.InstantiateGachaEffect(leverType, Scene3Route), // 必要なエフェクトを作る。
                    spriteSetter.SetSprites(), // 更新が必要な画像を取得する。
                    (p1, p2) => (p1 * 1.8f + p2 * 0.2f) / 2f)
                .Select(p => p)
                .DoOnCompleted(() => Init(leverType, Scene3Route, firstUnitEffectType));  // 全部揃ったら、Initを行う
        }

        /// <summary>
        /// 画面クリックした時の処理
        /// </summary>
        public void TriggerTapWithGuard()
        {
            // While the still result is showing, a tap clears a pending Tap instead of advancing
            // the animation.
            if (IsTriggerGuard)
            {
                ResetTrigger();

                return;
            }

            SetTrigger();
        }

        /// <summary>
        /// Sets the Tap trigger only once until ResetTrigger clears the flag;
        /// SetLeverGroupTransform relies on this when it is called repeatedly at full pull.
        /// </summary>
        private void SetTrigger()
        {
            if (IsTapTriggerActive) { return; }

            SetTrigger("Tap");
            IsTapTriggerActive = true;
        }

        /// <summary>
        /// Does nothing unless Tap was set through SetTrigger, so extra calls have no effect.
        /// </summary>
        private void ResetTrigger()
        {
            if (!IsTapTriggerActive) { return; }

            ResetTrigger("Tap");
            IsTapTriggerActive = false;
        }

        /// <summary>
        ///  扉アクションのBool　を　Trueにする
        /// </summary>
        /// <returns></returns>
        public void SetDoorAction()
        {
            // The flag lets SetDoorAction and ResetDoorAction be called repeatedly without sending
            // the same value again.
            if (IsDoorActionActive) { return; }

            SetBool("DoorAction");
            IsDoorActionActive = true;
        }

        /// <summary>
        /// 扉アクションのBool　を　Falseにする
        /// </summary>
        /// <returns></returns>
        public void ResetDoorAction()
        {
            if (!IsDoorActionActive) { return; }

            ResetBool("DoorAction");
            IsDoorActionActive = false;
        }

        /// <summary>
        /// Must finish before any drag, lever, skip or still-image call, because those use the
        /// state it creates.
        /// </summary>
        private void Init(int leverType, int Scene3Route, int firstUnitEffectType)
        {
            if (animator == null)
            {
                UnityEngine.Debug.LogError("Animator is Null !! ");
            }

            disposables = new CompositeDisposable();

            SetActiveAnimStartBtn(false);
            SetActiveResultBtn(false);

            // Clears DoorAction only if it was set through this class earlier, since the flag
            // starts false.
            ResetDoorAction();

            SetInteger("LeverType", leverType);

            SetInteger("Scene3Route", Scene3Route);

            SetScene4Route(firstUnitEffectType);

            // leverType is expected to be 1 to rectLevers.Length; for example, 2 gives index 1,
            // the SR lever per the header. A value of 0 or one above the length makes
            // rectLevers[targetLeverType] go out of range below.
            targetLeverType = leverType - 1; // '-1'  is for create array key 

            // Only the chosen lever stays visible and all others are hidden.
            for (int i = 0; i < rectLevers.Length; i++)
            {
                rectLevers[i].gameObject.SetActive(i == targetLeverType);
            }

            // Positions are read now, before any drag, to serve as the zero point for
            // SetLeverGroupTransform and BounceLever.
            leverDefaultPos = rectLevers[targetLeverType].localPosition;
            propDefaultPos = rectProp.localPosition;
            leverShadowDefaultPos = rectShadow.localPosition;

            // タップ/ドラッグ取得用
            EventTrigger = gameObject.AddComponent<ObservableEventTrigger>();

            // ドラッグ開始時
            onBeginDrag =
                EventTrigger
                    .OnBeginDragAsObservable()
                    .Select(_ => Input.mousePosition) // マウスのポジションを返す
                    .Select(mousePosition =>
                    {
                        // Each drag stream ignores the event data, reads Input.mousePosition and
                        // converts it into myRect's local space with Camera.main. The streams are
                        // not subscribed here, so each subscriber gets its own hookup to the
                        // trigger.
                        Vector2 localPos = Vector2.zero;
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, mousePosition, Camera.main, out localPos);

                        return localPos;
                    });

            // ドラッグ中
            onDrag =
                EventTrigger
                    .OnDragAsObservable()
                    .Select(_ => Input.mousePosition) // マウスのポジションを返す
                    .Select(mousePosition =>
                    {
                        Vector2 localPos = Vector2.zero;
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, mousePosition, Camera.main, out localPos);

                        return localPos;
                    });

            // ドラッグが終わった時 ( ≒ タップ )
            onEndDrag =
                EventTrigger
                    .OnEndDragAsObservable()
                    .Select(_ => Input.mousePosition) // マウスのポジションを返す
                    .Select(mousePosition =>
                    {
                        Vector2 localPos = Vector2.zero;
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, mousePosition, Camera.main, out localPos);

                        return localPos;
                    });

            // 全てのステートマシンを取る
            triggers = animator.GetBehaviours<UniRx.Triggers.ObservableStateMachineTrigger>();

            // スキップボタン初期化
            goSkip = GameObject.Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaSkipBtn"));
            // Parented under the front parent rather than this view, so OnDestroy destroys it
            // separately; it stays hidden until SetActiveSkipBtn shows it.
            goSkip.transform.SetParent(CanvasManager.Instance.FrontParent, false);

            skipBtn = goSkip.GetComponent<ButtonEx>();
            goSkip.SetActive(false);

            // Clears result data from any earlier run, so a still shown before SetStillInfoStruct
            // uses default values.
            this.stillInfo = default;

            // 静止画エフェクトのSE再生
            gachaResultEffect.PlayResultEffectSE
                .Where(cueName => !string.IsNullOrEmpty(cueName))
                .Subscribe(cueName =>
                {
                    // The Where above drops the empty cue that the property starts with and that
                    // SetUnitInfo resets it to. That reset also lets the same cue fire again,
                    // since ReactiveProperty skips repeated values.
                    PlaySE(cueName);
                })
                .AddTo(disposables);

            // 静止画のレアリティ6表示時でのボイスの再生
            gachaResultEffect.PlayResultEffectVoice
                .Where(unitId => unitId != 0)
                .Subscribe(unitId =>
                {
                    // Unit ID 0 is the property's reset value and is filtered out.
                    PlayVoice(unitId);
                })
                .AddTo(disposables);

            // 静止画エフェクト終了時
            gachaResultEffect.IsEffectEnd
                .Where(flg => flg)
                .Subscribe(flg =>
                {
                    // Lifts the tap guard once the still-image animation reports its end, so the
                    // next tap sets Tap again.
                    IsTriggerGuard = false;
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// シーン4の演出を決める。
        /// </summary>
        /// <param name="route">Scene3で落ちる場所(0:木,1:吊るし か 2:キリン)</param>
        public void SetScene4Route(int route)
        {
            // Unlike LeverType, this can still be changed after Init.
            SetInteger("Scene4Route", route);
        }

        /// <summary>
        /// アニメーション開始ボタンの表示
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveAnimStartBtn(bool isActive)
        {
            animStartBtn.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// スキップボタンの表示
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveSkipBtn(bool isActive)
        {
            // チュートリアルはシーンが不可視でもスキップボタンを出さない
            if (IsTutorial) { return; }

            // In tutorials the call is ignored entirely; otherwise Init must already have created
            // goSkip.
            goSkip.SetActive(isActive);
        }

        /// <summary>
        /// アニメーション終了ボタンの表示
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveResultBtn(bool isActive)
        {
            resultBtn.gameObject.SetActive(isActive);
        }


        /// <summary>
        /// シーン4の画像の表示をオフにする。
        /// </summary>
        public void ResetScene4()
        {
            goScene4.SetActive(false);
        }

        /// <summary>
        /// レバーを動かす場所にレバーを見せる
        /// </summary>
        public void InstantiateGachaStartUI()
        {
            // Each call instantiates a new copy; only the latest one is kept in goGachaStartUI and
            // destroyed at full pull.
            goGachaStartUI = GameObject.Instantiate(ResourceLoader.Load<GameObject>("Prefabs/UI/Gacha/GachaLeverAnimation"));

            goGachaStartUI.transform.SetParent(CanvasManager.Instance.FrontParent, false);
        }

        /// <summary>
        /// レバー周りの画像の見かけをスワイプに合わせて動かす。
        /// </summary>
        /// <param name="distanceRate">drag or flickのの割合</param>
        public void SetLeverGroupTransform(float distanceRate)
        {
            // distanceRate 0 puts all three images at their starting positions and 1 puts them at
            // full pull. Values are not clamped, so anything beyond 1 moves them further.
            SetLeverRect(distanceRate);
            SetPropRect(distanceRate);
            SetLeverShadowRect(distanceRate);

            // レバーが最上部に来た時、レバーを非表示にしてTouchドキュメントを流す。
            if (distanceRate >= 1)
            {
                // Every call with a rate of 1 or more repeats this block. The Tap flag keeps the
                // trigger from being set twice, while PlaySE restarts the lever cue each time.
                GameObject.Destroy(goGachaStartUI);

                SetTrigger();

                PlaySE("GachaLever");
            }
        }

        /// <summary>
        /// レバー上部を動かす
        /// </summary>
        /// <param name="distanceRate"></param>
        private void SetLeverRect(float distanceRate)
        {
            // 動いた量
            float yValue = leverDefaultPos.y - LEVER_MAX_DISTANCE * distanceRate;

            // 大きさ
            float scale = SCALE_RANGE * distanceRate + 1;

            // For example, rate 0.5 moves the lever 109.5 down from its start and scales it to
            // 1.05, and rate 1 gives 219 and 1.1.
            rectLevers[targetLeverType].localPosition = new Vector2(leverDefaultPos.x, yValue); // 移動
            rectLevers[targetLeverType].localScale = new Vector2(scale, scale);                   // 縮尺
        }


        /// <summary>
        /// レバー下部を動かす
        /// </summary>
        /// <param name="distanceRate"></param>
        private void SetPropRect(float distanceRate)
        {
            // 動いた量
            float yValue = propDefaultPos.y - PROP_MAX_DISTANCE * distanceRate;

            // Rate 1 moves it 196 below its start; x stays at the start value.
            rectProp.localPosition = new Vector2(propDefaultPos.x, yValue); // 移動
        }

        /// <summary>
        /// レバーの影部を動かす
        /// </summary>
        /// <param name="distanceRate"></param>
        private void SetLeverShadowRect(float distanceRate)
        {
            // 動いた量
            float yValue = leverShadowDefaultPos.y - LEVER_SHADOW_MAX_DISTANCE_Y * distanceRate;
            // The shadow also drifts right; rate 1 gives 185 down, 3.4 right and scale 1.1.
            float xValue = leverShadowDefaultPos.x + LEVER_SHADOW_MAX_DISTANCE_X * distanceRate;

            // 大きさ
            float scale = SCALE_RANGE * distanceRate + 1;

            rectShadow.localPosition = new Vector2(xValue, yValue); // 移動
            rectShadow.localScale = new Vector2(scale, scale);        // 縮尺
        }

        /// <summary>
        /// レバーに勢いをつける
        /// </summary>
        public void BounceLever()
        {
            StartCoroutine(BounceLeverCR());
        }

        /// <summary>
        /// Keeps the lever's current y and puts x back at its start. Over nine frames it steps y by
        /// +5, -9, +6 and -2 on frames 2, 4, 7 and 9. The net offsets are +5, -4, +2 and 0, so it
        /// ends where it began.
        /// </summary>
        private IEnumerator BounceLeverCR()
        {
            RectTransform targetLever = rectLevers[targetLeverType];
            Vector2 destination = new Vector2(leverDefaultPos.x, targetLever.localPosition.y); // 移動後の場所

            for (int i = 1; i <= 9; i++)
            {
                yield return null;

                // 下がる->もっと下がる->上がる->下がる の順番。
                if (i == 2)
                {
                    destination.y += 5f;
                    targetLever.localPosition = destination;
                }
                else if (i == 4)
                {
                    destination.y -= 9f;
                    targetLever.localPosition = destination;
                }
                else if (i == 7)
                {
                    destination.y += 6f;
                    targetLever.localPosition = destination;
                }
                else if (i == 9)
                {
                    destination.y -= 2f;
                    targetLever.localPosition = destination;
                }
            }

            // The elevator SE starts one frame after the last step.
            yield return null;
            PlaySE("GachaElevator");
        }

        /// <summary>
        /// Must be called before Scene4StillEffect, whose still reads these values.
        /// </summary>
        public void SetStillInfoStruct(int rarity, int unitID, int characterID, string nickName, int style, bool isSkip, bool isNewUnit, string flaver)
        {
            stillInfo.Rarity = rarity;
            stillInfo.UnitID = unitID;
            stillInfo.CharacterID = characterID;
            stillInfo.NickName = nickName;
            stillInfo.Style = style;
            stillInfo.IsSkip = isSkip;
            stillInfo.IsNewUnit = isNewUnit;
            stillInfo.Flaver = flaver;   // シーン4でしか使用しない。
        }


        ///Scene4および、Scene4から分岐するエフェクトである、Scene5の終了時に静止画エフェクトを表示する。
        public void Scene4StillEffect()
        {
            InstantiateStillEffect();
        }

        /// <summary>
        /// 静止画エフェクトを開始する
        /// </summary>
        private void InstantiateStillEffect()
        {
            // Setting the guard and clearing any pending Tap means a tap left over from the
            // previous scene cannot advance the animator while the still is shown. Only
            // IsEffectEnd or ResetStillUI reopens taps.
            gachaResultEffect.gameObject.SetActive(true);

            // タップを1SEに定める。
            IsTriggerGuard = true;
            ResetTrigger();
            SetActiveResultBtn(true);
            // SetUnitInfo uses this rarity to pick unitInfos[rarity - 1], so it must be 1 or more.
            currentUnitRarity = stillInfo.Rarity;

            gachaResultEffect.SetUnitInfo(
                currentUnitRarity,
                stillInfo.UnitID,
                stillInfo.CharacterID,
                stillInfo.NickName,
                stillInfo.Style,
                stillInfo.IsNewUnit,
                stillInfo.Flaver);

            // Sent to the result effect's own animator, which is separate from this view's.
            gachaResultEffect.animator.SetInteger("Rarity", currentUnitRarity);
        }

        // スキップ前の画面を隠す
        public void SkipFadeOut()
        {
            // Each call creates a new fade; SkipFadeIn and ResetStillUI destroy the latest one.
            screenFade = ScreenFade.Create(CanvasManager.Instance.FrontCanvas.transform);
            screenFade.FadeOut(0.1f, ScreenFade.FadeType.White);

            // スキップした時にSEが残ったままになるのを抑止するため、以下を追加。
            scene3SELock = true;
        }


        /// <summary>
        /// Requires SkipFadeOut first, since it uses screenFade; the fade object is destroyed and
        /// cleared only after the 0.5 s fade-in finishes.
        /// </summary>
        public void SkipFadeIn()
        {
            screenFade.FadeIn(0.5f, ScreenFade.FadeType.White, () =>
            {
                Destroy(screenFade.gameObject);
                screenFade = null;
            });
        }

        public void PlayScene3SE(string cueName)
        {
            // After a skip, Scene 3 cues are dropped while other sounds still play through PlaySE.
            if (scene3SELock)
                return;

            PlaySE(cueName);
        }

        public void PlaySE(string cueName)
        {
            // Dictionary.Add throws on an existing key, so a cue that is still tracked is stopped
            // and removed first; this also keeps one playback per cue.
            if (playbacks.ContainsKey(cueName))
            {
                StopSE(cueName);
            }

            playbacks.Add(cueName, SoundManager.Instance.PlaySE(cueName));
        }

        public void PlayVoice(int unitId)
        {
            // Voices share the playbacks dictionary with SEs, keyed by the cue name built from the
            // unit ID.
            string cueName = CueName.GetGahcaVoice(unitId);

            if (playbacks.ContainsKey(cueName))
            {
                StopVoice(cueName);
            }

            playbacks.Add(cueName, SoundManager.Instance.PlayVoice(cueName, true));
        }

        /// <summary>
        /// Expects the cue to be present; it is called only after a ContainsKey check.
        /// </summary>
        private void StopSE(string cueName)
        {
            playbacks[cueName].Stop();
            playbacks.Remove(cueName);
        }

        private void StopVoice(string cueName)
        {
            playbacks[cueName].Stop();
            playbacks.Remove(cueName);
        }

        /// <summary>
        /// ガチャ関連のSEを止める
        /// </summary>
        public void StopGachaSE()
        {
            // Stops every SE and voice through SoundManager, not just the tracked ones, then drops
            // the stale playback entries.
            SoundManager.Instance.StopSEAll();
            SoundManager.Instance.StopVoiceAll();

            if (!playbacks.IsNullOrNotAny())
            {
                playbacks.Clear();
            }
        }

        /// <summary>
        /// 静止画表示UIのリセット
        /// </summary>
        public void ResetStillUI(int gachaState = 0)
        {
            // Only state 5 with the guard up also lifts the guard and hides the result button;
            // other states just hide the effect and clean up the fade.
            if (gachaState == 5 && IsTriggerGuard)
            {
                IsTriggerGuard = false;
                SetActiveResultBtn(false);
            }

            //News下りている
            if (this.gachaResultEffect != null)
            {
                this.gachaResultEffect.gameObject.SetActive(false);
            }

            //３シーンでスキップしてる
            if (this.screenFade != null)
            {
                // A fade left over from a skip is removed here if SkipFadeIn has not already done
                // so.
                Destroy(this.screenFade.gameObject);
                this.screenFade = null;
            }

            advPresenter.DisposeSafe();
        }

        /// <summary>
        /// The skip button and the fade live under other canvases and do not go away with this
        /// view, so they are destroyed here along with Init's subscriptions.
        /// </summary>
        private void OnDestroy()
        {
            if (disposables != null)
            {
                disposables.Dispose();
                disposables = null;
            }

            if (goSkip != null)
            {
                GameObject.Destroy(goSkip);
            }

            if (screenFade != null)
            {
                GameObject.Destroy(screenFade.gameObject);
            }
        }
    }
}
