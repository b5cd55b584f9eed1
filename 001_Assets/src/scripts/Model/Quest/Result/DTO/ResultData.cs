/*
 * Data holders for the quest result screen: reward resources, the three mission results, the level
 * and exp bar animation data, score entries, and the deck's units. Most are plain containers
 * filled in their constructors. The few with logic are FirstGetCount, the deck member count, and
 * ScoreDTO, which builds its description from the score master.
 */
using System;
using System.Collections.Generic;

namespace Jallalio.Quest.Result.DTO
{
    public class ResourceModel
    {
        public readonly int resourceType;
        public readonly int resourceId;
        public readonly int resourceValueId;
        public readonly Int32 amount;

        public ResourceModel(int resourceType, int resourceId, int resourceValueId, Int32 amount)
        {
            this.resourceType = resourceType;
            this.resourceId = resourceId;
            this.resourceValueId = resourceValueId;
            this.amount = amount;
        }
    }

    /// <summary>
    /// Adds to a resource whether it came from a mission reward. DropUniqueId stays settable after
    /// construction, unlike the inherited fields.
    /// </summary>
    public class ClearResourceDTO : ResourceModel
    {
        public readonly bool isMissionReward;
        public int DropUniqueId { get; set; }

        public ClearResourceDTO(int resourceType, int resourceId, int resourceValueId, Int32 amount, bool isMissionReward) : base(resourceType, resourceId, resourceValueId, amount)
        {
            this.isMissionReward = isMissionReward;
        }

        public ClearResourceDTO(ResourceModel model, bool isMissionReward) : base(model.resourceType, model.resourceId, model.resourceValueId, model.amount)
        {
            this.isMissionReward = isMissionReward;
        }
    }

    public class QuestMissionDTO
    {
        public bool IsSuccess { get; }
        public bool IsAlreadySuccess { get; }

        public string Description { get; }
        
        public QuestMissionDTO(bool isSuccess, bool isAlready, string description)
        {
            IsSuccess = isSuccess;
            IsAlreadySuccess = isAlready;
            Description = description;
        }
    }

    /// <summary>
    /// Holds exactly three missions, and all three must be non-null before FirstGetCount is read.
    /// </summary>
    public class QuestMissionListDTO
    {
        public QuestMissionDTO QuestMission1 { get; }

        public QuestMissionDTO QuestMission2 { get; }

        public QuestMissionDTO QuestMission3 { get; }

        public QuestMissionListDTO(QuestMissionDTO dto_1, QuestMissionDTO dto_2, QuestMissionDTO dto_3)
        {
            this.QuestMission1 = dto_1;
            this.QuestMission2 = dto_2;
            this.QuestMission3 = dto_3;
        }

        /// <summary>
        /// Counts missions succeeded now that had not succeeded before. For (success, not before),
        /// (success, before) and (fail, not before) the result is 1.
        /// </summary>
        public int FirstGetCount
        {
            get
            {
                int count = 0;
                if (this.QuestMission1.IsSuccess && !this.QuestMission1.IsAlreadySuccess)
                {
                    count++;
                }

                if (this.QuestMission2.IsSuccess && !this.QuestMission2.IsAlreadySuccess)
                {
                    count++;
                }

                if (this.QuestMission3.IsSuccess && !this.QuestMission3.IsAlreadySuccess)
                {
                    count++;
                }

                return count;
            }
        }
    }

    /// <summary>
    /// バーグラフ演出データ
    /// </summary>
    public class SimulateData
    {
        public int currentExp;
        public int addExp;
        public int maxLevelExp;
        public int[] sections;
        public int currentFriendlyLv;

        /// <summary>
        /// currentLv defaults to 0 for bars that have no friendship level.
        /// </summary>
        public SimulateData(int current, int add, int max, int[] sections, int currentLv = 0)
        {
            currentExp = current;
            addExp = add;
            maxLevelExp = max;
            this.sections = sections;
            currentFriendlyLv = currentLv;
        }
    }

    /// <summary>
    /// リザルト演出データ
    /// </summary>
    public class ResultSimulateModel
    {
        public SimulateData userExpData;
        public SimulateMemberData[] memberData;

        /// <summary>
        /// Member slots are always stored as a three-element array in argument order, and null
        /// entries are kept.
        /// </summary>
        public ResultSimulateModel(SimulateData userExp, SimulateMemberData member1, SimulateMemberData member2, SimulateMemberData member3)
        {
            userExpData = userExp;
            memberData = new SimulateMemberData[] { member1, member2, member3 };
        }
    }

    /// <summary>
    /// バディ演出データ
    /// </summary>
    public class SimulateMemberData
    {
        public SimulateData mainUnit;
        public SimulateData subUnit;
        public SimulateData friendly;
        public int mainUnitCharacterId;
        public int subUnitCharacterId;
        public int friendlyId;
        public bool isPopupFriendlyRelease;
        public int afterFriendlyLv;

        /// <summary>
        /// The release popup flag starts false. The character ids, friendly id and later level stay
        /// 0 until they are assigned.
        /// </summary>
        public SimulateMemberData(SimulateData main, SimulateData sub, SimulateData friendly)
        {
            mainUnit = main;
            this.subUnit = sub;
            this.friendly = friendly;
            this.isPopupFriendlyRelease = false;
        }
    }

    /// <summary>
    /// The entries, total and rank are filled separately through their setters, and the total is
    /// not computed from scoreList.
    /// </summary>
    public class TotalScoreDTO
    {
        public List<ScoreDTO> scoreList = new List<ScoreDTO>();
        public int TotalScore { get; private set; }
        public ScoreRank ScoreRank { get; private set; }

        public void AddScore(ScoreDTO dto)
        {
            this.scoreList.Add(dto);
        }

        public void SetTotalScore(int totalScore)
        {
            this.TotalScore = totalScore;
        }

        public void SetScoreType(ScoreRank scoreRank)
        {
            this.ScoreRank = scoreRank;
        }
    }

    public class ScoreDTO
    {
        public Master.QuestScore master;
        public string description;
        public int value;
        public bool isClear;

        /// <summary>
        /// Leaves every field at its default, so master is null and description is null.
        /// </summary>
        public ScoreDTO() { }

        /// <summary>
        /// The description is built by setting up the shared generator with this master and then
        /// generating. The value is copied from master.score.
        /// </summary>
        public ScoreDTO(Master.QuestScore master, bool isClear)
        {
            this.master = master;
            this.isClear = isClear;
            this.description = ScoreDescriptionGenerator.Instance.SetUp(master).Generate();
            this.value = master.score;
        }
    }

    public class UnitDTO
    {
        public string name;
        public int level;
        public string avatarName;
        public int unitId;
        public int characterId;

        public UnitDTO(string name, int level, string avatarName, int unitId, int characterId)
        {
            this.name = name;
            this.level = level;
            this.avatarName = avatarName;
            this.unitId = unitId;
            this.characterId = characterId;
        }
    }

    public class MemberDTO
    {
        public UnitDTO mainUnit;
        public UnitDTO subUnit;
        public int? friendlyId;

        public MemberDTO(UnitDTO main, UnitDTO sub, int? friendlyId = null)
        {
            this.mainUnit = main;
            this.subUnit = sub;
            this.friendlyId = friendlyId;
        }

        /// <summary>
        /// A sub unit without a main unit still counts as None, because Single and Pair both
        /// require mainUnit.
        /// </summary>
        public DeckMemberCount GetDeckMemberCount 
        {
            get {
                if (mainUnit != null && subUnit != null) return DeckMemberCount.Pair;
                if (mainUnit != null) return DeckMemberCount.Single;
                return DeckMemberCount.None;
            }
        }
    }

    public class DeckDTO
    {
        private readonly MemberDTO member1;
        private readonly MemberDTO member2;
        private readonly MemberDTO member3;

        public DeckDTO(MemberDTO member1, MemberDTO member2, MemberDTO member3)
        {
            this.member1 = member1;
            this.member2 = member2;
            this.member3 = member3;
        }
        
        /// <summary>
        /// Returns a new array on every read, so changes to that array do not reach the DTO.
        /// </summary>
        public MemberDTO[] members => new[] {member1, member2, member3};
    }
}
