/*
 * Shows one evolve material slot: an item icon, a possession-against-need text and a switch state
 * that turns on when enough is held. Init resets the slot to off with empty text, and SetView
 * fills it and makes it visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
	public class EvolveMaterialContentUI : SwitchComponent
	{
		[SerializeField] RectTransform iconParent;
		[SerializeField] Text txt;

		ItemIcon icon;

		public void SetView(int materialID, int need, int possession, System.Action<int> onClick = null)
		{
			if(iconParent != null)
			{
				// The icon and its click subscription are made once. The handler keeps the onClick
				// from that first call and ignores callbacks passed later. The subscription ends
				// with this component.
				if(icon == null)
				{
					icon = ItemIcon.Create(iconParent);
					icon.OnClick
						.Subscribe(a => { onClick?.Invoke(a.ItemID); })
						.AddTo(this);
				}

				icon.SetData(materialID);
				icon.SetButtonEnable(true);
				var rectTransform = icon.GetComponent<RectTransform>();
				rectTransform.ResetTRS();
				rectTransform.FixParent();
			}

			if(txt != null)
			{
				txt.text = Format(need, possession);
			}

			// On when possession covers need: with need 5, holding 5 is on and holding 4 is off.
			Switch(need <= possession);
			gameObject.SetActive(true);
		}

		string Format(int need, int possession)
		{
			var possessionAmount = DisplayUtility.ItemAmountString(possession);

			// Picks the "below" or "exceed" word template; both get the formatted possession as
			// {0} and the need as {1}.
			if(need > possession)
			{
				return string.Format(WordManager.GetWord("msg_item_below"), possessionAmount, need);
			}
			else
			{
				return string.Format(WordManager.GetWord("msg_item_exceed"), possessionAmount, need);
			}
		}

		public void Init()
		{
			Switch(false);
			if(txt != null)
			{
				txt.text = string.Empty;
			}
		}
	}
}
