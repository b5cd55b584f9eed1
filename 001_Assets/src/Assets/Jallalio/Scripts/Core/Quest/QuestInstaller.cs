/*
 * Registers the quest scene's objects with the Zenject container: one QuestModel, bound under its
 * own type and every interface it implements, the QuestView set in the inspector, one finite state
 * machine, and one instance of each quest, battle, sneaking and branch presenter. The presenters
 * shown take the state machine through their constructors, so with AsSingle they all share one
 * machine.
 */
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UnityEngine;
using Zenject;

namespace Jallalio.Quest
{
	public class QuestInstaller : MonoInstaller<QuestInstaller>
	{
		/// <summary>
		/// Set in the inspector and bound by FromInstance as that exact object, not created by the
		/// container.
		/// </summary>
		[SerializeField]
		private QuestView view = default;

		public override void InstallBindings()
		{
			Container.BindInterfacesAndSelfTo<QuestModel>().AsSingle();

			Container.Bind<QuestView>().FromInstance(view);

			Container.Bind<Jallalio.FSM.FiniteStateMachine>().To<Jallalio.FSM.FiniteStateMachine>().AsSingle();

			Container.Bind<Quest.QuestStartPresenter>().To<Quest.QuestStartPresenter>().AsSingle();
			Container.Bind<Quest.ToNextWavePresenter>().To<Quest.ToNextWavePresenter>().AsSingle();
			Container.Bind<Quest.WaveStartPresenter>().To<Quest.WaveStartPresenter>().AsSingle();
			Container.Bind<Quest.WaveEndPresenter>().To<Quest.WaveEndPresenter>().AsSingle();
			Container.Bind<Quest.QuestClearPresenter>().To<Quest.QuestClearPresenter>().AsSingle();
			Container.Bind<Quest.ResultPresenter>().To<Quest.ResultPresenter>().AsSingle();

			Container.Bind<Quest.BattleStartPresenter>().To<Quest.BattleStartPresenter>().AsSingle();
			Container.Bind<Quest.BattleFlowPresenter>().To<Quest.BattleFlowPresenter>().AsSingle();
			Container.Bind<Quest.BattleActionPresenter>().To<Quest.BattleActionPresenter>().AsSingle();
			Container.Bind<Quest.BattleWinPresenter>().To<Quest.BattleWinPresenter>().AsSingle();

			Container.Bind<Quest.SneakingStartPresenter>().To<Quest.SneakingStartPresenter>().AsSingle();
			Container.Bind<Quest.SneakingSuccessPresenter>().To<Quest.SneakingSuccessPresenter>().AsSingle();
			Container.Bind<Quest.SneakingFailedPresenter>().To<Quest.SneakingFailedPresenter>().AsSingle();

			Container.Bind<Quest.BranchStartPresenter>().To<Quest.BranchStartPresenter>().AsSingle();
		}
	}
}
