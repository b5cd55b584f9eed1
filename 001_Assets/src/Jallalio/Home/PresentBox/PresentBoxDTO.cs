/*
 * Turns present box server responses into display-ready entries and holds them for the present box
 * screen. PresentBoxListDTO wraps each server entry of either the unreceived or the received
 * response in a PresentBoxDTO. That entry's constructor copies the raw fields, reformats the date
 * strings, then calls SetInformation to resolve names, replacement items and display dates.
 * PresentBoxModel keeps one list of unreceived and one of received presents. Callers set them with
 * SetList and SetReceivedList, remove claimed entries by id with DeleteList, and read at most
 * RECEIVE_ALL_MAX_COUNT unreceived entries through GetRequestReceiveList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Home.PresentBox
{
    public class Definition
    {
        /// <summary>
        /// 一括受け取りの最大数
        /// </summary>
        public const int RECEIVE_ALL_MAX_COUNT = 100;
        public const int KeepDayCount = 7;
    }

    public class PresentBoxListDTO
    {
        public List<PresentBoxDTO> list = new List<PresentBoxDTO>();

        /// <summary>
        /// Leaves list empty when the response has a null or empty entry list; otherwise adds one
        /// PresentBoxDTO per server entry, in server order.
        /// </summary>
        public PresentBoxListDTO(Spy.Present.ResponseGetList list)
        {
            var tList = list.TUserPresentBoxList;
            if (tList.IsNullOrNotAny())
                return;
            
            tList.ForEach(box => Add(new PresentBoxDTO(box)));
        }

        /// <summary>
        /// Same as the other constructor, but for received presents, whose entries go through the
        /// received-list PresentBoxDTO constructor.
        /// </summary>
        public PresentBoxListDTO(Spy.Present.ResponseGetReceivedList list)
        {
            var tList = list.TUserPresentBoxList;
            if (tList.IsNullOrNotAny())
                return;
            
            tList.ForEach(box => Add(new PresentBoxDTO(box)));
        }

        public void Add(PresentBoxDTO dto)
        {
            list.Add(dto);
        }

        /// <summary>
        /// Removes the first entry with the given id. If none matches, Find returns null and
        /// List.Remove finds nothing, so the list is left unchanged. A duplicated id loses only one
        /// entry per call.
        /// </summary>
        public void Remove(int present_box_id)
        {
            var found = list.Find(pb => pb.present_box_id == present_box_id);
            list.Remove(found);
        }
    }

    public class PresentBoxDTO
    {
        public readonly int present_box_id;
        public readonly int message_id;
        public readonly int resource_type;
        public readonly int resource_id;
        public readonly int resource_value_id;
        private readonly int amount;
        // 受け取り期限
        readonly string limited_at;
        readonly string created_at;
        private readonly string received_at;
        /// <summary>
        /// True only when the server sends exactly 1. The unreceived-list constructor never sets
        /// it, so those entries keep false and get no replacement list.
        /// </summary>
        public readonly bool isResourceReplace;

        /// <summary>
        /// For received presents only received_at is reformatted, to yyyy/MM/dd; limited_at and
        /// created_at keep the server's raw text. DateTime.Parse throws on a non-empty date string
        /// it cannot parse.
        /// </summary>
        public PresentBoxDTO(Spy.Present.ResponseGetReceivedList.Types.TUserPresentBox b)
        {
            present_box_id = b.PresentBoxId;
            message_id = b.MessageId;
            resource_type = b.ResourceType;
            resource_id = b.ResourceId;
            resource_value_id = b.ResourceValueId;
            amount = b.Amount;
            Description = b.Message;
            limited_at = b.LimitedAt;
            created_at = b.CreatedAt;
            received_at = b.ReceivedAt;
            isResourceReplace = b.IsResourceReplace == 1;

            if (!string.IsNullOrEmpty(b.ReceivedAt))
                received_at = DateTime.Parse(b.ReceivedAt).ToString("yyyy/MM/dd");
            SetInformation();
        }

        /// <summary>
        /// For unreceived presents each non-empty date is reparsed. The limit keeps hour and minute
        /// (yyyy/MM/dd HH:mm), while creation and receipt keep only the day. Empty dates leave
        /// their field null.
        /// </summary>
        public PresentBoxDTO(Spy.Present.ResponseGetList.Types.TUserPresentBox b)
        {
            present_box_id = b.PresentBoxId;
            message_id = b.MessageId;
            resource_type = b.ResourceType;
            resource_id = b.ResourceId;
            resource_value_id = b.ResourceValueId;
            amount = b.Amount;
            Description = b.Message;
            if (!string.IsNullOrEmpty(b.LimitedAt))
                limited_at = DateTime.Parse(b.LimitedAt).ToString("yyyy/MM/dd HH:mm");
            if (!string.IsNullOrEmpty(b.CreatedAt))
                created_at = DateTime.Parse(b.CreatedAt).ToString("yyyy/MM/dd");
            if (!string.IsNullOrEmpty(b.ReceivedAt))
                received_at = DateTime.Parse(b.ReceivedAt).ToString("yyyy/MM/dd");
            SetInformation();
        }

        public string Name { get; private set; }
        public int Amount { get; private set; }
        public string Description { get; private set; }
        public string GetDate { get; private set; }
        public string LimitedDate { get; private set; }
        public string ReceivedDate { get; private set; }

        public List<ResourcePair> ReplacedResourceList { get; private set; }

        /// <summary>
        /// Display name of the replacement at index. It needs ReplacedResourceList, which
        /// SetInformation assigns only when isResourceReplace is true, and ElementAt throws for an
        /// index outside that list.
        /// </summary>
        public string DestName(int index)
        {
            var res = ReplacedResourceList.ElementAt(index);
            return GetName(res.resource_type, res.resource_id);
        }

        public string OriginName => Name;

        /// <summary>
        /// Must run last in each constructor because it reads the fields they set. A null or empty
        /// created_at or received_at leaves GetDate or ReceivedDate null, while a missing limit
        /// shows a localized no-limit word instead.
        /// </summary>
        void SetInformation()
        {
            var name = GetName((ResourceType) resource_type, resource_id);

            Name = name;
            Amount = amount;
            if (isResourceReplace)
            {
                ReplacedResourceList = new List<ResourcePair>();
                
                //かわる先のアイテムを取得する
                var replaceList = ResourceReplace.Gets(resource_type, resource_id);
                
                // Every replacement becomes an Item pair with the replacement's own item id and
                // amount, whatever the original resource type was.
                replaceList.ForEach(rr =>
                {
                    var res = new ResourcePair(ResourceType.Item, rr.replace_item_id, rr.replace_amount);
                    ReplacedResourceList.Add(res);
                });
            }

            if (!string.IsNullOrEmpty(created_at))
                GetDate = created_at;
            if (!string.IsNullOrEmpty(limited_at))
            {
                LimitedDate = limited_at;
            }
            else
            {
                LimitedDate = WordManager.GetWord("present_box_no_limited_date");
            }

            if (!string.IsNullOrEmpty(received_at))
                ReceivedDate = received_at;
        }

        /// <summary>
        /// Units are shown with their nickname-bearing name; every other type goes through the
        /// shared resource name lookup.
        /// </summary>
        string GetName(ResourceType resource_type, int resource_id)
        {
            if (resource_type == ResourceType.Unit)
                return Unit.Get(resource_id).NameWithNickname;
            return ResourceName.GetName(resource_type, resource_id);
        }
    }

    public class PresentBoxModel
    {
        public PresentBoxModel()
        {
        }

        /// <summary>
        /// 未受取のプレゼントボックスリスト
        /// </summary>
        public PresentBoxListDTO NotReceiveList { get; private set; }

        /// <summary>
        /// 受取済みのプレゼントボックスリスト
        /// </summary>
        public PresentBoxListDTO ReceivedList { get; private set; }

        public void Update()
        {
        }

        /// <summary>
        /// Yields the first min(count, RECEIVE_ALL_MAX_COUNT) unreceived entries: 250 waiting gives
        /// the first 100, and 30 gives all 30. An empty list gives null rather than an empty
        /// sequence. Select is lazy, so entries are read from NotReceiveList when the result is
        /// enumerated, not when the getter runs.
        /// </summary>
        public IEnumerable<PresentBoxDTO> GetRequestReceiveList
        {
            get
            {
                if (NotReceiveList.list.IsNullOrNotAny())
                    return null;
                int count = Mathf.Min(NotReceiveList.list.Count, Definition.RECEIVE_ALL_MAX_COUNT);
                var list = Enumerable.Range(0, count)
                    .Select(index => NotReceiveList.list.ElementAt(index));
                return list;
            }
        }

        /// <summary>
        /// Replaces the unreceived list wholesale; DeleteList and GetRequestReceiveList act on
        /// whichever list was set last.
        /// </summary>
        public void SetList(PresentBoxListDTO list)
        {
            NotReceiveList = list;
        }

        /// <summary>
        /// プレゼントボックスのリストを削除する
        /// </summary>
        /// <param name="present_box_id"></param>
        public void DeleteList(int present_box_id)
        {
            NotReceiveList.Remove(present_box_id);
        }

        /// <summary>
        /// プレゼントボックスのリストを削除する
        /// </summary>
        /// <param name="present_box_id_list"></param>
        public void DeleteList(IEnumerable<int> present_box_id_list)
        {
            // Each id is removed on its own; ids not in the list are passed over.
            present_box_id_list.ForEach(id => NotReceiveList.Remove(id));
        }

        public void SetReceivedList(PresentBoxListDTO list)
        {
            ReceivedList = list;
        }
    }
}
