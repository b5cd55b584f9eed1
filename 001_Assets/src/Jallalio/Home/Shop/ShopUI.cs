/*
 * Displays one shop entry as a clickable button. Set binds a ShopModel and fills in the name, the
 * new-item marker, an optional balloon message and a currency icon, then puts the entry in its
 * unselected look. The model's ButtonType picks which ButtonInfo style supplies the sprites and
 * colors. Set must run before SetSelected, because SetSelected reads the stored model. OnClick
 * exposes clicks as an observable carrying this entry, so a listener can tell which shop was
 * chosen.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Shop
{
	public class ShopUI : MonoBehaviour
	{
		[SerializeField]
		private Text txtShopName;
		[SerializeField]
		private ButtonEx button;
		[SerializeField]
		private Image imgNewIcon;
		[SerializeField]
		private RawImage resourceIcon;
		[SerializeField]
		private Image imgBalloon;
		[SerializeField]
		private Text txtBalloonMsg;
		[SerializeField]
		private Image imgBackground;
		/// <summary>
		/// Indexed by ShopModel.ButtonType; a type value outside the array's range throws when Set
		/// or SetSelected looks up its style.
		/// </summary>
		[SerializeField]
		private ButtonInfo[] buttonInfo;

		[Serializable]
		class ButtonInfo
		{
			[SerializeField]
			public Sprite sprite;
			[SerializeField]
			public Sprite spriteSelected;
			[SerializeField]
			public Color textOnColor = Color.white;
			[SerializeField]
			public Color textOffColor = Color.cyan;
			[SerializeField]
			public Color textOutLine = new Color(0.004716981f, 0f, 0.009615385f, 1f);
			[SerializeField]
			public Color textOffOutLine = new Color(0.004716981f, 0f, 0.009615385f, 1f);
			[SerializeField]
			public Color balloonColor = Color.white;
			[SerializeField]
			public Color balloonTextOutLine = new Color(0.004716981f, 0f, 0.009615385f, 1f);
		}

		private ShopModel modelData;
		public ShopModel ModelData { get { return modelData; } }

		public IObservable<ShopUI> OnClick()
		{
			return button.OnClickAsObservable(this);
		}

		public void SetNewItemIcon(bool active)
		{
			imgNewIcon.gameObject.SetActive(active);
		}

		public void SetSelected(bool selected)
		{
			// Disables the button while the entry is selected, so the current entry can't be
			// clicked again.
			button.interactable = !selected;

			ButtonInfo info = buttonInfo[ModelData.ButtonType];
			imgBackground.sprite = selected ? info.spriteSelected : info.sprite;
			txtShopName.color = selected ? info.textOnColor : info.textOffColor;
			// The outline is optional; without an Outline component only the text color changes.
			Outline outline = txtShopName.GetComponent<Outline>();
			if(outline != null)
			{
				outline.effectColor = selected ? info.textOutLine : info.textOffOutLine;
			}
		}

		public void Set(ShopModel shopModel)
		{
			modelData = shopModel;
			ButtonInfo info = buttonInfo[shopModel.ButtonType];
			txtShopName.text = modelData.Name;
			SetNewItemIcon(shopModel.NewItemFlag);
			// A null or empty message hides the balloon; otherwise the balloon's color and text
			// outline come from the button style.
			if(!string.IsNullOrEmpty(shopModel.BalloonMsg))
			{
				txtBalloonMsg.text = shopModel.BalloonMsg;
				imgBalloon.gameObject.SetActive(true);
				imgBalloon.color = info.balloonColor;
				Outline outline = txtBalloonMsg.GetComponent<Outline>();
				if(outline != null)
				{
					outline.effectColor = info.balloonTextOutLine;
				}
			}
			else
			{
				imgBalloon.gameObject.SetActive(false);
			}

			// Resets the look to unselected, so a reused entry doesn't keep an earlier selection.
			this.SetSelected(false);

			// The icon stays hidden until the subscription below supplies a texture, so a texture
			// left from an earlier model isn't shown meanwhile.
			resourceIcon.gameObject.SetActive(false);
			var iconSprite = ResourceLoader.LoadTexture(shopModel.PointResourceType, shopModel.PointResourceId, this.gameObject, CurrencyIconType.x128);
			iconSprite.Subscribe(tex =>
				{
					resourceIcon.texture = tex;
					resourceIcon.gameObject.SetActive(true);
				});
		}
	}
}
