/*
 * Shared base for login bonus screens. It instantiates a view prefab under the canvas page parent
 * and toggles its visibility. SetUI hands each reward row of the bonus sheet to the day cell at
 * the same position, then loads per-bonus background, logo and object textures from an asset
 * bundle under TextureLoginBonus/<login_bonus_id>/.
 */
using Jallalio.Master;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.LoginBonus
{
	public abstract class LoginBonusViewBase : MonoBehaviour
	{
		[SerializeField]
		protected RawImage imgBackground = null;  

		[SerializeField]
		protected RawImage imgLogo = null;         //四次元通帳のテキスト

		[SerializeField]
		private RawImage imgObject = null;         //着物や、バルーン、ジュースなど

		[SerializeField]
		protected RectTransform advRoot = null;

		[SerializeField]
		protected LoginBonusRewardUIBase[] rewardUI = null; //報酬表

		public RectTransform AdvRoot { get { return advRoot; } }

		protected static T CreateView<T>(string prefabPath) where T : Object
		{
			// Loads the prefab through ResourceLoader and instantiates it as a child of the canvas
			// page parent.
			var result = Instantiate(ResourceLoader.Load<T>(prefabPath), CanvasManager.Instance.PageParent);
			return result;
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void SetUI(LoginBonusModelBase modelData)
		{
			var datas = LoginBonusReward.GetFirst(modelData.LoginBonusId, modelData.SheetId);
			int maxDay = modelData.LoginBonus.max_day;

			// A mismatch between max_day and the number of cells is only logged; the loop still
			// runs over rewardUI.Length.
			if (maxDay != rewardUI.Length)
			{
				Debug.LogError(string.Format("UIとマスタの報酬の数が違います\nlogin_bonus_id={0}, sheet_id={1}", modelData.LoginBonusId, modelData.SheetId));
			}

			// Cell i receives the i-th row of the sheet, so the order of cells in the prefab must
			// follow the row order.
			for (int i = 0; i < rewardUI.Length; ++i)
			{
				var data = datas[i];
				rewardUI[i].Set(modelData, data);
				rewardUI[i].gameObject.SetActive(true);
			}

			//背景の描き込み（背景、ロゴ、オブジェクト）
		if (imgBackground != null)
			{
				var bgpath = string.Format("TextureLoginBonus/{0}/background", modelData.LoginBonus.login_bonus_id);
				imgBackground.texture = ResourceLoader.LoadFromAssetBundle<Texture>(bgpath, this.gameObject);
			}

		if (imgLogo != null)
			{
				var logopath = string.Format("TextureLoginBonus/{0}/logo", modelData.LoginBonus.login_bonus_id);
				imgLogo.texture = ResourceLoader.LoadFromAssetBundle<Texture>(logopath, this.gameObject);
				// The logo and object images are resized to the loaded texture's pixel size; the
				// background keeps its layout size.
				imgLogo.rectTransform.sizeDelta = new Vector2(imgLogo.texture.width, imgLogo.texture.height);
			}

			if (imgObject != null)
			{
				var bgpath = string.Format("TextureLoginBonus/{0}/object", modelData.LoginBonus.login_bonus_id);
				imgObject.texture = ResourceLoader.LoadFromAssetBundle<Texture>(bgpath, this.gameObject);
				imgObject.rectTransform.sizeDelta = new Vector2(imgObject.texture.width, imgObject.texture.height);
			}
		}
	}
}
