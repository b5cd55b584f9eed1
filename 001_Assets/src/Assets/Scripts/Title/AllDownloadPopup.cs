/*
 * Popup that asks whether to download every pending asset bundle and sound cue sheet at once.
 * Create instantiates it under the popup canvas. Init sums the sizes and writes them in megabytes
 * into a localized message. Confirm maps to the positive button, while cancel fires on the
 * negative button or on the base popup's close event.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

using Jallalio.UI;

namespace Jallalio.Title.Download.UI
{
	public class AllDownloadPopup : PopupBase
	{
		[SerializeField]
		Text txtMessage;

		[SerializeField]
		Button btnPositive;

		[SerializeField]
		Button btnNegative;

		public static AllDownloadPopup Create()
		{
			// Parenting with worldPositionStays false keeps the prefab's own layout values under
			// the popup canvas.
			var obj = Instantiate(ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Download/AllDownloadPopup")) as GameObject;
			obj.transform.SetParent(CanvasManager.Instance.PopupParent, false);
			var component = obj.GetComponent<AllDownloadPopup>();

			return component;
		}

		public IObservable<UniRx.Unit> OnClicKOK
		{
			get { return btnPositive.OnClickAsObservable();}
		}

		public IObservable<UniRx.Unit> OnClickCancel
		{
			// Merged with the base close event, so dismissing the popup counts as cancelling.
			get { return btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent); }
		}

		public void Init(string[] needDownloadAssetBundleNames, string[] needDownloadCueSheetNames)
		{
			var byte_ab = needDownloadAssetBundleNames.Sum(AssetBundleManagerEx.GetByte);
			var byte_cue = needDownloadCueSheetNames.Sum(n => SoundManager.Instance.GetBytes(n));
			// The log uses integer division, so fractions of a megabyte are dropped here.
			Debug.LogFormat("AB {0}MB, Sound {1}MB ",byte_ab/1048576, byte_cue/1048576);

			var word = byte_ab + byte_cue;

			// Dividing by 1048576.0 (1024 × 1024) gives megabytes with a fraction. For example,
			// 157286400 bytes gives 150, which formats as "150.0".
			var count = word / 1048576.0;

			txtMessage.text = string.Format(WordManager.GetWord("msg_download_all_and_annotation"), count.ToString("F1"));
		}


		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}
	}
}
