/*
 * Asks the player to confirm spending a currency, showing its icon, its name and the counts before
 * and after. SetData fills every label in one call, starts loading the icon texture and binds the
 * caller's two actions. It disposes any earlier button subscriptions first, so a reused popup
 * fires only the latest actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class ConfirmConsumeCurrencyPopup : PopupBase
    {
        [SerializeField]
        private Text txtMessage1;
        [SerializeField]
        private Text txtMessage2;

        [SerializeField]
        private Text txtPositive;
        [SerializeField]
        private Button btnPositive;

        [SerializeField]
        private Text txtNegative;
        [SerializeField]
        private Button btnNegative;

        [SerializeField]
        private RawImage resourceImage;
        [SerializeField]
        private Text txtResourceName;
        [SerializeField]
        private Text txtBeforeCount;
        [SerializeField]
        private Text txtAfterCount;

        /// <summary>
        /// Holds the button subscriptions from the latest SetData call; the icon load is not added
        /// to it.
        /// </summary>
        private CompositeDisposable disposable;

        public static ConfirmConsumeCurrencyPopup Create()
        {
            var resoucePath = "Prefabs/UI/Common/Popup/ConfirmConsumeCurrencyPopup";
            return UICreator.CreatePopup<ConfirmConsumeCurrencyPopup>(resoucePath);
        }

        public void SetData(ResourcePair resource,
                            int before,
                            int after,
                            string title,
                            string message1,
                            string message2,
                            string positive,
                            string negative,
                            Action onPositive,
                            Action onNegative)
        {
            Dispose();

            disposable = new CompositeDisposable();

            // The icon arrives later. When the texture is delivered, it is assigned and the image
            // is switched on.
            ResourceLoader.LoadTexture(resource.resource_type, resource.resource_id, this.gameObject, CurrencyIconType.x128).Subscribe(tex =>
            {
                resourceImage.texture = tex;
                resourceImage.gameObject.SetActive(true);
            });
            txtResourceName.text = resource.resource_type.GetString();
            // Before and after are shown exactly as passed. The popup does not compute one from
            // the other or compare them.
            txtBeforeCount.text = string.Format("{0}", before);
            txtAfterCount.text = string.Format("{0}", after);

            txtTitle.text = title;
            txtMessage1.text = message1;
            txtMessage2.text = message2;
            txtPositive.text = positive;
            btnPositive.OnClickAsObservable().Subscribe(_ =>
            {
                onPositive();
            }).AddTo(disposable);

            txtNegative.text = negative;
            // Closing the popup through the base class close event runs onNegative, the same as
            // pressing the negative button.
            btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                onNegative();
            }).AddTo(disposable);
        }

        public void Dispose()
        {
            if(disposable == null){ return; }
            disposable.Dispose();
        }

        protected override void OnDestroy()
        {
            // Subscriptions are disposed before the base teardown runs.
            this.Dispose();
            base.OnDestroy();
        }
    }
}
