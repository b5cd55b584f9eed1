/*
 * Item button in the quest item menu. Create instantiates the prefab under a parent, and the
 * setters fill in the icon, the count and the enabled or disabled look.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestItemButton : MonoBehaviour
	{
		private static readonly string PATH = "Prefabs/UI/Quest/ItemButton";
		
		[SerializeField] private RawImage texItem;
		[SerializeField] private Image texFrame;
		[SerializeField] private Text txtItemCount;

		[SerializeField] private ButtonEx btnItem;

		
		public static QuestItemButton Create(Transform parent)
		{
			QuestItemButton menuUI = ResourceLoader.Load<QuestItemButton>(PATH);
			menuUI = Instantiate(menuUI, parent);
			return menuUI;
		}
		public IObservable<Unit> OnClickAsObservable => btnItem.OnClickAsObservable();

		public void SetTexture(int itemId)
		{
			var iconPath = AssetPath.GetItemIconPath(itemId);
			// Uses the texture at once if it is already loaded. Otherwise it loads asynchronously,
			// and AddTo binds the subscription to this GameObject so the subscription is disposed
			// if the button is destroyed first.
			if (AssetBundleManagerEx.IsAssetLoaded(iconPath))
			{
				texItem.texture = ResourceLoader.LoadFromAssetBundle<Texture>(iconPath, gameObject);
			}
			else
			{
				ResourceLoader.LoadFromAssetBundleAsync<Texture>(iconPath,gameObject,false,false,LoadPriority.Normal)
					.Subscribe(tex =>
					{
						texItem.texture = tex;
					})
					.AddTo(gameObject);
			}
		}

		public void SetInteractable(bool value)
		{
			btnItem.interactable = value;
			
			if (value)
			{
				texFrame.color = Color.white;
				txtItemCount.color = Color.white;
			}
			else
			{
				// A disabled button greys out its frame and count text.
				texFrame.color = Color.gray;
				txtItemCount.color = Color.gray;
			}
		}

		public void SetItemCount(int? count)
		{
			// Null shows nothing, and 3 shows "x3".
			txtItemCount.text = count.HasValue ? $"x{count}" : string.Empty;
		}
	}
}
