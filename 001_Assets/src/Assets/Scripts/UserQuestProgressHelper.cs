/*
 * Answers quest-progress questions for the local user: whether a quest is cleared or completed,
 * its stars, clear count and best rank, whether it may be shown or started, and how to name it and
 * its unmet release conditions. Per-quest progress is read from LocalUser.Instance.UserQuestList,
 * quest definitions from the Master tables, and the per-device "accessed" flag from PlayerPrefs.
 * CheckIsRelease builds on CheckIsView, which combines IsWithInPeriod and
 * IsClearedAllPremiseUnlockQuests. Release conditions are evaluated concurrently by
 * CheckReleaseConditions and turned into localized text by GetReleaseConditionString. Event quests
 * are sorted into daily, mini or map kinds by probing four event tables in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Jallalio
{
    /// <summary>
    /// Every member is static and keeps no state of its own, so each answer reflects LocalUser,
    /// Master and PlayerPrefs at the moment of the call.
    /// </summary>
    public static class UserQuestProgressHelper
    {
        public static bool IsClearQuest(int questId)
        {
            // A quest with no user record has never been played, so it counts as not cleared
            // rather than being looked up and failing.
            if (LocalUser.Instance.UserQuestList.ContainsKey(questId) == false)
            {
                return false;
            }
            return LocalUser.Instance.UserQuestList[questId].IsClear;
        }

        public static bool IsClearQuests(IEnumerable<int> questIds)
        {
            // Any stops at the first quest that is not cleared; an empty sequence has no such
            // quest and so yields true.
            if (questIds.Any(id => IsClearQuest(id) == false))
            {
                return false;
            }
            return true;
        }

        public static bool IsCompleteQuest(int questId)
        {
            // The master record is used without a null check, so the quest id must exist in
            // Master.Quest.
            var mQuest = Master.Quest.Get(questId);
            // A SingleClear quest is complete once it is cleared; every other quest type needs all
            // three stars, so two stars is not complete.
            if (mQuest.quest_type == (int)QuestType.SingleClear)
            {
                return IsClearQuest(questId);
            }
            return GetQuestStarCount(questId) == 3;
        }

        public static bool IsCompleteQuests(IEnumerable<int> questIds)
        {
            // Same short-circuit rule as IsClearQuests: an empty id list counts as all complete.
            if (questIds.Any(id => IsCompleteQuest(id) == false))
            {
                return false;
            }
            return true;
        }

        public static int GetQuestStarCount(int questId)
        {
            // Unplayed quests report zero stars, so IsCompleteQuest sees them as incomplete
            // without a separate existence check.
            if (LocalUser.Instance.UserQuestList.ContainsKey(questId) == false)
            {
                return 0;
            }
            return LocalUser.Instance.UserQuestList[questId].StarCount;
        }

        /// <summary>
        /// Returns one flag per mission in mission order, so index 0 is mission 1.
        /// </summary>
        public static bool[] GetQuestStar(int questId)
        {
            if (LocalUser.Instance.UserQuestList.ContainsKey(questId) == false)
            {
                // A new bool array of length 3 is all false, so an unplayed quest shows three
                // unearned stars instead of returning null.
                return new bool[3];
            }
            var userQuest = LocalUser.Instance.UserQuestList[questId];
            return new bool[]
            {
                userQuest.IsClearMission1,
                userQuest.IsClearMission2,
                userQuest.IsClearMission3,
            };

        }

        public static int GetQuestClearCount(int questId)
        {
            // Zero for an unplayed quest lets release checks such as "clear quest N times" compare
            // against it directly.
            if (LocalUser.Instance.UserQuestList.ContainsKey(questId) == false)
            {
                return 0;
            }
            return LocalUser.Instance.UserQuestList[questId].ClearCount;
        }

        public static int GetQuestMaxRank(int questId)
        {
            // Zero stands in the comparison for a quest with no record; the value is the Rank
            // field of the user quest.
            if (LocalUser.Instance.UserQuestList.ContainsKey(questId) == false)
            {
                return 0;
            }
            return LocalUser.Instance.UserQuestList[questId].Rank;
        }

        public static bool IsAccessedQuest(int questId)
        {
            // The flag is kept per device in PlayerPrefs, keyed by the quest id, not in the user
            // record; any non-zero value reads as accessed and a missing key reads as 0.
            return PlayerPrefs.GetInt(string.Format("Jallalio_QuestAccessed_{0}", questId), 0) != 0;
        }

        public static void SetFlagQuestAccess(int questId)
        {
            // Writes 1 under the same key that IsAccessedQuest reads; PlayerPrefs.Save is not
            // called here, so when it reaches disk depends on Unity's own saving.
            PlayerPrefs.SetInt(string.Format("Jallalio_QuestAccessed_{0}", questId), 1);
        }

        public static bool CheckIsView(int questId)
        {
            var mQuest = Master.Quest.Get(questId);
            // An unknown quest id cannot be shown, so it returns false before the period and
            // unlock checks, which both look the quest up again.
            if (mQuest == null)
            {
                return false;
            }

            // Both checks are computed up front for every category; the character branch then adds
            // the unit-ownership requirement on top of them.
            var isWithInPeriod = IsWithInPeriod(questId);
            var isClearedAllUnlockQuests = IsClearedAllPremiseUnlockQuests(questId);
            if (mQuest.quest_category == (int)QuestCategory.Character)
            {
                // For character quests the owning unit comes from CharacterquestMission; the
                // player must own that unit, be within the period and have cleared all unlock
                // quests.
                var mChara = Master.CharacterquestMission.GetByQuestId(questId);
                var unitId = mChara.unit_id;
                var isHaveUnit = LocalUser.Instance.IsHaveUnit(unitId);
                return isHaveUnit && isWithInPeriod && isClearedAllUnlockQuests;
            }
            return isWithInPeriod && isClearedAllUnlockQuests;
        }

        /// <summary>
        /// Checks two windows in turn: for event quests the parent event's window (plus the weekday
        /// for daily quests), then the quest's own optional start_at and end_at. Both must pass.
        /// </summary>
        public static bool IsWithInPeriod(int questId)
        {
            var mQuest = Master.Quest.Get(questId);
            if (mQuest == null)
            {
                return false;
            }

            if (mQuest.quest_category == (int)QuestCategory.Event)
            {
                // Throws NullReferenceException if the event quest belongs to none of the event
                // tables, so a bad Event-category id surfaces here.
                var questType = UserQuestProgressHelper.GetEventQuestTypeByQuestId(questId);

                switch (questType)
                {
                    case EventQuestType.DayOfWeek:
                        var eventMission = Jallalio.Master.EventDailyMission.GetByQuestId(mQuest.quest_id);
                        var eventMaster = Jallalio.Master.Event.Get(eventMission.event_id);
                        // Outside the event's start_at to end_at window the quest is hidden no
                        // matter what its own dates say.
                        if (TimeEx.IsWithInPeriod(eventMaster.start_at, eventMaster.end_at) == false)
                        {
                            return false;
                        }

                        var currentDayOfWeek = TimeEx.NowDateTime().DayOfWeek;
                        var eventDaily = Jallalio.Master.EventDaily.Get(eventMaster.event_id);
                        // Daily event quests are open only on the weekdays listed for the event;
                        // the weekday comes from TimeEx.NowDateTime, the same clock used for the
                        // period checks.
                        if (eventDaily.DayOfWeeks.Any(w => w == currentDayOfWeek) == false)
                        {
                            return false;
                        }
                        break;

                    case EventQuestType.Map:
                        // The map kind covers both EventMapQuest and EventAdv rows; -1 marks that
                        // neither table has the quest, and an EventAdv match overrides an
                        // EventMapQuest match.
                        var eventId = -1;
                        var eventMapQuest = Jallalio.Master.EventMapQuest.GetByQuestId(mQuest.quest_id);
                        if (eventMapQuest != null)
                        {
                            eventId = eventMapQuest.event_id;
                        }
                        var eventAdvQuest = Jallalio.Master.EventAdv.GetByQuestId(mQuest.quest_id);
                        if(eventAdvQuest != null)
                        {
                            eventId = eventAdvQuest.event_id;
                        }

                        if (eventId == -1)
                        {
                            // Reaching this point means GetEventQuestTypeByQuestId said Map but
                            // neither map table has the quest, which this method treats as an
                            // error.
                            throw new NullReferenceException("属していないイベクエ questID :" + mQuest.quest_id);
                        }

                        var mapEventMaster = Jallalio.Master.Event.Get(eventId);
                        if (TimeEx.IsWithInPeriod(mapEventMaster.start_at, mapEventMaster.end_at) == false)
                        {
                            return false;
                        }
                        break;

                    case EventQuestType.Mini:
                        var miniMission = Jallalio.Master.EventMiniMission.GetByQuestId(mQuest.quest_id);
                        var miniEventMaster = Jallalio.Master.Event.Get(miniMission.event_id);
                        if (TimeEx.IsWithInPeriod(miniEventMaster.start_at, miniEventMaster.end_at) == false)
                        {
                            return false;
                        }
                        break;
                }
            }

            // With no dates set on the quest itself, only the event checks above apply.
            if (mQuest.start_at == null && mQuest.end_at == null)
            {
                return true;
            }

            // A missing bound becomes DateTime.MinValue or MaxValue, so a quest with only end_at
            // is open from the start of time until that end.
            var startAt = DateTime.MinValue;
            if (mQuest.start_at != null)
            {
                startAt = mQuest.start_at.Value;
            }

            var endAt = DateTime.MaxValue;
            if (mQuest.end_at != null)
            {
                endAt = mQuest.end_at.Value;
            }
            var now = TimeEx.NowDateTime();
            // The window is half-open: with end_at 10:00, now 09:59 is inside and now 10:00 is
            // outside, while now equal to start_at is inside.
            return startAt <= now && now < endAt;
        }

        public static bool IsClearedAllPremiseUnlockQuests(int questId)
        {
            var mQuest = Master.Quest.Get(questId);
            // An unknown quest reports false, so CheckIsView and CheckIsRelease treat it as
            // locked.
            if (mQuest == null)
            {
                return false;
            }
            // A quest without premise quests is unlocked; IsClearQuests would also return true for
            // an empty list, so this only skips the call.
            if (mQuest.UnlockQuestIds.Any() == false)
            {
                return true;
            }
            return IsClearQuests(mQuest.UnlockQuestIds);
        }

        public static bool CheckIsRelease(int questId)
        {
            // A quest that may not be shown may not be started either, so release conditions are
            // checked only after CheckIsView passes.
            if (CheckIsView(questId) == false)
            {
                return false;
            }

            var mQuestReleaseConditionList = Master.QuestReleaseCondition.Gets(questId);
            // A quest with no release condition rows is released as soon as it can be shown.
            if(mQuestReleaseConditionList.Any() == false)
            {
                return true;
            }

            // Every condition must be met; All returns false at the first unmet one, though
            // CheckReleaseConditions has already evaluated them all.
            return CheckReleaseConditions(mQuestReleaseConditionList)
                .All(c =>
                {
                    // The flag is named isClear to make the comparison read as "the condition is
                    // cleared"; it always holds true here.
                    var isClear = true;
                    return c.Item2 == isClear;
                }
            );
        }

        /// <summary>
        /// Unlike CheckIsRelease, this looks only at release conditions and not at period or unlock
        /// quests, so it can return an empty string for a quest that is still hidden.
        /// </summary>
        public static string GetUnreleasedReason(int questId)
        {
            var mQuestReleaseConditionList = Master.QuestReleaseCondition.Gets(questId);
            if (mQuestReleaseConditionList.Any() == false)
            {
                // No conditions means nothing to explain; the caller gets an empty string, not
                // null.
                return string.Empty;
            }

            // Only unmet conditions are kept, then sorted by condition_type; the parallel check
            // returns them in no fixed order, so this sort gives the text a stable order by type.
            var orderedConditionList = CheckReleaseConditions(mQuestReleaseConditionList)
                .Where(pair => pair.Item2 == false)
                .Select(pair => pair.Item1)
                .OrderBy(condition => condition.condition_type);

            var releaseConditionStrings = orderedConditionList.Select(GetReleaseConditionString).ToArray();
            // Each unmet condition becomes one line; when all are met the array is empty and Join
            // returns an empty string.
            return string.Join("\n", releaseConditionStrings);
        }

        /// <summary>
        /// 開放条件をチェックする
        /// </summary>
        static IEnumerable<Tuple<Master.QuestReleaseCondition, bool>> CheckReleaseConditions(IEnumerable<Master.QuestReleaseCondition> mQuestReleaseConditionList)
        {
            // The list is shared by the parallel workers, and List<T> is not safe for concurrent
            // writes, so every Add happens under a lock on the list itself.
            var ret = new List<Tuple<Master.QuestReleaseCondition, bool>>();
            // Conditions are checked concurrently, so each check reads LocalUser and Master from a
            // worker thread; an exception thrown by a check, such as an unsupported type, reaches
            // the caller wrapped in an AggregateException.
            Parallel.ForEach(mQuestReleaseConditionList, mQuestReleaseCondition =>
            {
                var isClear = CheckReleaseCondition(mQuestReleaseCondition);
                lock (ret)
                {
                    ret.Add(Tuple.Create(mQuestReleaseCondition, isClear));
                }
            });
            // Holds one tuple per input condition pairing the condition with whether it is met, in
            // completion order rather than input order.
            return ret;
        }

        /// <summary>
        /// 開放条件をチェックする
        /// </summary>
        static bool CheckReleaseCondition(Master.QuestReleaseCondition mQuestReleaseCondition)
        {
            var questId = mQuestReleaseCondition.quest_id; // 開放するクエストID
            // Each case compares the user's current value with the condition's count as a minimum:
            // count 5 with a clear count of 5 is met, with 4 it is not.
            switch ((QuestReleaseConditionType)mQuestReleaseCondition.condition_type)
            {
                case QuestReleaseConditionType.TargetQuestClearCount:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        // Uses GetQuestClearCount, so a target quest the user never played counts
                        // as 0 clears.
                        return mQuestReleaseCondition.count <= GetQuestClearCount(targetQuestId);
                    }
                case QuestReleaseConditionType.TargetItemPossessedCount:
                    {
                        var targetItemId = mQuestReleaseCondition.target_id;
                        return mQuestReleaseCondition.count <= LocalUser.Instance.UserCountList.GetItemProssessedCount(targetItemId);
                    }
                case QuestReleaseConditionType.TargetUnitPossess:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        var isHaveUnit = LocalUser.Instance.IsHaveUnit(targetUnitId);
                        return isHaveUnit;
                    }
                case QuestReleaseConditionType.TargetUnitLevelReached:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        // An unowned unit has no entry in UserUnitList, so ownership is checked
                        // before its level is read.
                        if (LocalUser.Instance.IsHaveUnit(targetUnitId) == false)
                        {
                            return false;
                        }
                        var condition = mQuestReleaseCondition.count;
                        return condition <= LocalUser.Instance.UserUnitList[targetUnitId].Level;
                    }
                case QuestReleaseConditionType.TargetUnitEvolveCount:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        // Ownership is checked first for the same reason as the level case, since
                        // EvolveCount is read from UserUnitList.
                        if (LocalUser.Instance.IsHaveUnit(targetUnitId) == false)
                        {
                            return false;
                        }
                        var condition = mQuestReleaseCondition.count;
                        return condition <= LocalUser.Instance.UserUnitList[targetUnitId].EvolveCount;
                    }
                case QuestReleaseConditionType.TargetUnitBoardSquareOpened:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        if (LocalUser.Instance.IsHaveUnit(targetUnitId) == false)
                        {
                            return false;
                        }
                        // The board is looked up by the target id, then the user's board by that
                        // board's unit_id; a missing board at either step leaves the condition
                        // unmet.
                        var boardMaster = Master.Board.Get(targetUnitId);
                        if(boardMaster == null)
                        {
                            return false;
                        }
                        var boardModel = LocalUser.Instance.FindBoard(boardMaster.unit_id);
                        if(boardModel == null)
                        {
                            return false;
                        }
                        var condition = mQuestReleaseCondition.count;
                        // Here count is not a minimum but the argument passed to the board's
                        // IsOpen.
                        return boardModel.IsOpen(condition);
                    }
                case QuestReleaseConditionType.TargetEnemyKilledCount:
                    {
                        var targetEnemyId = mQuestReleaseCondition.target_id;
                        return mQuestReleaseCondition.count <= LocalUser.Instance.UserCountList.GetEnemyKilledCount(targetEnemyId);
                    }
                case QuestReleaseConditionType.TargetQuestMissionCleared:
                    {
                        var questId2 = mQuestReleaseCondition.target_id;
                        // Met only when the target quest is complete as IsCompleteQuest defines
                        // it: cleared for SingleClear quests, three stars otherwise.
                        return IsCompleteQuest(questId2);
                    }
                case QuestReleaseConditionType.TargetQuestRankReached:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        var condition = mQuestReleaseCondition.count;
                        // GetQuestMaxRank gives 0 for an unplayed quest, so any required rank
                        // above 0 is then unmet.
                        return condition <= GetQuestMaxRank(targetQuestId);
                    }
                case QuestReleaseConditionType.TargetQuestWithinPeriod:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        // Uses the same window logic as CheckIsView, so this condition can change
                        // with the clock even when user progress does not.
                        return IsWithInPeriod(targetQuestId);
                    }
                case QuestReleaseConditionType.TargetUnitBoradSquareOpenCount:
                    {
                        // Like the opened-square case, the target id goes through Master.Board to
                        // reach the user's board, and the condition compares the number of open
                        // flags with count.
                        var boardMaster = Master.Board.Get(mQuestReleaseCondition.target_id);
                        var boardModel = LocalUser.Instance.FindBoard(boardMaster.unit_id);
                        if (boardModel == null)
                        {
                            return false;
                        }
                        var condition = mQuestReleaseCondition.count;
                        return condition <= boardModel.OpenFlags.OpenCount();
                    }
                default:
                    // Condition types without a case stop the check with NotImplementedException
                    // rather than counting as met or unmet.
                    throw new NotImplementedException("実装していないタイプ " + ((QuestReleaseConditionType)mQuestReleaseCondition.condition_type).ToString());
            }
        }

        /// <summary>
        /// Extension method that builds the user-facing sentence for one condition: each type loads
        /// its localized format word by key and fills it with names from the Master tables and the
        /// required count.
        /// </summary>
        public static string GetReleaseConditionString(this Master.QuestReleaseCondition mQuestReleaseCondition)
        {
            switch ((QuestReleaseConditionType)mQuestReleaseCondition.condition_type)
            {
                case QuestReleaseConditionType.TargetQuestClearCount:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        var mTargetQuest = Master.Quest.Get(targetQuestId);
                        // Placeholder {0} gets the target quest's display name from GetQuestName
                        // and {1} the required clear count.
                        var formatWord = WordManager.GetWord("quest_release_condition_type_1");
                        var targetQuestName = mTargetQuest.GetQuestName();
                        var targetQuestClearCount = mQuestReleaseCondition.count;
                        return string.Format(formatWord, targetQuestName, targetQuestClearCount);
                    }
                case QuestReleaseConditionType.TargetItemPossessedCount:
                    {
                        var targetItemId = mQuestReleaseCondition.target_id;
                        var mItem = Master.Item.Get(targetItemId);
                        var formatWord = WordManager.GetWord("quest_release_condition_type_2");
                        var itemName = mItem.item_name;
                        var itemCount = mQuestReleaseCondition.count;
                        return string.Format(formatWord, itemName, itemCount);
                    }
                case QuestReleaseConditionType.TargetUnitPossess:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        var mUnit = Master.Unit.Get(targetUnitId);
                        var formatWord = WordManager.GetWord("quest_release_condition_type_3");
                        // Unit conditions pass the nickname and the name as the first two
                        // arguments, so their format words must use both in that order.
                        return string.Format(formatWord, mUnit.nickname, mUnit.Name);
                    }
                case QuestReleaseConditionType.TargetUnitLevelReached:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        var mUnit = Master.Unit.Get(targetUnitId);
                        var targetUnitLevel = mQuestReleaseCondition.count;
                        var formatWord = WordManager.GetWord("quest_release_condition_type_4");
                        return string.Format(formatWord, mUnit.nickname, mUnit.Name, targetUnitLevel);
                    }
                case QuestReleaseConditionType.TargetUnitEvolveCount:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        var mUnit = Master.Unit.Get(targetUnitId);
                        var targetEvolveCount = mQuestReleaseCondition.count;
                        var formatWord = WordManager.GetWord("quest_release_condition_type_5");
                        return string.Format(formatWord, mUnit.nickname, mUnit.Name, targetEvolveCount);
                    }
                case QuestReleaseConditionType.TargetUnitBoardSquareOpened:
                    {
                        // This type's word takes no arguments, so the message does not name the
                        // unit or the required value.
                        return WordManager.GetWord("quest_release_condition_type_6");
                    }
                case QuestReleaseConditionType.TargetEnemyKilledCount:
                    {
                        var enemyId = mQuestReleaseCondition.target_id;
                        var mEnemy = Master.Enemy.Get(enemyId);
                        var killedCount = mQuestReleaseCondition.count;
                        // Enemy names come from Master.Enemy; the key numbering here goes from
                        // type 6 to type 8.
                        var formatWord = WordManager.GetWord("quest_release_condition_type_8");
                        return string.Format(formatWord, mEnemy.name, killedCount);
                    }
                case QuestReleaseConditionType.TargetQuestMissionCleared:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        var mTargetQuest = Master.Quest.Get(targetQuestId);
                        var formatWord = WordManager.GetWord("quest_release_condition_type_9");
                        var targetQuestName = mTargetQuest.GetQuestName();
                        return string.Format(formatWord, targetQuestName);
                    }
                case QuestReleaseConditionType.TargetQuestRankReached:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        var mTargetQuest = Master.Quest.Get(targetQuestId);
                        // The required rank is stored as an integer count and shown through the
                        // QuestRank enum name, so a value with no enum member prints as a number.
                        var requireRank = (QuestRank)mQuestReleaseCondition.count;
                        var rankName = requireRank.ToString();
                        var formatWord = WordManager.GetWord("quest_release_condition_type_10");
                        return string.Format(formatWord, mTargetQuest.GetQuestName(), rankName);
                    }
                case QuestReleaseConditionType.TargetQuestWithinPeriod:
                    {
                        var targetQuestId = mQuestReleaseCondition.target_id;
                        var mTargetQuest = Master.Quest.Get(targetQuestId);
                        var formatWord = WordManager.GetWord("quest_release_condition_type_11");
                        return string.Format(formatWord, mTargetQuest.GetQuestName());
                    }
                case QuestReleaseConditionType.TargetUnitBoradSquareOpenCount:
                    {
                        var targetUnitId = mQuestReleaseCondition.target_id;
                        // Here the target id is looked up in Master.Unit, while
                        // CheckReleaseCondition passes the same id to Master.Board for this type.
                        var mUnit = Master.Unit.Get(targetUnitId);
                        var requireCount = mQuestReleaseCondition.count;
                        var formatWord = WordManager.GetWord("quest_release_condition_type_12");
                        return string.Format(formatWord, mUnit.nickname, mUnit.Name, requireCount);
                    }
                default:
                    throw new NotImplementedException("実装していないタイプ " + ((QuestReleaseConditionType)mQuestReleaseCondition.condition_type).ToString());

            }
        }

        /// <summary>
        /// Builds a one-line display name whose form depends on the quest category, usually
        /// "heading - chapter - quest"; categories or event kinds without a case throw
        /// NotImplementedException.
        /// </summary>
        public static string GetQuestName(this Master.Quest mQuest)
        {
            var questId = mQuest.quest_id;
            switch ((QuestCategory)mQuest.quest_category)
            {
                case QuestCategory.Main:
                    {
                        var mMQMission = Master.MainquestMission.GetByQuestId(questId);
                        var mMQChapter = Master.MainquestChapter.Get(mMQMission.chapter_id);
                        // Quest type 1 shows the quest number and every other type shows the
                        // mission title, giving for example "heading - chapter - 3".
                        var questTitle = mQuest.quest_type == 1 ? mMQMission.quest_num.ToString() : mMQMission.title;
                        var chapterQuestName = string.Format("{0} - {1} - {2}", WordManager.GetWord("page_title_main_story"), mMQChapter.chapter_name, questTitle);
                        return chapterQuestName;
                    }
                case QuestCategory.Character:
                    {
                        var mCQMission = Master.CharacterquestMission.GetByQuestId(questId);
                        // Character quests use the chapter found by the mission's unit, and its
                        // chapter_description stands in the middle position.
                        var mCQChapter = Master.CharacterquestChapter.GetByUnitId(mCQMission.unit_id);
                        var questTitle = mQuest.quest_type == 1 ? mCQMission.quest_num.ToString() : mCQMission.title;
                        var chapterQuestName = string.Format("{0} - {1} - {2}", WordManager.GetWord("page_title_character_story"), mCQChapter.chapter_description, questTitle);
                        return chapterQuestName;
                    }
                case QuestCategory.Sub:
                    {
                        var mSubQuestMission = Master.SubquestMission.GetByQuestId(questId);
                        // Sub quests take the chapter by both sub_quest_id and chapter_id, then
                        // the sub quest's own title as the heading instead of a localized word.
                        var mSubQuestChapter = Master.SubquestChapter.Get(mSubQuestMission.sub_quest_id, mSubQuestMission.chapter_id);
                        var mSubQuest = Jallalio.Master.Subquest.Get(mSubQuestChapter.sub_quest_id);
                        var questTitle = mQuest.quest_type == 1 ? mSubQuestMission.quest_num.ToString() : mSubQuestMission.title;
                        var chapterQuestName = string.Format("{0} - {1} - {2}", mSubQuest.title, mSubQuestChapter.chapter_name, questTitle);
                        return chapterQuestName;
                    }
                case QuestCategory.Event:
                    {
                        // Event quests have no chapter; their heading is the event title, and the
                        // kind decides which table supplies the number.
                        var questType = UserQuestProgressHelper.GetEventQuestTypeByQuestId(mQuest.quest_id);
                        if (questType == EventQuestType.DayOfWeek)
                        {
                            var mEventDailyMission = Jallalio.Master.EventDailyMission.GetByQuestId(mQuest.quest_id);
                            var mEvent = Jallalio.Master.Event.Get(mEventDailyMission.event_id);
                            var chapterQuestName = string.Format("{0} - {1}", mEvent.title, mEventDailyMission.quest_num);
                            return chapterQuestName;
                        }
                        else if (questType == EventQuestType.Map)
                        {
                            var mEventMapQuest = Jallalio.Master.EventMapQuest.GetByQuestId(mQuest.quest_id);
                            if (mEventMapQuest == null)
                            {
                                // A map-kind quest found only in EventAdv has no place or number,
                                // so its name is just the event title.
                                return Jallalio.Master.Event.Get(Jallalio.Master.EventAdv.GetByQuestId(mQuest.quest_id).event_id).title;
                            }
                            var mEvent = Jallalio.Master.Event.Get(mEventMapQuest.event_id);
                            var mEventMapPlace = Jallalio.Master.EventMapPlace.Get(mEvent.event_id, mEventMapQuest.place_id);
                            // Map quests insert the place name between event title and quest
                            // number.
                            var chapterQuestName = string.Format("{0} - {1} - {2}", mEvent.title, mEventMapPlace.name, mEventMapQuest.quest_num);
                            return chapterQuestName;
                        }
                        else if (questType == EventQuestType.Mini)
                        {
                            var mEventMiniMission = Jallalio.Master.EventMiniMission.GetByQuestId(mQuest.quest_id);
                            var mEvent = Jallalio.Master.Event.Get(mEventMiniMission.event_id);
                            var chapterQuestName = string.Format("{0} - {1}", mEvent.title, mEventMiniMission.quest_num);
                            return chapterQuestName;
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                default:
                    throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Returns the name split in two: Item1 is the heading, such as the category word, unit
        /// name or event title, and Item2 is "chapter - number". SingleClear quests are rejected at
        /// once.
        /// </summary>
        public static Tuple<string, string> GetQuestTitle(this Master.Quest mQuest)
        {
            if (mQuest.quest_type == (int)QuestType.SingleClear)
            {
                throw new NotImplementedException();
            }

            var questId = mQuest.quest_id;
            switch ((QuestCategory)mQuest.quest_category)
            {
                case QuestCategory.Main:
                    {
                        var mMQMission = Master.MainquestMission.GetByQuestId(questId);
                        var mMQChapter = Master.MainquestChapter.Get(mMQMission.chapter_id);
                        // Unlike GetQuestName, the number is always used here, never the mission
                        // title.
                        return Tuple.Create(WordManager.GetWord("page_title_main_story"), mMQChapter.chapter_name + " - " + mMQMission.quest_num);
                    }
                case QuestCategory.Character:
                    {
                        var mCQMission = Master.CharacterquestMission.GetByQuestId(questId);
                        var mCQChapter = Master.CharacterquestChapter.GetByUnitId(mCQMission.unit_id);
                        var mUnit = Master.Unit.Get(mCQMission.unit_id);
                        // Character quests use the unit's NameWithNickname2 as the heading instead
                        // of the character-story page word.
                        var titleHead = mUnit.NameWithNickname2;
                        return Tuple.Create(titleHead, mCQChapter.chapter_description + " - " + mCQMission.quest_num.ToString());
                    }
                case QuestCategory.Sub:
                    {
                        var mSubQuestMission = Master.SubquestMission.GetByQuestId(questId);
                        var mSubQuestChapter = Master.SubquestChapter.Get(mSubQuestMission.sub_quest_id, mSubQuestMission.chapter_id);
                        var mSubQuest = Jallalio.Master.Subquest.Get(mSubQuestChapter.sub_quest_id);
                        return Tuple.Create(mSubQuest.title, mSubQuestChapter.chapter_name + " - " + mSubQuestMission.quest_num);
                    }
                case QuestCategory.Event:
                    {
                        var questType = UserQuestProgressHelper.GetEventQuestTypeByQuestId(mQuest.quest_id);
                        if (questType == EventQuestType.DayOfWeek)
                        {
                            var mEventDailyMission = Jallalio.Master.EventDailyMission.GetByQuestId(mQuest.quest_id);
                            var mEvent = Jallalio.Master.Event.Get(mEventDailyMission.event_id);
                            return Tuple.Create(mEvent.title, mEventDailyMission.quest_num.ToString());
                        }
                        else if (questType == EventQuestType.Map)
                        {
                            var mEventMapQuest = Jallalio.Master.EventMapQuest.GetByQuestId(mQuest.quest_id);
                            if (mEventMapQuest == null)
                            {
                                // EventAdv-only quests get the event title with an empty second
                                // part, so callers should expect Item2 to be empty.
                                return Tuple.Create(Jallalio.Master.Event.Get(Jallalio.Master.EventAdv.GetByQuestId(mQuest.quest_id).event_id).title, string.Empty);
                            }
                            var mEvent = Jallalio.Master.Event.Get(mEventMapQuest.event_id);
                            var mEventMapPlace = Jallalio.Master.EventMapPlace.Get(mEvent.event_id, mEventMapQuest.place_id);
                            return Tuple.Create(mEvent.title, mEventMapPlace.name + " - " + mEventMapQuest.quest_num);
                        }
                        else if (questType == EventQuestType.Mini)
                        {
                            var mEventMiniMission = Jallalio.Master.EventMiniMission.GetByQuestId(mQuest.quest_id);
                            var mEvent = Jallalio.Master.Event.Get(mEventMiniMission.event_id);
                            return Tuple.Create(mEvent.title, mEventMiniMission.quest_num.ToString());
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                default:
                    throw new NotImplementedException();

            }
        }

        /// <summary>
        /// The lookup order sets the kind when a quest id is in several tables: daily first, then
        /// mini, then map, then EventAdv, which is also reported as Map. An id in none of them
        /// throws.
        /// </summary>
        public static EventQuestType GetEventQuestTypeByQuestId(int questId)
        {
            if (Jallalio.Master.EventDailyMission.GetByQuestId(questId) != null)
            {
                return EventQuestType.DayOfWeek;
            }
            else if (Jallalio.Master.EventMiniMission.GetByQuestId(questId) != null)
            {
                return EventQuestType.Mini;
            }
            else if (Jallalio.Master.EventMapQuest.GetByQuestId(questId) != null)
            {
                return EventQuestType.Map;
            }
            else if( Jallalio.Master.EventAdv.GetByQuestId(questId) != null)
            {
                return EventQuestType.Map;
            }
            else
            {
                // Callers such as IsWithInPeriod, GetQuestName and GetQuestTitle reach this only
                // for Event-category quests, so an exception here means the quest is in none of
                // the event tables.
                throw new NullReferenceException("イベントに所属していないQuestId " + questId);
            }
        }

        /// <summary>
        /// Probes the tables in the same order as GetEventQuestTypeByQuestId, but returns null for
        /// a quest outside every event instead of throwing, so it can be called with any quest id.
        /// </summary>
        public static int? GetEventIdByQuestId(int questId)
        {
            var mDailyMission = Jallalio.Master.EventDailyMission.GetByQuestId(questId);
            if (mDailyMission != null)
            {
                return mDailyMission.event_id;
            }
            var mMiniMission = Jallalio.Master.EventMiniMission.GetByQuestId(questId);
            if (mMiniMission != null)
            {
                return mMiniMission.event_id;
            }
            var mMapMission = Jallalio.Master.EventMapQuest.GetByQuestId(questId);
            if (mMapMission != null)
            {
                return mMapMission.event_id;
            }
            var mAdvMission = Jallalio.Master.EventAdv.GetByQuestId(questId);
            if(mAdvMission != null)
            {
                return mAdvMission.event_id;
            }
            return null;
        }
    }
}
