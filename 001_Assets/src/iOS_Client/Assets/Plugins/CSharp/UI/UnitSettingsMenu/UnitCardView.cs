/*
 * Overlay view for one unit card. SetView sets the card for the unit and switches the rarity
 * effect. OnClick exposes the button clicks, which UnitCardPage uses to close the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    public class UnitCardView : ViewBase
    {
        [SerializeField] private RawImage image;
        [SerializeField] private UnitCard unitCard;
        [SerializeField] private Animator effectAnimator;
        [SerializeField] private GameObject goEffect;
        [SerializeField] private ButtonEx btn;

        public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable(); } }

        public static UnitCardView Create()
        {
            var path = "Prefabs/UI/UnitSettings/UnitCardView";
            return UICreator.CreateOverlayPage<UnitCardView>(path);
        }

        public void SetView(int unit_id, Rarity rarity)
        {
            unitCard.SetUnit(unit_id, false);
            // Only SSRare and SRare show the effect object. Both set the animator's "SSR" bool:
            // true for SSRare and false for SRare. Any other rarity hides the effect without
            // touching the animator.
            switch (rarity)
            {
                case Rarity.SSRare:
                    goEffect.SetActive(true);
                    effectAnimator.SetBool("SSR", true);
                    break;
                case Rarity.SRare:
                    goEffect.SetActive(true);
                    effectAnimator.SetBool("SSR", false);
                    break;
                default:
                    goEffect.SetActive(false);
                    break;
            }
        }
    }
}
