/*
 * Places up to two standing units on the home top screen and slides their shared container
 * sideways. SetUnit shows each slot, creates its unit on first use, updates it, and then lays the
 * slots out as a pair or a single unit. MoveToLeft and MoveToCenter tween the container, each
 * first killing the previous tween. Click streams and animation calls do nothing for a slot whose
 * unit has not been created.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Top.UI
{
    public class UnitArea : MonoBehaviour
    {
        [SerializeField] private GameObject root = null;

        [SerializeField] private RectTransform moveObject = null;
        [SerializeField] private RectTransform parentUnitOne = null;
        [SerializeField] private RectTransform parentUnitTwo = null;

        [SerializeField] private Jallalio.UI.ButtonEx btnUnitOne = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnUnitTwo = null;
        [SerializeField] private float moveAnimSec = 0.1666f;
        private Tweener moveTwinner;

        private const float SOLO_UNIT_POS_X = 0f;
        private const float DUO_UNIT_POS_X_L = -165f;
        private const float DUO_UNIT_POS_X_R = 165f;
        private const float IPAD_OFFSET_X = -60f;

        private const float LEFT_POS_X = -217.0f;
        private const float CENTER_POS_X = 0.0f;
        
        /// <summary>
        /// Clicks pass only once the slot's StandingUnit exists.
        /// </summary>
        public IObservable<Unit> OnClickUnitOne => btnUnitOne.OnClickAsObservable().Where(_ => SpineUnitOne != null);
        public IObservable<Unit> OnClickUnitTwo => btnUnitTwo.OnClickAsObservable().Where(_ => SpineUnitTwo != null);

        public StandingUnit SpineUnitOne { get; private set; }
        public StandingUnit SpineUnitTwo { get; private set; }

        public void SetUnit(int unitIdOne, int unitIdTwo)
        {
            // A unit id of 0 marks the slot as empty and hides its parent.
            parentUnitOne.gameObject.SetActive(unitIdOne != 0);
            if (unitIdOne != 0)
            {
                if (SpineUnitOne == null)
                {
                    var posx = 0f;
                    // On iPad, slot one's unit is created with IPAD_OFFSET_X as its x argument.
                    if (CanvasManager.Instance.UIAspect == AspectType.IPad)
                        posx = IPAD_OFFSET_X;
                    SpineUnitOne = StandingUnit.Create(parentUnitOne, posx);
                }

                SpineUnitOne.SetUnit(unitIdOne);
            }

            parentUnitTwo.gameObject.SetActive(unitIdTwo != 0);
            if (unitIdTwo != 0)
            {
                if (SpineUnitTwo == null)
                {
                    SpineUnitTwo = StandingUnit.Create(parentUnitTwo, 0);
                }

                SpineUnitTwo.SetUnit(unitIdTwo);
            }

            // With both slots visible they sit at -165 and 165; otherwise only slot one is moved
            // to x 0.
            if (parentUnitOne.gameObject.activeSelf && parentUnitTwo.gameObject.activeSelf)
            {
                parentUnitOne.anchoredPosition = new Vector2(DUO_UNIT_POS_X_L, 0);
                parentUnitTwo.anchoredPosition = new Vector2(DUO_UNIT_POS_X_R, 0);
            }
            else
            {
                parentUnitOne.anchoredPosition = new Vector2(SOLO_UNIT_POS_X, 0);
            }
        }

        public void MoveToLeft()
        {
            // Kill(false) stops the running tween where it is without jumping to its end, and
            // SetUpdate(true) keeps the slide going while Time.timeScale is 0.
            moveTwinner?.Kill(false);
            moveTwinner = moveObject.DOAnchorPosX(LEFT_POS_X, moveAnimSec).SetUpdate(true);
        }

        public void MoveToCenter()
        {
            moveTwinner?.Kill(false);
            var center = CENTER_POS_X;
            if (CanvasManager.Instance.UIAspect == AspectType.IPad)
            {
                // On iPad the center becomes +60, cancelling slot one's -60 offset, or 30 when
                // both units are shown.
                center = -IPAD_OFFSET_X;
                if (parentUnitOne.gameObject.activeSelf && parentUnitTwo.gameObject.activeSelf)
                {
                    center /= 2;
                }
            }
            moveTwinner = moveObject.DOAnchorPosX(center, moveAnimSec).SetUpdate(true);
        }

        public void PlayAnimationUnitOne(string anim)
        {
            PlayAnimationCore(SpineUnitOne, anim);
        }

        public void PlayAnimationUnitTwo(string anim)
        {
            PlayAnimationCore(SpineUnitTwo, anim);
        }

        private void PlayAnimationCore(StandingUnit target, string anim)
        {
            // Empty slots are skipped, so animations may be requested before any unit exists.
            if (target == null)
                return;
            target.SetFaceAnimation(anim, false, true, false, true);
            target.SetBodyAnimation(anim, false, true, false, true);
        }

        private void OnDisable()
        {
            // Stops a slide in progress when the object is disabled.
            moveTwinner?.Kill(false);
        }
    }
}
