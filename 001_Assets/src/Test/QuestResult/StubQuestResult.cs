/*
 * Builds one fully populated quest result with fixed values and no external input. Init creates
 * the instance and fills it in order: a three-member deck, level, gold, friend point and stamina
 * before/after pairs, simulation data, a total score with one entry, three missions, and finally
 * the clear resources. ClearResourceDTOs assembles the reward and drop lists from small factory
 * methods, each of which returns a new Resource on every call. Every call to Init yields a
 * separate object graph, so a caller may change one result without affecting another.
 */
using Spy.Common;
using Spy.Quest;
using Jallalio.Quest.Result.DTO;

namespace Jallalio.Quest.Result
{
    public class StubQuestResult
    {
        /// <summary>
        /// Init never assigns this field, so every instance carries this initializer value as its
        /// quest name.
        /// </summary>
        public string questName = "(仮)ミッション名";
        public DeckDTO deck;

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
        public ResultSimulateModel resultSimulateModel;
        public float clearTime;
        public TotalScoreDTO totalScore;
        public QuestMissionListDTO questMissionList;
        public ResponseClear clearResources;

        /// <summary>
        /// Each id is passed twice to UnitDTO, once as a number and once through ToString as a
        /// string.
        /// </summary>
        private static int mainUnit1 = 311001001;
        private static int mainUnit2 = 311002001;
        private static int mainUnit3 = 311003001;
        private static int subUnit1 = 311004001;
        private static int subUnit3 = 311006001;

        public static StubQuestResult Init()
        {
            var stub = new StubQuestResult();

            // The last argument runs 1, 2, 3, 4, 6 and matches each variable's suffix; no unitDTO5
            // is built.
            var unitDTO1 = new UnitDTO("もも1", 1, mainUnit1.ToString(), mainUnit1, 1);
            var unitDTO2 = new UnitDTO("もも2", 1, mainUnit2.ToString(), mainUnit2, 2);
            var unitDTO3 = new UnitDTO("もも3", 1, mainUnit3.ToString(), mainUnit3, 3);
            var unitDTO4 = new UnitDTO("もも4", 1, subUnit1.ToString(), subUnit1, 4);
            var unitDTO6 = new UnitDTO("もも6", 1, subUnit3.ToString(), subUnit3, 6);

            // Member 2 gets null for both its sub unit and its third argument, so the deck has one
            // member without a sub; the others pass 1 and 2.
            MemberDTO mainMemberDTO1 = new MemberDTO(unitDTO1, unitDTO4, 1);
            MemberDTO mainMemberDTO2 = new MemberDTO(unitDTO2, null, null);
            MemberDTO mainMemberDTO3 = new MemberDTO(unitDTO3, unitDTO6, 2);

            stub.deck = new DeckDTO(mainMemberDTO1, mainMemberDTO2, mainMemberDTO3);

            // Level stays at 1, while stamina and its maximum both rise from 100 to 102.
            stub.currentUserLv = 1;
            stub.afterUserLv = 1;
            stub.currentGold = 1000000;
            stub.addGold = 9999;
            stub.currentFriendPoint = 999;
            stub.addFriendPoint = 100;
            stub.currentStamina = 100;
            stub.afterStamina = 102;
            stub.currentStaminaMax = 100;
            stub.afterStaminaMax = 102;
            // This literal equals mainUnit1, so the result icon shows the same unit as deck member
            // 1.
            stub.icon_unit_id = 311001001;
            stub.clearTime = 95.5f;

            // In every SimulateData built here, the third argument equals the last element of its
            // threshold array (17700, 2500 and 100).
            int[] commonThresholds = new int[] { 0, 100, 2200, 7900, 17700 };
            var overallData = new SimulateData(0, 130, 17700, commonThresholds, 0);

            int[] damageThresholds = new int[] { 0, 200, 500, 1000, 1700, 2500 };
            int[] surviveThresholds = new int[] { 0, 31, 50, 100 };
            // Six separate instances are built from identical arguments, so no two members share
            // one SimulateData object.
            var mainPlayer1Damage = new SimulateData(0, 400, 2500, damageThresholds, 0);
            var mainPlayer2Damage = new SimulateData(0, 400, 2500, damageThresholds, 0);
            var mainPlayer3Damage = new SimulateData(0, 400, 2500, damageThresholds, 0);
            var subPlayer1Damage = new SimulateData(0, 400, 2500, damageThresholds, 0);
            var subPlayer3Damage = new SimulateData(0, 400, 2500, damageThresholds, 0);
            var subPlayer6Damage = new SimulateData(0, 400, 2500, damageThresholds, 0);
            var mainPlayer1Survive = new SimulateData(0, 10, 100, surviveThresholds, 0); // 　生存秒数※0ではなく10秒から
            // The survive ranges chain: member 1 covers (0, 10), member 2 (10, 11) and member 3
            // (11, 13), and each first argument equals the previous member's second.
            var mainPlayer2Survive = new SimulateData(10, 11, 100, surviveThresholds, 0);
            var mainPlayer3Survive = new SimulateData(11, 13, 100, surviveThresholds, 0);

            // Each member bundles main damage, sub damage and survive data in that order; members
            // 2 and 3 take the sub data named 3 and 6.
            var data1 = new SimulateMemberData(mainPlayer1Damage, subPlayer1Damage, mainPlayer1Survive);
            var data2 = new SimulateMemberData(mainPlayer2Damage, subPlayer3Damage, mainPlayer2Survive);
            var data3 = new SimulateMemberData(mainPlayer3Damage, subPlayer6Damage, mainPlayer3Survive);
            // The overall data comes first, then the three members in deck order.
            stub.resultSimulateModel = new ResultSimulateModel(overallData, data1, data2, data3);

            // The total is 10000 with rank B.
            var total = new TotalScoreDTO();
            total.SetTotalScore(10000);
            total.SetScoreType(ScoreRank.B);

            // The only score entry has the value 10000, the same as the total, so this one entry
            // makes up the whole score.
            var score = new ScoreDTO() 
            {
                description = "hogehoge",
                value = 10000,
                isClear = true
            };
            total.AddScore(score);

            stub.totalScore = total;

            // All three missions are built with the same flags (true, false) and differ only in
            // their text.
            var mission1 = new QuestMissionDTO(true, false, "100秒以内でクリア");
            var mission2 = new QuestMissionDTO(true, false, "戦闘不能にならずにクリア");
            var mission3 = new QuestMissionDTO(true, false, "コンティニューせずにクリア");

            var missionList = new QuestMissionListDTO(mission1, mission2, mission3);
            stub.questMissionList = missionList;
            // Clear resources are assigned last, after every other field is set.
            stub.clearResources = ClearResourceDTOs();
            return stub;
        }

        /// <summary>
        /// The lists are filled with collection-initializer syntax and no new, which in C# calls
        /// Add on the list the property already holds, so ResponseClear must create both lists
        /// itself. The result has 4 mission rewards and 15 drops, 8 of them Gold, and Unit and
        /// Recipe each appear twice with identical ids.
        /// </summary>
        private static ResponseClear ClearResourceDTOs()
        {
            return new ResponseClear()
            {
                MissionCompleteRewardList =
                {
                    Crystal(),
                    Unit(),
                    Unit(),
                    Item()
                },
                DropList =
                {
                    Item(),
                    Gold(),
                    Gold(),
                    Gold(),
                    Gold(),
                    Gold(),
                    Gold(),
                    Gold(),
                    Item(),
                    Weapon(),
                    Weapon(),
                    Gold(),
                    Recipe(),
                    Stamina(),
                    Recipe()
                }
            };
        }

        /// <summary>
        /// Resource type 4, id 0, amount 100; like every factory below, it returns a fresh object,
        /// so list entries never share an instance.
        /// </summary>
        private static Resource Gold()
        {
            return new Resource()
            {
                ResourceType = 4,
                ResourceId = 0,
                ResourceValueId = 0,
                Amount = 100
            };
        }

        /// <summary>
        /// Type 3 with the same id as mainUnit1 and amount 1.
        /// </summary>
        private static Resource Unit()
        {
            return new Resource()
            {
                ResourceType = 3,
                ResourceId = 311001001,
                ResourceValueId = 0,
                Amount = 1
            };
        }

        /// <summary>
        /// Type 2, one piece of a fixed id.
        /// </summary>
        private static Resource Weapon()
        {
            return new Resource()
            {
                ResourceType = 2,
                ResourceId = 201010101,
                ResourceValueId = 0,
                Amount = 1
            };
        }

        private static Resource Item()
        {
            return new Resource()
            {
                ResourceType = 1,
                ResourceId = 101040201,
                ResourceValueId = 0,
                Amount = 1
            };
        }

        private static Resource Recipe()
        {
            return new Resource()
            {
                ResourceType = 7,
                ResourceId = 701070401,
                ResourceValueId = 0,
                Amount = 1
            };
        }

        /// <summary>
        /// Type 5 with id 0 and amount 10.
        /// </summary>
        private static Resource Stamina()
        {
            return new Resource()
            {
                ResourceType = 5,
                ResourceId = 0,
                ResourceValueId = 0,
                Amount = 10
            };
        }

        /// <summary>
        /// Type 6 with id 2 and amount 100.
        /// </summary>
        private static Resource Crystal()
        {
            return new Resource()
            {
                ResourceType = 6,
                ResourceId = 2,
                ResourceValueId = 0,
                Amount = 100
            };
        }
    }
}
