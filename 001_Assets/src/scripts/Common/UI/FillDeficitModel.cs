/*
 * Works out the gold shortfall for a purchase and how many crystals cover it. It reads the user's
 * current gold and crystal totals once, in the constructor, so later changes to those totals are
 * not reflected.
 */
using UnityEngine;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class FillDeficitModel
    {
        public int BeforeGold;
        public int AfterGold;
        public int NotEnoughGold;
        public int NeedCrystal;

        public int BeforeCrystal;
        public int AfterCrystal;

        public readonly string GoldSuffix;
        public readonly string CrystalSuffix;

        public FillDeficitModel(int needGold)
        {
            BeforeGold = LocalUser.Instance.Gold.Value;
            AfterGold = BeforeGold - needGold;

            // Worked example: 250 gold and a cost of 1000 give AfterGold -750 and NotEnoughGold
            // 750. NeedCrystal is then 8, because 7.5 is rounded up.
            NotEnoughGold = Mathf.Abs(AfterGold);

            GoldSuffix = CountSuffix.Get(4, 0, 0).name;
            CrystalSuffix = CountSuffix.Get(6, 0, 0).name;

            //Mathf.CeilToIntで切り上げを実行する
            NeedCrystal = Mathf.CeilToInt(NotEnoughGold * 0.01f); // ゴールドは1対100で結晶になる
            BeforeCrystal = LocalUser.Instance.CrystalTotal.Value;
            AfterCrystal = BeforeCrystal - NeedCrystal;
        }
    }
}
