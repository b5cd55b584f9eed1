/*
 * Drives one Spine-animated character portrait on a UI canvas, with body, face, mouth, eye, cheek
 * and blink animations each on its own track of a SkeletonGraphic. Create builds the prefab, and
 * SetUnitAsync loads the character's skeleton data, applies the default animations and hooks the
 * Spine events. LateUpdate does nothing until that load finishes. After that, each frame it counts
 * down to the next blink, starts or stops the lip loop from the current voice loudness, and fits
 * the RectTransform to the mesh. While a blink plays, other animation requests are held and
 * replayed once the blink track empties. StandingUnitTalk plays a voice on a unit and drives its
 * lip sync until the playback ends.
 */
using System;
using System.Collections.Generic;
using Spine;
using UniRx;
using UnityEngine;
using Jallalio.Adv;
using DG.Tweening;
using Spine.Unity;
using Jallalio.UI;


namespace Jallalio
{
    public class StandingUnit : MonoBehaviour
    {
        /// <summary>
        /// One animation request held while a blink is playing. It keeps the exact arguments
        /// SetAnimation was given, so the request can be replayed unchanged.
        /// </summary>
        private class AnimationInfo
        {
            public int trackIndex;
            public string animName = string.Empty;
            public bool isLoop;
            public bool endedToIdle;
            public bool forceEnd;
            public bool mixing = true;
        }
        /// <summary>
        /// Voice RMS level above which the mouth loop starts. It is used when SetLipSync is given
        /// no threshold of its own.
        /// </summary>
        private const float DEFAULT_LIPSYNK_VOLUME = 0.05f;
        private const float EYE_BLINK_DURATION = 0.15f;
        private const float EYE_BLINK_CLOSE_DURATION = 0.05f;
        /// <summary>
        /// Fixed part of the wait between blinks. A random part of up to
        /// EYE_BLINK_DEFAULT_RANDOM_TIME is added to it, so by default the wait is 4 to 6 seconds.
        /// </summary>
        private const float EYE_BLINK_DEFAULT_TIME = 4f;
        private const float EYE_BLINK_DEFAULT_RANDOM_TIME = 2;

        /// <summary>
        /// Spine track numbers, one per layer. A higher track is applied over the lower ones, so
        /// face, mouth, eye, cheek and blink poses sit on top of the body track.
        /// </summary>
        public const int BODY_TRACK_INDEX = 0;
        public const int FACE_TRACK_INDEX = 1;
        public const int MOUTH_TRACK_INDEX = 2;
        public const int EYE_TRACK_INDEX = 3;
        public const int CHEEK_TRACK_INDEX = 4;
        public const int EYE_BLINK_TRACK_INDEX = 5;

        public static readonly string DEFAULT_BODY_ANIM = AdvCommandDefine.STRSpineBodyAnimType.STR_02_Idle;
        public static readonly string DEFAULT_FACE_ANIM = AdvCommandDefine.STRSpineFaceAnimType.STR_001_Facial_blink;
        public static readonly string DEFAULT_EYE_ANIM = AdvCommandDefine.STRSpineEyeType.STR_Eye01_default;
        public static readonly string DEFAULT_CHEEK_ANIM = AdvCommandDefine.STRSpineCheekType.STR_Cheek01_default;

        /// <summary>
        /// For unit 1001 this gives "AdvUnit/1001/1001_SkeletonData".
        /// </summary>
        public static string GetAssetPath(int unitId)
        {
            return GetAssetPath(unitId.ToString());
        }
        
        public static string GetAssetPath(string unitId)
        {
            return $"AdvUnit/{unitId}/{unitId}_SkeletonData";
        }

        /// <summary>
        /// Builds the unit object and starts loading the skeleton for unitId. The load completes
        /// asynchronously, so IsLoaded stays false until the data has arrived.
        /// </summary>
        public static StandingUnit Create(Transform parent, int unitId, float posXOffset = 0)
        {
            var instance = Create(parent, posXOffset);
            instance.SetUnit(unitId);
            return instance;
        }

        /// <summary>
        /// The local scale is read before SetParent and ResetTRS and written back at the end, so
        /// the prefab's own scale survives the reset. On the iPad aspect, x and y grow by 1.2, so
        /// (1, 1, 1) becomes (1.2, 1.2, 1), and a non-zero posXOffset moves the unit sideways. On
        /// other aspects posXOffset is ignored.
        /// </summary>
        public static StandingUnit Create(Transform parent, float posXOffset = 0f)
        {
            var prefab = ResourceLoader.Load<StandingUnit>(AssetPath.StandingUnitPrefabPath);
            var instance = Instantiate(prefab);
            var prefabScale = instance.transform.localScale;
            instance.transform.SetParent(parent);
            instance.transform.ResetTRS();
            if (CanvasManager.Instance.UIAspect == AspectType.IPad)
            {
                prefabScale = new Vector3(prefabScale.x * 1.2f, prefabScale.y * 1.2f, prefabScale.z);
                if (posXOffset != 0)
                {
                    instance.transform.localPosition = new Vector3(posXOffset, 0f, 0f);
                }
            }
            instance.transform.localScale = prefabScale;
            return instance;
        }

        /// <summary>
        /// The Spine UI renderer. Every animation call in this class goes through its
        /// AnimationState, so it has to be assigned on the prefab.
        /// </summary>
        [SerializeField]
        private SkeletonGraphic spineAnimation;

        public SkeletonGraphic SpineAnimation { get { return this.spineAnimation; } }

        /// <summary>
        /// Taken from this object in Awake, and resized to the mesh bounds by
        /// UpdateRectTransformSize.
        /// </summary>
        private RectTransform uiTransform;

        /// <summary>
        /// When true, LateUpdate fits the RectTransform to the mesh every frame. The size is still
        /// fitted once after each load either way.
        /// </summary>
        [SerializeField]
        private bool isUpdateRectTransformSize = true;

        public bool IsUpdateRectTransformSize
        {
            get
            {
                return this.isUpdateRectTransformSize;
            }

            set
            {
                this.isUpdateRectTransformSize = value;
            }
        }

        /// <summary>
        /// True while the looping lip animation runs on the mouth track. It keeps SetMouthLoop from
        /// restarting the loop every frame. When it is false, the LoopTime event ends the mouth
        /// loop.
        /// </summary>
        private bool isLipAnimation = false;

        //　Lip用
        private string lipAnimation = string.Empty;
        /// <summary>
        /// Per-unit RMS threshold compared against the voice player each LateUpdate. The lip
        /// animation name in the field above comes only from the "MouthType" Spine event.
        /// </summary>
        private float lipSyncRms = DEFAULT_LIPSYNK_VOLUME;
        /// <summary>
        /// Set by the "BlinkFlag" Spine event, true when its int value is 1. A timed blink plays
        /// only while both this flag and canEyeBlinkSetting are true.
        /// </summary>
        private bool canEyeBlinkAnim = false;

        //　瞬き用
        private bool canEyeBlinkSetting = true;
        private bool isEyeBlink = false;   //タイミング調整した瞬き
        /// <summary>
        /// Seconds left until the next blink attempt. It starts at 0, so the first LateUpdate after
        /// loading already tries a blink.
        /// </summary>
        private float currentEyeBlinkTime = 0f;
        private float eyeBlinkMinTime = EYE_BLINK_DEFAULT_TIME;
        private float eyeBlinkRandomTime = EYE_BLINK_DEFAULT_RANDOM_TIME;
        /// <summary>
        /// Requests held during a blink, keyed by track index. UpdateBlinkEye replays them, and
        /// both default resets clear them.
        /// </summary>
        private Dictionary<int, AnimationInfo> eyeBlinkEndWaitingAnimations = new Dictionary<int, AnimationInfo>();

        private AdvUnitVoicePlayer lipSyncVoice;
        private bool isLoaded = false;
        private int unitId = -1;
        private AdvUnitAlpha advUnitAlpha;
        private AdvUnitUpdater advUnitUpdater;

        public bool IsLoaded { get { return isLoaded; } }

        public int UnitId { get { return this.unitId; } }

        public void SetUnit(int unitId)
        {
            // The subscription is tied to this component through AddTo, so destroying the unit
            // disposes a load that is still running.
            SetUnitAsync(unitId).Subscribe().AddTo(this);
        }

        /// <summary>
        /// Nothing loads until the observable is subscribed. During the load the graphic is
        /// disabled and isLoaded is cleared, which hides the old skeleton and pauses LateUpdate. On
        /// arrival, the graphic is reinitialised, the defaults are set, and Update(0) and
        /// UpdateMesh build the first pose before the rect is sized to it. Each handler is removed
        /// before it is added, so reloading leaves one subscription. isLoaded is set only after
        /// OnCompleted, so subscribers notified at that moment still read IsLoaded as false.
        /// </summary>
        public IObservable<Unit> SetUnitAsync(int unitId)
        {
            return Observable.Create<Unit>(observer =>
            {
                this.spineAnimation.enabled = false;
                this.unitId = unitId;
                this.isLoaded = false;
                var path = GetAssetPath(unitId);
                return ResourceLoader.LoadFromAssetBundleAsync<SkeletonDataAsset>(path, this.gameObject)
                    .Subscribe(data =>
                    {
                        this.spineAnimation.enabled = true;
                        this.spineAnimation.skeletonDataAsset = data;
                        this.spineAnimation.Initialize(true);
                        SetDefaultAnimation();
                        this.spineAnimation.Update(0);
                        this.spineAnimation.UpdateMesh();
                        UpdateRectTransformSize();
                        this.spineAnimation.AnimationState.Event -= this.OnEvent;
                        this.spineAnimation.AnimationState.Event += this.OnEvent;
                        this.spineAnimation.AnimationState.Complete -= OnComplete;
                        this.spineAnimation.AnimationState.Complete += OnComplete;
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                        this.isLoaded = true;
                    });
            });
        }

        /// <summary>
        /// With null, LateUpdate stops calling SetMouthLoop. Clearing isLipAnimation lets the
        /// running mouth loop end at its next LoopTime event, and lets the next loud frame start it
        /// again.
        /// </summary>
        public void SetLipSync(AdvUnitVoicePlayer voicePlayer, float lipSyncRms = DEFAULT_LIPSYNK_VOLUME)
        {
            this.lipSyncVoice = voicePlayer;
            this.isLipAnimation = false;
            this.lipSyncRms = lipSyncRms;
        }

        /// <summary>
        /// When off, timed blinks are dropped in SetAnimation, but the countdown keeps running.
        /// </summary>
        public void SetEyeBlink(bool active)
        {
            this.canEyeBlinkSetting = active;
        }

        /// <summary>
        /// The countdown restarts at once. For example, (2, 1) makes the next blink come in 2 to 3
        /// seconds.
        /// </summary>
        public void SetEyeBlinkTime(float min, float random)
        {
            eyeBlinkMinTime = min;
            eyeBlinkRandomTime = random;
            UpdateEyeBlinkTime();
        }

        /// <summary>
        /// An unknown skin name leaves the current skin in place. SetSlotsToSetupPose after SetSkin
        /// makes the slots show the new skin's attachments.
        /// </summary>
        public void SetSkin(string skinName)
        {
            var skinSetting = this.spineAnimation.SkeletonData.FindSkin(skinName);
            if (skinSetting == null)
            {
                return;
            }
            this.spineAnimation.Skeleton.SetSkin(skinName);
            this.spineAnimation.Skeleton.SetSlotsToSetupPose();
        }

        /// <summary>
        /// endedToIdle has an effect only on non-looping face and body animations. In that case the
        /// default idle is queued to follow them.
        /// </summary>
        public void SetFaceAnimation(string animName, bool isLoop, bool endedToIdle, bool forceEnd = false, bool mixing = true)
        {
            SetAnimation(FACE_TRACK_INDEX, animName, isLoop, endedToIdle, forceEnd, mixing);
        }

        public void SetBodyAnimation(string animName, bool isLoop, bool endedToIdle, bool forceEnd = false, bool mixing = true)
        {
            SetAnimation(BODY_TRACK_INDEX, animName, isLoop, endedToIdle, forceEnd, mixing);
        }

        public void SetEyeAnimation(string animName, bool isLoop)
        {
            SetAnimation(EYE_TRACK_INDEX, animName, isLoop, false, false, true);
        }

        public void SetCheekAnimation(string animName, bool isLoop)
        {
            SetAnimation(CHEEK_TRACK_INDEX, animName, isLoop, false, false, true);
        }

        /// <summary>
        /// SetAnimation drops this request unless both blink flags allow it and no blink is already
        /// running.
        /// </summary>
        public void SetEyeBlink()
        {
            SetAnimation(EYE_BLINK_TRACK_INDEX, "Blink", false, false, false, true);
        }

        /// <summary>
        /// The blink flag and queue are cleared first, so the four defaults apply immediately
        /// instead of being held behind a running blink. Face and body loop; eye and cheek play
        /// once.
        /// </summary>
        public void SetDefaultAnimation()
        {
            isEyeBlink = false;
            eyeBlinkEndWaitingAnimations.Clear();
            this.SetFaceAnimation(DEFAULT_FACE_ANIM, true, false, false, true);
            this.SetBodyAnimation(DEFAULT_BODY_ANIM, true, false, false, true);
            this.SetEyeAnimation(DEFAULT_EYE_ANIM, false);
            this.SetCheekAnimation(DEFAULT_CHEEK_ANIM, false);
        }

        /// <summary>
        /// Unlike SetDefaultAnimation, face and body are not cut. The default is queued behind the
        /// entry now playing, and that entry's Loop is turned off, so it finishes its current pass
        /// before handing over. Eye and cheek switch at once.
        /// </summary>
        public void ToDefaultAnimation()
        {
            isEyeBlink = false;
            eyeBlinkEndWaitingAnimations.Clear();
            var animationState = spineAnimation.AnimationState;
            animationState.AddAnimation(FACE_TRACK_INDEX, DEFAULT_FACE_ANIM, true, 0);
            animationState.GetCurrent(FACE_TRACK_INDEX).Loop = false;

            animationState.AddAnimation(BODY_TRACK_INDEX, DEFAULT_BODY_ANIM, true, 0);
            animationState.GetCurrent(BODY_TRACK_INDEX).Loop = false;
            this.SetEyeAnimation(DEFAULT_EYE_ANIM, false);
            this.SetCheekAnimation(DEFAULT_CHEEK_ANIM, false);
        }

        /// <summary>
        /// Called each frame with whether the voice is loud. The loop starts only when a MouthType
        /// event has supplied a lip animation name and the loop is not already running. A quiet
        /// frame only clears the flag, after which OnEvent lets the mouth animation play out.
        /// </summary>
        private void SetMouthLoop(bool isLoop)
        {
            if (isLoop)
            {
                if (!string.IsNullOrEmpty(this.lipAnimation))
                {
                    if (!this.isLipAnimation)
                    {
                        this.isLipAnimation = true;
                        SetAnimation(MOUTH_TRACK_INDEX, this.lipAnimation, true, false, false, true);
                    }
                }
            }
            else
            {
                this.isLipAnimation = false;
            }
        }

        public bool HasAnimation(string animName)
        {
            // Returns false when there is no SkeletonGraphic.
            if (this.spineAnimation == null)
            {
                return false;
            }
            return this.spineAnimation.SkeletonData.FindAnimation(animName) != null;
        }

        private void SetAnimation(int trackIndex, string animName, bool isLoop, bool endedToIdle, bool forceEnd, bool mixing)
        {
            // An unknown name is logged and ignored, so no track changes.
            if (!HasAnimation(animName))
            {
                Debug.LogWarning("ADVSpine 存在しないアニメーション : " + animName);
                return;
            }

            //瞬きはフラグが経っている、瞬きしていなければ入らない
            if (trackIndex == EYE_BLINK_TRACK_INDEX)
            {
                if (!this.canEyeBlinkAnim || !canEyeBlinkSetting)
                {
                    return;
                }
            }

            // While a blink runs, every track except the mouth is held, so the blink is not
            // overridden. The request is stored under its track index, and further blink requests
            // are dropped.
            if (isEyeBlink && trackIndex != MOUTH_TRACK_INDEX)
            {
                if (trackIndex != EYE_BLINK_TRACK_INDEX)
                {
                    var animationInfo = new AnimationInfo();
                    animationInfo.trackIndex = trackIndex;
                    animationInfo.animName = animName;
                    animationInfo.endedToIdle = endedToIdle;
                    animationInfo.forceEnd = forceEnd;
                    animationInfo.isLoop = isLoop;
                    animationInfo.mixing = mixing;
                    eyeBlinkEndWaitingAnimations.AddSafe(trackIndex, animationInfo);
                }
                return;
            }

            if (trackIndex == EYE_BLINK_TRACK_INDEX)
            {
                // The blink track is cleared. The blink is queued to mix in from the face track's
                // current entry over 0.15 s. An empty animation is then queued with a 0.2 s delay,
                // mixing out over 0.15 s. UpdateBlinkEye treats a null current entry on this track
                // as the end of the blink.
                this.spineAnimation.AnimationState.SetEmptyAnimation(EYE_BLINK_TRACK_INDEX, 0);
                var trackEntry = this.spineAnimation.AnimationState.AddAnimation(trackIndex, animName, isLoop, 0);
                trackEntry.mixingFrom = this.spineAnimation.AnimationState.GetCurrent(FACE_TRACK_INDEX);
                trackEntry.MixDuration = EYE_BLINK_DURATION;
                this.spineAnimation.AnimationState.AddEmptyAnimation(EYE_BLINK_TRACK_INDEX, EYE_BLINK_DURATION, 0.2f);

            }
            else if (mixing)
            {
                // With mixing, Spine's normal SetAnimation crossfades from whatever was on the
                // track.
                this.spineAnimation.AnimationState.SetAnimation(trackIndex, animName, isLoop);
            }
            else
            {
                // Without mixing, the track is cleared with zero mix and the new entry is given no
                // mixingFrom and zero MixDuration. Update(0) then applies the pose at once, with
                // no crossfade.
                this.spineAnimation.AnimationState.SetEmptyAnimation(trackIndex, 0);
                var trackEntry = this.spineAnimation.AnimationState.AddAnimation(trackIndex, animName, isLoop, 0);
                trackEntry.mixingFrom = null;
                trackEntry.MixDuration = 0;
                this.spineAnimation.Update(0);
            }

            if (forceEnd)
            {
                // The track time is set 0.001 s before AnimationEnd with no mix. An animation
                // ending at 2.0 s is shown at 1.999 s, which is its final pose.
                var trackEntry = this.spineAnimation.AnimationState.GetCurrent(trackIndex);
                trackEntry.MixDuration = 0;
                trackEntry.TrackTime = trackEntry.AnimationEnd - 0.001f;
                this.spineAnimation.Update(0);
            }

            switch (trackIndex)
            {
                // A non-looping body or face animation with endedToIdle gets its default idle
                // queued to loop after it.
                case BODY_TRACK_INDEX:
                    if (!isLoop)
                    {
                        if (endedToIdle)
                        {
                            this.spineAnimation.AnimationState.AddAnimation(trackIndex, DEFAULT_BODY_ANIM, true, 0);
                        }
                    }
                    break;
                case FACE_TRACK_INDEX:
                    // A face change pushes the next blink at least 1 s away: 0.3 s left becomes 1
                    // s, while 3 s left stays 3 s.
                    currentEyeBlinkTime = Mathf.Max(1f, currentEyeBlinkTime);
                    if (!isLoop)
                    {
                        if (endedToIdle)
                        {
                            this.spineAnimation.AnimationState.AddAnimation(trackIndex, DEFAULT_FACE_ANIM, true, 0);
                        }
                    }
                    break;
                case MOUTH_TRACK_INDEX:
                    break;
                case EYE_BLINK_TRACK_INDEX:
                    // From here on, requests for other tracks are held until the blink track
                    // empties.
                    isEyeBlink = true;
                    break;
            }
        }

        private void OnComplete(TrackEntry trackEntry)
        {

        }

        /// <summary>
        /// On "LoopTime", a looping entry jumps back to the event's float value, so an event at 1.5
        /// s with value 0.5 replays 0.5 to 1.5 s. On the mouth track with lip sync off, Loop is
        /// cleared instead, so the mouth runs to its end. Update(0) runs only when the time
        /// actually moved. "MouthType" records the lip animation name, and "BlinkFlag" gates
        /// blinks.
        /// </summary>
        private void OnEvent(TrackEntry trackEntry, Spine.Event e)
        {
            switch (e.Data.Name)
            {
                case "LoopTime":
                    if (!trackEntry.Loop) break;
                    if (trackEntry.TrackIndex == MOUTH_TRACK_INDEX && !this.isLipAnimation)
                    {
                        trackEntry.Loop = false;
                    }
                    else
                    {
                        var sameTime = trackEntry.TrackTime == e.floatValue;
                        trackEntry.TrackTime = e.floatValue;
                        if (!sameTime)
                            this.spineAnimation.Update(0);
                    }
                    break;
                case "MouthType":
                    if (this.lipAnimation == e.stringValue)
                        break;

                    this.lipAnimation = e.stringValue;
                    break;
                case "BlinkFlag":
                    this.canEyeBlinkAnim = e.intValue == 1;
                    break;
            }
        }

        /// <summary>
        /// Sets sizeDelta to the size of the last mesh's bounds. It returns without change when
        /// there is no mesh, and any exception is swallowed so LateUpdate carries on.
        /// </summary>
        private void UpdateRectTransformSize()
        {
            if (this.spineAnimation == null)
            {
                return;
            }
            try
            {
                var mesh = this.spineAnimation.GetLastMesh();
                if (mesh == null)
                {
                    return;
                }
                this.uiTransform.sizeDelta = mesh.bounds.size;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads 0 and ignores writes while alpha mode is off.
        /// </summary>
        public float Alpha
        {
            get
            {
                if (advUnitAlpha == null)
                {
                    return 0;
                }
                return advUnitAlpha.Alpha;
            }
            set
            {
                if (advUnitAlpha == null)
                {
                    return;
                }
                advUnitAlpha.Alpha = value;
            }
        }

        public void SetAlphaMode(bool enable)
        {
            SetAlphaMode(enable, AdvCommandDefine.RTQuality.RTQ_512);
        }

        /// <summary>
        /// Any existing alpha object is destroyed first, so each call starts fresh. Turning the
        /// mode off re-enables the SkeletonGraphic and removes the updater.
        /// </summary>
        public void SetAlphaMode(bool enable, AdvCommandDefine.RTQuality quality)
        {
            if (advUnitAlpha != null)
            {
                UnityEngine.MonoBehaviour.Destroy(advUnitAlpha.gameObject);
                advUnitAlpha = null;
            }

            if (!enable)
            {
                this.spineAnimation.enabled = true;
                UnityEngine.MonoBehaviour.Destroy(advUnitUpdater);
                advUnitUpdater = null;
            }
            else
            {
                Vector2Int size = Vector2Int.zero;
                // RTQ_256 gives 256×256, RTQ_512 gives 512×512, Default and RTQ_1024 give
                // 1024×1024, and RTQ_2048 gives 2048×2048. Any other value leaves the size at
                // zero.
                switch (quality)
                {
                    case AdvCommandDefine.RTQuality.RTQ_512:
                    {
                        size = new Vector2Int(512, 512);
                        break;
                    }
                    case AdvCommandDefine.RTQuality.Default:
                    case AdvCommandDefine.RTQuality.RTQ_1024:
                    {
                        size = new Vector2Int(1024, 1024);
                        break;
                    }
                    case AdvCommandDefine.RTQuality.RTQ_256:
                    {
                        size = new Vector2Int(256, 256);
                        break;
                    }
                    case AdvCommandDefine.RTQuality.RTQ_2048:
                    {
                        size = new Vector2Int(2048, 2048);
                        break;
                    }
                }
                
                advUnitAlpha = AdvUnitAlpha.Create(transform, spineAnimation, CanvasManager.Instance.UICamera, size);
                // The SkeletonGraphic is disabled and the updater added only after the alpha
                // object reports its first render.
                advUnitAlpha.OnCompleteFirstRendering = () =>
                {
                    this.spineAnimation.enabled = false;
                    advUnitUpdater = this.spineAnimation.gameObject.AddOnceComponent<AdvUnitUpdater>();
                };
            }
        }

        private void UpdateEyeBlinkTime()
        {
            // Unity's float Random.Range includes both ends, so min 4 with random 2 gives a wait
            // from 4 to 6 s.
            currentEyeBlinkTime = this.eyeBlinkMinTime + UnityEngine.Random.Range(0, this.eyeBlinkRandomTime);
        }

        private void UpdateBlinkEye()
        {
            // Runs from LateUpdate. When the countdown reaches zero, a blink is attempted and the
            // timer is reset even if the blink was dropped.
            currentEyeBlinkTime -= TimeEx.deltaTime;
            if (currentEyeBlinkTime <= 0)
            {
                SetEyeBlink();
                UpdateEyeBlinkTime();
            }

            // The flag is cleared before the replay, so the held requests apply directly instead
            // of being held again into the dictionary that is being iterated.
            if (isEyeBlink && this.spineAnimation.AnimationState.GetCurrent(EYE_BLINK_TRACK_INDEX) == null)
            {
                //瞬きが終わっている
                isEyeBlink = false;
                foreach (var kvp in eyeBlinkEndWaitingAnimations)
                {
                    var animationInfo = kvp.Value;
                    SetAnimation(animationInfo.trackIndex, animationInfo.animName, animationInfo.isLoop, animationInfo.endedToIdle, animationInfo.forceEnd, animationInfo.mixing);
                }
                eyeBlinkEndWaitingAnimations.Clear();
            }
        }

        private void Awake()
        {
            this.uiTransform = gameObject.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Each frame runs in order: blink timing, then lip sync, then the rect size.
        /// </summary>
        private void LateUpdate()
        {
            if (!IsLoaded)
            {
                return;
            }

            UpdateBlinkEye();

            if (this.lipSyncVoice != null)
            {
                this.SetMouthLoop(this.lipSyncVoice.GetRms() > lipSyncRms);
            }

            if (this.IsUpdateRectTransformSize)
            {
                this.UpdateRectTransformSize();
            }
        }
    }

    /// <summary>
    /// Plays one voice line on a unit. The coroutine runs on Speaker, so it stops along with that
    /// MonoBehaviour.
    /// </summary>
    public class StandingUnitTalk : IDisposable
    {
        public StandingUnitTalk(StandingUnit speaker)
        {
            Speaker = speaker;
        }

        public StandingUnit Speaker { private set; get; }
        public bool IsPlaying { private set; get; }

        private Action onComplete;
        private Coroutine coroutine;
        private CriAtomExPlayback playback;

        /// <summary>
        /// A new Talk replaces onComplete and stops the earlier coroutine, so the earlier callback
        /// never runs.
        /// </summary>
        public void Talk(string voice, Action onComplete = null)
        {
            this.onComplete = onComplete;
            if (coroutine != null)
            {
                Speaker.StopCoroutine(coroutine);
            }
            coroutine = Speaker.StartCoroutine(TalkCore(voice));
        }

        /// <summary>
        /// Polls once per frame until the CRI playback reports Removed. It then turns lip sync off,
        /// clears IsPlaying and calls the callback.
        /// </summary>
        private System.Collections.IEnumerator TalkCore(string voice)
        {
            IsPlaying = true;
            Speaker.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer);
            playback = SoundManager.Instance.PlayVoice(voice);
            while (playback.status != CriAtomExPlayback.Status.Removed)
            {
                yield return null;
            }
            Speaker.SetLipSync(null);
            IsPlaying = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// When a talk was started, lip sync is turned off and the coroutine stopped. The last
        /// playback handle is then stopped.
        /// </summary>
        public void Dispose()
        {
            if (coroutine != null)
            {
                if (this.Speaker != null)
                {
                    Speaker.SetLipSync(null);
                    Speaker.StopCoroutine(coroutine);
                }
                coroutine = null;
            }
            SoundManager.Instance.StopVoice(playback);
        }
    }
}
