/*
 * Base for the quest state presenters. On every entry it restarts the subclass's StateEnterCore as
 * a coroutine on QuestManager. On exit it clears the per-state flags, stops sound effects, flags
 * failure when no buddy is alive, and stops that coroutine. Each frame it advances elapsed time
 * and buddy statuses according to flags that StateEnterCore sets, and it starts pending battle
 * effects. It also offers a fade helper and LoadAdv, which freezes timers, time scale, HUD and
 * animations until the ADV ends and then restores them. A how-to-play popup pauses TimeManager
 * until it is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Adv;
using Jallalio.FSM;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using Zenject;
using Presenter = Zenject.IInitializable;
using UnityEngine;
using UniRx;
using Jallalio.UI;
using UniRx.Triggers;

namespace Jallalio.Quest
{
    public abstract class QuestCyclePresenter : LifecycleStatePresenter
    {
        [Inject]
        protected QuestModel model = null;

        [Inject]
        protected QuestView view = null;
        /// <summary>
        /// Static, so one handle is shared by all presenter instances.
        /// </summary>
        protected static CriAtomExPlayback bgmPlayback;
        /// <summary>
        /// Handle of the running StateEnterCore, kept so that entry and exit can stop it.
        /// </summary>
        private Coroutine stateEnterCoroutine;

        private HowToPlayPopup howToPlayPopup;

        /// <summary>経過時間を更新するか</summary>
        protected bool updateTime;

        /// <summary>ステータス効果を更新するか</summary>
        protected bool updateStatus;

        /// <summary>バトル中の行動をしている状態であるか</summary>
        protected bool isBattleAction;

        /// <summary>パッシブスキルをアクティブ状態にするフラグ</summary>
        protected PassiveActiveFlag passiveActiveFlag;

        /// <summary>
        /// Each subclass sets its flags here and usually ends by calling model.TransitionState.
        /// </summary>
        protected abstract IEnumerator StateEnterCore();

        public QuestCyclePresenter([Inject] FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override void OnFirstStateEnter(State from, ITransition via)
        {
        }

        protected override void OnEveryStateEnter(State from, ITransition via)
        {
            // Stops a run that is still active so two state flows never run at once.
            if(stateEnterCoroutine != null)
            {
                QuestManager.Instance.StopCoroutine(stateEnterCoroutine);
            }
            stateEnterCoroutine = QuestManager.Instance.StartCoroutine(StateEnterCore());
        }

        protected override void OnEveryStateExit(State to, ITransition via)
        {
            // Flags are cleared on every exit, so each state must set them again in
            // StateEnterCore.
            updateTime = false;
            updateStatus = false;
            isBattleAction = false;
            SoundManager.Instance.StopSEAll();

            // When Alives is IsNullOrNotAny, leaving any state marks the quest as failed.
            if(ActorManager.Instance.MyActors.Alives.IsNullOrNotAny())
                model.IsFailed.Value = true;

            // 進行中のステートコルーチンはここで止める
            // OnEveryStateEnterで強制停止すると面倒なことなりそうなのと
            // コルーチンを止める前に処理を行いたいこともありそうなので結局ここで
            if(stateEnterCoroutine != null)
            {
                QuestManager.Instance.StopCoroutine(stateEnterCoroutine);
            }
        }

        public override void OnStateUpdate()
        {
            base.OnStateUpdate();
            // Uses TimeEx.deltaTime here, whereas the branch countdown uses unscaledDeltaTime.
            var deltaTime = TimeEx.deltaTime;

            if(updateTime)
                UpdateTime(deltaTime);

            if(updateStatus)
                UpdateStatus(deltaTime, passiveActiveFlag, isBattleAction);

            // スキルエフェクトの再生
            // *ActorからBuddyへの参照は衝突を起こす可能性があるため、Actor以下では実装しない
            // *ステートに依存する可能性があるのでクエスト部分のコードに書いている
            foreach (Buddy buddy in ActorManager.Instance.AllBuddy)
            {
                // Runs in every state whatever the flags are. A PlayBattleEffect coroutine is
                // started on each frame in which a buddy has pending effects.
                if (buddy.BattleEffects.Any())
                    QuestManager.Instance.StartCoroutine(buddy.PlayBattleEffect());
            }
        }

        protected void UpdateTime(float deltaTime)
        {
            // This accumulated time is what QuestClearPresenter reports as the clear time.
            model.ElapsedTime.Value += deltaTime;
        }

        protected virtual void UpdateStatus(float deltaTime, PassiveActiveFlag passiveActiveFlag,
                                            bool inBattleAction = false)
        {
            // Passive triggers and status effects run for dead buddies too. Only SP recovery and
            // recast timers require IsAlive.
            foreach (MyBuddy buddy in ActorManager.Instance.MyActors)
            {
                // スキルの発動条件を満たしているかどうか
                buddy.CheckPassiveSkillTrigger(deltaTime, passiveActiveFlag);

                // ステータス効果を更新する
                buddy.UpdateStatusEffects(deltaTime, inBattleAction);

                // SP rises by 1 per second of deltaTime; for example, a 0.5 s frame adds 0.5.
                if (buddy.IsAlive)
                {
                    // SP回復
                    buddy.SpRecover(1 * deltaTime);

                    // リキャストタイム更新処理
                    buddy.UpdateRecastTimer(deltaTime);
                }
            }
        }

        /// <summary>
        /// フェードアウト・イン処理.
        /// </summary>
        /// <param name="onFadeOut">Black out end.</param>
        /// <param name="onFadeIn">Fade in start.</param>
        public IEnumerator FadeOutAndIn(Action onFadeOut, Action onFadeIn = null)
        {
            // 画面戦切り替えエフェクト
            var cutIn = OverlayEffectManager.Instance.BattleTransitionEffect;
            // onFadeOut runs when the screen is blacked out and onFadeIn when it starts to clear.
            yield return cutIn.PlayAsCoroutine(onFadeOut, onFadeIn, null);
        }

        /// <summary>
        /// UIなどを隠した状態で画面に文字や画像を表示する.
        /// このとき動作しているタイマー等を停止しておく.
        /// <param name="script">表示するスクリプトファイル名</param>
        /// <param name="onAdvEnd">Script read end.</param>
        /// </summary>
        protected IEnumerator LoadAdv(string script, Action onAdvEnd = null)
        {
            // Saves the caller's flags and disables ticking while the ADV plays; they are restored
            // once it ends.
            var updateTimer = updateTime;
            var updateStatus = this.updateStatus;
            updateTime = false;
            this.updateStatus = false;

            // The time scale is saved before Reset and written back after the ADV.
            var timeScale = TimeManager.Instance.TimeScale;
            TimeManager.Instance.Reset();

            view.HeaderUI.gameObject.SetActive(false);
            view.FooterUI.SetActive(false);
            view.ItemUI.SetActive(false);

            // スキル演出再生中も動かすかどうか
            foreach (Actor actor in ActorManager.Instance.AllActor)
                actor.SetSpineAnimationSpeed(0);

            bool isPlaying = true;
            // The restore step is appended after the caller's callback, so the caller's action
            // runs first. Animations are restored to speed 1, not to any earlier speed.
            onAdvEnd += () =>
            {
                view.HeaderUI.gameObject.SetActive(true);
                view.FooterUI.SetActive(true);
                view.ItemUI.SetActive(true);
                foreach(Actor actor in ActorManager.Instance.AllActor)
                    actor.SetSpineAnimationSpeed(1);

                isPlaying = false;
            };

            var adv = new AdvPresenter(onAdvEnd, CanvasManager.Instance.OverlayPageParent);
            adv.LoadAdv(script);
            // The ADV menu is hidden during the tutorial.
            adv.ShowMenu(enabled: !model.IsTutorial);
            // Polls each frame until the end callback clears isPlaying.
            while(isPlaying)
                yield return null;

            TimeManager.Instance.TimeScale = timeScale;

            updateTime = updateTimer;
            this.updateStatus = updateStatus;
        }

        /// <summary>
        /// あそびかたポップアップを開く
        /// </summary>
        /// <param name="howToPlayId">あそびかたID</param>
        protected void OpenHowToPlayPopup(int howToPlayId) {
            // Created once. The single close subscription restarts TimeManager on every close.
            if(howToPlayPopup == null) {
                howToPlayPopup = HowToPlayPopup.CreateForEvent();
                // 閉じた時にタイマーを再開
                howToPlayPopup.OnCloseAsObservable.Subscribe(_ => TimeManager.Instance.Restart()).AddTo(LifecycleDisposable);
            }
            howToPlayPopup.SetData(howToPlayId);
            PopupManager.Open(howToPlayPopup);

            // Paused after the popup opens and restarted by the close subscription.
            TimeManager.Instance.Pause(); // カウントダウン停止
        }
    }
}
