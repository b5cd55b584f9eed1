/*
 * Shows the result of spending a resource: its icon and name, the counts before and after, and the
 * caller's title, messages and positive-button text. The positive button and the base close event
 * both run the onPositive callback. Subscriptions live in a CompositeDisposable that Dispose
 * releases, both when SetData runs again and on destroy.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	public class ResultConsumeCurrencyPopup : PopupBase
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
		private RawImage resourceImage;
		[SerializeField]
		private Text txtResourceName;
		[SerializeField]
		private Text txtBeforeCount;
		[SerializeField]
		private Text txtAfterCount;

		private CompositeDisposable disposable;

		public static ResultConsumeCurrencyPopup Create()
		{
			var path = "Prefabs/UI/Common/ResultConsumeCurrencyPopup";
			return UICreator.CreatePopup<ResultConsumeCurrencyPopup>(path);
		}

		public void SetData(ResourcePair resource, int before, int after, string title, string message1, string message2, string positive, Action onPositive)
		{
			// Releasing the previous subscriptions keeps a repeated SetData call from also firing
			// an earlier onPositive.
			Dispose();
			disposable = new CompositeDisposable();

			// The icon image is switched on only once the texture arrives, so the image object
			// stays in its prefab state until the load completes.
			ResourceLoader.LoadTexture(resource.resource_type, resource.resource_id, this.gameObject, CurrencyIconType.x128)
							.Subscribe(t =>
				{
					this.resourceImage.texture = t;
					this.resourceImage.gameObject.SetActive(true);
				});
			txtResourceName.text = resource.resource_type.GetString();
			txtBeforeCount.text = string.Format("{0}", before);
			txtAfterCount.text = string.Format("{0}", after);

			txtTitle.text = title;
			txtMessage1.text = message1;
			txtMessage2.text = message2;
			txtPositive.text = positive;

			Observable.Merge(btnPositive.OnClickAsObservable(), OnRaiseCloseEvent)
					  .Subscribe(_ =>
					  {
						  // onPositive is invoked directly, so callers must pass a non-null
						  // action.
						  onPositive.Invoke();
					  })
					  .AddTo(disposable);
		}

		public void Dispose()
		{
			if (disposable == null)
				return;
			// The field keeps pointing at the disposed container. SetData replaces it with a fresh
			// one.
			disposable.Dispose();
		}

		protected override void OnDestroy()
		{
			Dispose();
			base.OnDestroy();
		}
	}
}
