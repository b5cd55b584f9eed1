/*
 * Holds per-visit state for the event quest selection page. Ids and master rows are fixed in the
 * constructor, and the page fills the rest from navigation data and user progress.
 */
using System;
using UnityEngine;
using Jallalio.Networking;
using UniRx;
namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
	public class EventQuestQuestSelectPageModel : System.IDisposable
	{
		public EventQuestQuestSelectPageModel(int eventId, int placeId)
		{
			this.EventId = eventId;
			this.PlaceId = placeId;
			this.mEvent = Jallalio.Master.Event.Get(eventId);
			this.mEventMap = Jallalio.Master.EventMap.Get(eventId);
			this.mEventMapPlace = Jallalio.Master.EventMapPlace.Get(eventId, placeId);
			this.mEventShop = Jallalio.Master.EventShop.Get(eventId);
		}

		// 背景、BGM、キャラクター、マップアイコンのデータ
		public int EventId { get; private set; }
		public int PlaceId { get; private set; }
		public Jallalio.Master.Event mEvent { get; private set; }
		public Jallalio.Master.EventMap mEventMap { get; private set; }
		public Jallalio.Master.EventMapPlace mEventMapPlace { get; private set; }
		public Jallalio.Master.EventShop mEventShop { get; private set; }

		// クエスト開始画面から戻ったかどうか
		public bool BackFromQuestScene { get; set; }

		// マップスクロール位置
		public Vector2 BgMapScrollPos { get; set; }

		public bool ExistsNewClearEventAchievement { get; set; }

		// クエスト選択データ
		public EventQuestDTO[] EventQuestModels { get; set; }

		public void Dispose()
		{
		}
	}
}
