/*
 * Fills in a profile panel with the user's name, id, rank label and value, a unit card, a friend
 * unit with its name, icon and friend skill, and a comment. Each setter writes one part of the
 * panel on its own, so callers may set them in any order. The name, id and rank setters skip
 * fields left unassigned, while the unit, friend and comment setters expect their fields to be
 * wired. Show and Hide switch the whole GameObject on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Master;

namespace Jallalio.Home.Profile.UI
{
    public class ProfileView : MonoBehaviour
    {
        [SerializeField]
        private Text userName = null;

        [SerializeField]
        private Text userId = null;

        [SerializeField]
        private Text userRankText = null;

        [SerializeField]
        private Text userRankValue = null;

        [SerializeField]
        private FriendUnitIcon iconFriend = null;

        [SerializeField]
        private Text txtSkillName = null;

        [SerializeField]
        private Text txtSkillDescription = null;

        [SerializeField]
        private Text txtUnitName = null;

        [SerializeField]
        protected Text txtComment = null;

        [SerializeField]
        private Jallalio.UI.UnitCard unitCard = null;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetUserId(int id)
        {
            if (userId != null)
            {
                // The localized "profile_uid" word is used as a format string with the id as its
                // first argument, so the word needs a {0} placeholder for the id to appear.
                userId.text = string.Format(WordManager.GetWord("profile_uid"), id);
            }
        }

        public void SetUserName(string userName)
        {
            if (this.userName != null)
            {
                this.userName.text = userName;
            }
        }

        public void SetRankText(string text)
        {
            if (userRankText != null)
            {
                userRankText.text = text;
            }
        }

        public void SetUserRank(int rank)
        {
            if (userRankValue != null)
            {
                userRankValue.text = rank.ToString();
            }
        }

        public void SetUnitCard(int unitId)
        {
            unitCard.SetUnit(unitId, true);
        }

        public void SetFriendUnit(int unitId, int rarity)
        {
            // Three master lookups run in turn. The unit gives the displayed name, the UnitSkill
            // row for the same id gives friend_skill_id, and that id picks the Skill whose name
            // and description are shown.
            Master.Unit unit = Master.Unit.Get(unitId);
            txtUnitName.text = unit.Name;

            iconFriend.SetFriendIcon(unitId, rarity);

            UnitSkill unitSkill = Jallalio.Master.UnitSkill.Get(unitId);
            Master.Skill skill = Master.Skill.Get(unitSkill.friend_skill_id);

            txtSkillName.text = skill.name;
            txtSkillDescription.text = skill.description;
        }

        public void SetComment(string comment)
        {
            txtComment.text = comment;
        }
    }
}
