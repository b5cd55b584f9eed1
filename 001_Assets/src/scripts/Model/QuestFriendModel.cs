/*
 * Pairs a friend's UI model with the friend_skill_id that the UnitSkill master holds for that
 * friend's unit, looked up once at construction.
 */
using Jallalio.Master;
using Jallalio.UI;

namespace Jallalio.Quest.Model
{
    public class QuestFriendModel
    {
        public int FriendSkillId { get; private set; }
        public FriendUserUIModel FriendModel { get; private set; }

        public QuestFriendModel(FriendUserUIModel friendModel)
        {
            FriendModel = friendModel;
            FriendSkillId = UnitSkill.Get(friendModel.FriendUnitId).friend_skill_id;
        }
    }
}
