/*
 * Popup view that gives the manipulator access to its serialized widgets and turns user input into
 * observables. The four category tabs merge into one category stream. Resource icons and quest
 * rows are pooled by index in reactive collections. The pools grow on demand and are never shrunk
 * here, so redraws reuse old entries and hide the spare ones. Init must run before OnIcons or
 * OnContents are read, because both stay null until then.
 */
using Jallalio.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System; using UniRx; using Unit = UniRx.Unit;
using Jallalio.Master;

namespace Jallalio.Home.Route.UI {
	public class RoutePopup : PopupBase {
		[SerializeField] RoutePopupWeaponUI weaponContent = null;
		[SerializeField] RoutePopupItemUI itemContent = null;

		[SerializeField] ItemImage imgSelectedItem = null;
		[SerializeField] Text txtSelectedItemName = null;
		[SerializeField] Text txtSelectedItemPossession = null;
		[SerializeField] Text txtSelectedItemNeed = null;

		[SerializeField] RouteCategoryTab tabMain = null;
		[SerializeField] RouteCategoryTab tabSub = null;
		[SerializeField] RouteCategoryTab tabCharacter = null;
		[SerializeField] RouteCategoryTab tabEvent = null;

		[SerializeField] Transform iconParent = null;
		[SerializeField] Transform contentParent = null;
		[SerializeField] ScrollRect scrollview = null;
		[SerializeField] GameObject goNoData = null;

		/// <summary>
		/// Pooled icons, reused across redraws; the count-change stream of this collection drives
		/// OnIcons.
		/// </summary>
		ReactiveCollection<ItemIcon> icons = new ReactiveCollection<ItemIcon>();
		/// <summary>
		/// Pooled list rows; OnContents is rebuilt from this collection whenever its count changes.
		/// </summary>
		ReactiveCollection<RoutePopupContent> contents = new ReactiveCollection<RoutePopupContent>();

		public IObservable<int> OnIcons;
		public IObservable<int> OnContents;

		public static RoutePopup Create() {
			var path = "Prefabs/UI/Common/Popup/RoutePopup";
			return UICreator.CreatePopup<RoutePopup>(path);
		}

		public RoutePopupWeaponUI WeaponContent { get { return weaponContent; } }
		public RoutePopupItemUI ItemContent { get { return itemContent; } }

		public ItemImage ImgSelectedItem { get { return imgSelectedItem; } }
		public Text TxtSelectedItem { get { return txtSelectedItemName; } }
		public Text TxtSelectedItemPossession { get { return txtSelectedItemPossession; } }
		public Text TxtSelectedItemNeed { get { return txtSelectedItemNeed; } }

		public RouteCategoryTab TabMain { get { return tabMain; } }
		public RouteCategoryTab TabSub { get { return tabSub; } }
		public RouteCategoryTab TabCharacter { get { return tabCharacter; } }
		public RouteCategoryTab TabEvent { get { return tabEvent; } }

		public ScrollRect Scrollview { get { return scrollview; } }
		public GameObject GoNoData { get { return goNoData; } }

		public IEnumerable<ItemIcon> Icons { get { return icons; } }
		public IEnumerable<RoutePopupContent> Contents { get { return contents; } }

		/// <summary>
		/// Each read builds a new merged stream, with every tab mapped to a fixed category.
		/// </summary>
		public IObservable<QuestCategory> OnTab {
			get {
				return Observable.Merge<QuestCategory>(
					tabMain.OnClick.Select(_ => QuestCategory.Main),
					tabSub.OnClick.Select(_ => QuestCategory.Sub),
					tabCharacter.OnClick.Select(_ => QuestCategory.Character),
					tabEvent.OnClick.Select(_ => QuestCategory.Event)
				);
			}
		}

		public IObservable<Unit> OnClickClose { get { return OnRaiseCloseEvent; } }

		public void Init() {
			// ObserveCountChanged(true) emits once at once and then on each add. Every emission
			// builds a merge over the current icons' clicks, and Switch drops the previous merge
			// so each icon is listened to once. For example, growing from 2 to 3 icons swaps a
			// 2-way merge for a 3-way one. Publish().RefCount() shares one upstream among all
			// subscribers.
			OnIcons = icons.ObserveCountChanged(true).Select(_ => Observable.Merge(icons.Select(icon => icon.OnClick.Select(i => i.ItemID)))).Switch().Publish().RefCount();
			// Same scheme for rows, emitting the quest id of the clicked row.
			OnContents = contents.ObserveCountChanged(true).Select(_ => Observable.Merge(contents.Select(content => content.OnClick))).Switch().Publish().RefCount();
		}

		/// <summary>
		/// Only the tab that matches the category is switched on; the other three are switched off.
		/// </summary>
		public void SwitchTab(QuestCategory category) {
			tabMain.Switch(category == QuestCategory.Main);
			tabSub.Switch(category == QuestCategory.Sub);
			tabCharacter.Switch(category == QuestCategory.Character);
			tabEvent.Switch(category == QuestCategory.Event);
		}

		/// <summary>
		/// With indices visited in order from zero, a missing index equals Count, so the new icon
		/// is appended at exactly that position.
		/// </summary>
		public ItemIcon GetOrCreateIcon(int index) {
			if (index < icons.Count()) {
				return icons[index];
			} else {
				var icon = ItemIcon.Create(iconParent);
				icons.Add(icon);
				return icon;
			}
		}

		public RoutePopupContent GetOrCreateContent(int index) {
			if (index < contents.Count()) {
				return contents[index];
			} else {
				var content = RoutePopupContent.Create(contentParent);
				contents.Add(content);
				return content;
			}
		}

		/// <summary>
		/// Disposing the collection ends its change streams, which also ends the stream behind
		/// OnContents.
		/// </summary>
		protected override void OnDestroy() {
			if (contents == null) {
				return;
			}

            contents.Dispose();
		}
	}
}
