/*
 * Starts the result screen. It hides the unit status UI and the header, then hands the model, the
 * result view and the return-to-home callback to QuestResultSequencer.
 */
using System.Collections;
using System.Collections.Generic;
using Jallalio.Master;
using Jallalio.Quest.Model;
using Jallalio.Quest.Result;
using Jallalio.Quest.UI;
using Jallalio.UI;
using UnityEngine;
using Presenter = Zenject.IInitializable;

namespace Jallalio.Quest
{
    public class ResultPresenter : QuestCyclePresenter
    {
        public ResultPresenter([Zenject.Inject] Jallalio.FSM.FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override System.Collections.IEnumerator StateEnterCore()
        {
            QuestResultView resultView = view.ResultView;
            QuestResultModel resultModel = model.ResultModel;

            QuestNodeManager.Instance.UnitStatusUIParent.gameObject.SetActive(false);
            view.HeaderUI.gameObject.SetActive(false);

            // The sequencer drives the rest of the result screen, so this coroutine ends
            // immediately after Init.
            var sequencer = new QuestResultSequencer(model, QuestManager.Instance.ChangeToHome);
            sequencer.Init(resultModel, resultView);

            yield break;
        }
    }
}
