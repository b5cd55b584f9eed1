/*
 * Plays a skill-effect prefab as a timeline. Awake collects every SkillEffectEventBase under the
 * object and takes the latest event end time as the lifetime. Each LateUpdate advances
 * AnimationTime by scaled delta time, and the setter pushes the new time to every event. The
 * static Create overloads load and instantiate the prefab, place it in front of the battle camera,
 * and attach the user, event handler and per-skill-number target lists. Start resolves those lists
 * per SkillEffectBattleEvent. When the time passes lifetime plus a margin, Finish resets the
 * manager for main effects, raises OnFinish and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Jallalio.Quest {
    /// <summary>
    /// スキルエフェクトを再生するスクリプト
    /// スキルエフェクト内で再生判定を取り、
    /// いつ再生開始されたら何を呼ぶか定義する
    /// </summary>
    public class SkillEffect : MonoBehaviour {
        /// <summary>
        /// 終了までの猶予時間
        /// LifeTimeで指定した時間だと、エフェクトが残っているのに終了してしまうので
        /// 念の為そのエフェクトより0.5秒多く待ってから終了するようにする
        /// </summary>
        public const float LIFE_TIME_MARGIN = 0.5f;
        /// <summary>
        /// プレハブ名
        /// </summary>
        public static readonly string PrefabName = "SkillEffectPrefab";

        /// <summary>
        /// 後始末ハンドラ
        /// </summary>
        public delegate void FinishEventHandler(SkillEffect skillEffect);
        /// <summary>
        /// Raised from Finish before the GameObject is destroyed, so handlers still see a live
        /// effect.
        /// </summary>
        public event FinishEventHandler OnFinish;

        public enum CameraType {
            Battle,
            Effect,
        }

        /// <summary>
        /// 暫定でスキルエフェクトが中に入っているIDからプレハブのパスを作成
        /// </summary>
        /// <param name="id">プレハブのあるフォルダ名</param>
        /// <returns>プレハブパス</returns>
        public static string GetPrefabPath(string id) {
            // The ID names both the folder and the prefab, e.g. "123" gives "SkillEffect/123/123".
            return string.Format("SkillEffect/{0}/{1}", id, id);
        }

        /// <summary>
        /// プレハブを事前にロードする
        /// </summary>
        /// <param name="effectId">エフェクトID</param>
        /// <returns>ロードしたスキルエフェクト</returns> 
        public static IObservable<SkillEffect> PreLoad(int effectId) {
            return PreLoad(effectId.ToString());
        }
        public static IObservable<SkillEffect> PreLoad(string effectId) {
            // Loading starts only when the observable is subscribed; disposing the subscription
            // disposes the loader subscription returned below.
            return Observable.Create<SkillEffect>(
                observer => {
                    // prefabのロード
                    var prefabPath = GetPrefabPath(effectId);
                    var disposable = ResourceLoader.LoadFromAssetBundleAsync<GameObject>(
                            prefabPath, SkillEffectManager.Instance.gameObject).Subscribe(data => {
                        // Emits the prefab's own SkillEffect component without instantiating it;
                        // callers pass it to Create(SkillEffect, ...) to get a live copy.
                        var instance = data.GetComponent<SkillEffect>();
                        observer.OnNext(instance);
                        observer.OnCompleted();
                    });
                    return disposable;
                });
        }

        /// <summary>
        /// プレハブから作成
        /// 使用者を指定するので、攻撃者を設定できる
        /// </summary>
        /// <param name="effect">スキルエフェクト</param>
        /// <param name="parent">発生位置（アクターのトランスフォーム）</param>
        /// <returns>発動したスキルエフェクト</returns> 
        public static SkillEffect Create(SkillEffect effect, Transform parent, Actor user) {
            return Create(effect, parent, user, null, null);
        }

        /// <summary>
        /// プレハブから作成
        /// 使用者を指定するので、攻撃者を設定できる
        /// </summary>
        /// <param name="effect">スキルエフェクト</param>
        /// <param name="parent">発生位置（アクターのトランスフォーム）</param>
        /// <returns>発動したスキルエフェクト</returns> 
        public static SkillEffect Create(SkillEffect effect, Transform parent, Actor user, ISkillEffectEventHandler eventHandler, Dictionary<int, List<Actor>> targets) {
            // Instantiate runs Awake on an active prefab immediately, so the event list already
            // exists here, while Start runs later and sees the fields assigned below.
            var newEffect = Instantiate(effect, parent) as SkillEffect;
            newEffect.transform.ResetTRS();

            // 初期位置はカメラ前面
            var pos = SkillEffectManager.Instance.BattleCamera.transform.position;
            // Keeps the camera's x and y but places the effect on the z = 0 plane, e.g. a camera
            // at (3, 1, -10) puts the effect at (3, 1, 0).
            pos.z = 0;
            newEffect.transform.position = pos;

            newEffect.user = user;
            newEffect.eventHandler = eventHandler;
            // Null targets is allowed here and replaces the field's empty dictionary, so
            // GetSkillTargets and InitBattleEvent depend on an event handler being set alongside
            // real targets.
            newEffect.targets = targets;

            return newEffect;
        }

        /// <summary>
        /// プレハブから作成
        /// 汎用用なので、使用者を設定できる
        /// </summary>
        /// <param name="effectName">エフェクト名</param>
        /// <returns>発動したスキルエフェクト</returns>
        public static SkillEffect Create(string effectName, Transform parent, Actor user) {
            return Create(effectName, parent, user, null, null);
        }

        /// <summary>
        /// プレハブから作成
        /// 汎用用なので、使用者を設定できる
        /// </summary>
        /// <param name="effectName">エフェクト名</param>
        /// <returns>発動したスキルエフェクト</returns>
        public static SkillEffect Create(string effectName, Transform parent, Actor user,ISkillEffectEventHandler eventHandler, Dictionary<int, List<Actor>> targets) {
            // -1 is the same value as the skillId field's default and marks an effect created by
            // name rather than by skill ID.
            return Create(-1, effectName, parent, user, eventHandler, targets);
        }

        /// <summary>
        /// プレハブからスキルエフェクトのインスタンス化
        /// </summary>
        /// <param name="skillId">発動したスキル</param>
        /// <param name="parent"></param>
        /// <param name="user"></param>
        /// <param name="eventHandler"></param>
        /// <param name="targets">スキル番号ごとの対象アクター</param>
        /// <returns></returns>
        public static SkillEffect Create(int skillId, Transform parent, Actor user, ISkillEffectEventHandler eventHandler, Dictionary<int, List<Actor>> targets) {
            // The skill ID doubles as the effect folder name.
            return Create(skillId, skillId.ToString(), parent, user, eventHandler, targets);
        }

        /// <summary>
        /// 引数で来るスキルエフェクトIdは、必ずしもskillIdとは限らない
        /// 演出指定から来たIdはEffectIdという管理なので、EffectIdも引数で受け取る
        /// </summary>
        /// <param name="skillId"></param>
        /// <param name="effectName"></param>
        /// <param name="parent"></param>
        /// <param name="user"></param>
        /// <param name="eventHandler"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        static SkillEffect Create(int skillId, string effectName, Transform parent, Actor user, ISkillEffectEventHandler eventHandler, Dictionary<int, List<Actor>> targets) {
            // パスにIdをつける
            var prefabPath = GetPrefabPath(effectName);

            // ロードしたアセットを紐付けるオブジェクト（使用者がいない場合はマネージャ）
            var parentObject = (user == null) ? SkillEffectManager.Instance.gameObject : user.gameObject;
            // Synchronous load; the loaded asset is passed the user's GameObject, or the manager's
            // when there is no user.
            var prefab = ResourceLoader.LoadFromAssetBundle<GameObject>(prefabPath, parentObject);
            var effect = prefab.GetComponent<SkillEffect>();
            // Instantiation goes through the public overload, then the skill ID is stored and the
            // effect is marked as main; the sub-effect factories clear that flag afterwards.
            effect = SkillEffect.Create(effect, parent, user, eventHandler, targets);
            effect.skillId = skillId;
            effect.isMainEffect = true;
            return effect;
        }

        /// <summary>
        /// メインエフェクトではないエフェクトの生成
        /// </summary>
        /// <param name="effectName"></param>
        /// <param name="parent"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static SkillEffect CreateSubEffect(string effectName, Transform parent, Actor user) {
            var effect = Create(-1, effectName, parent, user, null, null);
            effect.isMainEffect = false;
            return effect;
        }

        /// <summary>
        /// メインエフェクトではないエフェクトの生成
        /// </summary>
        /// <param name="skillId"></param>
        /// <param name="parent"></param>
        /// <param name="user"></param>
        /// <param name="eventHandler"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static SkillEffect CreateSubEffect(int skillId, Transform parent, Actor user, ISkillEffectEventHandler eventHandler, Dictionary<int, List<Actor>> targets) {
            var effect = Create(skillId, parent, user, eventHandler, targets);
            effect.isMainEffect = false;
            return effect;
        }

        /// <summary>
        /// 移動イベントを反映した座標を取得
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static Vector3 GetPosition(GameObject target, float time) {
            // Starts from the object's current position and lets each SkillEffectMovePosition
            // override x and/or y at the given time; a later component wins on an axis both set,
            // and z is never changed.
            var components = target.GetComponents<SkillEffectMovePosition>();
            var pos = target.transform.position;
            for(var i = 0; i < components.Length; ++i)
            {
                var movePositionEvent = components[i];

                var basePosition = movePositionEvent.GetPosition(time);

                if (movePositionEvent.IsX) pos.x = basePosition.x;
                if (movePositionEvent.IsY) pos.y = basePosition.y;
            }
            return pos;
        }

        /// <summary>
        /// GetPosition handles only User, TargetActor, TargetActors and Zero; the battle-field
        /// values fall through to Vector3.zero.
        /// </summary>
        public enum TargetType {
            TargetActors,
            TargetActor,
            User,
            UserBattleField,
            TargetBattleField,
            BattleField,
            Zero,
        }

        /// <summary>
        /// スキルを使用したアクター
        /// </summary>
        /// <returns>アクター</returns>
        public Actor User {
            get {
                return user;
            }
        }
        Actor user;

        /// <summary>
        /// エフェクト再生開始時の、User の座標
        /// </summary>
        /// <returns>User が存在していない場合は zero</returns>
        public Vector3 UserStartPosition { get { return userStartPosition; } }
        /// <summary>
        /// Written only in Start and only when a user exists, so it stays zero otherwise.
        /// </summary>
        Vector3 userStartPosition = Vector3.zero;

        public bool IsMainEffect { get { return isMainEffect; } }
        /// <summary>
        /// Main effects end at Start when they have no user and reset the manager on Finish;
        /// CreateSubEffect and CreateOther clear this flag.
        /// </summary>
        bool isMainEffect = true;

        /// <summary>
        /// Set to true by ForceAnimationTimeToLifeTime when the timeline is skipped to its end.
        /// </summary>
        bool isSoundMute;
        public bool IsSoundMute
        {
            get { return isSoundMute; }
            set { isSoundMute = value; }
        }

        public int SkillId { get { return skillId; } }
        int skillId = -1;

        public bool IsJallalioBurst {
            get {
                // Looked up in the master on every read; an ID not in the master, such as one
                // never set, reports false.
                if (!Master.Skill.HasId(skillId)) return false;
                var skill = Master.Skill.Get(skillId);
                return skill.is_jallalio_burst == 1;
            }
        }

        public ISkillEffectEventHandler EventHandler { get { return eventHandler; } }
        ISkillEffectEventHandler eventHandler;

        /// <summary>
        /// Filled in Start by InitBattleEvent; a battle event whose skill number has no target list
        /// gets no entry, so GetTargetActors returns null for it.
        /// </summary>
        Dictionary<SkillEffectBattleEvent, Actor[]> targetActors = new Dictionary<SkillEffectBattleEvent, Actor[]>();

        /// <summary>
        /// Calls are removed at compile time, arguments included, unless the JALLALIO_DEV symbol is
        /// defined.
        /// </summary>
        [Conditional("JALLALIO_DEV")]
        public void LogError(object log)
        {
            UnityEngine.Debug.LogError(String.Format("スキルエフェクトエラー[{0}] : {1}", SkillId, log));
        }

        public Actor[] GetTargetActors(SkillEffectBattleEvent e) {
            if (!targetActors.ContainsKey(e)) {
                return null;
            }

            return targetActors[e];
        }

        public Actor GetTargetActor(SkillEffectTarget e) {
            var actors = GetTargetActors(e.BattleEvent);
            // A negative or past-the-end index yields null instead of throwing, e.g. index 2 on a
            // two-actor array.
            if (actors == null || e.TargetIndex < 0 || e.TargetIndex >= actors.Length) {
                return null;
            }

            return actors[e.TargetIndex];
        }

        /// <summary>
        /// 生存時間
        /// 登録されたイベントの終了時間の最大値
        /// </summary>
        public float LifeTime {
            get {
                return lifeTime;
            }
            set {
                lifeTime = value;
            }
        }
        float lifeTime;

        /// <summary>
        /// 全てのイベントを一括管理するリスト
        /// </summary>
        List<SkillEffectEventBase> eventList = new List<SkillEffectEventBase>();
        public List<SkillEffectEventBase> EventList { get { return eventList; } }

        public float Speed {
            get {
                return speed;
            }
            set {
                speed = value;
                // Negative values clamp to 0, which freezes the timeline; every event receives the
                // clamped speed.
                if (speed < 0) speed = 0;
                for (var i = 0; i < eventList.Count; i++) {
                    eventList[i].OnSpeedChanged(speed);
                }
            }
        }
        float speed = 1;

        /// <summary>
        /// 経過時間
        /// 変更されるとイベントを更新する
        /// </summary>
        public float AnimationTime {
            get {
                return animationTime;
            }
            set {
                // An unchanged time skips UpdateEvents, so at Speed 0 LateUpdate does not re-run
                // the events each frame.
                if (animationTime == value) {
                    return;
                }
                animationTime = value;
                UpdateEvents();
            }
        }
        private float animationTime;

        /// <summary>
        /// 子オブジェクトにあるメインユニット
        /// </summary>
        public SkillEffectMainUnit MainUnit {
            get {
                if (this.mainUnit == null) {
                    // Searches inactive children too and caches the first hit; if none exists, the
                    // field stays null and the search repeats on the next access.
                    this.mainUnit = this.gameObject.GetComponentInChildren<SkillEffectMainUnit>(true);
                }
                return this.mainUnit;
            }
        }
        SkillEffectMainUnit mainUnit;

        //ダメージや回復を行うアクター
        Dictionary<int, List<Actor>> targets = new Dictionary<int, List<Actor>>();
        /// <summary>
        /// バトルエンジンで算出したスキルターゲットリストを取得
        /// </summary>
        /// <param name="skillNo">何番目のスキルか</param>
        /// <returns></returns>
        public List<Actor> GetSkillTargets(int skillNo) {
            // Null for a skill number that the battle engine supplied no list for.
            if (!targets.ContainsKey(skillNo)) {
                return null;
            }

            return targets[skillNo];
        }

        /// <summary>
        /// ゲーム内の特定のポジションを取得する関数
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="e"></param>
        /// <param name="targetBone"></param>
        /// <returns></returns>
        public Vector3 GetPosition(TargetType targetType, SkillEffectTarget e, string targetBone=null) {
            // For actor cases, a non-empty bone name returns that bone's world position, otherwise
            // the actor's transform position; a missing user, target or event falls through to
            // zero.
            switch (targetType) {
            case TargetType.User:
                if (User == null) break;
                if (string.IsNullOrEmpty(targetBone)){
                    return User.transform.position;
                }else {
                    return User.GetBoneWorldPosition(targetBone);
                }
            case TargetType.TargetActor:
                if (e == null) break;
                var actor = GetTargetActor(e);
                if (actor == null) break;
                if (string.IsNullOrEmpty(targetBone)) {
                    return actor.transform.position;
                } else {
                    return actor.GetBoneWorldPosition(targetBone);
                }
            case TargetType.TargetActors:
                if (e == null) break;
                var actors = GetTargetActors(e.BattleEvent);
                if (actors == null) break;
                var actorPosition = Vector3.zero;
                for (var i = 0; i < actors.Length; ++i) {
                    actorPosition += actors[i].transform.position;
                }
                // Plain average of the actor positions, e.g. actors at x = 0 and x = 4 give x = 2.
                return actorPosition / actors.Length;
            case TargetType.Zero:
                return Vector3.zero;
            default:
                break;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// イベントの登録
        /// </summary>
        /// <param name="e"></param>
        private void RegisterEvent(SkillEffectEventBase e) {
            // 存在チェック
            if (!eventList.Contains(e)) {
                // エフェクト全体の生存時間を求める
                eventList.Add(e);
                // The lifetime is the largest end time seen, e.g. events ending at 1.2 and 3.0
                // give 3.0; the Contains check keeps a duplicate from being added twice.
                lifeTime = System.Math.Max(lifeTime, e.EventEndTime);
            }
        }

        /// <summary>
        /// スキルエフェクトと連動して動かしたい何か
        /// </summary>
        /// <param name="effect"></param>
        public SkillEffect CreateOther(SkillEffect effect) {
            // Placed as a sibling under the same parent; it shares the user and handler but not
            // the targets or skill ID, and as a non-main effect it neither ends for lack of a user
            // nor resets the manager.
            var other = Instantiate(effect, this.transform.parent) as SkillEffect;
            other.user = this.User;
            other.eventHandler = this.EventHandler;
            other.transform.ResetTRS();
            other.isMainEffect = false;
            return other;
        }

        public void UpdateEvents() {
            // イベントの再生
            for (var i = 0; i < eventList.Count; ++i) {
                eventList[i].UpdateEvent();
            }
        }

        /// <summary>
        /// Rebuilds from scratch, so the lifetime can shrink when events were removed; children
        /// that are inactive are included.
        /// </summary>
        public void UpdateEventList() {
            // イベントリストと生存時間を作り直す
            eventList.Clear();
            lifeTime = 0f;
            var events = this.gameObject.GetComponentsInChildren<SkillEffectEventBase>(true);
            for (var i = 0; i < events.Length; ++i) {
                this.RegisterEvent(events[i]);
            }
        }

        private void InitBattleEvent() {
            targetActors.Clear();
            // Without a handler no targets are resolved, which leaves every GetTargetActors result
            // null.
            if (this.EventHandler == null) {
                return;
            }
            var battleEvents = this.gameObject.GetComponentsInChildren<SkillEffectBattleEvent>(true);
            for (int i = 0; i < battleEvents.Length; i++) {
                var battleEvent = battleEvents[i];
                var skillTargets = GetSkillTargets(battleEvent.SkillNo);
                if (skillTargets != null) {
                    // ToArray takes a snapshot at Start, so later changes to the supplied list do
                    // not reach the battle events.
                    targetActors.Add(battleEvent, skillTargets.ToArray());
                }
            }
        }

        /// <summary>
        /// バトルイベントが発生した
        /// </summary>
        public void OnSkillEffectBattleEvent(SkillEffectBattleEvent e) {
            if (this.EventHandler == null) {
                return;
            }
            this.EventHandler.OnSkillEffectEvent(e);
        }

        private void CreateSpineShadow() {
            var animators = gameObject.GetComponentsInChildren<Spine.Unity.SkeletonAnimator>(true);
            foreach (var animator in animators) {
                SpineShadow.Create(animator);
            }
        }
        
        /// <summary>
        /// 初回処理
        /// </summary>
        private void Awake()
        {
            // The lifetime is reset before collecting events so that RegisterEvent's maximum
            // starts at 0.
            lifeTime = 0;
            this.UpdateEventList();
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        private void Start() {
            // ユーザーがいない場合はエフェクトを終了する
            if (IsMainEffect && User == null) {
                // Only main effects need a user; sub-effects continue without one.
                Finish();
                return;
            }

            // ユーザーの再生開始時座標を記憶
            if(User != null) userStartPosition = User.transform.position;

            // バトルイベントの初期化処理
            this.InitBattleEvent();

            // Runs after targets are set up, adding a SpineShadow for each SkeletonAnimator found
            // under the effect, inactive ones included.
            this.CreateSpineShadow();
        }

        /// <summary>
        /// アニメーションやキーフレームによって更新されたTransformを利用するには
        /// 通常は LateUpdate
        /// </summary>
        private void LateUpdate() {
            // 再生時間の更新
            this.AnimationTime += TimeEx.deltaTime * this.Speed;
            
            // 生存時間を使いきったら終了
            if (this.AnimationTime >= this.LifeTime + LIFE_TIME_MARGIN) {
                this.Finish();
            }
        }

        public void ForceAnimationTimeToLifeTime() {
            this.IsSoundMute = true;
            // The setter runs UpdateEvents once at the end time, and the next LateUpdate then
            // passes the end check and calls Finish.
            this.AnimationTime = this.LifeTime + LIFE_TIME_MARGIN;
        }

        /// <summary>
        /// Reached from Start, from LateUpdate or directly from outside; main effects return the
        /// manager's cameras, frame and actor roots to their battle state first.
        /// </summary>
        public void Finish() {
            if (this.IsMainEffect) {
                // コンテナを初期化
                SkillEffectManager.Instance.Initialize();
            }

            // ハンドラの実行
            if (this.OnFinish != null) {
                // Handlers run before Destroy, so they can still read the effect's state.
                this.OnFinish(this);
            }

            // 現オブジェクトを削除
            Destroy(this.gameObject);
        }
    }
}
