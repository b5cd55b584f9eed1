/*
 * Lets overlay pages hide the shared header and accordion menu on open and restore them on close,
 * but only while the active scene is named "Home". OnOpen and OnClose must alternate: a second
 * OnOpen before OnClose would save the already-hidden state.
 */
using System;
using UnityEngine.SceneManagement;

namespace Jallalio.Home
{
    public class OverlayPageBase
    {
        CommonHeaderPresenter.ElementFlag tmpHeaderElement;
        CommonHeaderPresenter _headerPresenter;
        /// <summary>
        /// Looks up CommonHeaderPresenter.Instance lazily and caches it once it is found.
        /// </summary>
        CommonHeaderPresenter HeaderPresenter
        {
            get
            {
                if (_headerPresenter == null)
                {
                    _headerPresenter = CommonHeaderPresenter.Instance;
                }
                return _headerPresenter;
            }
        }

        bool tempAccordionMenuActive;
        AccordionMenuPresenter _accordionMenuPresenter;
        AccordionMenuPresenter accordionMenuPresenter
        {
            get
            {
                if (_accordionMenuPresenter == null)
                {
                    _accordionMenuPresenter = Home.AccordionMenuPresenter.Instance;
                }
                return _accordionMenuPresenter;
            }
        }

        public event Action OnCloseEvent;

        protected void OnOpen()
        {
            if (SceneManager.GetActiveScene().name == "Home")
            {
                // Saves the current flags and menu state before hiding, so OnClose can restore the
                // exact same layout.
                tmpHeaderElement = HeaderPresenter.CurrentElement;
                HeaderPresenter.Hide();
                tempAccordionMenuActive = accordionMenuPresenter.IsActive;
                accordionMenuPresenter.SetActive(false);
            }
        }

        protected void OnClose()
        {
            if (SceneManager.GetActiveScene().name == "Home")
            {
                HeaderPresenter.Show(tmpHeaderElement);
                accordionMenuPresenter.SetActive(tempAccordionMenuActive);
            }
            // Close listeners run once and are then cleared, so each subscription fires only for
            // the next close.
            if (OnCloseEvent != null)
            {
                OnCloseEvent();
                OnCloseEvent = null;
            }
        }
    }
}
