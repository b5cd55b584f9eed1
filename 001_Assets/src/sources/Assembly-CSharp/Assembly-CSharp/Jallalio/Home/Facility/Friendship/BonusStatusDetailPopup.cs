/*
 * Popup listing a character's friendship bonuses: one section for the current bonus totals and one
 * for each upcoming level. Each section is built from a content prefab under the viewport.
 * Sections with no bonus and no story unlock are left out. Init separately fills Pairs with each
 * FriendlyStatusType value and its display string.
 */
using System;
using System.Linq;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Facility.Friendship
{

    public class BonusStatusDetailPopup : PopupBase
    {
        [SerializeField]
        private Button btnConfirm = null;

        [SerializeField]
        private Transform ViewPortParent = null;
        public Tuple<int, string>[] Pairs { get; private set; }

        public static BonusStatusDetailPopup Create()
        {
            var path = $"Prefabs/UI/Facility/Friendship/{nameof(BonusStatusDetailPopup)}";
            return UICreator.CreatePopup<BonusStatusDetailPopup>(path);
        }

        public IObservable<Unit> OnConfirm
        {
            // Fires on the confirm button or on the popup's own close event, so callers handle
            // both with one subscription.
            get { return btnConfirm.OnClickAsObservable().Merge(OnRaiseCloseEvent); }
        }

        public void Init()
        {
            var kinds = Enum.GetValues(typeof(FriendlyStatusType));
            Pairs = new Tuple<int, string>[kinds.Length];
            int index = 0;
            foreach (FriendlyStatusType e in kinds)
            {
                Pairs[index++] = new Tuple<int, string>((int) e, e.GetString());
            }
        }

        // 現在のキャラのボーナス値群
        public void SetCurrentBonusStatus(Parameter currentBonus, System.Collections.Generic.List<Tuple<int, int[]>> nextLvupBonus, System.Collections.Generic.Dictionary<int, int> advDict)
        {
            // Packs the current totals in the order hp, attack, defense, speed, search, for the
            // same method the per-level arrays go through.
            var bonus = new[] { currentBonus.hp, currentBonus.attack, currentBonus.defense, currentBonus.speed, currentBonus.search };
            SetStatusDetail(WordManager.GetWord("friendship_current_bonus_status"), bonus, false);

            foreach (var bonusDict in nextLvupBonus)
            {
                // Item1 is the level. It fills the title format, and it marks a story unlock when
                // advDict has that level as a key.
                var isUnlock = advDict.ContainsKey(bonusDict.Item1);
                SetStatusDetail(string.Format(WordManager.GetWord("friendship_next_release_bonus_status"), bonusDict.Item1), bonusDict.Item2, isUnlock);
            }
        }

        private void SetStatusDetail(string title ,int[] bonusStatus, bool isUnlockAdv)
        {
            // 何れのボーナス値も無く開放していない場合は表示しない
            if (bonusStatus.Where(x => x != 0).Count() == 0 && !isUnlockAdv) return;

            // Reached only when some bonus is non-zero or a story unlocks. For example,
            // {0,0,0,0,0} with no unlock returns early, while {0,5,0,0,0} gets a section.
            var content = StatusPopupDetailContent.Create(this.ViewPortParent);
            content.SetContentTitle(title);
            content.SetBonusStatusContent(bonusStatus, isUnlockAdv);
        }
    }
}
