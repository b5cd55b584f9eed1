/*
 * Works out which of a quest's three missions the finished run met, from the run's ScoreEvent and
 * the mission master data. All public routes go through IsSuccess, which uses the mission category
 * to pick a ScoreEvent check. GetMissionQuestDTO also joins the player's earlier clear flags, so
 * the result screen can tell first-time clears apart.
 */
using System;
using Jallalio.Quest.Result.DTO;

namespace Jallalio.Quest.Result
{
    public static class QuestMissionCalculator
    {
        /// <summary>
        /// クエストミッションの成功数を取得
        /// </summary>
        public static int GetMissionQuestSuccessCount(ScoreEvent scoreEvent, int quest_id)
        {
            // Sums the three flags, so the result is always between 0 and 3.
            var tuple = GetMissionQuestResult(scoreEvent, quest_id);

            int mission_clear_count = 0;

            if (tuple.Item1) mission_clear_count++;
            if (tuple.Item2) mission_clear_count++;
            if (tuple.Item3) mission_clear_count++;

            return mission_clear_count;
        }
        /// <summary>
        /// クエストリザルトのミッションの結果を返す（1つ目のミッション、2つ目のミッション、3つ目のミッションの順）
        /// </summary>
        public static Tuple<bool, bool, bool> GetMissionQuestResult(ScoreEvent scoreEvent, int quest_id)
        {
            // Expects the quest and its three mission ids to exist in the master, because the
            // lookups are used without null checks.
            var trgMasterQuest = Master.Quest.Get(quest_id);

            var questMissionId1 = trgMasterQuest.quest_mission_id_1;
            var questMissionId2 = trgMasterQuest.quest_mission_id_2;
            var questMissionId3 = trgMasterQuest.quest_mission_id_3;

            var missionMaster1 = Master.QuestMission.Get(questMissionId1);
            var missionMaster2 = Master.QuestMission.Get(questMissionId2);
            var missionMaster3 = Master.QuestMission.Get(questMissionId3);

            Tuple<bool, bool, bool> tuple = new Tuple<bool, bool, bool>(
                     IsSuccess(scoreEvent, missionMaster1),
                     IsSuccess(scoreEvent, missionMaster2),
                     IsSuccess(scoreEvent, missionMaster3)
                 );
            return tuple;
        }

        /// <summary>
        /// Past clear flags come from the local user's quest record. With no record, all three are
        /// false, so every mission succeeded in this run counts as a first clear in FirstGetCount.
        /// </summary>
        public static QuestMissionListDTO GetMissionQuestDTO(ScoreEvent questEvent, int quest_id)
        {
            var questMissionModel = new QuestMissionModel(quest_id);
            bool isCleared_1 = false;
            bool isCleared_2 = false;
            bool isCleared_3 = false;
            UserQuestModel userQuestModel = null;
            LocalUser.Instance.UserQuestList.TryGetValue(quest_id, out userQuestModel);
            if (userQuestModel != null)
            {
                isCleared_1 = userQuestModel.IsClearMission1;
                isCleared_2 = userQuestModel.IsClearMission2;
                isCleared_3 = userQuestModel.IsClearMission3;
            }
            var mission1DTO = new QuestMissionDTO(IsSuccess(questEvent, questMissionModel.QuestMission1), isCleared_1, questMissionModel.Description1);
            var mission2DTO = new QuestMissionDTO(IsSuccess(questEvent, questMissionModel.QuestMission2), isCleared_2, questMissionModel.Description2);
            var mission3DTO = new QuestMissionDTO(IsSuccess(questEvent, questMissionModel.QuestMission3), isCleared_3, questMissionModel.Description3);

            return new QuestMissionListDTO(mission1DTO, mission2DTO, mission3DTO);
        }


        /// <summary>
        /// val_1 is the threshold for the time and battle-count categories, and the skill and burst
        /// categories check for a count of 1. Any category not listed throws, so a new master
        /// category needs a case here.
        /// </summary>
        static bool IsSuccess(ScoreEvent scoreEvent, Master.QuestMission questMission)
        {
            switch ((QuestMissionCategory)questMission.mission_category)
            {
                case QuestMissionCategory.NoDead://無被弾
                    return scoreEvent.IsNoDead();
                case QuestMissionCategory.ClearTime: //クリアタイム
                    return scoreEvent.IsClearTime(questMission.val_1);
                case QuestMissionCategory.BattleCount: //戦闘回数
                    return scoreEvent.IsBattleCountLessThan(questMission.val_1);
                case QuestMissionCategory.GimmickNoFailed://ギミック無失敗
                    return scoreEvent.IsGimmickNoFailed();
                case QuestMissionCategory.NoContinue://コンティニュー無し
                    return scoreEvent.IsNoContine();
                case QuestMissionCategory.UseActiveSkill:
                    return scoreEvent.IsJallalioActiveCount(1);
                case QuestMissionCategory.UseJallalioAction:
                    return scoreEvent.IsJallalioBurstCount(1);
                case QuestMissionCategory.UseJallalioBurst:
                    return scoreEvent.IsJallalioBurstCount(1);
                case QuestMissionCategory.NoItem:
                    return scoreEvent.IsNoUseItem();
                default:
                    throw new NotImplementedException($"定義されていないCategory = {questMission.mission_category}");
            }
        }
    }
}
