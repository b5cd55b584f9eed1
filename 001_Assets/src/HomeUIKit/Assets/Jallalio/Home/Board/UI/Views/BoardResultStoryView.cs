/*
 * Shows the quest result sentence and exposes two button streams, one for moving to the story and
 * one for closing.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Board.UI {
    public class BoardResultStoryView : MonoBehaviour {
        [SerializeField]
        Text txtSentence;

        [SerializeField]
        Jallalio.UI.ButtonEx btnToStory;

        [SerializeField]
        Jallalio.UI.ButtonEx btnClose;

        public IObservable<Unit> OnTransition {
            get { return btnToStory.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnClose {
            get { return btnClose.OnClickAsObservable(); }
        }

        public void SetView(Jallalio.Master.Quest quest) {
            // The localized template receives the quest name as its first format argument.
            txtSentence.text = string.Format(WordManager.GetWord("board_msg_result_mission"), quest.GetQuestName());
        }
    }
}
