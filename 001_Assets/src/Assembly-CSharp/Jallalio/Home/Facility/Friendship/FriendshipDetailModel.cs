/*
 * Prepares friendship data for each character the local user owns, except the base character,
 * keyed by buddy character id. It also collects the sorted, distinct division ids of those
 * buddies. The screen picks a buddy through GetFriendshipInfo, which records the current buddy and
 * its model. GetBonusStatusData then reads the per-level bonuses for that selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipDetailModel : IDisposable
    {
        public Dictionary<int, CurrentFriendshipModel> FriendshipDict;

        public ReactiveProperty<int?> DivisionIdRP = new ReactiveProperty<int?>();

        public FriendshipDetailModel(int baseCharacterId)
        {
            BaseCharacter = Character.Get(baseCharacterId);
            DisplayModels = Character.GetAll()
                .Where(chara => LocalUser.Instance.IsHaveCharacter(chara.character_id))
                .Where(chara => chara.character_id != baseCharacterId);

            // Distinct division ids in ascending order; for example, buddies in divisions 3, 1 and
            // 3 give [1, 3].
            DivisionIds = DisplayModels.GroupBy(chara => chara.division_id)
                .OrderBy(group => group.Key)
                .Select(group => group.Key)
                .Distinct()
                .ToArray();

            FriendshipDict = new Dictionary<int, CurrentFriendshipModel>();
            // Each buddy's model is filled once here, and later reads reuse these entries without
            // refreshing them.
            DisplayModels.ForEach(buddy =>
            {
                var friendly = new CurrentFriendshipModel(BaseCharacter.character_id);
                friendly.SetData(buddy.character_id);
                FriendshipDict.Add(buddy.character_id, friendly);
            });
        }

        public IEnumerable<Character> DisplayModels { get; private set; }

        public CurrentFriendshipModel CurrentFriendshipInfo { get; private set; }

        public Character BaseCharacter { get; private set; }
        public Character BuddyCharacter { get; private set; }
        public int[] DivisionIds { get; private set; }

        // prefabに所持している絆情報を渡す
        public CurrentFriendshipModel GetFriendshipInfo(int characterId)
        {
            BuddyCharacter = Character.Get(characterId);
            // The id must be a key of FriendshipDict, so passing the base character or an unowned
            // character throws KeyNotFoundException.
            CurrentFriendshipInfo = FriendshipDict[characterId];
            return CurrentFriendshipInfo;
        }

        public List<Tuple<int, int[]>> GetBonusStatusData()
        {
            // GetFriendshipInfo must have run first, because this reads CurrentFriendshipInfo.
            return CharacterFriendlyStatus.GetBonusStatusAryByLv(
                CurrentFriendshipInfo.GrowthType,
                CurrentFriendshipInfo.Level);
        }

      public void Dispose()
      {
        DivisionIdRP.Dispose();
      }
  }
}
