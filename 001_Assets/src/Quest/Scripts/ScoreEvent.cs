/*
 * Collects the events of one quest run and scores them against master score rules. Gameplay code
 * records events through the Set and Add methods on the shared static Instance, and InitInstance
 * replaces it with a fresh, empty object. The Is methods each test one condition against that
 * state. GetScorePoint picks one test by the rule's score_category, passes val_1 and val_2 as
 * arguments, and returns the rule's score or 0. Values are kept in obscured int and float wrappers
 * and turned back into plain values when compared or exported through the Get properties.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Jallalio.Master;
using Jallalio.Quest.Result;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Quest
{
    public class ScoreEvent
    {
        /// <summary>
        /// Stays null until InitInstance is called, and each call to it discards everything
        /// recorded so far.
        /// </summary>
        public static ScoreEvent Instance;

        private ObscuredFloat clearTime;
        private ObscuredInt warningLvWhenClear = 0;
        private ObscuredInt clearQuestMissionCount = 0;
        /// <summary>
        /// Each entry is a pair of unit ids, and IsNoSupport is true only when every Item2 is 0.
        /// Both arrays stay null until their setters run, and the checks that iterate them throw on
        /// null.
        /// </summary>
        private Tuple<ObscuredInt, ObscuredInt>[] unitPairs;
        private Tuple<ObscuredInt, ObscuredInt>[] characterPairs;
        private ObscuredInt useBoostItemId;
        private List<ObscuredInt> useBattleItemIdList = new List<ObscuredInt>();
        private List<ObscuredInt> useGimmickItemIdList = new List<ObscuredInt>();
        private List<ObscuredInt> killEnemyIdList = new List<ObscuredInt>();
        private List<ObscuredInt> useActiveSkillList = new List<ObscuredInt>();
        /// <summary>
        /// Each entry is (skill id, unit id), the order IsUnitUseJallalioActionOrBurst compares
        /// against.
        /// </summary>
        private List<Tuple<ObscuredInt, ObscuredInt>> useJallalioBurstAndFromUnitList = new List<Tuple<ObscuredInt, ObscuredInt>>();
        /// <summary>
        /// Holds the largest count reported so far, not a sum.
        /// </summary>
        private ObscuredInt killAtSameTimeCount;
        private ObscuredInt battleCount;
        private List<ObscuredInt> deadUnitIdList = new List<ObscuredInt>();
        private ObscuredInt totalDamage = 0;
        private ObscuredInt gimmickSuccessCount = 0;
        private ObscuredInt gimmickFailCount = 0;
        private List<StatusAilmentType> statusAilmentListByGimmick = new List<StatusAilmentType>();
        private ObscuredInt continueCount;
        private List<Tuple<ObscuredInt, ObscuredInt>> waveResultList = new List<Tuple<ObscuredInt, ObscuredInt>>();

        public ScoreEvent()
        {
        }

        public static void InitInstance()
        {
            Instance = new ScoreEvent();
        }

        public void SetClearTime(float clearTime)
        {
            this.clearTime = clearTime;
        }

        public void SetWarningLvWhenClear(int warningLv)
        {
            this.warningLvWhenClear = warningLv;
        }

        public void SetClearQuestMissionCount(int count)
        {
            this.clearQuestMissionCount = count;
        }

        public void SetUnitPair(Tuple<ObscuredInt, ObscuredInt>[] unitPairs)
        {
            this.unitPairs = unitPairs;
        }

        public void SetCharacterPair(Tuple<ObscuredInt, ObscuredInt>[] characterPairs)
        {
            this.characterPairs = characterPairs;
        }

        /// <summary>
        /// Keeps only the last boost item id. GetUseItemList treats 0 as no boost item.
        /// </summary>
        public void SetUseBoostItem(int itemId)
        {
            this.useBoostItemId = itemId;
        }

        public void SetUseBattleItem(int itemId)
        {
            this.useBattleItemIdList.Add(itemId);
        }

        public void SetUseGimmickItem(int itemId)
        {
            this.useGimmickItemIdList.Add(itemId);
        }

        public void SetKillEmeny(int enemyId)
        {
            this.killEnemyIdList.Add(enemyId);
        }

        public void SetUseActiveSkill(int skillId)
        {
            useActiveSkillList.Add(skillId);
        }

        public void SetUseJallalioBurst(Tuple<int, int> t)
        {
            this.useJallalioBurstAndFromUnitList.Add(new Tuple<ObscuredInt, ObscuredInt>(t.Item1, t.Item2));
        }

        /// <summary>
        /// Keeps the maximum: reports of 2, 4 and 3 leave 4.
        /// </summary>
        public void SetKillSameTimeCount(int killAtSameTimeCount)
        {
            if (this.killAtSameTimeCount < killAtSameTimeCount)
            {
                this.killAtSameTimeCount = killAtSameTimeCount;
            }
        }

        public void SetBattleCount()
        {
            this.battleCount = this.battleCount + 1;
        }

        public void SetGimmickResult(bool isSuccess)
        {
            if (isSuccess)
            {
                gimmickSuccessCount = gimmickSuccessCount + 1;
            }
            else
            {
                gimmickFailCount = gimmickFailCount + 1;
            }
        }

        public void SetStatusAilmentByGimmick(StatusAilmentType statusAilmentType)
        {
            statusAilmentListByGimmick.Add(statusAilmentType);
        }

        public void SetWaveResultList(Tuple<ObscuredInt, ObscuredInt> result)
        {
            waveResultList.Add(result);
        }

        public void SetDeadUnitIdList(int unitId)
        {
            deadUnitIdList.Add(unitId);
        }

        public void AddDamage(int damage)
        {
            // Adds through a plain int. In an unchecked context, a sum past int.MaxValue wraps.
            totalDamage = (int)totalDamage + damage;
        }

        public void SetContinue()
        {
            continueCount = continueCount + 1;
        }

        public bool IsClearTime(float value1, float value2)
        {
            // Both bounds are inclusive: with a clearTime of 60, the range 30 to 60 passes and 61
            // to 90 fails.
            return ((float)clearTime >= value1 && (float)clearTime <= value2);
        }

        public bool IsWarningLv(int warningLv)
        {
            return warningLv == warningLvWhenClear;
        }

        public bool IsWarningLvLessThan(int warningLv)
        {
            // True when the recorded level is at or below the given one. A recorded 2 passes for 2
            // and 3 and fails for 1.
            return warningLv >= warningLvWhenClear;
        }

        public bool IsQuestMissionCountMoreThan(int value)
        {
            // Inclusive: 3 cleared missions pass for a value of 3 and fail for 4.
            return value <= clearQuestMissionCount;
        }

        public bool IsNoSupport()
        {
            // True for an empty array. It throws if SetUnitPair has not been called.
            return unitPairs.All(pair => (int)pair.Item2 == 0);
        }

        public bool IsDesignationPair(int characterId1, int characterId2)
        {
            // Order matters: a recorded pair (5, 7) matches (5, 7) but not (7, 5).
            foreach (Tuple<ObscuredInt, ObscuredInt> t in characterPairs)
            {
                if ((int)t.Item1 == characterId1 && (int)t.Item2 == characterId2)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsUnitInDeck(int unitId)
        {
            // Unlike IsDesignationPair, a match in either slot of any pair counts.
            foreach (Tuple<ObscuredInt, ObscuredInt> t in unitPairs)
            {
                if ((int)t.Item1 == unitId || (int)t.Item2 == unitId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsCharacterInDeck(int characterId)
        {
            foreach (Tuple<ObscuredInt, ObscuredInt> t in characterPairs)
            {
                if ((int)t.Item1 == characterId || (int)t.Item2 == characterId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsTargetItemUse(int itemId)
        {
            // Checks the boost item and both use lists; a single occurrence anywhere is enough.
            return (int)useBoostItemId == itemId || useBattleItemIdList.Contains(itemId) || useGimmickItemIdList.Contains(itemId);
        }

        public bool IsGimmickSuccessUseItem()
        {
            // True when any gimmick item was recorded, regardless of the gimmick results stored by
            // SetGimmickResult.
            return useGimmickItemIdList.Any();
        }

        public bool IsJallalioActiveCount(int count)
        {
            // Inclusive lower bound: count 0 always passes, and 3 recorded uses pass for 3 but
            // fail for 4.
            return count <= useActiveSkillList.Count;
        }

        public bool IsJallalioBurstCount(int count)
        {
            // Counts every recorded burst entry, whichever unit or skill it came from.
            return count <= useJallalioBurstAndFromUnitList.Count;
        }

        public bool IsNotUseJallalioActionAndBurst()
        {
            return useJallalioBurstAndFromUnitList.Count == 0;
        }

        public bool IsUnitUseJallalioActionOrBurst(int unitId, int skillId)
        {
            // Both fields must match the same entry: skillId against Item1 and unitId against
            // Item2.
            foreach (Tuple<ObscuredInt, ObscuredInt> t in useJallalioBurstAndFromUnitList)
            {
                if ((int)t.Item1 == skillId && (int)t.Item2 == unitId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsGimmickNoFailed()
        {
            return (int)gimmickFailCount == 0;
        }

        public bool IsNoneStatusAilmentByGimmick()
        {
            return statusAilmentListByGimmick.Count == 0;
        }

        public bool IsTargetEnemyKill(int enemyId)
        {
            return killEnemyIdList.Contains(enemyId);
        }

        public bool IsKillAtSameTime(int count)
        {
            // Exact match against the largest recorded simultaneous kill count, so a maximum of 4
            // fails a rule asking for 3.
            return count == (int)killAtSameTimeCount;
        }

        public bool IsNoDead()
        {
            return deadUnitIdList.Count == 0;
        }

        public bool IsNoDamage()
        {
            return (int)totalDamage == 0;
        }

        public bool IsTotalDamageLessThan(int value)
        {
            // Inclusive: a total of 500 passes for 500 and fails for 499.
            return value >= (int)totalDamage;
        }

        public bool IsNoContine()
        {
            return (int)continueCount == 0;
        }

        public bool IsUseContinue()
        {
            return (int)continueCount > 0;
        }

        public bool IsBattleCountLessThan(int count)
        {
            // Inclusive: 3 recorded battles pass for 3 and fail for 2.
            return count >= (int)battleCount;
        }

        public bool IsClearTime(float value1)
        {
            // Upper bound only, inclusive. The two-argument overload checks a range instead.
            return (float)clearTime <= value1;
        }

        public bool IsNoUseItem()
        {
            // Only battle and gimmick items count, so a boost item alone still counts as no use.
            return (useBattleItemIdList.Count + useGimmickItemIdList.Count) == 0;
        }

        public List<Tuple<int, int>> GetWaveResultList
        {
            get
            {
                // Builds a new list of plain ints on each read, so callers can change it without
                // touching the recorded data.
                List<Tuple<int, int>> list = new List<Tuple<int, int>>();

                foreach (Tuple<ObscuredInt, ObscuredInt> t in waveResultList)
                {
                    list.Add(new Tuple<int, int>(t.Item1, t.Item2));
                }

                return list;
            }
        }

        public List<Tuple<int, int>> GetUseItemList
        {
            get
            {
                // Gathers battle ids, then gimmick ids, then the boost id, and merges repeats into
                // (id, count) pairs in first-seen order. Battle uses of 3 and 3 plus boost item 3
                // give one pair, (3, 3).
                List<int> idList = new List<int>();
                if (!useBattleItemIdList.IsNullOrNotAny())
                {
                    useBattleItemIdList.ForEach(id => idList.Add(id));
                }
                if (!useGimmickItemIdList.IsNullOrNotAny())
                {
                    useGimmickItemIdList.ForEach(id => idList.Add(id));
                }
                // 0 means no boost item was set, so it is left out of the count.
                if ((int)useBoostItemId != 0)
                {
                    idList.Add(useBoostItemId);
                }
                if (idList.IsNullOrNotAny())
                {
                    return new List<Tuple<int, int>>();
                }
                //Tuple<itemId, count>
                return idList.GroupBy(id => id).Select(group => new Tuple<int, int>(group.Key, group.Count())).ToList();
            }
        }

        public List<int> GetUseActiveSkillList
        {
            get
            {
                // Copies each obscured id into a new plain list, one entry per recorded use,
                // duplicates kept.
                List<int> list = new List<int>();
                foreach (ObscuredInt i in useActiveSkillList)
                {
                    list.Add(i);
                }

                return list;
            }
        }

        public List<Tuple<int, int>> GetUseJallalioBurstList
        {
            get
            {
                // Entries stay in recording order as (skill id, unit id).
                List<Tuple<int, int>> list = new List<Tuple<int, int>>();
                foreach (Tuple<ObscuredInt, ObscuredInt> t in useJallalioBurstAndFromUnitList)
                {
                    list.Add(new Tuple<int, int>(t.Item1, t.Item2));
                }

                return list;
            }
        }

        public float GetClearTime
        {
            get
            {
                // Converts the obscured value back to a plain float on each read.
                return this.clearTime;
            }
        }

        public int GetScorePoint(QuestScore master)
        {
            // Categories not handled by the switch leave achieved false, so such a rule scores 0.
            bool achieved = false;
            switch ((ScoreCategory)master.score_category)
            {
                case ScoreCategory.ClearTime:
                    // val_1 is the lower and val_2 the upper bound, both cast to float and both
                    // inclusive.
                    achieved = IsClearTime((float)master.val_1, (float)master.val_2);
                    break;
                case ScoreCategory.WarningLv:
                    achieved = IsWarningLv(master.val_1);
                    break;
                case ScoreCategory.QuestMissionCountMoreThan:
                    achieved = IsQuestMissionCountMoreThan(master.val_1);
                    break;
                case ScoreCategory.NoSupportUnit:
                    achieved = IsNoSupport();
                    break;
                case ScoreCategory.DesignationPair:
                    achieved = IsDesignationPair(master.val_1, master.val_2);
                    break;
                case ScoreCategory.UnitInDeck:
                    achieved = IsUnitInDeck(master.val_1);
                    break;
                case ScoreCategory.TargetItemUse:
                    achieved = IsTargetItemUse(master.val_1);
                    break;
                case ScoreCategory.GimmickSuccessUseItem:
                    achieved = IsGimmickSuccessUseItem();
                    break;
                case ScoreCategory.ActiveSkillCount:
                    achieved = IsJallalioActiveCount(master.val_1);
                    break;
                case ScoreCategory.JallalioActionCount:
                    // JallalioActionCount and JallalioBurstCount both run IsJallalioBurstCount
                    // with val_1.
                    achieved = IsJallalioBurstCount(master.val_1);
                    break;
                case ScoreCategory.JallalioBurstCount:
                    achieved = IsJallalioBurstCount(master.val_1);
                    break;
                case ScoreCategory.NotUseJallalioActionAndBurst:
                    achieved = IsNotUseJallalioActionAndBurst();
                    break;
                case ScoreCategory.UnitUseJallalioActionOrBurst:
                    // val_1 is passed as the unit id and val_2 as the skill id, the reverse of the
                    // stored tuple order.
                    achieved = IsUnitUseJallalioActionOrBurst(master.val_1, master.val_2);
                    break;
                case ScoreCategory.GimmickNoneFailed:
                    achieved = IsGimmickNoFailed();
                    break;
                case ScoreCategory.NoneStatusAilmentByGimmick:
                    achieved = IsNoneStatusAilmentByGimmick();
                    break;
                case ScoreCategory.TargetEnemyKill:
                    achieved = IsTargetEnemyKill(master.val_1);
                    break;
                case ScoreCategory.KillAtSameTime:
                    achieved = IsKillAtSameTime(master.val_1);
                    break;
                case ScoreCategory.NoDead:
                    achieved = IsNoDead();
                    break;
                case ScoreCategory.NoDamage:
                    achieved = IsNoDamage();
                    break;
                case ScoreCategory.TotalDamageLessThan:
                    achieved = IsTotalDamageLessThan(master.val_1);
                    break;
                case ScoreCategory.NoContinue:
                    achieved = IsNoContine();
                    break;
                case ScoreCategory.UseContinue:
                    achieved = IsUseContinue();
                    break;
                case ScoreCategory.WarningLvLessThan:
                    achieved = IsWarningLvLessThan(master.val_1);
                    break;
                case ScoreCategory.CharacterInDeck:
                    achieved = IsCharacterInDeck(master.val_1);
                    break;
            }
            // The rule's full score is given on success, with no partial points.
            return achieved ? master.score : 0;
        }
    }
}
