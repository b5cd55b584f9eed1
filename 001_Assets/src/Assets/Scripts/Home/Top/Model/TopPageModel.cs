/*
 * Carries top page state from preparation to display: the home unit IDs, the achievement IDs to
 * unlock, the server ban data, and one talk group per home unit.
 */
using System.Collections.Generic;
using Jallalio.Networking;
using Jallalio.Home.Top.UI;

namespace Jallalio.Home.Model
{
    public class TopPageModel
    {
        public int UnitIdOne { get; set; }
        public int UnitIdTwo { get; set; }
        public int[] UnlockedGamecenterAchievementIds { get; set; }

        public Spy.Mypage.ResponseIndex.Types.TUserBan t_user_ban;

        public List<UnitTalkGroupModel> UnitTalkGroupModels { get; set; } = new List<UnitTalkGroupModel>();
    }
}
