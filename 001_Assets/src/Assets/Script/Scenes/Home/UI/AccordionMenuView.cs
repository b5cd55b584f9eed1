/*
 * Drives the home screen's slide-out menu: it exposes each button's click as an observable and
 * steers an Animator through bool and trigger parameters for opening, closing, home versus other
 * screens, and fast closing. The open and close buttons swap visibility, so only the one that
 * applies is shown. The Home bool is saved before the menu root is hidden and restored after it is
 * shown, so SetActive keeps what SetHomeView or SetWithoutHomeView last chose. Awake must run
 * before SetActive, since it creates the object that stores that value.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.UI
{
    public class AccordionMenuView : MonoBehaviour
    {
        [SerializeField]
        private GameObject root = null;

        [SerializeField]
        private Animator animator = null;

        [SerializeField]
        private AccordionMenuButton btnOpen = null;

        [SerializeField]
        private AccordionMenuButton btnClose = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnCover = null;

        [SerializeField]
        private AccordionMenuButton btnHome = null;

        [SerializeField]
        private AccordionMenuButton btnUnit = null;

        [SerializeField]
        private AccordionMenuButton btnAchievement = null;

        [SerializeField]
        private AccordionMenuButton btnGacha = null;

        [SerializeField]
        private AccordionMenuButton btnShop = null;

        [SerializeField]
        private AccordionMenuButton btnOption = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnQuest = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnFacility = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnTeamOrganaization = null;

        [SerializeField]
        private Jallalio.UI.ButtonEx btnCampaign = null;

        /// <summary>
        /// Despite the Trigger suffix, this name, CoverInactiveTrigger and
        /// FastCloseAnimationTrigger are used as bool parameters; only OpenImmadiateTrigger is
        /// fired with SetTrigger.
        /// </summary>
        private const string OpenTrigger = "Open";

        private const string OpenImmadiateTrigger = "OpenImmediate";

        private const string CoverInactiveTrigger = "Home";

        private const string FastCloseAnimationTrigger = "CallTransition";

        public IObservable<Unit> OnClickOpen { get { return btnOpen.OnClick; } }

        public IObservable<Unit> OnClickClose { get { return btnClose.OnClick; } }

        public IObservable<Unit> OnClickCover { get { return btnCover.OnClickAsObservable(); } }

        public IObservable<Unit> OnClickHome { get { return btnHome.OnClick; } }

        public IObservable<Unit> OnClickUnit { get { return btnUnit.OnClick; } }

        public IObservable<Unit> OnClickAchievement { get { return btnAchievement.OnClick; } }

        public IObservable<Unit> OnClickGacha { get { return btnGacha.OnClick; } }

        public IObservable<Unit> OnClickShop { get { return btnShop.OnClick; } }

        public IObservable<Unit> OnClickOption { get { return btnOption.OnClick; } }

        public IObservable<Unit> OnClickQuest { get { return btnQuest.OnClickAsObservable(); } }

        public IObservable<Unit> OnClickFacility { get { return btnFacility.OnClickAsObservable(); } }

        public IObservable<Unit> OnClickTeamOrganaization { get { return btnTeamOrganaization.OnClickAsObservable(); } }

        public IObservable<Unit> OnClickCampaign { get { return btnCampaign.OnClickAsObservable(); } }

        private AnimatorParameterMemorizer memorizer;

        /// <summary>
        /// Reports the root's own active flag, not whether it is visible in the hierarchy.
        /// </summary>
        public bool IsActive { get { return root.activeSelf; } }

        void Awake()
        {
            this.memorizer = new AnimatorParameterMemorizer(this.animator);
        }

        public void SetActive(bool active)
        {
            // The Home bool is saved while the root is still active and written back only once it
            // is active again, so the Animator gets the value after its object returns.
            if (active == false)
                this.memorizer.SaveBool(CoverInactiveTrigger);
            this.root.SetActive(active);
            if (active == true)
                this.animator.SetBool(CoverInactiveTrigger, this.memorizer.LoadBool(CoverInactiveTrigger));
        }

        public void Open()
        {
            this.btnOpen.SetActive(false);
            this.btnClose.SetActive(true);
            this.animator.SetBool(OpenTrigger, true);
        }

        public void OpenImmediate()
        {
            this.btnOpen.SetActive(false);
            this.btnClose.SetActive(true);
            // Differs from Open only by firing the OpenImmediate trigger before the Open bool is
            // set.
            this.animator.SetTrigger(OpenImmadiateTrigger);
            this.animator.SetBool(OpenTrigger, true);
        }

        public void Close()
        {
            this.btnOpen.SetActive(true);
            this.btnClose.SetActive(false);
            this.animator.SetBool(OpenTrigger, false);
        }

        /// <summary>
        /// On the home screen the home button is hidden and the option button shown;
        /// SetWithoutHomeView does the reverse, and both also set the Home bool.
        /// </summary>
        public void SetHomeView()
        {
            this.btnHome.SetActive(false);
            this.btnOption.SetActive(true);
            this.animator.SetBool(CoverInactiveTrigger, true);
        }

        public void SetWithoutHomeView()
        {
            this.btnHome.SetActive(true);
            this.btnOption.SetActive(false);
            this.animator.SetBool(CoverInactiveTrigger, false);
        }

        public void SetActiveAchievementExclamation(bool active)
        {
            this.btnAchievement.SetActiveExclamation(active);
        }

        public void SetActiveItemShopExclamation(bool active)
        {
            this.btnShop.SetActiveExclamation(active);
        }

        public void SetActiveOptionExclamation(bool active)
        {
            this.btnOption.SetActiveExclamation(active);
        }

        /// <summary>
        /// The campaign button is a plain ButtonEx rather than a menu entry, so its GameObject is
        /// toggled directly.
        /// </summary>
        public void SetActiveCampaign(bool active)
        {
            this.btnCampaign.gameObject.SetActive(active);
        }

        public void SetAnimationMode(AccordionMenuPresenter.CloseAnimationMode closeAnimationMode)
        {
            // Passes true only for CloseAnimationMode.Fast; any other mode clears the bool.
            this.animator.SetBool(FastCloseAnimationTrigger,
                closeAnimationMode == AccordionMenuPresenter.CloseAnimationMode.Fast);
        } 

        void OnDestroy()
        {
        }

        /// <summary>
        /// Pairs a button with its visibility root and an optional exclamation mark, serialized so
        /// each menu entry is set up in the Inspector.
        /// </summary>
        [Serializable]
        class AccordionMenuButton
        {
            [SerializeField]
            private GameObject root = null;

            [SerializeField]
            private Jallalio.UI.ButtonEx btn = null;

            [SerializeField]
            private GameObject exclamation = null;

            public IObservable<Unit> OnClick { get { return btn.OnClickAsObservable(); } }

            public void SetActive(bool active)
            {
                this.root.SetActive(active);
            }

            public void SetActiveExclamation(bool active)
            {
                // Entries with no exclamation object assigned ignore SetActiveExclamation.
                if (exclamation != null)
                {
                    exclamation.SetActive(active);
                }
            }
        }
    }
}
