/*
 * Holds one quest's user progress from a server row: clear count, three mission flags, rank, and a
 * star count derived from the flags. The master quest row is looked up on the first access to
 * mQuest and cached.
 */
using System.Linq;
using Spy.Common;
using Jallalio.Master;

namespace Jallalio
{
    /// <summary>
    /// クエストモデルクラス
    /// </summary>
    public class UserQuestModel
    {
        public int QuestId { get; private set; }

        public int ClearCount { get; private set; }

        public bool IsClearMission1 { get; private set; }

        public bool IsClearMission2 { get; private set; }

        public bool IsClearMission3 { get; private set; }

        public int Rank { get; private set; }

        public int StarCount { get; private set; }

        public bool IsClear
        {
            // A quest counts as cleared once it has been cleared at least once.
            get { return ClearCount > 0; }
        }

        Master.Quest _mQuest;

        public Master.Quest mQuest
        {
            get
            {
                // Looks up only while the cache is empty, so a null result is tried again on the
                // next access.
                if (_mQuest == null)
                {
                    _mQuest = Master.Quest.Get(QuestId);
                }
                return _mQuest;
            }
        }


        public UserQuestModel(TUserQuest t_user_quest)
        {
            Update(t_user_quest);
        }

        public void Update(TUserQuest t_user_quest)
        {
            QuestId = t_user_quest.QuestId;
            ClearCount = t_user_quest.ClearCount;
            // The mission fields arrive as ints, and only 1 counts as cleared.
            IsClearMission1 = t_user_quest.QuestMissionId1 == 1;
            IsClearMission2 = t_user_quest.QuestMissionId2 == 1;
            IsClearMission3 = t_user_quest.QuestMissionId3 == 1;
            Rank = t_user_quest.Rank;
            // Stars equal the number of cleared missions, from 0 to 3. For example, flags true,
            // false, true give 2.
            StarCount = new[] {IsClearMission1, IsClearMission2, IsClearMission3}.Count(c => c);
        }
    }
}
