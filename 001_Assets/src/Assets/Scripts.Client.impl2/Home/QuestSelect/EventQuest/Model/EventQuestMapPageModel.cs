/*
 * Holds event-wide state for the event map screen. Master rows are looked up once by event id, and
 * the flags are set by the page. Map places are published through a read-only reactive property,
 * so subscribers see each list that UpdatePlaces sets.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
	// イベント開催期間中のクエスト達成状況
	public class EventQuestMapPageModel : System.IDisposable
	{
		// 背景、BGM、キャラクター、マップアイコンのデータ
		public int EventId { get; private set; }
		public Jallalio.Master.Event mEvent { get; private set; }
		public Jallalio.Master.EventMap mEventMap { get; private set; }
		public Jallalio.Master.EventHowToPlay mEventHowToPlay { get; private set; }
		public Jallalio.Master.EventShop mEventShop { get; private set; }

		// タップした場所
		public int? LastAccessedPlaceId { get; set; }

		/// <summary>
		/// 初回アクセスかどうか
		/// </summary>
		public bool IsFirstAccess { get; set; }

		/// <summary>
		/// 初回アクセス時に再生するADVのイベントクエストID
		/// </summary>
		public int FirstADVQuestId { get; set; }

		// プレイヤーが攻略した場所
		private ReactiveProperty<EventQuestMapPlaceDTO[]> _places = new ReactiveProperty<EventQuestMapPlaceDTO[]>(); public IReadOnlyReactiveProperty<EventQuestMapPlaceDTO[]> Places { get { return _places; } }

		public EventQuestMapPageModel(int eventId)
		{
			this.EventId = eventId;
			this.mEvent = Jallalio.Master.Event.Get(eventId);
			this.mEventMap = Jallalio.Master.EventMap.Get(eventId);
			this.mEventHowToPlay = Jallalio.Master.EventHowToPlay.Get(eventId);
			this.mEventShop = Jallalio.Master.EventShop.Get(eventId);
		}

		/// <summary>
		/// Copies the sequence into an array and publishes it. The value starts as null, so the
		/// lookups below need this called first.
		/// </summary>
		public void UpdatePlaces(IEnumerable<EventQuestMapPlaceDTO> Places)
		{
			this._places.Value = Places.ToArray();
		}

		/// <summary>
		/// Scans from the end and returns the last released place in list order, or default when
		/// none is released.
		/// </summary>
		public EventQuestMapPlaceDTO LatestReleasePlace()
		{
			return _places.Value.Reverse().FirstOrDefault(p => p.IsRelease);
		}

		/// <summary>
		/// Finds the place that the given one unlocks: if place 5 has ReleasePlaceId 3, then
		/// GetNextPlace(3) returns place 5.
		/// </summary>
		public EventQuestMapPlaceDTO GetNextPlace(int currentPlaceId)
		{
			return this._places.Value.FirstOrDefault(p => p.ReleasePlaceId == currentPlaceId);
		}

		public void Dispose()
		{
			this._places.Dispose();
		}
	}
}
