/*
 * Ends a wave: records its wave ID and clear value for scoring, then on the last wave puts the
 * player's buddies into the win pose and goes to QuestClear. Otherwise it advances the wave and,
 * inside a fade, builds the next stage, resets surviving allies, destroys enemies, their HP gauges
 * and battle effects, and places the camera and wave counter before going to ToNextWave.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Jallalio.Master;
using Jallalio.FSM;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Jallalio.Quest
{
	/// <summary>波終了</summary>
	public class WaveEndPresenter : QuestCyclePresenter
	{
		[Inject]
		public WaveEndPresenter(Jallalio.FSM.FiniteStateMachine fsm)
			: base(fsm)
		{
		}

		protected override IEnumerator StateEnterCore()
		{
			updateTime = true;

			WaveModel wave = this.model.Wave;
			var waveResult = new Tuple<ObscuredInt, ObscuredInt>(wave.Current.wave_id, wave.IsClear.Value);
			ScoreEvent.Instance.SetWaveResultList(waveResult);

			if (wave.IsEndWave)
			{
				ActorManager.Instance.MyActors.Buddys.Values.ForEach(buddy =>
				{
					buddy.SetSpineAnimatorState(SpineAnimatorState.Win, true);
				});
				model.TransitionState(QuestState.QuestClear);
				yield break;
			}

			//wave進行
			wave.Update();

			yield return FadeOutAndIn(() =>
			{
				model.CreateStage(QuestNodeManager.Instance.StageParent);
				//次waveでも生存してるキャラクター
				SetMyActors();
				//次waveに引き継がない敵を削除
				DestroyEnemies();
				//エフェクト破棄
				foreach (Transform t in QuestNodeManager.Instance.BattleEffectParent)
				{
					Object.Destroy(t.gameObject);
				}
				foreach (Transform t in QuestNodeManager.Instance.BattleEffectUIParent)
				{
					Object.Destroy(t.gameObject);
				}

				QuestCameraManager.Instance.QuestCamera.InitPosition((ActorActionType)wave.Current.action_id);

				// Worked numbers: MaxWaveCount 5 and a remaining count of 3 give 5 - 3 + 1 = 3.
				var reverseWave = wave.MaxWaveCount - wave.GetRemainWaveCount(wave.Current.wave_id) + 1;
				view.HeaderUI.WaveProgressUI.Set(reverseWave);
			});

			// Reached only after the fade coroutine has finished, so the next state starts on the
			// rebuilt stage.
			model.TransitionState(QuestState.ToNextWave);
		}

		private void SetMyActors()
		{
			var aliveActors = ActorManager.Instance.MyActors.AlivesAfterDeads;
			for (int i = 0; i < aliveActors.Count; i++)
			{
				var actor = aliveActors[i] as MyBuddy;
				actor.InactivePassiveSkill(PassiveActiveFlag.Wave, true);

				// Dead members of the list are hidden rather than removed, and the index i still
				// counts them when placing positions.
				actor.IsHide = actor.IsDead;
				actor.SetActive(!actor.IsHide, false);
				actor.BuddyAnimator.Play("Idle");
				// Updating by zero time applies the Idle state at once rather than on the next
				// frame.
				actor.BuddyAnimator.Update(0);
				actor.SetSpineAnimatorState(SpineAnimatorState.Idle, true);

				actor.InitPosition((ActorActionType)model.Wave.Current.action_id, i);
				if (actor.GimmickTool != null)
				{
					Object.Destroy(actor.GimmickTool.gameObject);
				}

				//ステータス効果範囲更新
				actor.UpdateStatusEffects(0, false);
			}
		}
		private void DestroyEnemies()
		{
			// The selection is cleared before its enemy objects are destroyed.
			ActorManager.Instance.EnemyActors.Selected.Value = null;
			ActorManager.Instance.EnemyActors.Buddys.Values.ForEach(buddy => Object.Destroy(buddy.gameObject));
			// Object.Destroy takes effect at the end of the frame, so the collections are cleared
			// here by hand.
			ActorManager.Instance.EnemyActors.Clear();
			view.BattleUI.EnemyHpGaugeList.Values.ForEach(gauge => Object.Destroy(gauge.gameObject));
			view.BattleUI.EnemyHpGaugeList.Clear();
		}
	}
}
