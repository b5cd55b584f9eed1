/*
 * Builds the data a quest result screen shows, either copied from a stub or derived from a quest
 * model plus the server's clear response. The live constructor first reads the current gold,
 * friend points, stamina, level and exp from LocalUser. It then takes the after values from the
 * response, so every gain is an after minus a current. Helper methods turn unit, friendly and user
 * exp into SimulateData for progress display, and merge mission rewards and drops into
 * ClearResourceDTOs. UpdateUser runs last to write the response into LocalUser, so all
 * before-values must be read ahead of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Spy.Quest;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Quest.Result;
using DTO = Jallalio.Quest.Result.DTO;

namespace Jallalio.Quest
{

    public class QuestResultModel
    {
        // データ表示用
        public DTO.DeckDTO deck;
        /// <summary>
        /// The current* fields hold values read before the clear; the after* and add* fields hold
        /// values from the response or gains computed against those current values.
        /// </summary>
        public int currentUserLv;
        public int afterUserLv;
        public int currentGold;
        public int addGold;
        public int currentFriendPoint;
        public int addFriendPoint;
        public int currentStamina;
        public int afterStamina;
        public int currentStaminaMax;
        public int afterStaminaMax;
        public int icon_unit_id;
        public DTO.ResultSimulateModel resultSimulateModel;
        public float clearTime;
        public DTO.TotalScoreDTO totalScore;
        public DTO.QuestMissionListDTO questMissionList;
        public DTO.ClearResourceDTO[] clearResources;
        public List<int> existUnitIdList;
        public List<int> existRecipeIdList;
        public bool isUnlockSpyFrame;
        public bool isUnlockSpy;
        public bool isUnlockLvup;
        public bool isUnlockBoard;
        public bool isUnlockEvent;
        public string questName;
        /// <summary>
        /// Only the live constructor sets this; with the stub or default constructor it stays null.
        /// </summary>
        public ResponseClear ClearResponse { get; private set; }

        public QuestResultModel()
        {
            // Nothing
        }

        /// <summary>
        /// Fills the fields from a stub. The recipe and unit id lists are left empty and all unlock
        /// flags stay false.
        /// </summary>
        public QuestResultModel(Jallalio.Quest.Result.StubQuestResult stub)
        {
            deck = stub.deck;
            currentGold = stub.currentGold;
            addGold = stub.addGold;
            currentUserLv = stub.currentUserLv;
            afterUserLv = stub.afterUserLv;
            currentFriendPoint = stub.currentFriendPoint;
            addFriendPoint = stub.addFriendPoint;
            currentStamina = stub.currentStamina;
            afterStamina = stub.afterStamina;
            currentStaminaMax = stub.currentStaminaMax;
            afterStaminaMax = stub.afterStaminaMax;
            icon_unit_id = stub.icon_unit_id;
            clearTime = stub.clearTime;
            resultSimulateModel = stub.resultSimulateModel;
            totalScore = stub.totalScore;
            questMissionList = stub.questMissionList;
            // Runs the same aggregation the live constructor uses, so stub drops are grouped and
            // summed the same way.
            clearResources = CreateClearResources(stub.clearResources).ToArray();
            existRecipeIdList = new List<int>();
            existUnitIdList = new List<int>();
            questName = stub.questName;
        }

        public QuestResultModel(Quest.Model.QuestModel model, ResponseClear responseClear)
        {
            deck = CreateDeckDTO(model.Deck);

            // Kept for later readers; the fields below are derived from this response now.
            ClearResponse = responseClear;

            // These reads must happen before UpdateUser at the end of the constructor, or the
            // after and current values would match and every gain would be zero.
            currentGold = LocalUser.Instance.Gold.Value;
            currentFriendPoint = LocalUser.Instance.FriendPoint.Value;
            currentStamina = LocalUser.Instance.CurrentStamina.Value;
            currentStaminaMax = LocalUser.Instance.MaxStamina.Value;
            currentUserLv = LocalUser.Instance.UserLv.CurrentLv.Value;

            icon_unit_id = LocalUser.Instance.HomeUnitIdOne.Value;
            TUser tuser = responseClear.UpdateResourceResult.TUser;
            TUserWorker worker = responseClear.UpdateResourceResult.TUserWorker;
            // Gain is the response total minus the local total, e.g. 1500 after and 1200 now gives
            // 300.
            addGold = tuser.Gold - LocalUser.Instance.Gold.Value;
            addFriendPoint = tuser.FriendPoint - LocalUser.Instance.FriendPoint.Value;

            // With no worker data in the response, stamina and its cap are shown as unchanged.
            if (worker != null)
            {
                // After stamina is AddWorker plus MaxWorker, e.g. 10 and 50 give 60 with a cap of
                // 50.
                afterStamina = worker.AddWorker + worker.MaxWorker;
                afterStaminaMax = worker.MaxWorker;
            }
            else 
            {
                afterStamina = currentStamina;
                afterStaminaMax = currentStaminaMax;
            }

            // The new level is looked up from the total exp in the response through the user level
            // master.
            afterUserLv = Master.UserLv.GetByExp(tuser.Exp).lv;
            var afterTUserUnitList = responseClear.UpdateResourceResult.TUserUnitList;
            var afterTUserCharacterFriendlyList = responseClear.TUserCharacterFriendlyList;

            // Indexes 0 to 2 assume the deck has at least three members, in main, sub1, sub2
            // order.
            var afterMainSimulateMember = CreateSimulateMember(model.Deck.members[0], afterTUserUnitList, afterTUserCharacterFriendlyList);
            var afterSub1SimulateMember = CreateSimulateMember(model.Deck.members[1], afterTUserUnitList, afterTUserCharacterFriendlyList);
            var afterSub2SimulateMember = CreateSimulateMember(model.Deck.members[2], afterTUserUnitList, afterTUserCharacterFriendlyList);

            // User exp gained is the response total minus the local total before the update.
            int userExpAdd = tuser.Exp - LocalUser.Instance.UserLv.CurrentTotalExp.Value;
            var afterUserExp = CreateUserExp(userExpAdd);
            resultSimulateModel = new DTO.ResultSimulateModel(afterUserExp, afterMainSimulateMember, afterSub1SimulateMember, afterSub2SimulateMember);

            clearTime = ScoreEvent.Instance.GetClearTime;

            Master.Quest questModel = Jallalio.Master.Quest.Get(model.QuestId);
            // The score is computed from the ScoreEvent singleton's recorded data, using the score
            // id of the quest's master row.
            totalScore = ScoreCalculator.GetTotalScore(ScoreEvent.Instance, questModel.quest_score_id);

            questMissionList = QuestMissionCalculator.GetMissionQuestDTO(ScoreEvent.Instance, model.QuestId);

            // ToArray fixes the DTO instances. The lazy Select in CreateClearResources would build
            // new objects on each pass, and the DropUniqueId values set below would be lost.
            clearResources = CreateClearResources(responseClear).ToArray();

            // Pairs each weapon id in the response with its user weapon id, in response order.
            List<Tuple<int, int>> uniqueIdList = responseClear.UpdateResourceResult?.TUserWeaponList?
                .Select(tUserWeapon => new Tuple<int, int>(tUserWeapon.WeaponId, tUserWeapon.UserWeaponId))
                .ToList();

            // Each resource of type 2 takes the first pair whose first item equals its resourceId,
            // and that pair is then removed. For example, two drops with id 7 and pairs
            // (7,100),(7,101) get 100 and then 101.
            foreach (var resource in clearResources)
            {
                if(resource.resourceType != 2) continue;
                var dropTuple = uniqueIdList.FirstOrDefault(tuple => tuple.Item1 == resource.resourceId);
                resource.DropUniqueId = dropTuple.Item2;
                uniqueIdList.Remove(dropTuple);
            }

            // These id lists are captured before UpdateUser applies the response, so they reflect
            // what was held before this clear.
            existRecipeIdList = LocalUser.Instance.UserRecipeList.AllRecipeList.Select(recipe => recipe.RecipeID).ToList<int>();
            existUnitIdList = LocalUser.Instance.UserUnitList.Select(unit => unit.Key).ToList<int>();

            isUnlockSpyFrame = responseClear.IsUnlockSpyFrame;
            // Each of these flags is true only for its listed quest id when the response reports a
            // ClearCount of exactly 1.
            isUnlockSpy = model.QuestId == 10100012 && responseClear.TUserQuest.ClearCount == 1;
            isUnlockLvup = model.QuestId == 10100002 && responseClear.TUserQuest.ClearCount == 1;
            isUnlockBoard = model.QuestId == 10100006 && responseClear.TUserQuest.ClearCount == 1;
            isUnlockEvent = model.QuestId == 10100018 && responseClear.TUserQuest.ClearCount == 1;
            questName = UserQuestProgressHelper.GetQuestName(Master.Quest.Get(model.QuestId));
            // Runs last because everything above depends on LocalUser still holding the pre-clear
            // state.
            UpdateUser(responseClear);
        }

        /// <summary>
        /// The sections are the exp thresholds of the user level rows whose period includes now,
        /// sorted ascending. The cap is the exp of the MaxLv row, and the level argument is always
        /// 0.
        /// </summary>
        DTO.SimulateData CreateUserExp(int add)
        {
            int currentExp   = LocalUser.Instance.UserLv.CurrentTotalExp.Value;

            int[] expSections = Master.UserLv.GetAll().Where(m => {
                return TimeEx.IsWithInPeriod(m.start_at,m.end_at);
            }).Select(info => info.exp).OrderBy(exp => exp).ToArray();

            int afterMaxExp  = Master.UserLv.MaxLv().exp;
            return new DTO.SimulateData(currentExp, add, afterMaxExp, expSections, 0);
        }

        /// <summary>
        /// Builds one deck member's exp data. The main or sub entry stays null when its unit id is
        /// 0 or the unit is missing from the response list. The friendly entry is built only when
        /// both units exist.
        /// </summary>
        public DTO.SimulateMemberData CreateSimulateMember(DeckMemberModel member, IEnumerable<TUserUnit> afterTUserUnitList,
                                                           IEnumerable<TUserCharacterFriendly> afterTUserCharacterFriendlyList)
        {
            DTO.SimulateData mainSimulateUnit = null;
            DTO.SimulateData subSimulateUnit = null;
            DTO.SimulateData friendlySimulateUnit = null;

            int mainUnitId = member.MainUnitID;
            int subUnitId  = member.SubUnitID;

            var isExistMainUnit = mainUnitId != 0;
            var isExistSubUnit  = subUnitId  != 0;

            // friendly 以外のexp情報
            if (isExistMainUnit)
            {
                TUserUnit afterMain = afterTUserUnitList.FirstOrDefault(userUnit => userUnit.UnitId == mainUnitId);
                if (afterMain != null)
                {
                    UserUnitModel mainUserUnit = member.MainUserUnit;
                    // The gain is the response exp minus the exp in the member's unit model, e.g.
                    // 900 and 750 give 150.
                    int add = afterMain.Exp - mainUserUnit.Exp;
                    mainSimulateUnit  = CreateUnitExp(mainUserUnit, add);
                }
            }

            if (isExistSubUnit)
            {
                TUserUnit afterSub = afterTUserUnitList.FirstOrDefault(userUnit => userUnit.UnitId == subUnitId);
                if (afterSub != null)
                {
                    UserUnitModel subUserUnit = member.SubUserUnit;
                    int add = afterSub.Exp - subUserUnit.Exp;
                    subSimulateUnit = CreateUnitExp(subUserUnit, add);
                }
            }

            // friendly のexp情報
            if (isExistMainUnit && isExistSubUnit)
            {
                var mainCharacterId = member.MainUserUnit.Character.character_id;
                var subCharacterId  = member.SubUserUnit.Character.character_id;

                // The friendly id comes from the master row for this main and sub character pair.
                int friendly_id     = CharacterFriendly.Get(mainCharacterId, subCharacterId).friendly_id;
                UserCharacterFriendlyModel afterFriendlyModel = LocalUser.Instance.FindFriendly(friendly_id);

                TUserCharacterFriendly afterFriendly = afterTUserCharacterFriendlyList.Where(f => f.FriendlyId == friendly_id).FirstOrDefault();

                int currentExp = 0;
                int add = 0;
                int[] friendlyExpSections = null;
                int maxExp = 0;
                int level = 0;

                // An existing friendly record supplies its exp and level. Its cap is the section
                // at LevelLimit - 1, since LevelLimit counts from 1; a limit of 5 reads index 4.
                if (afterFriendlyModel != null)
                {
                    currentExp = afterFriendlyModel.Exp;
                    friendlyExpSections = GrowthModel.GetCharacterFriendly(afterFriendlyModel.GrowthMaster).TotalValueSections;
                    maxExp = friendlyExpSections[afterFriendlyModel.LevelLimit - 1];
                    level = afterFriendlyModel.Level;
                }
                else // character同士（労い）で１回目の場合
                {
                    // With no local record, current exp and level stay 0. The sections come from
                    // the master's growth type, and the cap comes from the response record's
                    // MaxLv.
                    var master = CharacterFriendly.Get(friendly_id);
                    var growth = CharacterFriendlyGrowth.Get(master.growth_type);
                    friendlyExpSections = GrowthModel.GetCharacterFriendly(growth).TotalValueSections;
                    maxExp = friendlyExpSections[afterFriendly.MaxLv - 1];
                }

                // If the response has no record for this friendly, the gain stays 0.
                if (afterFriendly != null)
                {
                    int afterExp = afterFriendly.Exp;
                    add = afterExp - currentExp;
                }

                friendlySimulateUnit = new DTO.SimulateData(currentExp, add, maxExp, friendlyExpSections, level);
            }

            return new DTO.SimulateMemberData(mainSimulateUnit, subSimulateUnit, friendlySimulateUnit);
        }

        /// <summary>
        /// The first SimulateData value is the unit's exp as held in the deck model, which the
        /// caller's add is measured against. The cap is the total exp at the unit's max level.
        /// </summary>
        DTO.SimulateData CreateUnitExp(UserUnitModel unit, int add)
        {
            int afterExp    = unit.Exp;
            int maxExp      = unit.LvExp.TotalExpByLevel(unit.LvExp.MaxLevel);
            int[] expSections = unit.LvExp.TotalExpSectionsByMaxLevel.ToArray();
            return new DTO.SimulateData(afterExp, add, maxExp, expSections, 0);
        }

        /// <summary>
        /// Builds one MemberDTO per deck slot, for indexes 0 to 2.
        /// </summary>
        DTO.DeckDTO CreateDeckDTO(DeckModel deckModel)
        {
            DTO.MemberDTO mainMember = CreateDeckDTO(deckModel.members[0]);
            DTO.MemberDTO sub1Member = CreateDeckDTO(deckModel.members[1]);
            DTO.MemberDTO sub2Member = CreateDeckDTO(deckModel.members[2]);

            return new DTO.DeckDTO(mainMember, sub1Member, sub2Member);
        }


        /// <summary>
        /// A slot whose main or sub unit id is 0 yields a null UnitDTO for that side. The friendly
        /// id passes through as nullable.
        /// </summary>
        DTO.MemberDTO CreateDeckDTO(DeckMemberModel memberModel)
        {
            DTO.UnitDTO mainUnit = null;
            DTO.UnitDTO subUnit  = null;
            if (memberModel.MainUnitID != 0)
            {
                mainUnit = CreateUnitDTO(memberModel.MainUserUnit);
            }
            if (memberModel.SubUnitID != 0)
            {
                subUnit = CreateUnitDTO(memberModel.SubUserUnit);
            }

            int? friendship = memberModel.GetFriendlyId;
            return new DTO.MemberDTO(mainUnit, subUnit, friendship);
        }

        DTO.UnitDTO CreateUnitDTO(UserUnitModel userUnit)
        {
            string name       = userUnit.UnitName;
            int level         = userUnit.Level;
            string avater_name = userUnit.AvatarName;
            int unit_id       = userUnit.UnitID;
            int character_id  = userUnit.Character.character_id;
            return new DTO.UnitDTO(name, level, avater_name, unit_id, character_id);
        }

        /// <summary>
        /// Mission rewards become DTOs marked true, and drops become DTOs marked false. The reward
        /// list is placed before the drop list in the result. The sequence is lazy and is built
        /// only when enumerated.
        /// </summary>
        public IEnumerable<DTO.ClearResourceDTO> CreateClearResources(ResponseClear clear)
        {
            IEnumerable<DTO.ClearResourceDTO> initialResources = null;
            IEnumerable<DTO.ClearResourceDTO> dropResources = null;
            if (!clear.MissionCompleteRewardList.IsNullOrNotAny())
            {
                initialResources = clear.MissionCompleteRewardList.Select((r) =>
                {
                    return new DTO.ClearResourceDTO(r.ResourceType, r.ResourceId, r.ResourceValueId, r.Amount, true);
                });
            }

            if (!clear.DropList.IsNullOrNotAny())
            {
                // Each call collects only drops of the given type, and returns null when there are
                // none. The order of these calls sets the order of drops in the result.
                var gold = RoundData(clear.DropList, 1);
                var stamina = RoundData(clear.DropList, 4);
                var crystal = RoundData(clear.DropList, 5);
                var eventPoint = RoundData(clear.DropList, 6);
                var item = RoundData(clear.DropList, 2);
                var weapon = RoundData(clear.DropList, 3);
                var unit = RoundData(clear.DropList, 7);
                var recipe = RoundData(clear.DropList, 10);

                var allResources = new IEnumerable<DTO.ResourceModel>[]
                    {gold, stamina, crystal, eventPoint, item, weapon, unit, recipe};
                // Types with no drops are skipped, and the rest are flattened in the array's
                // order.
                dropResources = allResources
                    .Where(elem => elem != null)
                    .SelectMany(elem => elem)
                    .Select(elem => new DTO.ClearResourceDTO(elem, false));
            }

            return initialResources.ConcatSafe(dropResources);
        }

        IEnumerable<DTO.ResourceModel> RoundData(IEnumerable<Resource> resources, int resourceType)
        {
            // Cast the int to ResourceType to choose how drops of that type are merged.
            switch ((ResourceType) resourceType)
            {
                case ResourceType.Gold:
                case ResourceType.Stamina:
                case ResourceType.Crystal:
                case ResourceType.EventPoint:
                    // Every drop of this type merges into one entry with the summed amount. Its
                    // ids come from the first drop, e.g. amounts 100 and 50 give one entry of 150.
                    var goldResources = resources.Where(source => source.ResourceType == resourceType);
                    if (goldResources.IsNullOrNotAny()) return null;
                    return goldResources.GroupBy(source => source.ResourceType)
                        .Select(group =>
                        {
                            var resource = group.ElementAtOrDefault(0);
                            var resourceId = resource.ResourceId;
                            var resourceValueId = resource.ResourceValueId;
                            var sum = group.Sum(elem => elem.Amount);
                            return new DTO.ResourceModel(resourceType, resourceId, resourceValueId, sum);
                        });

                case ResourceType.Item:
                    var itemResources = resources.Where(source => source.ResourceType == resourceType);
                    if (itemResources.IsNullOrNotAny()) return null;
                    // Items are merged per ResourceId, so each distinct item gets one entry with
                    // its amounts summed.
                    return itemResources.GroupBy(source => source.ResourceId)
                        .Select(group =>
                        {
                            var resource = group.ElementAtOrDefault(0);
                            var resourceId = resource.ResourceId;
                            var resourceValueId = resource.ResourceValueId;
                            var sum = group.Sum(elem => elem.Amount);
                            return new DTO.ResourceModel(resourceType, resourceId, resourceValueId, sum);
                        });

                case ResourceType.Weapon:
                case ResourceType.Unit:
                case ResourceType.Recipe:
                    var other = resources.Where(source => source.ResourceType == resourceType);
                    if (other.IsNullOrNotAny()) return null;
                    // These types are passed through one entry per drop, with no merging, so each
                    // stays distinct.
                    return other.Select(r =>
                    {
                        return new DTO.ResourceModel(r.ResourceType, r.ResourceId, r.ResourceValueId, r.Amount);
                    });

                default:
                    // Any type outside the listed cases throws, so a new resource type in the drop
                    // list stops the result from being built.
                    throw new NotImplementedException(
                        string.Format("想定されていない ResourceType : {0}", resourceType)
                    );
            }
        }

        /// <summary>
        /// Writes the quest status, resources, friendly list, archive list and quest record from
        /// the response into LocalUser, in that order.
        /// </summary>
        public void UpdateUser(ResponseClear response)
        {
            LocalUser localUser = LocalUser.Instance;
            localUser.Update(response.TUserQuestStatus);
            localUser.UpdateResource(response.UpdateResourceResult);
            localUser.Update(response.TUserCharacterFriendlyList);
            localUser.Update(response.TUserArchiveList);
            localUser.Update(response.TUserQuest);
        }
    }
}
