/*
 * Stores one unit's home talks as arrays: solo talks, duet talks, and both joined with solos
 * first, plus a settable talk index that stays null until it is set.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jallalio.Master;

namespace Jallalio.Home.Model
{
    /// <summary>
    /// ユニットのグループ情報
    /// </summary>
    public class UnitTalkGroupModel
    {
        public UnitTalkGroupModel(int UnitId, IEnumerable<TalkModel> SingleTalkModels, IEnumerable<TalkModel> DuetTalkModels)
        {
            this.UnitId = UnitId;
            this.SingleTalkModels = SingleTalkModels.ToArray();
            this.DuetTalkModels = DuetTalkModels.ToArray();
            // Solos come first, so with 3 solos and 2 duets, indices 0-2 are solo talks and 3-4
            // are duet talks.
            this.AllTalkModels = SingleTalkModels.Concat(DuetTalkModels).ToArray();
        }

        public int UnitId { get; private set; }
        public TalkModel[] AllTalkModels { get; private set; }
        public int? LastPlayedTalkIndex { get; set; }
        public TalkModel[] SingleTalkModels { get; private set; }
        public TalkModel[] DuetTalkModels { get; private set; }
    }
}
