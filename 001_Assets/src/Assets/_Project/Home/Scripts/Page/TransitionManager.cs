/*
 * Maps a transition kind and an integer argument to a destination page with its data, and to the
 * message shown for it. GetTransitionData reads the integer as a gacha, info or quest id depending
 * on the kind. Quest ids go through GetMissionTransition, which checks master data, unlock state,
 * event periods and user progress, and falls back to the quest select top whenever the quest can't
 * be reached directly. GetTransitionMessage follows the same fallbacks for its text, and
 * CampaignTransition picks similar pages without using any id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Jallalio;
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Home
{
    public static class TransitionManager
    {
        /// <summary>
        /// With allowMissionTransition false, SpyMission throws instead of returning a page. None
        /// returns null, which callers must handle.
        /// </summary>
        public static TransitionData GetTransitionData(TransitionType transitionType, int transitionValue, bool allowMissionTransition = false)
        {
            switch (transitionType)
            {
                // 遷移限定系
                case TransitionType.None:
                    return null;
                case TransitionType.SpyMission:
                    if (allowMissionTransition)
                    {
                        return GetMissionTransition(transitionValue);
                    }
                    throw new Exception("この画面でのクエストへの遷移は対応していません");
                // 画面指定系
                case TransitionType.CharacterList:
                    return new TransitionData(PageType.UnitList);
                case TransitionType.Gacha:
                    // The integer argument is stored boxed under "gacha_id". Info below does the
                    // same under "info_id".
                    return new TransitionData(PageType.Gacha, new Dictionary<string, object>() { { "gacha_id", transitionValue } });
                case TransitionType.WeaponCreate:
                    // Weapon and item creation open the same page and differ only in the
                    // "resource_type" value.
                    return new TransitionData(PageType.AtelierTop, new Dictionary<string, object>() { { "resource_type", ResourceType.Weapon } });
                case TransitionType.ItemCreate:
                    return new TransitionData(PageType.AtelierTop, new Dictionary<string, object>() { { "resource_type", ResourceType.Item } });
                case TransitionType.Expedition:
                    return new TransitionData(PageType.ExpeditionTop);
                case TransitionType.DayOfWeekTop:
                    // Day-of-week and event top share the event select page; only the "tab" entry
                    // differs.
                    return new TransitionData(PageType.EventQuestEventSelect, new Dictionary<string, object>() { 
                    { "tab", QuestSelect.EventQuest.EventQuestEventSelectPage.TabType.DayOfWeek } });
                case TransitionType.Shop:
                    return new TransitionData(PageType.Shop);
                case TransitionType.PurchaseShop:
                    throw new NotImplementedException();
                case TransitionType.Info:
                    return new TransitionData(PageType.Info, new Dictionary<string, object>() { { "info_id", transitionValue } });
                case TransitionType.EventTop:
                    return new TransitionData(PageType.EventQuestEventSelect, new Dictionary<string, object>() { 
                    { "tab", QuestSelect.EventQuest.EventQuestEventSelectPage.TabType.Limited } });
                default:
                    throw new NotImplementedException();
            }
        }

        static TransitionData GetMissionTransition(int questId)
        {
            // A questId of 0 skips all master lookups and opens the quest select top.
            if (questId == 0)
            {
                return new TransitionData(PageType.QuestSelectTop);
            }
            var targetQuest = Master.Quest.Get(questId);
            // Only quests whose category value is 4 enter this block. Every path through the body
            // ends in a return or a break, so it runs at most once and acts as an early-exit block
            // rather than a loop.
            while (targetQuest.quest_category == 4)
            {
                // 期間限定クエストであれば公開条件をチェックしていなくても表示されるのでここで弾く
                if (!LockUnlock.IsUnlockEvent())
                {
                    return new TransitionData(PageType.QuestSelectTop);
                }
                // イベントが開催中かをチェックする
                var eventMapQuest = EventMapQuest.GetByQuestId(targetQuest.quest_id);
                var eventAdv = EventAdv.GetByQuestId(targetQuest.quest_id);
                var eventMinimission = EventMiniMission.GetByQuestId(targetQuest.quest_id);
                // イベントクエストでなければループを抜ける
                if (eventMapQuest == null && eventAdv == null && eventMinimission == null)
                {
                    break;
                }
                // If several event tables hold the quest, the later checks win: mini mission over
                // adv over map. For example, map event 10 plus mini mission event 20 gives eventId
                // 20.
                var eventId = 0;
                if (eventMapQuest != null)
                {
                    eventId = eventMapQuest.event_id;
                }
                if (eventAdv != null)
                {
                    eventId = eventAdv.event_id;
                }
                if (eventMinimission != null)
                {
                    eventId = eventMinimission.event_id;
                }
                var eventMaster = Jallalio.Master.Event.Get(eventId);
                // An event outside its start and end period sends the user to the quest select
                // top.
                if (!TimeEx.IsWithInPeriod(eventMaster.start_at, eventMaster.end_at))
                {
                    return new TransitionData(PageType.QuestSelectTop);
                }
                // ミニイベント開催中の場合は何もしない
                if (eventMinimission != null)
                {
                    // Breaking here lets the quest go on to the release and quest_type checks
                    // below, like any other quest.
                    break;
                }
                // イベントマップの開催中の場合はマップに遷移する
                var viewMap = new Dictionary<string, object>();
                viewMap.Add("event_id", eventId);
                if (eventMapQuest != null)
                {
                    // Only map quests add place_id, so adv quests open the map with just event_id.
                    viewMap.Add("place_id", eventMapQuest.place_id);
                }
                return new TransitionData(PageType.EventQuestMap, viewMap);
            }
            // A quest the user's progress hasn't released yet falls back to the quest select top.
            if (!UserQuestProgressHelper.CheckIsRelease(questId))
            {
                return new TransitionData(PageType.QuestSelectTop);
            }
            // quest_type 1 opens the quest info page for the quest. quest_type 2 opens the
            // selection page for its category, and any other type reaches the final throw.
            if (targetQuest.quest_type == 1)
            {
                return new TransitionData(PageType.QuestInfo, new Dictionary<string, object>() { { "quest_id", questId } });
            }
            if (targetQuest.quest_type == 2)
            {
                switch ((QuestCategory)targetQuest.quest_category)
                {
                    case QuestCategory.Main:
                        var mainMission = MainquestMission.GetByQuestId(questId);
                        return new TransitionData(PageType.MainQuestQuestSelect, new Dictionary<string, object>() { { "chapter_id", mainMission.chapter_id } });
                    case QuestCategory.Sub:
                        var subMission = SubquestMission.GetByQuestId(questId);
                        return new TransitionData(PageType.SubQuestQuestSelect, new Dictionary<string, object>() { { "chapter_id", subMission.chapter_id } });
                    case QuestCategory.Character:
                        var characterMission = CharacterquestMission.GetByQuestId(questId);
                        return new TransitionData(PageType.CharacterQuestQuestSelect, new Dictionary<string, object>() { { "unit_id", characterMission.unit_id } });
                    case QuestCategory.Event:
                        // For the event category, the event quest type decides. Only DayOfWeek and
                        // Mini are routed; other types break out of the switch and reach the final
                        // throw.
                        var eventQuestType = UserQuestProgressHelper.GetEventQuestTypeByQuestId(targetQuest.quest_id);
                        if (eventQuestType == EventQuestType.DayOfWeek)
                        {
                            var dayEvent = EventDailyMission.GetByQuestId(targetQuest.quest_id);
                            return new TransitionData(PageType.DayOfWeekQuestSelect, new Dictionary<string, object>() { { "event_id", dayEvent.event_id } });
                        }
                        else if (eventQuestType == EventQuestType.Mini)
                        {
                            var miniEvent = EventMiniMission.GetByQuestId(targetQuest.quest_id);
                            return new TransitionData(PageType.MiniEventQuestSelect, new Dictionary<string, object>() { { "event_id", miniEvent.event_id } });
                        }
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns localized text looked up by word key. For SpyMission, a value of 0 or an
        /// unreleased quest gives the generic quest message, matching the quest select top fallback
        /// in GetMissionTransition. Otherwise the quest name is inserted into the target-quest
        /// text.
        /// </summary>
        public static string GetTransitionMessage(TransitionType transitionType, int transitionValue)
        {
            switch (transitionType)
            {
                case TransitionType.None:
                    return string.Empty;
                case TransitionType.SpyMission:
                    if (transitionValue == 0 || !UserQuestProgressHelper.CheckIsRelease(transitionValue))
                    {
                        return WordManager.GetWord("achieve_msg_to_quest");
                    }
                    else
                    {
                        var questName = UserQuestProgressHelper.GetQuestName(Master.Quest.Get(transitionValue));
                        // The looked-up word is used as a format string, with the quest name as
                        // its only argument.
                        return string.Format(WordManager.GetWord("achieve_msg_to_target_quest"), questName);
                    }
                case TransitionType.CharacterList:
                    return WordManager.GetWord("achieve_msg_to_character_list");
                case TransitionType.Gacha:
                    return WordManager.GetWord("achieve_msg_to_gacha");
                case TransitionType.WeaponCreate:
                    return WordManager.GetWord("achieve_msg_to_weapon_create");
                case TransitionType.ItemCreate:
                    return WordManager.GetWord("achieve_msg_to_item_create");
                case TransitionType.Expedition:
                    return WordManager.GetWord("achieve_msg_to_expedition");
                case TransitionType.DayOfWeekTop:
                    return WordManager.GetWord("achieve_msg_to_day_of_week");
                case TransitionType.Shop:
                    return WordManager.GetWord("achieve_msg_to_shop");
                case TransitionType.Info:
                    return WordManager.GetWord("achieve_msg_to_info");
                case TransitionType.EventTop:
                    return WordManager.GetWord("achieve_msg_to_event");
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Takes no value, so gacha and info open without an id and quests always open the quest
        /// select top. None and unknown kinds return null instead of throwing, unlike
        /// GetTransitionData, and PurchaseShop is the only kind here that throws.
        /// </summary>
        public static TransitionData CampaignTransition(TransitionType transitionType)
        {
            switch (transitionType)
            {
                case TransitionType.SpyMission:
                    return new TransitionData(PageType.QuestSelectTop);
                case TransitionType.CharacterList:
                    return new TransitionData(PageType.UnitList);
                case TransitionType.Gacha:
                    return new TransitionData(PageType.Gacha);
                case TransitionType.WeaponCreate:
                    return new TransitionData(PageType.AtelierTop, new Dictionary<string, object>() { { "resource_type", ResourceType.Weapon } });
                case TransitionType.ItemCreate:
                    return new TransitionData(PageType.AtelierTop, new Dictionary<string, object>() { { "resource_type", ResourceType.Item } });
                case TransitionType.Expedition:
                    return new TransitionData(PageType.ExpeditionTop);
                case TransitionType.DayOfWeekTop:
                    return new TransitionData(PageType.EventQuestEventSelect, new Dictionary<string, object>() { 
                    { "tab", QuestSelect.EventQuest.EventQuestEventSelectPage.TabType.DayOfWeek } });
                case TransitionType.Shop:
                    return new TransitionData(PageType.Shop);
                case TransitionType.PurchaseShop:
                    throw new NotImplementedException();
                case TransitionType.Info:
                    return new TransitionData(PageType.Info);
                case TransitionType.EventTop:
                    return new TransitionData(PageType.EventQuestEventSelect, new Dictionary<string, object>() { 
                    { "tab", QuestSelect.EventQuest.EventQuestEventSelectPage.TabType.Limited } });
                case TransitionType.None:
                default:
                    return null;
            }
        }
    }
}
