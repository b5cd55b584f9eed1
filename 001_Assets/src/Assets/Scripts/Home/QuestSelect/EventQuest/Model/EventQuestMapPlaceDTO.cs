/*
 * Wraps one event map place master record as data for a map square and a quest group. The
 * constructor copies the record's x and y into a fixed Vector2, and the place id also serves as
 * the unique id the map uses. Status flags, the lock-by-item flag and the condition message pairs
 * start unset and are filled in from outside after construction. A zero release item id or release
 * place id means "none" and reads as null. The item master and the connect target array are each
 * looked up on first read and then cached.
 */
using System;
using Jallalio.Master;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Home.QuestSelect.EventQuest.Model
{
    public class EventQuestMapPlaceDTO : IMapSquareDTO , IQuestGroupDTO
    {
        public EventQuestMapPlaceDTO(EventMapPlace mEventMapPlace)
        {
            this.mEventMapPlace = mEventMapPlace;
            // Position is copied once here, so later changes to the record's coordinates do not
            // move it.
            this.Position = new Vector2(mEventMapPlace.position_x, mEventMapPlace.position_y);
        }

        public EventMapPlace mEventMapPlace { get; private set; }
        
        public int PlaceId { get { return mEventMapPlace.place_id; } }
        public Vector2 Position { get; private set; }
        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        
        public Tuple<string, bool>[] ConditionMessageAndStatusPairList { get; set; }

        public int? ReleaseItemId
        {
            // Zero becomes null and any other value passes through: 0 gives null, 57 gives 57.
            get { return mEventMapPlace.release_item_id == 0 ? default(int?) : mEventMapPlace.release_item_id; }
        }

        private Item _releaseItemMaster;
        public Item ReleaseItemMaster
        {
            get
            {
                // With no release item there is nothing to look up, so null is returned without
                // calling Item.Get.
                if (!ReleaseItemId.HasValue)
                {
                    return null;
                }

                // Item.Get runs on the first read only. If it returned null, the lookup runs again
                // on the next read.
                if (_releaseItemMaster == null)
                {
                    _releaseItemMaster = Item.Get(ReleaseItemId.Value);
                }
                return _releaseItemMaster;
            }
        }

        public bool IsLockedByItem { get; set; }
        
        public int? ReleasePlaceId
        {
            get { return mEventMapPlace.release_place_id == 0 ? default(int?) : mEventMapPlace.release_place_id; }
        }
        

        public int UniqueId => PlaceId;

        private int[] _connectTargetUniqueIds;
        public int[] ConnectTargetUniqueIds {
            get
            {
                // Built once from ReleasePlaceId and then reused. A release_place_id of 12 gives
                // {12}, and 0 gives an empty array, so there is at most one target.
                if (_connectTargetUniqueIds == null)
                {
                    if (!ReleasePlaceId.HasValue)
                    {
                        _connectTargetUniqueIds = Array.Empty<int>();
                    }
                    else
                    {
                        _connectTargetUniqueIds = new[] { ReleasePlaceId.Value };
                    }
                }

                return _connectTargetUniqueIds;
            }
        }
    }
}
