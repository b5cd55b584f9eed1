/*
 * Represents one on-screen battle character, a Spine skeleton driven by a Unity Animator. A caller
 * creates it from a prefab with Create and fills its identity, base stats and skills with
 * Initialize. One of the UpdateSkeleton overloads then swaps in skeleton and animator assets, and
 * that swap may finish asynchronously. Animation requests go through SetSpineAnimatorState, which
 * IsOverrideMotion can block, or through the Force variant, which it cannot. Skill effects are
 * created from grouped status effects kept in activatedStatusEffect, and the effect's battle
 * events later look those groups up by SkillNo to apply results, shake the camera, play hit sounds
 * and start target effects.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;
using UniRx; using Unit = UniRx.Unit;
using DG.Tweening;
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Quest
{
    /// <summary>
    /// Implements ISkillEffectEventHandler explicitly, so the skill-effect callbacks below are
    /// reachable only through that interface.
    /// </summary>
    public class Actor : MonoBehaviour, IDisposable, ISkillEffectEventHandler
    {
        /// <summary>
        /// Loads the prefab at path, clones it under parent and resets the clone's local position,
        /// rotation and scale so it sits exactly on the parent's origin.
        /// </summary>
        static public Actor Create(string path, Transform parent)
        {
            var originActor = ResourceLoader.Load<Actor>(path);
            var actor = Instantiate(originActor, parent);
            actor.transform.localPosition = Vector3.zero;
            actor.transform.localRotation = Quaternion.identity;
            actor.transform.localScale = Vector3.one;
            return actor;
        }

        /// <summary>
        /// Must run once per instance: baseParameter uses Dictionary.Add, which throws on a key
        /// already present, so a second call fails at the first stat.
        /// </summary>
        public void Initialize(Buddy buddy, int index, Vector3Int posIndex, string name, int style, Parameter parameter, Skill normalAttack, Skill passiveSkill, Skill counterSkill, int lv)
        {
            Buddy = buddy;
            Index = index;
            PositionIndex = posIndex;
            Name = name;
            Style = style;
            // Each stat from parameter is stored under a fixed integer key; BaseParameter exposes
            // this map read-only, so consumers look stats up by these same keys.
            baseParameter.Add(101, parameter.attack);
            baseParameter.Add(102, parameter.defense);
            baseParameter.Add(103, parameter.speed);
            baseParameter.Add(105, parameter.search);
            baseParameter.Add(108, parameter.critical_per);
            baseParameter.Add(201, parameter.resist_paralysis_per);
            baseParameter.Add(202, parameter.resist_faint_per);
            baseParameter.Add(203, parameter.resist_dark_per);
            baseParameter.Add(204, parameter.resist_poison_per);
            baseParameter.Add(205, parameter.resist_lock_per);
            baseParameter.Add(206, parameter.resist_taunt_per);
            baseParameter.Add(207, parameter.resist_counter_per);
            baseParameter.Add(301, parameter.give_paralysis_per);
            baseParameter.Add(302, parameter.give_faint_per);
            baseParameter.Add(303, parameter.give_dark_per);
            baseParameter.Add(304, parameter.give_poison_per);
            baseParameter.Add(305, parameter.give_lock_per);
            baseParameter.Add(306, parameter.give_taunt_per);
            baseParameter.Add(307, parameter.give_counter_per);
            baseParameter.Add(801, parameter.hp);
            baseParameter.Add(901, parameter.sp);

            // A null skill leaves the matching field null; only the NormalAttack getter reports
            // that absence.
            if (normalAttack != null)
            {
                this.normalAttack = new Model.QuestSkillModel(normalAttack.skill_id, SkillCategory.NormalAttack);
            }

            if (passiveSkill != null)
            {
                this.passiveSkill = new Model.PassiveSkillModel(passiveSkill.skill_id, SkillCategory.PassiveSkill);
            }

            if (counterSkill != null)
            {
                this.counterSkill = new Model.QuestSkillModel(counterSkill.skill_id, SkillCategory.CounterSkill);
            }

            // Height is the head bone's world y minus the spine animator's world y, measured once
            // here; a head at y 2.5 over an animator at y 1.0 gives 1.5. Later movement of the
            // skeleton does not update it.
            height = GetBoneWorldPosition(Constants.SPINE_BORN_HEAD_POINT).y - spineAnimator.transform.position.y;

            Lv = lv;
        }

        /// <summary>
        /// When false, SetSpineAnimatorState ignores requests; ForceSetSpineAnimatorState still
        /// plays.
        /// </summary>
        public bool IsOverrideMotion { get; set; } = true;

        [SerializeField] private MeshRenderer meshRenderer;
        [SerializeField] private GameObject shadow;
        [SerializeField] protected SkeletonAnimator skeletonAnimator;
        [SerializeField] private Animator spineAnimator;

        /// <summary>
        /// Cached lazily by the Depth getter.
        /// </summary>
        private SpineDepth depth = null;
        private float height;

        private Model.QuestSkillModel normalAttack;
        private Model.PassiveSkillModel passiveSkill;
        private Model.QuestSkillModel counterSkill;
        /// <summary>
        /// Stat values keyed by integer id, held as ObscuredInt rather than plain int.
        /// </summary>
        private Dictionary<int, ObscuredInt> baseParameter = new Dictionary<int, ObscuredInt>();

        /// <summary>
        /// Shader property written by InitializeMaterial and SetFillColor.
        /// </summary>
        static readonly string FillColorProperty = "_FillColor";

        public MeshRenderer MeshRender
        {
            get
            {
                return meshRenderer;
            }
        }

        public SkeletonAnimator SkeletonAnimator
        {
            get
            {
                return skeletonAnimator;
            }
        }

        public Animator SpineAnimator
        {
            get
            {
                return spineAnimator;
            }
        }

        /// <summary>
        /// Looks up SpineDepth on this GameObject on first access and caches it; a lookup that
        /// finds nothing is retried on every access.
        /// </summary>
        public SpineDepth Depth
        {
            get
            {
                if (depth == null)
                {
                    depth = GetComponent<SpineDepth>();
                }
                return depth;
            }
        }

        /// <summary>
        /// Reads false while an UpdateSkeleton load is pending, because that method clears the
        /// asset before loading.
        /// </summary>
        public bool IsLoadedSpine
        {
            get
            {
                return (skeletonAnimator.skeletonDataAsset != null);
            }
        }
        public Buddy Buddy
        {
            get;
            private set;
        }

        public int Index
        {
            get;
            private set;
        }

        public Vector3Int PositionIndex
        {
            get;
            private set;
        }

        public string AvatarName
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public float Height
        {
            get
            {
                return height;
            }
        }

        public int Style
        {
            get;
            private set;
        }

        public int Lv
        {
            get;
            private set;
        }

        public Style GetStyle
        {
            get { return (Style)this.Style; }
        }

        public IReadOnlyDictionary<int, ObscuredInt> BaseParameter
        {
            get
            {
                return baseParameter;
            }
        }

        /// <summary>
        /// Logs an error when Initialize received no normal attack but still returns null, so
        /// callers must handle null.
        /// </summary>
        public Model.QuestSkillModel NormalAttack
        {
            get
            {
                if (normalAttack == null)
                {
                    Debug.LogError("通常攻撃を所持してません.");
                }
                return normalAttack;
            }
        }

        public Model.PassiveSkillModel PassiveSkill
        {
            get
            {
                return passiveSkill;
            }
        }

        public Model.QuestSkillModel CounterSkill
        {
            get
            {
                return counterSkill;
            }
        }

        /// <summary>
        /// Subclasses override this to mark enemy actors.
        /// </summary>
        public virtual bool IsEnemy { get { return false; } }

        //バトル中に他のアクションをさせないためのフラグ
        public bool IsBattleAction { get; set; }
        /// <summary>
        /// Hides or shows only the mesh renderer and shadow; the GameObject stays active, so
        /// scripts and subscriptions on it keep running.
        /// </summary>
        public void SetActive(bool value)
        {
            meshRenderer.enabled = value;
            if (shadow != null)
            {
                shadow.SetActive(value);
            }
        }

        public enum VoiceType
        {
            // 通常攻撃
            NormalAttack,
            // 力を開放
            JallalioBurst,
            // スキル
            Skill,
            // 戦闘不能
            Dead,
            // ギミック
            GimmickItem,
            // アイテムを使う
            BattleItem,
            // 戦闘開始時
            BattleStart,
            // クエストクリア
            QuestClear,
            // スキルカットイン
            SkillCutIn
        }

        /// <summary>
        /// Appends the marker for voiceType to cueName; "abc" with VoiceType.Skill yields
        /// "abc_sk_". An unlisted value logs an error and returns cueName unchanged.
        /// </summary>
        protected string GetCueNamePrefix(string cueName, VoiceType voiceType)
        {
            switch (voiceType)
            {
                case VoiceType.NormalAttack:
                    {
                        cueName += "_na_";
                        break;
                    }
                case VoiceType.Skill:
                    {
                        cueName += "_sk_";
                        break;
                    }
                case VoiceType.Dead:
                    {
                        cueName += "_de_";
                        break;
                    }
                case VoiceType.GimmickItem:
                    {
                        cueName += "_gi_";
                        break;
                    }
                case VoiceType.BattleItem:
                    {
                        cueName += "_bi_";
                        break;
                    }
                case VoiceType.BattleStart:
                    {
                        cueName += "_st_";
                        break;
                    }
                case VoiceType.QuestClear:
                    {
                        cueName += "_cl_";
                        break;
                    }
                case VoiceType.JallalioBurst:
                    {
                        cueName += "_sb_";
                        break;
                    }
                case VoiceType.SkillCutIn:
                    {
                        cueName += "_sp_";
                        break;
                    }
                default:
                    {
                        Debug.LogError($"存在しないVoiceType. type:{voiceType}");
                        break;
                    }
            }
            return cueName;
        }

        /// <summary>
        /// The base version only logs; subclasses override it to play audio.
        /// </summary>
        public virtual void PlayVoice(VoiceType voiceType, int id)
        {
            Debug.Log($"PlayVoice = {voiceType}.{id}");
        }

        public void PlayVoice(VoiceType voiceType)
        {
            // Passes -1 as the id when the caller has none.
            PlayVoice(voiceType, -1);
        }

        public void SetWorldPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        public void SetLocalPosition(Vector3 pos)
        {
            transform.localPosition = pos;
        }

        /// <summary>
        /// The base version only records avatarName; overrides use it to pick assets.
        /// </summary>
        public virtual void UpdateSkeleton(string avatarName, GameObject unloadObject)
        {
            this.AvatarName = avatarName;
        }

        /// <summary>
        /// Clears the skeleton asset first so IsLoadedSpine reads false until the new one arrives.
        /// Each asset loads synchronously if its bundle is already loaded and asynchronously
        /// otherwise, so the skeleton and the controller can land in either order and after this
        /// method returns.
        /// </summary>
        public void UpdateSkeleton(string skeletonPath, string animatorPath, GameObject unloadObject)
        {
            skeletonAnimator.skeletonDataAsset = null;

            if (AssetBundleManagerEx.IsAssetLoaded(skeletonPath))
            {
                skeletonAnimator.skeletonDataAsset = ResourceLoader.LoadFromAssetBundle<SkeletonDataAsset>(skeletonPath, unloadObject);
                skeletonAnimator.Initialize(true);
                InitializeMaterial();
                // The shadow is created only once and kept across later skeleton swaps.
                if (shadow == null)
                {
                    shadow = SpineShadow.Create(skeletonAnimator).gameObject;
                }
            }
            else
            {
                ResourceLoader.LoadFromAssetBundleAsync<SkeletonDataAsset>(skeletonPath, unloadObject)
                              .Subscribe(skeleton =>
                {
                    skeletonAnimator.skeletonDataAsset = skeleton;
                    skeletonAnimator.Initialize(true);
                    InitializeMaterial();
                    if (shadow == null)
                    {
                        shadow = SpineShadow.Create(skeletonAnimator).gameObject;
                    }
                })
                .AddTo(gameObject);
            }

            if (AssetBundleManagerEx.IsAssetLoaded(animatorPath))
            {
                spineAnimator.runtimeAnimatorController = ResourceLoader.LoadFromAssetBundle<RuntimeAnimatorController>(animatorPath, unloadObject);
            }
            else
            {
                ResourceLoader.LoadFromAssetBundleAsync<RuntimeAnimatorController>(animatorPath, unloadObject)
                              .Subscribe(controller =>
                {
                    spineAnimator.runtimeAnimatorController = controller;
                })
                .AddTo(gameObject);
            }
        }

        /// <summary>
        /// Sets the fill color to clear on every material of every atlas of the current skeleton
        /// asset; these are the asset's own materials, so the reset applies wherever that asset is
        /// used.
        /// </summary>
        protected void InitializeMaterial()
        {
            for (var i = 0; i < skeletonAnimator.skeletonDataAsset.atlasAssets.Length; i++)
            {
                var atlas = skeletonAnimator.skeletonDataAsset.atlasAssets[i];
                for (var j = 0; j < atlas.materials.Length; j++)
                {
                    atlas.materials[j].SetColor(FillColorProperty, Color.clear);
                }
            }
        }

        /// <summary>
        /// Writes the tint through Renderer.materials, which in Unity gives this renderer its own
        /// material instances, so only this actor is tinted.
        /// </summary>
        public void SetFillColor(Color color)
        {
            for (var i = 0; i < meshRenderer.materials.Length; i++)
            {
                meshRenderer.materials[i].SetColor(FillColorProperty, color);
            }
        }

        /// <summary>
        /// Overload for callers that already hold the assets; it follows the same order as the
        /// loading path: assign, initialize, reset materials, create the shadow if missing.
        /// </summary>
        public void UpdateSkeleton(SkeletonDataAsset skeleton, RuntimeAnimatorController controller)
        {
            spineAnimator.runtimeAnimatorController = controller;
            skeletonAnimator.skeletonDataAsset = skeleton;
            skeletonAnimator.Initialize(true);
            InitializeMaterial();

            if (shadow == null)
            {
                shadow = SpineShadow.Create(skeletonAnimator).gameObject;
            }
        }

        public void SetSpineRotation(Vector3 rotation)
        {
            spineAnimator.transform.eulerAngles = rotation;
        }

        public void SetSpineScale(Vector3 scale)
        {
            spineAnimator.transform.localScale = scale;
        }

        public void SetSpineWorldPosition(Vector3 pos)
        {
            spineAnimator.transform.position = pos;
        }

        public void InitSpineLocalPosition()
        {
            spineAnimator.transform.localPosition = Vector3.zero;
        }

        public void InitSpineLocalRotation()
        {
            spineAnimator.transform.localRotation = Quaternion.identity;
        }

        public Vector3 GetBoneWorldPosition(string boneName)
        {
            return BonePosition.GetWorldPosition(boneName);
        }

        public Vector3 GetBoneWorldScale(string boneName)
        {
            return BonePosition.GetWorldScale(boneName);
        }

        public void SetSpineAnimatorState(SpineAnimatorState state)
        {
            SetSpineAnimatorState(state.GetString(), true);
        }

        /// <summary>
        /// The default isPlaySameState of true restarts the state even if it is already playing.
        /// </summary>
        public void SetSpineAnimatorState(string stateName, bool isPlaySameState = true)
        {
            if (IsOverrideMotion == false)
                return;

            ForceSetSpineAnimatorState( stateName, isPlaySameState );
        }

        /// <summary>
        /// With isPlaySameState false, a state already current on layer 0 is left running instead
        /// of restarting.
        /// </summary>
        public void ForceSetSpineAnimatorState( string stateName , bool isPlaySameState= true)
        {
            if (isPlaySameState == false)
            {
                if (spineAnimator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
                    return;
            }

            // Plays from normalized time 0 on layer 0, then Update(0) applies the change at once
            // without advancing time, so state info read right after reflects the new state.
            spineAnimator.Play(stateName, 0, 0);
            spineAnimator.Update(0);
        }

        /// <summary>
        /// Starts the animation immediately and returns an observable that emits once and completes
        /// after the state's length; for a 1.2 second clip a subscriber gets a value 1.2 seconds
        /// later. The length is read at call time but the timer starts only on subscription, and if
        /// IsOverrideMotion blocked the change the length is that of whatever state is current.
        /// </summary>
        public IObservable<Unit> SetSpineAnimatorStateObservable(SpineAnimatorState state)
        {
            SetSpineAnimatorState(state);
            var animInfo = spineAnimator.GetCurrentAnimatorStateInfo(0);

            return Observable.Create<Unit>(observer =>
            {
                return Observable.Timer(TimeSpan.FromSeconds(animInfo.length))
                    .Subscribe(t =>
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });
            });
        }

        public void SetSpineAnimationSpeed(float value)
        {
            spineAnimator.speed = value;
        }

        /// <summary>
        /// Parents the effect under the SkillEffectManager and passes this actor in two argument
        /// slots, along with the targets grouped by key.
        /// </summary>
        private SkillEffect CreateSkillEffect(int skillId, Dictionary<int, List<Actor>> targets)
        {
            return SkillEffect.Create(skillId, SkillEffectManager.Instance.transform, this, this, targets);
        }

        /// <summary>
        /// Stores statusEffects for OnSkillEffectEvent, then builds a targets map with the same
        /// keys, dropping null effects and keeping each effect's Target.
        /// </summary>
        public SkillEffect CreateSkillEffect(int skillId, Dictionary<int, List<StatusEffect>> statusEffects)
        {
            activatedStatusEffect = statusEffects;
            var targets = statusEffects.ToDictionary(
                pair => pair.Key,
                pair => pair.Value.Where(e => e != null).Select(e => e.Target).ToList()
            );
            return CreateSkillEffect(skillId, targets);
        }

        void ISkillEffectEventHandler.OnSkillEffectSBCutin(SkillEffectSBCutin e)
        {
            // Subscribe starts the cut-in without waiting for its result.
            OverlayEffectManager.Instance.SkillCutIn.Play("SeparateAwakeIn").Subscribe();
        }

        void ISkillEffectEventHandler.OnSkillEffectEvent(SkillEffectBattleEvent e)
        {
            // このイベントの発生した攻撃では、各ターゲットに対して複数回判定が発生しうる
            // skillNo として 複数ヒットをまとめる値を用いる
            if (!activatedStatusEffect.ContainsKey(e.SkillNo))
            {
                // Events whose SkillNo has no stored group do nothing.
                return;
            }
            // 対応するスキルでのステータスエフェクトを全て取得
            var statusEffects = activatedStatusEffect[e.SkillNo].Where(effect => effect != null);
            // statusEffects is a lazy query that each loop re-runs, so both loops see the same
            // non-null effects in the same order.
            foreach (var effect in statusEffects)
            {
                // Each effect applies its result for this event first; success and criticality are
                // read after this call.
                effect.ApplyPerformance(e);
                if (effect.IsSuccess)
                {
                    // クリティカルダメージの時に画面が揺れるように
                    if (effect.EffectType == EffectType.Damage && effect.IsCritical)
                    {
                        QuestCameraManager.Instance.QuestCamera.Shake(1f);
                    }

                    if (!string.IsNullOrEmpty(e.HitSound))
                    {
                        // With HitSound "slash", a critical plays "slash_Critical" and a normal
                        // hit plays "slash_Hit".
                        string option = effect.IsCritical ? "_Critical" : "_Hit";
                        SoundManager.Instance.PlaySE(e.HitSound + option);
                    }
                }
            }
            // Target battle effects start only after every effect has applied its performance, and
            // they run as coroutines on QuestManager rather than on this actor.
            foreach (var effect in statusEffects)
            {
                QuestManager.Instance.StartCoroutine(
                    effect.TargetBuddy.PlayBattleEffect()
                );
            }
        }

        private void OnDestroy()
        {
            // Destroying the GameObject disposes the actor's skill models.
            Dispose();
        }

        public virtual void Dispose()
        {
            passiveSkill.DisposeSafe();
            normalAttack.DisposeSafe();
        }

        private SpineBonePosition _bonePosition;
        /// <summary>
        /// Created from skeletonAnimator on first access and cached; GetBoneWorldPosition,
        /// GetBoneWorldScale and the height reading in Initialize all go through it.
        /// </summary>
        public SpineBonePosition BonePosition
        {
            get
            {
                if (_bonePosition == null)
                {
                    _bonePosition = new SpineBonePosition(skeletonAnimator);
                }

                return _bonePosition;
            }
        }

        private SortingGroup spineSortingGroup;
        /// <summary>
        /// Found on the spine animator's GameObject on first access and cached.
        /// </summary>
        public SortingGroup SpineSortingGroup
        {
            get
            {
                if (spineSortingGroup == null)
                {
                    spineSortingGroup = SpineAnimator.gameObject.GetComponent<SortingGroup>();
                }

                return spineSortingGroup;
            }
        }

        /// <summary>
        /// Reads and writes the sorting order of that SortingGroup, which orders the whole skeleton
        /// against other renderers.
        /// </summary>
        public int OrderInLayer
        {
            get
            {
                return  SpineSortingGroup.sortingOrder;
            }

            set
            {
                SpineSortingGroup.sortingOrder = value;
            }
        }

        /// <summary>
        /// Filled by CreateSkillEffect and read by OnSkillEffectEvent, keyed by the skill number
        /// that groups multiple hits.
        /// </summary>
        private Dictionary<int, List<StatusEffect>> activatedStatusEffect;
    }
}
