/*
 * Terms-of-service choice popup with read, agree and disagree buttons. Its static factory
 * instantiates the prefab under a given parent, and each click is exposed as an observable that
 * the tutorial flow subscribes to. Each property call returns a fresh observable from the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Tutorial.UI
{
    public class TermsOfServiceChoicePopup : PopupBase
    {
        [SerializeField]
        ButtonEx btnRead;

        [SerializeField]
        ButtonEx btnAgree;

        [SerializeField]
        ButtonEx btnDisagree;

        public static TermsOfServiceChoicePopup Create(Transform parent)
        {
            // Loads the prefab, instantiates it and parents it with worldPositionStays false, so
            // it keeps its local layout under the parent.
            var pre = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Tutorial/TermsOfServiceChoicePopup"); ;
            var obj = UnityEngine.Object.Instantiate(pre) as GameObject;
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<TermsOfServiceChoicePopup>();
        }

        public IObservable<Unit> OnClickRead
        {
            get
            {
                return btnRead.OnClickAsObservable();
            }
        }

        public IObservable<Unit> OnClickAgree
        {
            get
            {
                return btnAgree.OnClickAsObservable();
            }
        }

        public IObservable<Unit> OnClickDisagree
        {
            get
            {
                return btnDisagree.OnClickAsObservable();
            }
        }
    }
}
