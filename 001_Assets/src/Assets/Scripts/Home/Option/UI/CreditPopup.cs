/*
 * Credits popup created from its prefab. In Awake it fills two text fields from the license1 and
 * license2 text resources and closes the latest popup when its close event fires. Each time it
 * opens, it scrolls back to the top.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;

namespace Jallalio.Home.Option.UI
{
	public class CreditPopup : PopupBase
	{
		[SerializeField]
		private ScrollRect scroll = null;

		[SerializeField]
		private Text txtLicense1 = null;

		[SerializeField]
		private Text txtLicense2 = null;

		public static CreditPopup Create()
		{
			string path = "Prefabs/UI/Common/Popup/CreditPopup";
			return UICreator.CreatePopup<CreditPopup>(path);
		}

		protected override void Awake()
		{
			base.Awake();

			// AddTo(this) ends this subscription when the popup object is destroyed.
			OnRaiseCloseEvent.Subscribe(_ =>
			{
				PopupManager.CloseLatest();
			})
			.AddTo(this);

			var license = Resources.Load("license1") as TextAsset;
			this.txtLicense1.text = license.text;

			license = Resources.Load("license2") as TextAsset;
			this.txtLicense2.text = license.text;
		}

		private void Update()
		{
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			// A normalized position of (0, 1) is the top-left of the scroll view; it is applied
			// after a delay of 1 through SetNormalizedPositionDelay.
			this.scroll.SetNormalizedPositionDelay(new Vector2(0, 1), 1);
		}
	}
}
