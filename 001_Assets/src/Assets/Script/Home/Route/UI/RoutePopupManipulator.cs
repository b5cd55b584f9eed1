/*
 * Adapts RouteModel to the popup. The constructor creates the popup, calls Init and wires the
 * close button. SetView draws the recipe header and the resource icons, and Switch redraws the
 * quest list and the selected-resource panel for the current selections. The popup's streams are
 * passed straight through to the presenter.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using UnityEngine;
using System; using UniRx;

namespace Jallalio.Home.Route.UI {
	public class RoutePopupManipulator {
		RoutePopup popup;

		public RoutePopupManipulator() {
			popup = RoutePopup.Create();
			popup.Init();
			// AddTo(popup) ends this subscription when the popup's GameObject is destroyed.
			popup.OnClickClose.Subscribe(_ => PopupManager.CloseLatest()).AddTo(popup);
		}

		public IObservable<QuestCategory> OnTab { get { return popup.OnTab; } }
		public IObservable<int> OnIcons { get { return popup.OnIcons; } }
		public IObservable<int> OnContents { get { return popup.OnContents; } }

		public void SetView(RouteModel model) {
			var resourceType = (ResourceType)model.Recipe.Recipe.resource_type;
			// Any resource type other than Item is drawn as a weapon.
			if (resourceType == ResourceType.Item) {
				var item = Item.Get(model.Recipe.Recipe.resource_id);
				popup.ItemContent.SetContent(item.item_name, item.item_description, model.RecipeId);
				popup.ItemContent.gameObject.SetActive(true);
				popup.WeaponContent.gameObject.SetActive(false);
			} else {
				var weapon = Weapon.Get(model.Recipe.Recipe.resource_id);
				var normalAttackName = Skill.Get(weapon.normal_attack_id).name;
				var parameter = new Parameter(weapon);
				popup.WeaponContent.SetContent(weapon.name, normalAttackName, parameter, model.RecipeId);
				popup.ItemContent.gameObject.SetActive(false);
				popup.WeaponContent.gameObject.SetActive(true);
			}

			// All pooled icons are hidden first and only as many as the list holds are shown
			// again. With 5 pooled icons and 3 ids, the first 3 are refilled and the last 2 stay
			// hidden.
			popup.Icons.ForEach(icon => icon.gameObject.SetActive(false));
			model.ResourceIdList.ForEachWithIncr((i, resourceId) => {
				var icon = popup.GetOrCreateIcon(i);
				icon.SetData(resourceId);
				icon.gameObject.SetActive(true);
			});
		}

		public void Switch(RouteModel model) {
			// A normalized position of 1 is the top, so every redraw starts scrolled to the top.
			popup.Scrollview.verticalNormalizedPosition = 1f;

			var category = model.SelectedQuestCategory.Value;
			var resourceId = model.SelectedResourceId.Value;
			var routes = model.displayRoute(category);

			// The no-data object shows when the route list is null or empty.
			popup.GoNoData.SetActive(routes.IsNullOrNotAny());

			// Rows are hidden and refilled the same way as the icons.
			popup.Contents.ForEach(content => content.gameObject.SetActive(false));
			routes.ForEachWithIncr((i, dto) => {
				var content = popup.GetOrCreateContent(i);
				content.SetContent(dto.questId, dto.title1, dto.title2);
				content.gameObject.SetActive(true);
			});

			popup.ImgSelectedItem.itemID.Value = resourceId;
			popup.TxtSelectedItem.text = model.SelectedResourceName;
			popup.TxtSelectedItemPossession.text = model.SelectedResourcePossession.ToString();
			popup.TxtSelectedItemNeed.text = model.SelectedResourceNeed.ToString();

			// Tab highlight follows the model, so it also stays right when the category was set by
			// code rather than by a click.
			popup.SwitchTab(category);
		}

		public void OpenPopup() {
			PopupManager.Open(popup);
		}
	}
}
