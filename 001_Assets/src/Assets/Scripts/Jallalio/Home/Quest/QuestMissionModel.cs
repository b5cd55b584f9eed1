/*
 * Resolves a quest's three missions from master data, together with the description text for each
 * mission's category. The constructor and Update share one path: look up the quest, then each
 * mission by the quest's mission IDs, then each description by that mission's category, and
 * finally copy out the description strings.
 */
using Jallalio.Master;
using UnityEngine;

namespace Jallalio
{
    public class QuestMissionModel
    {
        public QuestMissionModel(int quest_id)
        {
            Update(quest_id);
        }
 
        public int QuestId { get; private set; }
        public Master.Quest Quest { get; private set; }
        public QuestMission QuestMission1 { get; private set; }
        public QuestMission QuestMission2 { get; private set; }
        public QuestMission QuestMission3 { get; private set; }
        private QuestMissionDescription QuestMissionDescription1 { get; set; }
        private QuestMissionDescription QuestMissionDescription2 { get; set; }
        private QuestMissionDescription QuestMissionDescription3 { get; set; }
        public string Description1 { get; private set; }
        public string Description2 { get; private set; }
        public string Description3 { get; private set; }


        public void Update(int quest_id)
        {
            // Passing the same quest ID again skips every lookup. Because QuestId starts at 0,
            // constructing with quest_id 0 leaves all the other properties unset.
            if (QuestId == quest_id)
            {
                return;
            }

            QuestId = quest_id;
            Quest = Master.Quest.Get(quest_id);


            // Missions must be resolved before descriptions, because each description is keyed by
            // its mission's category rather than by the mission ID.
            QuestMission1 = QuestMission.Get(Quest.quest_mission_id_1);
            QuestMission2 = QuestMission.Get(Quest.quest_mission_id_2);
            QuestMission3 = QuestMission.Get(Quest.quest_mission_id_3);

            QuestMissionDescription1 = QuestMissionDescription.Get(QuestMission1.mission_category);
            QuestMissionDescription2 = QuestMissionDescription.Get(QuestMission2.mission_category);
            QuestMissionDescription3 = QuestMissionDescription.Get(QuestMission3.mission_category);

            Description1 = QuestMissionDescription1.description;
            Description2 = QuestMissionDescription2.description;
            Description3 = QuestMissionDescription3.description;

        }
    }
}
