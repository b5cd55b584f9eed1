/*
 * Starts a wave: switches the BGM when the wave names a cue that is not already playing, sets the
 * main allies idle, and then by wave type sets up the sneaking, battle or branch model and moves
 * to its start state. An unknown type only logs an error and makes no transition.
 */
using Jallalio.FSM;
using Jallalio.Quest.Model;
using System.Collections;
using Zenject;

namespace Jallalio.Quest
{
	/// <summary>波開始</summary>
	public class WaveStartPresenter : QuestCyclePresenter
	{
		[Inject]
		public WaveStartPresenter(Jallalio.FSM.FiniteStateMachine fsm)
			: base(fsm)
		{
		}

		protected override IEnumerator StateEnterCore()
		{
			updateTime = true;

			var wave = model.Wave;
			// フィールドのBGM枠が空欄・無指定以外かつ、指定のキューがセットされていない場合
			if (!string.IsNullOrEmpty(wave.Current.cue_name) &&
				wave.Current.cue_name != SoundManager.Instance.GetCurrentBGMCueName())
			{
				bgmPlayback = SoundManager.Instance.PlayBGM(wave.Current.cue_name);
			}

			foreach (var buddy in ActorManager.Instance.MyActors.MainActors)
			{
				buddy.SetSpineAnimatorState(SpineAnimatorState.Idle.GetString(), true);
			}

			switch (wave.Current.wave_type)
			{
				case 1: //潜入
				{
					var gimmick = model.CurrentStage.QuestGimmick.Gimmick;
					var gimmickDetail = model.CurrentStage.QuestGimmick.GimmickDetail;

					model.SneakingModel.Set(gimmick, gimmickDetail, model.WarningModel, model.Quest.quest_gimmick_need_value_id);
					model.TransitionState(QuestState.SneakingStart);
					break;
				}
				case 2: //戦闘
				{
					int battleValue = wave.Current.value_id_1;
					// value_id_1 is passed as the battle value with the default factor.
					model.BattleModel.Set(battleValue, BattleFactor.Default);
					model.TransitionState(QuestState.BattleStart);
					break;
				}
				case 3: //分岐
				{
					// value_id_3 is passed before value_id_2.
					model.BranchModel.Set(wave.Current.value_id_1, wave.Current.value_id_3, wave.Current.value_id_2, wave.Current.next_wave_id);
					model.TransitionState(QuestState.BranchStart);
					break;
				}
				default:
				{
					// No TransitionState call is made, so the quest does not leave this state.
					UnityEngine.Debug.LogError($"WaveType{wave.Current.wave_type}は定義されていません");
					break;
				}
			}
			yield break;
		}
	}
}
