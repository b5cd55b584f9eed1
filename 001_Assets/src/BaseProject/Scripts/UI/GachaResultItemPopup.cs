/*
 * Shows a popup that lists resource items as icons, either as bonus (omake) items or as items
 * given in place of duplicate units. Create loads the prefab and parents it under the popup
 * canvas. SetForOmake or SetForReplace then fills the texts and icons and stores a callback that
 * runs when the popup closes. While the popup is open, the close button or the base close event
 * closes the latest popup through PopupManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Gacha.UI
{
	public class GachaResultItemPopup : PopupBase
	{
		[SerializeField] private ButtonEx btnClose = null;
		[SerializeField] private Text txtMsg = null;
		[SerializeField] private Text txtSupplement = null;
		[SerializeField] private ScrollRect scroll = null;
		[SerializeField] private Transform iconParent = null;

		private Action onClose = null;
		private IDisposable disposable = null;

		/// <summary>
		/// Each call instantiates a new popup under the popup parent, so a caller that wants to
		/// reuse one must keep the returned instance.
		/// </summary>
		public static GachaResultItemPopup Create()
		{
			UnityEngine.Object obj = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Gacha/GachaResultItemPopup");
			GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;

			go.transform.SetParent(CanvasManager.Instance.PopupParent, false);

			return go.GetComponent<GachaResultItemPopup>();
		}

		/// <summary>
		/// おまけ用のセットアップを行う
		/// </summary>
		public void SetForOmake(IEnumerable<ResourcePair> omakes, Action onClose)
		{
			this.onClose = onClose;

			this.txtTitle.text = "gahca_omake".GetWord();
			this.txtMsg.text = "msg_got_item".GetWord();
			this.txtSupplement.text = "msg_item_in_present_box".GetWord();

			this.SetIcons(omakes);
		}

		public void SetForReplace(IEnumerable<ResourcePair> replaced, Action onClose)
		{
			this.onClose = onClose;

			this.txtTitle.text = "gacha_item_replace".GetWord();
			this.txtMsg.text = "gacha_msg_item_replace".GetWord();
			this.txtSupplement.text = string.Empty;

			this.SetIcons(replaced);
		}

		private void SetIcons(IEnumerable<ResourcePair> items)
		{
			// 既存のおまけアイコンは全て削除する
			foreach (Transform child in iconParent)
			{
				// Icons from an earlier use are removed first, so a reused popup never shows the
				// old set beside the new one; Destroy only takes effect at the end of the frame.
				UnityEngine.Object.Destroy(child.gameObject);
			}

			items.ForEachWithIncr((i, r) =>
			{
				// 親を設定して
				GachaResultItemIcon icon = GachaResultItemIcon.Create(iconParent);
				// データを設定する
				icon.SetData(r);
			});

			// A normalized position of (0, 1) puts the list at its top, so a long list always
			// starts from its first icon.
			this.scroll.SetNormalizedPositionDelay(new Vector2(0, 1));
		}

		protected override void OnOpen()
		{
			base.OnOpen();

			// Any subscription from an earlier open is dropped first, so opening the same popup
			// again never stacks close handlers.
			this.disposable.DisposeSafe();
			this.disposable = Observable.Merge(this.btnClose.OnClickAsObservable(), this.OnRaiseCloseEvent)
				.Subscribe(_ =>
				{
					PopupManager.CloseLatest();
				});
		}

		/// <summary>
		/// クローズしたときのメソッド
		/// </summary>
		protected override void OnClose()
		{
			base.OnClose();

			// 購読を解除して
			this.disposable.DisposeSafe();

			// ポップアップを閉じたら処理
			if (this.onClose != null)
				this.onClose();
		}
	}
}
