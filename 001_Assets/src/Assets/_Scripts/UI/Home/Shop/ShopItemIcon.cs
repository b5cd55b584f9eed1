/*
 * Shows the picture for one shop product inside a reusable slot. Set hides every child, optionally
 * loads a label texture, and then picks one display from the product's single pack entry. Units,
 * weapons, items and recipes each get an icon component that is created once under unitIconPos and
 * reused. Packs and other types get a plain texture chosen by IconResourceType. Async loads are
 * tied to a CompositeDisposable replaced on each Set, so a load started for a previous product can
 * no longer write into the images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Shop
{
	/// <summary>
	/// ユニット/装備品/情報/アイテムのアイコンを表示する
	/// </summary>
	public class ShopItemIcon : MonoBehaviour
	{
		/// <summary>リソースのアイコン</summary>
		[SerializeField] private RawImage imgItemIcon;

		/// <summary>ラベル表示(NEW,セール等)するイメージ</summary>
		[SerializeField] private RawImage imgLabel;

		/// <summary>ユニットの場合に生成するアイテムアイコン位置取得用</summary>
		[SerializeField] private RectTransform unitIconPos;

		/// <summary>ユニットアイコン</summary>
		private Jallalio.UI.UnitIcon unitIcon;

		/// <summary>装備品アイコン</summary>
		private Jallalio.UI.WeaponIcon weaponIcon;

		/// <summary>アイテムアイコン</summary>
		private Jallalio.UI.ItemIcon itemIcon;

		/// <summary>レシピアイコン</summary>
		private Jallalio.UI.RecipeIcon recipeIcon;


		/// <summary>
		/// Subscriptions of the latest Set; disposing it on the next Set stops callbacks meant for
		/// the old product.
		/// </summary>
		private CompositeDisposable disposable;
		/// <summary>
		/// 情報をセットする
		/// </summary>
		/// <param name="model">モデル</param>
		public void Set(ShopItemModel model)
		{
			if (disposable != null) disposable.Dispose();
			disposable = new CompositeDisposable();

			imgLabel.gameObject.SetActive(false);
			// Label types above zero select a bundle texture by number, e.g. 3 loads
			// TextureShopLabel/3; zero or less leaves the label hidden.
			if (model.LabelType > 0)
			{
				ResourceLoader.LoadFromAssetBundleAsync<Texture>
					(string.Format("TextureShopLabel/{0}", model.LabelType), this.gameObject).Subscribe
					(tex =>
							{
								imgLabel.texture = tex;
								imgLabel.gameObject.SetActive(true);
							}).AddTo(disposable);
			}
			// Everything is hidden first because the same component is reused across products of
			// different kinds, and only the chosen branch turns its display back on.
			imgItemIcon.gameObject.SetActive(false);

			if (unitIcon != null)
			{
				unitIcon.gameObject.SetActive(false);
			}

			if (weaponIcon != null)
			{
				weaponIcon.gameObject.SetActive(false);
			}

			if (itemIcon != null)
			{
				itemIcon.gameObject.SetActive(false);
			}

			if (recipeIcon != null)
			{
				recipeIcon.gameObject.SetActive(false);
			}

			// The Is*Item checks are false for packs, so a pack with several entries always ends
			// in the texture branch.
			if (model.IsUnitItem)
			{
				// ユニットの場合ユニットアイコンを生成する
				if (unitIcon == null)
				{
					// Created lazily on first use and kept for later Set calls, so each icon kind
					// exists at most once per ShopItemIcon.
					unitIcon = Jallalio.UI.UnitIcon.Create(this.unitIconPos);
					unitIcon.SetButtonEnabled(false);
					RectTransformExtension.FixParent(unitIcon.GetComponent<RectTransform>());
				}

				// The typed icons take the product's IconResourceId, not the pack entry's own id.
				unitIcon.SetDataPlane(model.IconResourceId);
				unitIcon.gameObject.SetActive(true);
			}
			else if (model.IsWeaponItem)
			{
				// 装備の場合装備品アイコンを生成
				if (weaponIcon == null)
				{
					weaponIcon = Jallalio.UI.WeaponIcon.Create(this.unitIconPos);
					weaponIcon.SetButtonEnable(false);
					RectTransformExtension.FixParent(weaponIcon.GetComponent<RectTransform>());
				}

				weaponIcon.SetDataPlane(model.IconResourceId);
				weaponIcon.gameObject.SetActive(true);
			}
			else if (model.IsItemItem)
			{
				// アイテムの場合アイテムアイコンを作る
				if (this.itemIcon == null)
				{
					this.itemIcon = Jallalio.UI.ItemIcon.Create(this.unitIconPos);
					this.itemIcon.SetButtonEnable(false);
					RectTransformExtension.FixParent(this.itemIcon.GetComponent<RectTransform>());
				}

				this.itemIcon.SetData(model.IconResourceId);
				this.itemIcon.gameObject.SetActive(true);
			}
			else if (model.IsRecipeItem)
			{
				// レシピの場合レシピアイコンを作る
				if (this.recipeIcon == null)
				{
					this.recipeIcon = Jallalio.UI.RecipeIcon.Create(this.unitIconPos);
					this.recipeIcon.SetButtonEnable(false);
					RectTransformExtension.FixParent(this.recipeIcon.GetComponent<RectTransform>());
				}

				this.recipeIcon.SetData(model.IconResourceId);
				this.recipeIcon.gameObject.SetActive(true);
			}
			else
			{
				// Home backgrounds use their own loader; every other type goes through LoadTexture
				// with CurrencyIconType.x128_WithFrame.
				IObservable<Texture> texture = null;
				switch(model.IconResourceType)
				{
				case ResourceType.HomeBackground:
					// ホームの背景
					texture = ResourceLoader.LoadHomeBGIcon(model.IconResourceId, this.gameObject);
					break;

				default:
					texture = ResourceLoader.LoadTexture(model.IconResourceType, model.IconResourceId, this.gameObject, CurrencyIconType.x128_WithFrame);
					break;
				}

				// The image is shown only once the texture arrives, and the subscription is
				// dropped if Set runs again first.
				texture.Subscribe(tex =>
				{
					imgItemIcon.texture = tex;
					imgItemIcon.gameObject.SetActive(true);
				}).AddTo(this.disposable);
			}
		}
	}
}
