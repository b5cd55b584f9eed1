/*
 * Represents a player-side party slot that pairs a main actor with an optional sub actor and
 * drives their shared battle state. Create builds the prefab and both actors, then Initialize sets
 * maximum HP and SP from the actors' base parameters and hooks up the friend skill and a death
 * reaction. In battle, Change swaps the two actors and starts a recast period that
 * UpdateRecastTimer counts down. Passive-skill checks extend the base checks to weapon and friend
 * skills, and UpdateFace derives the face icon state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Jallalio.Quest.Model;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    public class MyBuddy : Buddy
    {
        /// <summary> フレンド効果 </summary>
        private PassiveSkillModel friendSkill = null;
        
        /// <summary> ギミックツール </summary>
        private GimmickTool gimmickTool = null;
        /// <summary> ワイヤー生成ポイント </summary>
        [SerializeField] private QuestWireObject wireObject;
        /// <summary> アニメーター </summary>
        [SerializeField]
        private Animator buddyAnimator;
        
        /// <summary> フェイス状態 </summary>
        public ReactiveProperty<SDCharacterFaceType> FaceType { get; } = new ReactiveProperty<SDCharacterFaceType>();
        /// <summary> チェンジしたか </summary>
        public ReactiveProperty<bool> IsChange { get; } = new ReactiveProperty<bool>();
        /// <summary> チェンジイベント監視 </summary>
        private Subject<Buddy> onChange { get; } = new Subject<Buddy>();
        /// <summary> チェンジができるか </summary>
        public ReactiveProperty<bool> CanChange { get; } = new ReactiveProperty<bool>();
        /// <summary> チェンジリキャストタイマー </summary>
        public FloatReactiveProperty ChangeRecastTimer { get; } = new FloatReactiveProperty();

        /// <summary> チェンジの監視 </summary>
        public CompositeDisposable OnChangeDisposable = new CompositeDisposable();

        public static MyBuddy Create(
            Transform parent,
            int index,
            Vector3Int posIndex,
            Jallalio.Model.UserUnitModel mainUnit,
            Jallalio.Model.UserUnitModel subUnit,
            QuestFriendModel friendModel)
        {
            var instance = Create(parent, "Quest/MyBuddyPrefab") as MyBuddy;
            instance.mainActor = MyActor.Create(instance, instance.mainActorPosition, index, posIndex, mainUnit);

            if (subUnit != null)
            {
                instance.subActor = MyActor.Create(instance, instance.subActorPosition, index, posIndex, subUnit);
                // The sub actor starts with the back depth offset so it sits behind the main
                // actor; Change later swaps the front and back offsets.
                instance.subActor.Depth.SetBackOffset();
            }

            // Must run after mainActor and subActor are assigned, because the public Initialize
            // reads their BaseParameter values.
            instance.Initialize(index, posIndex, friendModel);

            return instance;
        }

        /// <summary>
        /// With a pair, each maximum is the integer average of both actors: HP 1000 and 1501 give
        /// 2501 / 2 = 1250, with the half dropped. A lone main actor's values are used as they are.
        /// ResetParameter and the base Initialize run only after both maxima are set.
        /// </summary>
        public override void Initialize(int index, Vector3Int posIndex)
        {
            // 最大値の算出
            var hpId = 801;
            var spId = 901;
            if (ExistSubActor)
            {
                MaxHp.Value = (ObscuredInt) (((int) mainActor.BaseParameter[hpId] + (int) subActor.BaseParameter[hpId]) / 2);
                MaxSp.Value = (ObscuredInt) (((int) mainActor.BaseParameter[spId] + (int) subActor.BaseParameter[spId]) / 2);
            }
            else
            {
                MaxHp.Value = mainActor.BaseParameter[hpId];
                MaxSp.Value = mainActor.BaseParameter[spId];
            }
            ResetParameter();

            base.Initialize(index, posIndex);
        }

        private void Initialize(int index, Vector3Int posIndex, QuestFriendModel friendModel)
        {
            Initialize(index, posIndex);

            // フレンド効果
            if (friendModel != null)
            {
                // When the friend skill's IsActive becomes false, every active effect is finished
                // and the skill is cleared; the subscription ends with this GameObject.
                friendSkill = new PassiveSkillModel(friendModel.FriendSkillId, SkillCategory.FriendSkill);
                friendSkill
                    ?.IsActive
                    .Where(v => v == false)
                    .Subscribe(v =>
                    {
                        friendSkill.ActiveEffects.ForEach(effect => effect.Finish());
                        friendSkill.Clear();
                    })
                    .AddTo(gameObject);
            }

            // On each DisplayHp emission while dead, the pending change and the waiting flags of
            // the main actor's active skill and burst are cleared. MainActor is read at emission
            // time, so after a Change it is the swapped-in actor.
            DisplayHp
                .Where(value => IsDead)
                .Subscribe(value =>
                {
                    IsChange.Value = false;
                    var mainActor = MainActor;
                    mainActor.ActiveSkill.IsWait.Value = false;
                    mainActor.JallalioBurst.IsWait.Value = false;
                })
                .AddTo(gameObject);
        }

        // 抽象クラスで返却するため、サブクラスの型で状況によるメソッドの呼び分けが出来ないのをキャストで対応
        public new MyActor MainActor => (MyActor) base.MainActor;
        public new MyActor SubActor => (MyActor) base.SubActor;
        public PassiveSkillModel FriendSkill => friendSkill;
        public GimmickTool GimmickTool => gimmickTool;

        /// <summary>
        /// Each call creates a new tool under this transform and replaces the stored reference,
        /// which ActivateGimmickTool and GimmickTool then use.
        /// </summary>
        public GimmickTool CreateGimmickTool(int id)
        {
            return gimmickTool = global::Jallalio.Quest.GimmickTool.Create(transform, id);
        }

        public void ActivateGimmickTool()
        {
            if (gimmickTool == null)
                return;

            gimmickTool.Activate();
        }

        public QuestWireObject WireObject
        {
            get
            {
                // Falls back to the first QuestWireObject among the children when the serialized
                // field is unset, and caches it.
                if (wireObject == null)
                {
                    wireObject = GetComponentInChildren<QuestWireObject>();
                }

                return wireObject;
            }
        }

        public Animator BuddyAnimator => buddyAnimator;

        /// <summary>
        /// 位置を初期化
        /// </summary>
        public void InitPosition(ActorActionType actionType)
        {
            InitPosition(actionType, Index);
        }

        public void InitPosition(ActorActionType actionType, int index)
        {
            // Barricade, Arch, None2F and None use the short-action start positions; every other
            // action type uses the long-action ones, both chosen by slot index.
            switch (actionType)
            {
                case ActorActionType.Barricade:
                case ActorActionType.Arch:
                case ActorActionType.None2F:
                case ActorActionType.None:
                    transform.localPosition = Constants.SHORT_ACTION_INITIAL_POSITION[index];
                    break;
                default:
                    transform.localPosition = Constants.LONG_ACTION_INITIAL_POSITION[index];
                    break;
            }
        }

        public override void SetActive(bool mainValue, bool subValue)
        {
            base.SetActive(mainValue, subValue);
            wireObject.gameObject.SetActive(mainValue);
        }

        public override void CheckPassiveSkillTrigger(float deltaTime, PassiveActiveFlag flag)
        {
            // Checks run in this order: base passives, then each main weapon skill, then each sub
            // weapon skill when a sub actor exists, then the friend skill.
            base.CheckPassiveSkillTrigger(deltaTime, flag);

            // 武器ごとのスキル
            MainActor.WeaponSkillList.ForEach(skill =>
            {
                CheckPassiveSkillTrigger(skill, deltaTime, flag);
            });
            if (ExistSubActor)
            {
                SubActor.WeaponSkillList.ForEach(skill =>
                {
                    CheckPassiveSkillTrigger(skill, deltaTime, flag);
                });
            }
            
            // フレンド効果
            if (friendSkill != null)
            {
                CheckPassiveSkillTrigger(friendSkill, deltaTime, flag);
            }
        }

        public override void InactivePassiveSkill(PassiveActiveFlag flag, bool reset = false)
        {
            base.InactivePassiveSkill(flag, reset);

            // 武器ごとのスキル
            MainActor.WeaponSkillList.ForEach(skill => { skill.DisableEffect(flag, reset); });
            if (ExistSubActor)
            {
                SubActor.WeaponSkillList.ForEach(skill => { skill.DisableEffect(flag, reset); });
            }
            
            // フレンド効果
            if (friendSkill != null)
            {
                friendSkill.DisableEffect(flag, reset);
            }
        }

        /// <summary>
        /// The face is chosen by priority. DisplayHp at or below zero gives StatusAilment.
        /// Otherwise a burst usable at current SP while not stunned gives Attack. Otherwise any
        /// active ailment other than Taunt and Counter gives StatusAilment, and otherwise Default.
        /// A stunned buddy with enough SP skips Attack, and the active Stun then yields
        /// StatusAilment.
        /// </summary>
        public void UpdateFace()
        {
            var main = MainActor;
            var sub = SubActor;

            if (DisplayHp.Value <= 0)
            {
                FaceType.Value = SDCharacterFaceType.StatusAilment;
                return;
            }

            if (!StatusAilment[(int) StatusAilmentType.Stun].Value &&
                main.JallalioBurst.Usable((float) CurrentSp.Value))
            {
                FaceType.Value = SDCharacterFaceType.Attack;
                return;
            }

            // Taunt and Counter are left out, so a buddy with only those active keeps the Default
            // face.
            var list = new List<StatusAilmentType>();
            foreach (var status in StatusAilment)
            {
                var type = (StatusAilmentType) status.Key;
                
                if (type == StatusAilmentType.Taunt)
                    continue;
                
                if (type == StatusAilmentType.Counter)
                    continue;
                
                if (!status.Value.Value)
                    continue;

                list.Add(type);
            }

            if (list.Any())
            {
                FaceType.Value = SDCharacterFaceType.StatusAilment;
                return;
            }

            FaceType.Value = SDCharacterFaceType.Default;
        }

        public IObservable<Buddy> OnChange => onChange;

        /// <summary>
        /// Does nothing without a sub actor. Otherwise it swaps the fields and parents the new main
        /// under subActorPosition and the new sub under mainActorPosition. It then sets their depth
        /// offsets, plays GoFront and GoBack, and resets both actors' skills.
        /// </summary>
        public void Change()
        {
            if (!ExistSubActor)
                return;

            var temp = mainActor;
            mainActor = subActor;
            subActor = temp;

            mainActor.transform.SetParent(subActorPosition);
            subActor.transform.SetParent(mainActorPosition);

            mainActor.Depth.SetFrontOffset();
            subActor.Depth.SetBackOffset();

            MainActor.ActorAnimator.Play("GoFront");
            SubActor.ActorAnimator.Play("GoBack");

            MainActor.ResetSkill();
            SubActor.ResetSkill();

            ChangeRecastTimer.Value = 3.0f;
            IsSkillStandby.Value = false;
            ResetBattleGauge();
            IsChange.Value = false;
            // Subscriptions held in OnChangeDisposable are disposed here and replaced by an empty
            // container. OnChange fires last, so listeners see the swapped state and can subscribe
            // again.
            OnChangeDisposable.DisposeSafe();
            OnChangeDisposable = new CompositeDisposable();
            onChange.OnNext(this);
        }

        /// <summary>
        /// The main actor's skill and burst timers tick on every call. ChangeRecastTimer drops on
        /// every call and can go below zero, and the sub actor's timers tick only once it is at or
        /// below zero. After Change sets 3.0, with deltaTime 0.5 the sixth call reaches 0 and ticks
        /// the sub's timers.
        /// </summary>
        public void UpdateRecastTimer(float deltaTime)
        {
            var mainActor = MainActor;
            mainActor.ActiveSkill.UpdateRecastTimer(deltaTime);
            mainActor.JallalioBurst.UpdateRecastTimer(deltaTime);
            ChangeRecastTimer.Value -= deltaTime;

            if (ExistSubActor)
            {
                var subActor = SubActor;
                if (ChangeRecastTimer.Value <= 0)
                {
                    subActor.ActiveSkill.UpdateRecastTimer(deltaTime);
                    subActor.JallalioBurst.UpdateRecastTimer(deltaTime);
                }
            }
        }

        /// <summary>
        /// The wire object follows the wire bone of whichever actor is main in that frame, so it
        /// moves over after a Change.
        /// </summary>
        private void Update()
        {
            //　ワイヤーの生成位置を調整
            wireObject.transform.position = MainActor.GetBoneWorldPosition(Constants.SPINE_BORN_WIRE_POINT);
        }

        public override void Dispose()
        {
            // The base disposal runs first, then each reactive property, subject and container
            // created by this class.
            base.Dispose();
            FaceType.DisposeSafe();
            ChangeRecastTimer.DisposeSafe();
            OnChangeDisposable.DisposeSafe();
            CanChange.DisposeSafe();
            onChange.DisposeSafe();
            IsChange.DisposeSafe();
        }
    }
}
