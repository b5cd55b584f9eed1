/*
 * Shows a titled description whose body is a prefab loaded from an asset bundle into a scroll
 * view, and exposes a confirm stream that fires on either the button or the base close event.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseDescriptionPopup : ItemPurchasePopupBase
    {
        [SerializeField]
        ScrollRect scrollRect;

        [SerializeField]
        ButtonEx btnConfirm;

        GameObject contentData;

        public static ItemPurchaseDescriptionPopup Create(Transform parent)
        {
            var obj = ResourceLoader.Load<ItemPurchaseDescriptionPopup>("Prefabs/ItemPurchase/ItemPurchaseDescriptionPopup");
            obj = Instantiate(obj, parent);
            return obj;
        }

        /// <summary>
        /// Destroys the previous body and hides the scroll view while loading, then instantiates
        /// the loaded prefab into the scroll content, resets its transform and scrolls to the top
        /// (1 is the top in Unity's normalized position); the subscription ends with this popup's
        /// GameObject.
        /// </summary>
        public void Set(string title, string contantPath)
        {
            SetTitle(title);
            if(contentData != null)
            {
                Destroy(contentData);
            }
            scrollRect.gameObject.SetActive(false);
            ResourceLoader.LoadFromAssetBundleAsync<GameObject>(contantPath, gameObject)
                .Subscribe(data =>
                {
                    contentData = Instantiate(data, scrollRect.content.transform);
                    contentData.transform.ResetTRS();
                    scrollRect.gameObject.SetActive(true);
                    scrollRect.verticalNormalizedPosition = 1f;
                })
                .AddTo(gameObject);
        }

        public System.IObservable<Unit> OnComfirm()
        {
            return btnConfirm.OnClickAsObservable().Merge(OnRaiseCloseEvent);
        }
    }
}
