/*
 * Plain data holder for the stat bonuses of one friendship level, keyed by friendly id, growth id
 * and level.
 */
namespace Jallalio.Home.Facility.Friendship
{
    public class BonusStatusByLvModel
    {
        public int FriendlyId;
        public int GrowthId;
        public int Lv;
        public int HpBonus;
        public int AttackBonus;
        public int DefenceBonus;
        public int SpeedBonus;
        public int SearchBonus;
    }
}
