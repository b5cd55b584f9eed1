/*
 * Holds the expedition offers and running expeditions taken from the local user, and filters the
 * offers for display. Update re-reads both collections and runs from the constructor. Counts are
 * read live from the local user on each access. DisplayList shows only offers in state 0 or 1.
 */
using Jallalio.Master;
using Jallalio.Model;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Utility;

namespace Jallalio.Home.Expedition
{
	public class ExpeditionModel
	{
		public IEnumerable<UserSpyModel> OfferList
		{
			private set;
			get;
		} = new List<UserSpyModel>();

		public IEnumerable<UserSpyPlayingModel> SpyPlayingList
		{
			private set;
			get;
		} = new List<UserSpyPlayingModel>();

		public ExpeditionModel()
		{
			Update();
		}

		public int SelectIndex { get; set; }

		public int CurrentCount { get { return LocalUser.Instance.UserExpedition.CurrentCount; } }

		public int MaxCount { get { return LocalUser.Instance.UserExpedition.MaxCount; } }

		public IEnumerable<UserSpyModel> DisplayList {
			get
			{
				// Only offers in state 0 or 1 are listed. Ordering by (State == 1) puts state-0
				// offers first because false sorts before true, and OrderBy keeps the original
				// order within each group.
				var displayTabOrderList = OfferList.Where(offer => offer.State == 0 || offer.State == 1);
				return displayTabOrderList.OrderBy(offer => offer.State == 1);
			}
		}

		public void Update()
		{
			// Reassigns both lists from the user's dictionaries. Call Update again to pick up a
			// replaced expedition record.
			OfferList = LocalUser.Instance.UserExpedition.UserSpyList.Values;
			SpyPlayingList = LocalUser.Instance.UserExpedition.UserSpyPlayingList.Values;
		}
	}
}
