/*
 * Full-screen loading overlay that is kept across scenes and created from a prefab on first use.
 * Show and Hide toggle its object and choose between the small indicator alone or the indicator
 * with tips. IsShown reads the object's active state, so repeated calls do nothing. While the
 * overlay is shown, Update keeps the canvas on the current UI camera. A button on the overlay
 * closes popups through PopupManager.CloseByLoading.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio
{
	public class Loading : MonoBehaviour
	{
		static Loading instance = null;
		
		static Loading Create()
		{
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Loading");
			var obj = Instantiate(prefab) as GameObject;
			return obj.GetComponent<Loading>();
		}

		[SerializeField]
		Canvas canvas;

		[SerializeField]
		LoadingMini mini;

		[SerializeField]
		LoadingTips tips;

		[SerializeField]
		DownloadProgress downloadProgress;

		[SerializeField]
		Jallalio.UI.ButtonEx btn;

		public static Loading Instance
		{
			get
			{
				if(instance == null)
				{
					// Instantiate runs Awake, which assigns instance, so the value returned by
					// Create is not needed here.
					Create();
				}
				return instance;
			}
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
			// instance is set just above, so IsShown is true and Hide deactivates the new object.
			Hide();

			// ポップアップ表示中のローディングをキャンセルできる
			btn.OnClickAsObservable().Subscribe( _ => Jallalio.UI.PopupManager.CloseByLoading() ).AddTo(this);
		}

		public static bool IsShown
		{
			get
			{
				if(instance == null)
				{
					return false;
				}
				else {
					return instance.gameObject.activeSelf;
				}
			}
		}

		public void Show(LoadingType type = LoadingType.Mini)
		{
			// An overlay that is already shown keeps its current type, so a second Show with Tips
			// does not add tips.
			if(IsShown) {
				// すでに表示してたら何もしない
				return;
			}

			canvas.worldCamera = CanvasManager.Instance.UICamera;
			canvas.sortingLayerName = "Overlay";
			gameObject.SetActive(true);

			switch(type) {
				case LoadingType.Mini :
					mini.Show();
					tips.Hide();
				break;
				case LoadingType.Tips :
					tips.Show();
					mini.Show();
				break;
			}
		}

		public void Hide()
		{
			if(!IsShown) {
				// 表示してなかったら何もしない
				return;
			}

			mini.Hide();
			tips.Hide();

			SetActiveDownloadProgress(false);
			
			gameObject.SetActive(false);
		}

		public void Update() {
			if(!IsShown) {
				// 表示してなかったら何もしない
				return;
			}
			canvas.worldCamera = CanvasManager.Instance.UICamera;
			canvas.sortingLayerName = "Overlay";
		}


		/// <summary>
		/// 各種DL進捗表示をセットアップ
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActiveDownloadProgress(bool active) {
			if(active) {
				// Activating the bar restarts it at 0. SetDownloadProgress takes values from 0 to
				// 1.
				downloadProgress.SetProgress(0);
			}
			downloadProgress.SetActive(active);
		}



		/// <summary>
		/// ダウンロード進捗をセット
		/// </summary>
		/// <param name="progress">Progress. 0.0 〜 1.0</param>
		public void SetDownloadProgress(float progress)
		{
			downloadProgress.SetProgress(progress);
		}

		void OnDestroy()
		{
			// Clears the static field, so the next Instance call builds a new overlay.
			instance = null;
		}
	}
}
