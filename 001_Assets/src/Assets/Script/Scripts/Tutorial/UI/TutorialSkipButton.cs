/*
 * Tutorial skip button built from a prefab. It exposes its clicks as an observable and lets the
 * tutorial manager switch interactivity while popups are open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Tutorial.UI
{
    public class TutorialSkipButton : MonoBehaviour
    {
        [SerializeField]
        ButtonEx btn;

        public static TutorialSkipButton Create(Transform parent)
        {
            var pre = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Tutorial/TutorialSkipButton"); ;
            var obj = UnityEngine.Object.Instantiate(pre) as GameObject;
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<TutorialSkipButton>();
        }

        public IObservable<Unit> OnClick
        {
            get
            {
                return btn.OnClickAsObservable();
            }
        }

        /// <summary>
        /// Only toggles interactable. The object stays visible, so a disabled button is still shown
        /// but ignores clicks.
        /// </summary>
        public void SetButtonEnable(bool enable)
        {
            this.btn.interactable = enable;
        }
    }
}
