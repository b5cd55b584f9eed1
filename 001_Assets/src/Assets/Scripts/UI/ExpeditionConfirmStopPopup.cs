/*
 * Shows a confirmation popup for stopping an expedition, loaded from a prefab path, and exposes
 * its confirm and decline choices as click streams. Awake fills the title and both message lines
 * from WordManager keys once the base setup has run.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Home.Expedition.UI
{
    public class ExpeditionConfirmStopPopup : PopupBase
    {
        [SerializeField]
        private ButtonEx btnPositive;

        [SerializeField]
        private ButtonEx btnNegative;

        [SerializeField]
        private Text txtPositive;

        [SerializeField]
        private Text txtNegative;

        [SerializeField]
        private Text txtMsg1;

        [SerializeField]
        private Text txtMsg2;

        public static ExpeditionConfirmStopPopup Create()
        {
            string path = "Prefabs/UI/Expedition/ExpeditionConfirmStopPopup";
            var popup = UICreator.CreatePopup<ExpeditionConfirmStopPopup>(path);
            return popup;
        }

        public IObservable<Unit> OnPositive
        {
            get { return btnPositive.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnNegative
        {
            // Closing the popup through the base class close event counts as a negative answer, so
            // one subscription covers both the button and a close.
            get { return Observable.Merge(btnNegative.OnClickAsObservable(), OnRaiseCloseEvent); }
        }

        protected override void Awake()
        {
            // base.Awake must run first; txtTitle is not declared here and is inherited from
            // PopupBase.
            base.Awake();
            txtTitle.text = WordManager.GetWord("expedition_title_stop");
            txtMsg1.text = WordManager.GetWord("expedition_confirm_stop_msg_1");
            txtMsg2.text = WordManager.GetWord("expedition_confirm_stop_msg_2");
        }
    }
}
