/*
 * Full terms-of-service text popup. Created like the choice popup, it exposes one close stream and
 * scrolls its text to the top when opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Tutorial.UI
{
    public class TermsOfServicePopup : PopupBase
    {
        [SerializeField]
        ScrollRect scroll;

        [SerializeField]
        ButtonEx btnClose;

        public static TermsOfServicePopup Create(Transform parent)
        {
            var pre = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Tutorial/TermsOfServicePopup"); ;
            var obj = UnityEngine.Object.Instantiate(pre) as GameObject;
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<TermsOfServicePopup>();
        }

        public IObservable<Unit> OnClickClose
        {
            get
            {
                // Merges close-button clicks with the base class's OnRaiseCloseEvent stream, so a
                // subscriber sees either as one close signal.
                return Observable.Merge(
                    btnClose.OnClickAsObservable(),
                    OnRaiseCloseEvent
                );
            }
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            // Normalized position (0, 1) is the top of a ScrollRect, so the text starts at its
            // beginning on each open.
            scroll.SetNormalizedPositionDelay(new Vector2(0f, 1f), 1);
        }

    }
}
