// ADVの選択肢: select コマンドの選択肢をボタンで並べ、押されたボタンを返す
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Jallalio.Adv
{
	public class AdvSelectMsg : MonoBehaviour
	{
		/// <summary>
		/// Destroys every button made by Add and hides both the template and the panel, leaving it
		/// ready for the next choice.
		/// </summary>
		public void Init()
		{
			foreach (var button in buttons)
			{
				Destroy(button.gameObject);
			}
			buttons.Clear();
			buttonTemplate.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}

		public void Add(string msg, string gotoPos)
		{
			// A null or empty text adds no button.
			if (string.IsNullOrEmpty(msg))
			{
				return;
			}
			var button = Instantiate(buttonTemplate, transform);
			button.name = "Choice";
			button.Set(msg, gotoPos);
			buttons.Add(button);
		}

		public void Open(Action<AdvSelectButton> onSelect)
		{
			gameObject.SetActive(true);
			foreach (var button in buttons)
			{
				var selected = button;
				selected.gameObject.SetActive(true);
				// First takes one click only. Init clears all choices before onSelect runs, and
				// because Unity defers Destroy to the end of the frame, selected is still readable
				// inside the callback.
				selected.Button.OnClickAsObservable().First().Subscribe(_ =>
				{
					Init();
					onSelect(selected);
				}).AddTo(selected);
			}
		}

		[SerializeField] private AdvSelectButton buttonTemplate;
		private List<AdvSelectButton> buttons = new List<AdvSelectButton>();
	}
}
