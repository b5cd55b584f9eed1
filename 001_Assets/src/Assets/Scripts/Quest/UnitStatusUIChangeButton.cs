/*
 * Wraps a unit change button and its recast overlay. It exposes the button's interactable flag and
 * click stream, and it fills the overlay according to recast progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUIChangeButton : MonoBehaviour
    {
        [SerializeField]
        private Jallalio.UI.ButtonEx btnChange;

        [SerializeField]
        private Image imgRecast;

        public bool ChangeButltonInteractable
        {
            get
            {
                return btnChange.interactable;
            }

            set
            {
                btnChange.interactable = value;
            }
        }

        public IObservable<UniRx.Unit> OnClickChangeButtonObservable
        {
            get
            {
                return btnChange.OnClickAsObservable();
            }
        }

        public void SetRecastImage(float current, float max)
        {
            // InverseLerp clamps to 0–1, so current 3 of max 10 fills 0.3; with max 0 it returns
            // 0.
            imgRecast.fillAmount = Mathf.InverseLerp(0.0f, max, current);
        }

        public void SetActiveRecast(bool value)
        {
            imgRecast.gameObject.SetActive(value);
        }
    }
}
