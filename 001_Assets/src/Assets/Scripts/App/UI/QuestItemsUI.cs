/*
 * Shows a quest's item slots and boost item, and exposes clicks on the item and boost buttons.
 * SetItem locks the slots beyond the allowed count and fills each image with the ID at its index,
 * using zero when none is given. SetBoost sets the boost image's ID directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Deck.UI
{
	public class QuestItemsUI : MonoBehaviour
	{
		[SerializeField]
		GameObject[] goItemBlockers;

		[SerializeField]
		ItemImage[]	itemImages;

		[SerializeField]
		ItemImage boostItemImage;

		[SerializeField]
		ButtonEx btnItem;

		[SerializeField]
		ButtonEx btnBoost;

		public IObservable<Unit> OnItems
		{
			get { return btnItem.OnClickAsObservable(); }
		}

		public IObservable<Unit> OnBoost
		{
			get { return btnBoost.OnClickAsObservable(); }
		}

		public void SetItem(IEnumerable<int> ids, int maxCount)
		{
			goItemBlockers.ForEachWithIncr((i, blocker) =>
				{
					// A slot is blocked when its index is at or above maxCount. For example,
					// maxCount 2 leaves slots 0 and 1 open and blocks 2 onward.
					blocker.SetActive(i >= maxCount);
				});

			itemImages.ForEachWithIncr((i, image) =>
				{
					var itemId = 0;

					if(ids != null)
					{
						// Missing IDs, from a shorter sequence or a null one, become 0.
						itemId = ids.ElementAtOrDefault(i);
					}
					image.itemID.Value = itemId;
				});

			// Disables the button component when no items are allowed.
			btnItem.enabled = maxCount > 0;
		}

		public void SetBoost(int? id)
		{
			boostItemImage.itemID.Value = id;
		}
	}
}
