/*
 * List entry for an offered expedition, created under a parent from a prefab. SetView stores the
 * spy and user-spy ids from the model and fills the embedded ExpeditionContent. The start button
 * then emits those two ids as a tuple. SetState shows the during overlay for running or waiting
 * missions.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using Jallalio.Model;
using Jallalio.UI;

namespace Jallalio.Home.Expedition.UI
{
    public class OfferContent : MonoBehaviour
    {
        [SerializeField]
        private ExpeditionContent content;
        [SerializeField]
        private ButtonEx btnStart;
        [SerializeField]
        private GameObject goDuring;
        [SerializeField]
        private Text txtDuring;

        public int spy_id;
        public int user_spy_id;

        public static OfferContent Create(Transform parent)
        {
            string path = "Prefabs/UI/Expedition/OfferContent";
            return UICreator.Create<OfferContent>(path, parent);
        }

        public IObservable<Tuple<int, int>> OnStart
        {
            // The ids are read when the click fires, so a later SetView changes what is emitted.
            get { return btnStart.OnClickAsObservable().Select(_ => new Tuple<int, int>(spy_id, user_spy_id)); }
        }

        public void SetView(UserSpyModel model)
        {
            spy_id = model.SpyID;
            user_spy_id = model.UserSpyID;
            content.SetView(model);
            // Each SetView hides the overlay, so SetState must follow it to show the overlay
            // again.
            goDuring.SetActive(false);
        }

        public void SetState(PlayingState state)
        {
            switch (state)
            {
                case PlayingState.During:
                    goDuring.SetActive(true);
                    // Only the running state writes the overlay text; WaitReceive shows the
                    // overlay with whatever text it already has.
                    txtDuring.text = ExpeditionUtility.DURING;
                    break;
                case PlayingState.WaitReceive:
                    goDuring.SetActive(true);
                    break;
                case PlayingState.Nothing:
                    // Leaves the overlay as it is, which is hidden after a fresh SetView.
                    break;
            }
        }
   }
}
