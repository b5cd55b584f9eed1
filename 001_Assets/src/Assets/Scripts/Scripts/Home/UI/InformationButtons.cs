/*
 * Groups the notice, present box and setting buttons of the home screen. Exposes each one's clicks
 * as an observable and shows or hides all three through one root object.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Top.UI
{
    public class InformationButtons : MonoBehaviour
    {
        [SerializeField] private GameObject root = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnNotice = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnPresentBox = null;
        [SerializeField] private Jallalio.UI.ButtonEx btnSetting = null;

        public IObservable<Unit> OnClickNotice => btnNotice.OnClickAsObservable();
        public IObservable<Unit> OnClickPresentBox => btnPresentBox.OnClickAsObservable();
        public IObservable<Unit> OnClickSetting => btnSetting.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }
}
