/*
 * One selectable option in a filter list, created from a prefab with an id and a label. OnClick
 * emits the stored id on each press, so a shared handler can tell the buttons apart. Switch sets
 * or flips the selected look through SwitchComponent, and Interactable enables or disables
 * pressing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Jallalio.Model;
using Jallalio.UI.Parts;

namespace Jallalio.UI {

	public class FilterButton : MonoBehaviour {

		[SerializeField]
		Text txt;
		[SerializeField]
		ButtonEx button;
		[SerializeField]
		SwitchComponent switchComponent;
		[SerializeField]
		Image image;
		[SerializeField]
		GameObject imageParent;

		int id;

		public static FilterButton Create(Transform parent, int id, string name, FilterContentModel.ImageType imageType = FilterContentModel.ImageType.None) {
			string path = "Prefabs/UI/Content/FilterButton";
			var instance = UICreator.Create<FilterButton>(path, parent);
			instance.Init(id, name, imageType);
			return instance;
		}

		public int ID {
			get {
				return id;
			}
		}

		public IObservable<int> OnClick {
			get {
				return button.OnClickAsObservable(id);
			}
		}

		public void Switch() {
			switchComponent.Switch();
		}

		public void Switch(bool b) {
			switchComponent.Switch(b);
		}

		void Init(int id, string name, FilterContentModel.ImageType imageType) {
			this.id = id;
			txt.text = name;
			// Only the Style image type shows an icon, looked up by the same id as the option;
			// every other type hides the image holder.
			if (imageType == FilterContentModel.ImageType.Style) {
				image.sprite = SpriteReference.GetStyleIcon(id);
				imageParent.SetActive(true);
			}
			else {
				imageParent.SetActive(false);
			}
		}

		public void Interactable(bool b) {
			button.interactable = b;
		}
	}
}
