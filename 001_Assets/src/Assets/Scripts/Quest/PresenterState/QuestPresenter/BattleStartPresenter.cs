/*
 * Prepares a wave's battle and then hands over to BattleFlow. On entry it resets the enemy area,
 * then runs a fade; during the dark phase the stage is hidden and buddies, enemies, HP gauges and
 * timeline pins are built. After that come the boss cut-in, battle-start scripts, tutorial popups,
 * a status pass with zero time, and the transition. Enemy and pin subscriptions are tied to enemy
 * game objects or the battle disposable. The target-selection header is wired once on first entry
 * and lives with the presenter lifecycle.
 */
using System.Linq;
using Jallalio.Tutorial;
using UnityEngine;
using Jallalio.FSM;
using UniRx;
using Zenject;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Jallalio.Quest
{
	public class BattleStartPresenter : QuestCyclePresenter
	{
		public BattleStartPresenter([Inject] FiniteStateMachine fsm) : base(fsm) {}

		/// <summary>
		/// Runs only on the first entry, so the selection subscription is made once rather than
		/// once per wave.
		/// </summary>
		protected override void OnFirstStateEnter(State from, ITransition via)
		{
			base.OnFirstStateEnter(from, via);

			SetSelectTarget ();
		}

		protected override void OnEveryStateExit(State to, ITransition via)
		{
			base.OnEveryStateExit(to, via);

		}

		protected override IEnumerator StateEnterCore()
		{
			updateTime = true;
			ResetEnemyAreaPosition();
			// Buddies and enemies are placed or created only in the fade's dark phase through
			// OnFadeOut, so the cut-in and scripts below must come after it.
			yield return FadeOutAndIn();
			yield return BossAppearCutIn();
			yield return LoadAdvAtBattleStart();

			if (model.IsTutorial) {
				// Every event for this wave with the start type opens here; none is marked as
				// played.
				foreach (var ev in model.TutorialData.WaveEvents) {
					if (ev.WaveId != model.Wave.Current.wave_id) continue;
					if (ev.HowToPlayType != TutorialQuestWave.QuestHowToPlayType.WaveEventStart) continue; // 戦闘開始時の説明トリガー
					OpenHowToPlayPopup(ev.HowToPlayId);
				}
			}

			view.BattleUI.TimeLineUI.gameObject.SetActive(true);

			model.InBattle.Value = true;

			// A zero time step lets the status pass run once before the flow state starts, with no
			// time elapsed.
			UpdateStatus(0f, PassiveActiveFlag.Quest | PassiveActiveFlag.Wave | PassiveActiveFlag.Battle, false);

			ScoreEvent.Instance.SetBattleCount();

			// First throws when no buddy is alive, so at least one living buddy is required here.
			ActorManager.Instance.MyActors.Alives.First().MainActor.PlayVoice(Actor.VoiceType.BattleStart);

			model.TransitionState(QuestState.BattleFlow);
		}

		/// <summary>
		/// Each buddy gets an upper pin tracking its battle gauge. A sub actor adds a second pin
		/// for its follow-skill recast, and a change swaps both icons and repositions that pin.
		/// Each enemy gets a gauge pin, plus a lower skill pin while it casts a skill.
		/// </summary>
		private void CreateTimeLinePinUI()
		{
			foreach (var myBuddy in ActorManager.Instance.MyActors.Buddys.Values)
			{
				var buddy = (MyBuddy)myBuddy;
				var mainPin = TimeLineManager.Instance.CreateTimeLineUnit(buddy.MainActor, TimeLinePin.Side.UpSide, QueueSequence.NormalAttack);
				TimeLineManager.Instance.SetDisplay(buddy, mainPin);
				TimeLineManager.Instance.SetPositionByBattleGauge(buddy, mainPin);

				// チェンジコンボの場合はburstでピンを増やす
				if (buddy.ExistSubActor)
				{
					var subPin = TimeLineManager.Instance.CreateTimeLineUnit(buddy.SubActor, TimeLinePin.Side.UpSide, QueueSequence.Skill);
					TimeLineManager.Instance.SetDisplay(buddy, subPin);
					TimeLineManager.Instance.SetPositionByRecastTime(buddy.SubActor.FollowSkill, subPin);

					// change
					buddy.OnChange.Subscribe(_ =>
					{
						mainPin.SetIcon(buddy.MainActor.CharacterId);
                            subPin.SetIcon(buddy.SubActor.CharacterId);
                            TimeLineManager.Instance.SetPositionByRecastTime(buddy.SubActor.FollowSkill, subPin);
					}).AddTo(model.BattleModel.OnBattleDisposable);
				}
			}

			foreach (var enemyBuddy in ActorManager.Instance.EnemyActors.Buddys.Values)
			{
				var enemy = (EnemyBuddy)enemyBuddy;
				var mainPin = TimeLineManager.Instance.CreateTimeLineEnemy(enemy.MainActor, TimeLinePin.Side.UpSide, QueueSequence.NormalAttack);
				TimeLineManager.Instance.SetDisplay(enemy, mainPin);
				TimeLineManager.Instance.SetPositionByBattleGauge(enemy, mainPin);

				// Shared by both subscriptions below: the cast handler fills it, and the standby
				// handler destroys it once the skill leaves standby.
				TimeLineEnemy skillPin = null;

				// スキルが展開された
				enemy.IsSkillCast.Where(value => value)
					.Subscribe(value =>
					{
						skillPin = TimeLineManager.Instance.CreateTimeLineEnemy(enemy.MainActor, TimeLinePin.Side.DownSide, enemy.StandbySkill.Sequence);
						TimeLineManager.Instance.SetDisplay(enemy, skillPin);
						TimeLineManager.Instance.SetPositionByRecastTime(enemy.StandbySkill.SkillModel, skillPin);
					}).AddTo(enemy.gameObject);

				// Turning true starts the enemy's skill; turning false after a cast removes its
				// pin.
				enemy.IsSkillStandby.Subscribe(value => {
					if (value)
					{
						enemy.ExecuteEnemySkill();
					}
					else if (skillPin != null)
					{
						// スキルが実行されたので削除
						TimeLineManager.Instance.DestroyPin(skillPin);
					}
				}).AddTo(enemy.gameObject);
			}
		}

		/// <summary>
		/// On each selection change the header is hidden. For a non-null target it is shown above
		/// the enemy with its style, name, HP and effect icons. TakeUntil with buddys.Skip(1) ends
		/// the HP and effect streams at the next selection, so only the current target updates the
		/// header.
		/// </summary>
		private void SetSelectTarget()
		{
			var buddys = ActorManager.Instance.EnemyActors.Selected;
			buddys.Subscribe(selected =>
			{
				var selectUI = view.BattleUI.BattleSelectUI;
				selectUI.SetActive(false);
				if (selected == null)
				{
					return;
				}
				selectUI.SetActive(true);
				var select = selected.MainActor;

				// 指定位置へ移動
				var target = select.transform.position;
				// Raised by half the actor's height; for example, a height of 4 lifts the marker 2
				// units above the actor's origin.
				target.y += select.Height / 2f;
				selectUI.SetTargetPosition(target);
                
				var selectHeaderUI = selectUI.SelectHeaderUI;
				selectHeaderUI.SetStyleIcon(select.Style);
				selectHeaderUI.SetEnemyName(select.Name);

				// 初期値設定
				List<int> currentAilments = selected.CurrentAilmentsAsInt();
				selectHeaderUI.StatusAilmentIconSwitcher.SetCollection(currentAilments);
				List<int> currentBuffs = selected.CurrentBuffsAsInt();
				selectHeaderUI.BuffIconSwitcher.SetCollection(currentBuffs);
				List<int> currentDebuffs = selected.CurrentDebuffsAsInt();
				selectHeaderUI.DebuffIconSwitcher.SetCollection(currentDebuffs);
				List<int> currentOtherEffects = selected.CurrentOtherEffectsAsInt();
				selectHeaderUI.IntervalEffectIconSwitcher.SetCollection(currentOtherEffects);

				selected.DisplayHp
					.TakeUntil(buddys.Skip(1))
					.Subscribe(value =>
			 	{
				 	selectHeaderUI.SetEnemyHp((int)value, (int)selected.MaxHp.Value);
			 	})
					.AddTo(LifecycleDisposable);
				// ステータス異常を監視する処理
				selected.StatusEffects.ObserveCountChanged()
					.TakeUntil(buddys.Skip(1))
					.Subscribe(_ =>
				{
					// Any change in the number of status effects rebuilds all four icon lists.
					currentAilments = selected.CurrentAilmentsAsInt();
					selectHeaderUI.StatusAilmentIconSwitcher.SetCollection(currentAilments);

					currentBuffs = selected.CurrentBuffsAsInt();
					selectHeaderUI.BuffIconSwitcher.SetCollection(currentBuffs);

					currentDebuffs = selected.CurrentDebuffsAsInt();
					selectHeaderUI.DebuffIconSwitcher.SetCollection(currentDebuffs);

					currentOtherEffects = selected.CurrentOtherEffectsAsInt();
					selectHeaderUI.IntervalEffectIconSwitcher.SetCollection(currentOtherEffects);
				})
					.AddTo(LifecycleDisposable);
			})
				.AddTo(LifecycleDisposable);
		}
		/// <summary>
		/// Buddies are placed in AlivesAfterDeads order, so entry i takes slot i of
		/// BATTLE_INITIAL_POSITION. Each one also gets IsNoDead from the tutorial flag, cleared
		/// skill standby, a reset gauge, a restarted sub-actor recast, and any gimmick tool
		/// destroyed.
		/// </summary>
		private void SetMyActors()
		{
			var mains = ActorManager.Instance.MyActors.AlivesAfterDeads;
			for (int i = 0; i < mains.Count; i++)
			{
				var myBuddy = (MyBuddy)mains[i];
				myBuddy.SetActive(true);
				myBuddy.transform.localPosition = GetMyActorBattlePosition(i);
				myBuddy.BuddyAnimator.Play("BattleStart");
				myBuddy.IsNoDead = model.IsTutorial; // 戦闘開始チュートリアルでは死亡させない
				myBuddy.IsSkillStandby.Value = false;

				// 戦闘開始時のバトルゲージをリセット
				myBuddy.ResetBattleGauge();

				// サブスキルのクールタイムを戦闘開始時に上げる
				if (myBuddy.ExistSubActor)
				{
					myBuddy.SubActor.FollowSkill.Recast();
				}

				if (myBuddy.GimmickTool != null)
				{
					UnityEngine.Object.Destroy(myBuddy.GimmickTool.gameObject);
				}
			}
		}

		/// <summary>
		/// An action_id of 1 moves the slot up by 7.2 and an action_id of 2 moves it down by 7.2;
		/// other values leave the table position as is.
		/// </summary>
		private Vector3 GetMyActorBattlePosition(int index)
		{
			Vector3 position = Vector3.zero;
			position.x = Constants.BATTLE_INITIAL_POSITION[index].x;
			position.y = Constants.BATTLE_INITIAL_POSITION[index].y;

			// 上部に敵が居なかったら、敵が居ない分を上にずらす
			if (model.Wave.Current.action_id == 1) {
				position.y += 7.2f;
			} else if (model.Wave.Current.action_id == 2) {
				position.y -= 7.2f;
			}

			return position;
		}

		/// <summary>
		/// Creates one enemy per QuestBattle row of the group, with index i as its slot. Every
		/// handler is disposed with the enemy's game object, and the enemy joins EnemyActors only
		/// after they are attached.
		/// </summary>
		private void CreateEnemies()
		{
			int group_id = (int)model.BattleModel.EnemyGroupId;
			Jallalio.Master.QuestBattle[] qbs = Jallalio.Master.QuestBattle.Gets(group_id);
			for (int i=0; i<qbs.Length; i++)
			{
				int enemy_lv_penalty = model.WarningModel.Current.enemy_lv_penalty;

				EnemyBuddy enemyBuddy = EnemyBuddy.Create(QuestNodeManager.Instance.EnemyCreatePosition, i, 
					qbs[i], enemy_lv_penalty);

				// 敵撃破
				enemyBuddy.CurrentHp
					.Where(value => enemyBuddy.IsDead)
					.Subscribe(value => {
						ScoreEvent.Instance.SetKillEmeny(enemyBuddy.MainActor.EnemyId);
					})
					.AddTo(enemyBuddy.gameObject);
				
				// 敵非表示
				enemyBuddy.DisplayHp
					.Where(value => enemyBuddy.IsDead)
					.Subscribe(value =>
					{
						model.ItemDropModel.SetItemDropCount(model.Wave.Current.wave_id, enemyBuddy.PositionIndex.x);
						if (ActorManager.Instance.EnemyActors.Selected.Value == enemyBuddy)
						{
							ActorManager.Instance.EnemyActors.Selected.Value = null;
						}
					})
					.AddTo(enemyBuddy.gameObject);
				
				// 戦闘不能2回目以降のスキルを予約しない
				enemyBuddy.StatusAilment[StatusAilmentType.Faint].Subscribe(value =>
				{
					// Clearing standby and removing queued skills drops any skill the fainted
					// enemy had pending.
					if (value)
					{
						enemyBuddy.IsSkillStandby.Value = false;
						SkillQueue.Instance.RemoveAllSkill(enemyBuddy.MainActor);
					}
				}).AddTo(enemyBuddy.gameObject);
				ActorManager.Instance.EnemyActors.Join(enemyBuddy);
			}
		}

		private void CreateEnemyHpGauge()
		{
			foreach (var enemyBuddy in ActorManager.Instance.EnemyActors.Buddys.Values)
			{
				var enemyActor = (EnemyActor)enemyBuddy.MainActor;
				// Any enemy_type above zero counts as a boss for the gauge.
				bool isBoss = enemyActor.Enemy.enemy_type > 0;
				var hpGauge = EnemyHpGauge.Create(QuestNodeManager.Instance.EnemyHpGaugeParent, isBoss);
				hpGauge.SetStyle(enemyActor.Style);
				hpGauge.SetPosition(enemyActor);

				// Pairwise first emits on the second value, so the gauge changes only on HP
				// updates. It hides at zero or below and shows again when HP rises back from zero
				// or below.
				enemyBuddy.DisplayHp
					.Pairwise()
					.Subscribe(value =>
					{
						hpGauge.SetHp(enemyBuddy.DisplayHp.Value, enemyBuddy.MaxHp.Value);

						if (value.Current <= 0)
						{
							hpGauge.gameObject.SetActive(false);
						}
						else if (value.Previous <= 0 && value.Current > 0)
						{
							hpGauge.gameObject.SetActive(true);
						}
					})
					.AddTo(enemyBuddy.gameObject);
				view.BattleUI.EnemyHpGaugeList.Add(enemyActor.Index, hpGauge);
			}
		}
		
		public IEnumerator FadeOutAndIn()
		{
			// A failed gimmick uses its own cut-in; both paths call OnFadeOut while the screen is
			// covered.
			if (model.BattleModel.Factor == BattleFactor.GimmickFailed)
			{
				var cutIn = OverlayEffectManager.Instance.GimmickFailedBattleCutIn;
				yield return cutIn.PlayAsCoroutine(OnFadeOut, OnFadeIn);
			}
			else
			{
				yield return FadeOutAndIn(OnFadeOut, OnFadeIn);
			}
		}

		/// <summary>
		/// Order matters: the HP gauges and timeline pins iterate EnemyActors, which CreateEnemies
		/// fills.
		/// </summary>
		private void OnFadeOut()
		{
			model.CurrentStage.HideFloor();
			model.CurrentStage.HideGimmick();
			SetMyActors();
			CreateEnemies();
			CreateEnemyHpGauge();
			CreateTimeLinePinUI();
		}

		private void OnFadeIn()
		{
		}

		private IEnumerator BossAppearCutIn()
		{
			// ボス
			Jallalio.Master.Enemy boss = null;
			// Keeps the enemy with the highest enemy_type, taking the first on ties. Type 1 plays
			// the normal boss effect, type 2 plays the unique one with the enemy's model and name
			// ids, and other types play nothing.
			foreach (EnemyActor enemy in ActorManager.Instance.EnemyActors.MainActors)
			{
				if (boss == null)
				{
					boss = enemy.Enemy;
				}
				else if (boss.enemy_type < enemy.Enemy.enemy_type)
				{
					boss = enemy.Enemy;
				}
			}
			if (boss.enemy_type == 1)
			{
				var cutIn = OverlayEffectManager.Instance.NormalBossAppearEffect;
				yield return cutIn.PlayAsCoroutine();
			}
			else if (boss.enemy_type == 2)
			{
				var cutIn = OverlayEffectManager.Instance.UniqueBossAppearEffect;
				cutIn.Set(boss.enemy_model_id, boss.boss_name_id);
				yield return cutIn.PlayAsCoroutine();
			}
		}

		private IEnumerator LoadAdvAtBattleStart()
		{
			// Battle-start scripts for the current wave play in priority order, and each is marked
			// after loading so it is skipped on later entries.
			var advModels = model.QuestAdvModels
				.Where(adv => adv.SituationType == AdvSituationType.BattleStart)
				.Where(adv => adv.QuestAdv.situation_val_1 == model.Wave.Current.wave_id)
				.OrderBy(view => view.QuestAdv.priority);
			foreach (var adv in advModels)
			{
				if (adv.AlreadyPlaying)
				{
					continue;
				}
				yield return LoadAdv(adv.QuestAdv.script_file);
				adv.AlreadyPlaying = true;
			}
		}

		/// <summary>
		/// 演出上の都合から、敵陣営のオブジェクトは0.5(バトルステージ高さの半分)下に配置されているので、それを戻す
		/// </summary>
		private void ResetEnemyAreaPosition()
		{
			Vector3 position = model.CurrentStage.BattleCenterPosition.position;
			// z is zeroed so only the stage centre's x and y move the enemy parent.
			position.z = 0;
			QuestNodeManager.Instance.EnemyActorsParent.localPosition = position;
		}
	}
}
