/*
 * Runs the live battle loop of a wave. Each frame it checks, in order, for enemy-HP story scripts,
 * defeat, tutorial popups, victory, buddy changes and queued skills, and only then hands time to
 * the base cycle. UpdateStatus fills action gauges and follow-skill recast timers and pushes auto
 * attacks or skills into the shared SkillQueue, and a non-empty queue moves the state machine to
 * BattleAction. The flags playingAdv and playingChange are set around coroutines started on
 * QuestManager and make OnStateUpdate return early while those run. Damage subscriptions made on
 * entry last until OnStateDisposable is disposed.
 */
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using Jallalio.FSM;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using Jallalio.FSM;
using Jallalio.Tutorial;

namespace Jallalio.Quest
{
	public class BattleFlowPresenter : BattleCyclePresenter
	{
		/// <summary>
		/// True while the enemy-HP script coroutine is running; OnStateUpdate does nothing else
		/// meanwhile.
		/// </summary>
		private bool playingAdv;
		/// <summary>
		/// True during the 0.5 second pause after at least one buddy changed; it blocks skill queue
		/// handling and the base update.
		/// </summary>
		private bool playingChange;

		public BattleFlowPresenter([Inject] FiniteStateMachine fsm) : base(fsm)
		{
		}

		protected override IEnumerator StateEnterCore()
		{
			updateTime = true;
			updateStatus = true;
			passiveActiveFlag = PassiveActiveFlag.Quest | PassiveActiveFlag.Wave | PassiveActiveFlag.Battle;
			foreach (Buddy buddy in ActorManager.Instance.AllBuddy)
			{
				// ダメージ表示
				buddy.OnDamageDisplay
					.Subscribe(value => {
						// A damage event on a dead buddy marks it down instead of playing the hit
						// animation.
						if (buddy.IsDead)
						{
							buddy.IsDown.Value = true;
						}
						else
						{
							buddy.SetSpineAnimatorState(SpineAnimatorState.BattleDamage, true);
						}
					})
					.AddTo(OnStateDisposable);
			}
			yield break;
		}

		/// <summary>
		/// Starts one change pass unless the previous pass is still in its pause.
		/// </summary>
		void Change()
		{
			if (playingChange)
			{
				return;
			}

			QuestManager.Instance.StartCoroutine(ChangeCore());
		}

		/// <summary>
		/// Calls Change on every buddy flagged IsChange. Unity runs a coroutine up to its first
		/// yield at once, so when no buddy is flagged, playingChange stays false and the caller
		/// carries on in the same frame.
		/// </summary>
		IEnumerator ChangeCore()
		{
			foreach (MyBuddy actor in ActorManager.Instance.MyActors)
			{
				if (!actor.IsChange.Value) continue;

				playingChange = true;
				actor.Change();
			}
			if (!playingChange) yield break;
			yield return new WaitForSeconds(0.5f);
			playingChange = false;
		}

		/// <summary>
		/// Each early return ends the frame. Defeat is checked before any script, and tutorial
		/// popups before victory. Queued skills take precedence over the base update.
		/// </summary>
		public override void OnStateUpdate()
		{
			if (playingAdv)
			{
				return;
			}
			if (!ActorManager.Instance.MyActors.Alives.Any())
			{
				model.IsFailed.Value = true;
				return;
			}
			// Sets playingAdv and starts the coroutine, which clears the flag within this call
			// when no script yields. The following check therefore only stops the frame while a
			// script is actually loading.
			CheckAdvAtEnemyHp();
			if (playingAdv)
			{
				return;
			}

			if (model.IsTutorial) {
				foreach(var ev in model.TutorialData.WaveEvents) {
					if (ev.IsAlreadyPlaying) continue;
					if (ev.WaveId != model.Wave.Current.wave_id) continue;

					if (ev.HowToPlayType == TutorialQuestWave.QuestHowToPlayType.BattleKillEnemy) {
						// Counts dead enemies. For example, with a HowToPlayValue1 of 2 the popup
						// opens once two enemies are dead.
						int enemy_kill_cnt = ActorManager.Instance.EnemyActors.Where(enemy=>enemy.IsDead).Count();

						if (enemy_kill_cnt >= ev.HowToPlayValue1) {
							// 戦闘開始時の説明トリガー
							OpenHowToPlayPopup(ev.HowToPlayId);
							// Marking the event keeps it from firing again on later frames.
							ev.IsAlreadyPlaying = true;
							return;
						}
					} else if (ev.HowToPlayType == TutorialQuestWave.QuestHowToPlayType.UsableSkill) {
						bool skill_usable = false;
						foreach (MyBuddy my_buddy in ActorManager.Instance.MyActors)
						{
							if (my_buddy.MainActor.ActiveSkill.Usable((float) my_buddy.CurrentSp.Value)) {
								skill_usable = true;
								break;
							}
						}
						if (skill_usable) {
							// 戦闘開始時の説明トリガー
							OpenHowToPlayPopup(ev.HowToPlayId);
							ev.IsAlreadyPlaying = true;
							return;
						}
					}
				}
			}

			// 敵が全滅していたら終了
			if (!ActorManager.Instance.EnemyActors.Alives.Any())
			{
				model.TransitionState(QuestState.BattleWin);
				return;
			}

			Change();
			if (playingChange)
			{
				return;
			}
			if (SkillQueue.Instance.Exist())
			{
				model.TransitionState(QuestState.BattleAction);
				return;
			}

			// Runs only when no change pause or queued skill is pending; afterwards, buddies that
			// died during it are marked down.
			base.OnStateUpdate();

			foreach (Buddy buddy in ActorManager.Instance.AllBuddy)
			{
				if (buddy.IsDead)
				{
					buddy.IsDown.Value = true;
				}
			}
		}

		protected override void UpdateStatus(float deltaTime, PassiveActiveFlag passiveActiveFlag, bool inBattleAction)
		{
			base.UpdateStatus(deltaTime, passiveActiveFlag, inBattleAction);
			// 通常攻撃の管理
			foreach (MyBuddy myBuddy in ActorManager.Instance.MyActors.Alives)
			{
				// 行動メーターを増加させる
				myBuddy.IncreaseBattleGauge(deltaTime);

				// 行動可能な場合通常攻撃にスキルキューに入る
				if (myBuddy.IsStandby)
				{
					var skill = GetAutoAttackSkill(myBuddy);
					ExecuteAutoAttack(skill, myBuddy.MainActor, myBuddy);
				}

				// サブスキルのreacst timeを減少させる
				if (myBuddy.ExistSubActor)
				{
					MyActor actor = myBuddy.SubActor;
					actor.FollowSkill.UpdateRecastTimer(deltaTime);

					// Whenever the sub actor's recast timer is at or below zero, its follow skill
					// is queued as a Skill-sequence item.
					if ((float)actor.FollowSkill.RecastTimer.Value <= 0f)
					{
						// リキャストタイマーが0になったらスキルキューに入れる
						SkillQueueItem skillQueueItem = new SkillQueueItem(actor.FollowSkill, actor, QueueSequence.Skill);
						SkillQueue.Instance.Enqueue(skillQueueItem);
					}
				}

			}

			foreach (EnemyBuddy enemyBuddy in ActorManager.Instance.EnemyActors.Alives)
			{
				// 行動メーターを増加させる
				enemyBuddy.IncreaseBattleGauge(deltaTime);

				// 行動可能な場合通常攻撃にスキルキューに入る
				if (enemyBuddy.IsStandby)
				{
					Actor actor = enemyBuddy.MainActor;
					// Enemies always queue their normal attack here.
					ExecuteAutoAttack(actor.NormalAttack, actor, enemyBuddy);
				}
			}
		}

		/// <summary>
		/// Picking an active skill or burst sets IsSkillStandby before queuing. The callback given
		/// to the queue item resets the gauge and clears that flag.
		/// </summary>
		private void ExecuteAutoAttack(QuestSkillModel skill, Actor actor, Buddy buddy)
		{
			if (skill.Category == SkillCategory.ActiveSkill
			        || skill.Category == SkillCategory.JallalioBurst)
			{
				buddy.IsSkillStandby.Value = true;
			}
			SkillQueueItem skillQueueItem = new SkillQueueItem(skill, actor, QueueSequence.NormalAttack, null, () => {
				buddy.ResetBattleGauge();
				buddy.IsSkillStandby.Value = false;
			});
			SkillQueue.Instance.Enqueue(skillQueueItem);
		}

		/// <summary>
		/// A fainted buddy always gets the normal attack. In auto mode the burst is tried before
		/// the active skill, each only if its user setting is on and Usable accepts the current SP.
		/// With auto off, the normal attack is returned.
		/// </summary>
		private QuestSkillModel GetAutoAttackSkill(MyBuddy buddy)
		{
			MyActor actor = buddy.MainActor;
			// 自分の戦闘不能状態
			if (buddy.StatusAilment[StatusAilmentType.Faint].Value)
			{
				return actor.NormalAttack;
			}

			// 自動
			if (model.IsAuto.Value)
			{
				if (UserSettings.Instance.AutoJallalioBurst.Value)
				{
					if (actor.JallalioBurst.Usable((float)buddy.CurrentSp.Value))
					{
						return actor.JallalioBurst;
					}
				}
				if (UserSettings.Instance.AutoActiveSkill.Value)
				{
					if (actor.ActiveSkill.Usable((float)buddy.CurrentSp.Value))
					{
						return actor.ActiveSkill;
					}
				}
			}

			// スペシャルアクションへ遷移しない場合は通常攻撃を返す
			return actor.NormalAttack;
		}

		private void CheckAdvAtEnemyHp()
		{
			playingAdv = true;
			QuestManager.Instance.StartCoroutine(LoadAdvAtEnemyHpCore());
		}

		private IEnumerator LoadAdvAtEnemyHpCore()
		{
			// LINQ OrderBy is stable, so the result is ordered by ascending priority and, within a
			// priority, by higher situation_val_3 first.
			var advModels = model.QuestAdvModels
				.Where(adv => adv.SituationType == AdvSituationType.EnemyHp)
				.Where(adv => adv.QuestAdv.situation_val_1 == model.Wave.Current.wave_id)
				.OrderBy(adv => -adv.QuestAdv.situation_val_3)
				.OrderBy(adv => adv.QuestAdv.priority);
			foreach (var adv in advModels)
			{
				if (adv.AlreadyPlaying)
				{
					continue;
				}
				int positionId = adv.QuestAdv.situation_val_2;
				// situation_val_2 names the enemy's x position index. SingleOrDefault gives null
				// when no enemy has it and throws when two do.
				Buddy target = ActorManager.Instance.EnemyActors.Buddys.Values.SingleOrDefault(buddy => buddy.PositionIndex.x == positionId);
				if (target == null)
				{
					continue;
				}
				// situation_val_3 is a percentage of max HP. With 30 and MaxHp 1000 the trigger is
				// 300, so the script plays once CurrentHp is 300 or less.
				float trigger = adv.QuestAdv.situation_val_3 * (int)target.MaxHp.Value * 0.01f;
				if ((int)target.CurrentHp.Value > trigger)
				{
					continue;
				}

				// Scripts load one after another, and each is marked only after loading, so it
				// does not play again.
				yield return LoadAdv(adv.QuestAdv.script_file);
				adv.AlreadyPlaying = true;
			}
			playingAdv = false;
		}
	}
}
