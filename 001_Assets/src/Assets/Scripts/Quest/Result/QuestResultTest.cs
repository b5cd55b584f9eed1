/*
 * Builds a result model from stub data and passes it, with the serialized view, to a new sequencer
 * when the component starts.
 */
using UnityEngine;
using UniRx;

namespace Jallalio.Quest.Result
{
    public class QuestResultTest : MonoBehaviour
    {
        [SerializeField]
        private QuestResultView view;
        
        private void Start()
        {
            var sequencer = new QuestResultSequencer();
            var model = new QuestResultModel(StubQuestResult.Init());
            sequencer.Init(model, view);
        }
    }
}
