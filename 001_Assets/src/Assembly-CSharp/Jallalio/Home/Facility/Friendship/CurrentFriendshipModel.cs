/*
 * Builds what the screen shows for one base character's friendship with one buddy, using master
 * tables and the local user's saved friendship. The constructor zeroes the bonus. SetData then
 * looks up the friendly and growth entries and takes the level and gauge fill from the user's
 * record. Last, it loads the bonus total and the story unlock table for that level.
 */
using System.Collections.Generic;
using Jallalio.Master;
using Jallalio.Model;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using ScrollRect = UnityEngine.UI.ScrollRect;

namespace Jallalio.Home.Facility.Friendship
{
    public class CurrentFriendshipModel
    {
        public int BaseCharacterId;
        public int BuddyCharacterId;
        public string BuddyCharacterName;

        public int FriendlyId;
        public int GrowthType;
        public int Level;
        public float ExpGagePosition;

        public Parameter BonusStatus;
        public Dictionary<int, int> UnlockLevelKeyAdvDict;
        public int NextLevelAdvQuestId;

        public CurrentFriendshipModel(int baseCharaId)
        {
            BaseCharacterId = baseCharaId;
            // Zeroed so that BonusStatus is non-null even when SetData returns early.
            BonusStatus = new Parameter(0, 0, 0, 0, 0, 0);
        }

        public void SetData(int buddyCharaId)
        {
            var friendlyEntity = CharacterFriendly.Get(BaseCharacterId, buddyCharaId);
            // On an early return, every field other than BaseCharacterId and the zero bonus keeps
            // the value it already had.
            if (friendlyEntity == null)
                return;

            var growthEntity = CharacterFriendlyGrowth.Get(friendlyEntity.growth_type);
            if (growthEntity == null)
                return;

            var friendlyModel = LocalUser.Instance.FindFriendly(friendlyEntity.friendly_id);

            FriendlyId = friendlyEntity.friendly_id;
            GrowthType = friendlyEntity.growth_type;
            BuddyCharacterId = buddyCharaId;
            BuddyCharacterName = Character.Get(buddyCharaId).name;

            // A buddy with no saved friendship record shows level 1 with an empty gauge.
            Level = 1;
            ExpGagePosition = 0;

            if (friendlyModel != null)
            {
                Level = friendlyModel.Level;
                // At the growth table's max level the gauge is drawn full (1), and no experience
                // is computed.
                if (Level == growthEntity.max_lv)
                {
                    ExpGagePosition = 1;
                }
                else
                {
                    var growth = GrowthModel.GetCharacterFriendly(growthEntity);
                    var exp = Calculator.LevelExpInfo(friendlyModel.Exp, growth.TotalValueSections);
                    ExpGagePosition = exp.Item3;
                }
            }

            BonusStatus = CharacterFriendlyStatus.GetCurrentStatusSumValueAry(GrowthType, Level);
            UnlockLevelKeyAdvDict = CharacterFriendlyAdv.GetUnlockLevelKeyAdvDict(FriendlyId, Level);

            // Zero means no story unlocks at the next level. For example, Level 3 with key 4 in
            // the dictionary takes the quest id stored under 4.
            NextLevelAdvQuestId = 0;
            if (UnlockLevelKeyAdvDict.ContainsKey(Level + 1))
            {
                NextLevelAdvQuestId = UnlockLevelKeyAdvDict[Level + 1];
            }
        }
    }
}
