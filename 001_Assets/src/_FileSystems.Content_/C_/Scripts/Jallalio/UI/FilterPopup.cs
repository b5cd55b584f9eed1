/*
 * Popup that gathers FilterPopupContent sections, one per FilterContentModel passed to Add.
 * Confirming commits each section's pending selection, cancelling restores each section from its
 * model, and the reset button returns every section to all. Clear destroys the sections and
 * empties the list so the popup can be refilled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;
using System;
using Jallalio.UI.Parts;

namespace Jallalio.UI {
	public class FilterPopup : CommonPopup {

		[SerializeField]
		ButtonEx btnInitFilter;
		[SerializeField]
		Transform contentParent;
		[SerializeField]
		ScrollRect scrollview;

		public List<FilterPopupContent> contentList = new List<FilterPopupContent>();

		public static FilterPopup Create() {
			string name = "Prefabs/UI/Common/FilterPopup";
			return UICreator.CreatePopup<FilterPopup>(name);
		}

		public override void SetData(string title, string message, string positive, string negative, Action onPositive, Action onNegative) {
			Action pos = () => {
				contentList.ForEach(content => content.Set());
			};
			Action neg = () => {
				contentList.ForEach(content => content.Cancel());
			};
			// Combining delegates runs the section commit or rollback before the caller's
			// callback. A null callback leaves the combined delegate unchanged.
			pos += onPositive; 
			neg += onNegative;
			base.SetData(title, message, positive, negative, pos, neg);
			btnInitFilter.OnClickAsObservable().Subscribe(_ => {
				contentList.ForEach(content => content.SetAll());
			}).AddTo(disposable);
		}

		public void Add(FilterContentModel model) {
			var content = FilterPopupContent.Create(contentParent, model);
			contentList.Add(content);
		}

		public void Clear() {
			contentList.ForEach(content => Destroy(content.gameObject));
			contentList.Clear();
		}
	}
}
