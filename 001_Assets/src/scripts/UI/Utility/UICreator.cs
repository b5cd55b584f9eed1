/*
 * Builds UI from prefabs and opens shared popups. Each Create variant loads a prefab by path
 * through ResourceLoader, instantiates it and takes the requested component. It then re-parents
 * the object, either to a given Transform or to CanvasManager's page, popup or overlay parent. The
 * popup helpers reuse one cached simple popup and one cached two-button popup, refilling them
 * through SetData before passing them to PopupManager.Open.
 */
using Jallalio.Master;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jallalio.UI
{
    /// <summary>
    /// UIを生成するクラス
    /// </summary>
    public class UICreator : MonoBehaviour
    {
		/// <summary>
		/// Shared by every OpenSimplePopup overload, so each call replaces the text and callback of
		/// the previous one. Unity's null check also treats a destroyed popup as null, so it is
		/// rebuilt on the next open.
		/// </summary>
		private static CommonPopup simplePopup = null;
        /// <summary>
        /// Cache used only by OpenPopup, separate from the simple popup.
        /// </summary>
        private static CommonPopup commonPopup = null;

        private static System.Action huc;
        private static System.Action hud;

        /// <summary>
        /// GameObjectを生成する
        /// </summary>
        public static T Create<T>(string prefabPath, Transform parent)
        {
            // /Assets/Resources配下のパスで指定
            var prefab = ResourceLoader.Load<GameObject>(prefabPath);
            // Instantiate runs Awake on an active prefab before the SetParent below, so Awake sees
            // the object without its final parent.
            var go = Instantiate(prefab);
            var t = go.GetComponent<T>();
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // new parent instead of keeping its world placement.
            go.transform.SetParent(parent, false);
            return t;
        }

		/// <summary>
		/// GameObjectを生成し、サイズを指定する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="prefabPath"></param>
		/// <param name="parent"></param>
		/// <param name="localScale"></param>
		/// <returns></returns>
        public static T Create<T>(string prefabPath, Transform parent, Vector3 localScale)
        {
            // /Assets/Resources配下のパスで指定
            var prefab = ResourceLoader.Load<GameObject>(prefabPath);
            var go = Instantiate(prefab);
            var t = go.GetComponent<T>();
            go.transform.SetParent(parent, false);
            // Scale is set after parenting, so it is the final local scale.
            go.transform.localScale = localScale;
            return t;
        }

		/// <summary>
		/// ページ（画面）を生成する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="prefabPath"></param>
		/// <returns></returns>
        public static T CreatePage<T>(string prefabPath)
        {
            // Same steps as Create, except that the parent comes from CanvasManager.
            var parent = CanvasManager.Instance.PageParent;
            var prefab = ResourceLoader.Load<GameObject>(prefabPath);
            var go = Instantiate(prefab);
            var t = go.GetComponent<T>();
            go.transform.SetParent(parent, false);
            return t;
        }

		/// <summary>
		/// ポップアップを生成する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="prefabPath"></param>
		/// <returns></returns>
        public static T CreatePopup<T>(string prefabPath)
        {
            var parent = CanvasManager.Instance.PopupParent;
            var prefab = ResourceLoader.Load<GameObject>(prefabPath);
            var go = Instantiate(prefab);
            var t = go.GetComponent<T>();
            go.transform.SetParent(parent, false);
            return t;
        }
        
        /// <summary>
        /// オーバーレイ画面を生成する
        /// </summary>
        public static T CreateOverlayPage<T>(string prefabPath)
        {
            var parent = CanvasManager.Instance.OverlayPageParent;
            var prefab = ResourceLoader.Load<GameObject>(prefabPath);
            var go = Instantiate(prefab);
            var t = go.GetComponent<T>();
            go.transform.SetParent(parent, false);
            return t;
        }

		/// <summary>
		/// ポップアップを開く
		/// </summary>
		/// <param name="message"></param>
        public static void OpenSimplePopup(string message)
        {
            if (simplePopup == null)
            {
                simplePopup = CommonPopup.Create();
            }
            // The button only calls PopupManager.CloseLatest.
            simplePopup.SetData(Constants.BUTTON_CONFIRM, message, Constants.BUTTON_OK, () => { PopupManager.CloseLatest(); });
	        PopupManager.Open(simplePopup);
        }

		public static void OpenSimplePopup(string message, string btnText)
		{
			if (simplePopup == null)
			{
				simplePopup = CommonPopup.Create();
			}
			simplePopup.SetData(Constants.BUTTON_CONFIRM, message, btnText, () => { PopupManager.CloseLatest(); });
			PopupManager.Open(simplePopup);
		}

        /// <summary>
        /// 閉じてからコールバックを発火する、シンプルポップアップを開く
        /// </summary>
        public static void OpenSimplePopup(string message, System.Action onClose)
        {
            if (simplePopup == null)
            {
                simplePopup = CommonPopup.Create();
            }
            simplePopup.SetData(Constants.BUTTON_CONFIRM, message, Constants.BUTTON_OK, () =>
            {
                // 閉じてから処理
                PopupManager.CloseLatest();
                // A null onClose is allowed; then only CloseLatest runs.
                onClose?.Invoke();
            });
            PopupManager.Open(simplePopup);
        }

        /// <summary>
        /// 閉じてからコールバックを発火する、シンプルポップアップを開く（ボタンテキスト変更）
        /// </summary>
        public static void OpenSimplePopup(string title, string message, string btnText, System.Action onButton)
        {
            if (simplePopup == null)
            {
                simplePopup = CommonPopup.Create();
            }
            // The caller sets the title here, instead of the fixed confirmation title the other
            // overloads use.
            simplePopup.SetData(title, message, btnText, () =>
            {
                // 閉じてから処理
                PopupManager.CloseLatest();
                onButton?.Invoke();
            });
            PopupManager.Open(simplePopup);
        }

		public static void OpenPopup(string message, string positive, string negative, System.Action onPositive, System.Action onNegative)
        {
            if (commonPopup == null)
            {
                commonPopup = CommonPopup.Create();
            }
	        // Unlike the simple popups, no CloseLatest call is added: onPositive and onNegative
	        // are passed to SetData as given.
	        commonPopup.SetData(Constants.BUTTON_CONFIRM, message, positive, negative, onPositive, onNegative);
            PopupManager.Open(commonPopup);
        }
        
         /// <summary>
         /// 期間外ポップアップを開く処理
         /// </summary>
        public static void OpenOutOfTermPopup(System.Action onClose)
        {
            // Uses the shared simple popup, so it replaces any text currently set on it.
            OpenSimplePopup("期間外です。", onClose);
        }
    }
}
