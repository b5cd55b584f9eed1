/*
 * Three model types for items and stats. ItemModel pairs an owned item id and amount with its Item
 * master record, its sale price and an optional availability period, and sorts items into a
 * material group and an other group by category. Parameter holds integer stats and status-effect
 * percentages built from unit, weapon or enemy master data. Parameters are combined either in
 * place (the Add methods) or into new instances (the +, - and * operators and CalcRate).
 * RateParameter accumulates fractional bonuses, which CalcRateValue turns into flat additions to
 * the six core stats.
 */
using System;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Model
{
    public class ItemModel
    {
        public readonly int id;
        public readonly int sell_price;
        /// <summary>
        /// Master row fetched once in the constructor. IsAvailableSell, IsMaterial and IsOther read
        /// it later instead of looking the item up again.
        /// </summary>
        public readonly Item master;
        /// <summary>
        /// These stay at default(DateTime) when the master date text is absent or cannot be parsed.
        /// </summary>
        public readonly DateTime startDate;
        public readonly DateTime endDate;

        /// <summary>
        /// The only mutable field. Update overwrites it rather than adding to it.
        /// </summary>
        public int amount;

        public ItemModel(int id, int amount)
        {
            // The master record must exist for this id, because its fields are read immediately
            // below.
            master = Item.Get(id);
            this.id = id;
            this.amount = amount;
            sell_price = master.sell_price;
            // The TryParse result is discarded. On failure the out field is set to
            // DateTime.MinValue, which IsLimited treats as having no end date. Parsing follows the
            // current culture's date format.
            DateTime.TryParse(master.start_at, out startDate);
            DateTime.TryParse(master.end_at, out endDate);
        }

        public void Update(int amount)
        {
            this.amount = amount;
        }

        public bool IsLimited()
        {
            // An item counts as limited only when end_at parsed to a date later than
            // DateTime.MinValue. A missing or unparsable end_at returns false.
            return endDate > default(DateTime);
        }

        public bool IsAvailableSell()
        {
            // Reads the price from the master row rather than the cached sell_price field. Both
            // come from the same record, so they agree.
            return master.sell_price > 0;
        }

        public bool IsMaterial()
        {
            // A category in neither this list nor the IsOther list makes both IsMaterial and
            // IsOther return false.
            ItemType itemType = (ItemType)master.item_category;
            return itemType == ItemType.RecipeMaterial
                || itemType == ItemType.UnitExp
                || itemType == ItemType.EvolveMaterial
                || itemType == ItemType.BoardMaterial;
        }

        public bool IsOther()
        {
           ItemType itemType = (ItemType)master.item_category;
            return itemType == ItemType.RecoverStamina
                || itemType == ItemType.BoostItem
                || itemType == ItemType.BoostWeapon
                || itemType == ItemType.GachaTicket
                || itemType == ItemType.ReleaseScenario;
        }
    }

    /// <summary>
    /// Integer stat block. The setters are private, so values change only through the constructors,
    /// the Update overloads, the Add methods and CalcRateValue. Percent fields hold whole-number
    /// percentages.
    /// </summary>
    public class Parameter
    {
        public int hp { get; private set; }
        public int sp { get; private set; }
        public int attack { get; private set; }
        public int defense { get; private set; }
        public int speed { get; private set; }
        public int search { get; private set; }
        public int critical_per { get ; private set; }
        public int resist_paralysis_per { get; private set; }
        public int resist_faint_per { get; private set; }
        public int resist_dark_per { get; private set; }
        public int resist_poison_per { get; private set; }
        public int resist_lock_per { get; private set; }
        public int resist_taunt_per { get; private set; }
        public int resist_counter_per { get; private set; }
        public int give_paralysis_per { get; private set; }
        public int give_faint_per { get; private set; }
        public int give_dark_per { get; private set; }
        public int give_poison_per { get; private set; }
        public int give_lock_per { get; private set; }
        public int give_taunt_per { get; private set; }
        public int give_counter_per { get; private set; }

        /// <summary>
        /// All fields stay 0. ZeroParameter and CalcRateValue build on this.
        /// </summary>
        public Parameter()
        {
        }

        public Parameter(Unit unit, int currentLevel)
        {
            // The growth row chosen by the unit's growth type must exist, because its fields are
            // read for each scaled stat.
            var growthParam = UnitGrowth.Get(unit.level_growth_type);
                        
            // Scales each stat between the unit's base and max values for the given level using
            // Calculator.CalcParam. sp is fixed at 300 and critical_per at 5 whatever the unit,
            // and every resist and give value stays 0.
            hp = Calculator.CalcParam(currentLevel, unit.hp, unit.hp_max, growthParam.hp);
            sp = 300;
            attack = Calculator.CalcParam(currentLevel, unit.attack, unit.attack_max, growthParam.attack);
            defense = Calculator.CalcParam(currentLevel, unit.defense, unit.defense_max, growthParam.defense);
            speed = Calculator.CalcParam(currentLevel, unit.speed, unit.speed_max, growthParam.speed);
            search = Calculator.CalcParam(currentLevel, unit.search, unit.search_max, growthParam.search);
            critical_per = 5;
        }

        /// <summary>
        /// Copies the weapon's flat bonuses. The resist and give values stay 0.
        /// </summary>
        public Parameter(Weapon weapon)
        {
            hp = weapon.hp;
            sp = weapon.sp;
            attack = weapon.attack;
            defense = weapon.defense;
            speed = weapon.speed;
            search = weapon.search;
            critical_per = weapon.critical_per;
        }

        /// <summary>
        /// Sets only the six core stats. critical_per and the resist and give values stay 0.
        /// </summary>
        public Parameter (int hp, int sp, int attack, int defense, int speed, int search)
        {
            this.hp = hp;
            this.sp = sp;
            this.attack = attack;
            this.defense = defense;
            this.speed = speed;
            this.search = search;
        }

        /// <summary>
        /// Full constructor. The operators call it so that every field survives arithmetic.
        /// </summary>
        public Parameter(
            int hp, int sp, int attack, int defense, int speed, int search, 
            int critical_per,
            int resist_paralysis_per, int resist_faint_per, int resist_dark_per, int resist_poison_per, int resist_lock_per, int resist_taunt_per, int resist_counter_per,
            int give_paralysis_per, int give_faint_per, int give_dark_per, int give_poison_per, int give_lock_per, int give_taunt_per, int give_counter_per)
        {
            this.hp = hp;
            this.sp = sp;
            this.attack = attack;
            this.defense = defense;
            this.speed = speed;
            this.search = search;
            this.critical_per = critical_per;
            this.resist_paralysis_per = resist_paralysis_per;
            this.resist_faint_per = resist_faint_per;
            this.resist_dark_per = resist_dark_per;
            this.resist_poison_per = resist_poison_per;
            this.resist_lock_per = resist_lock_per;
            this.resist_taunt_per = resist_taunt_per;
            this.resist_counter_per = resist_counter_per;
            this.give_paralysis_per = give_paralysis_per;
            this.give_faint_per = give_faint_per;
            this.give_dark_per = give_dark_per;
            this.give_poison_per = give_poison_per;
            this.give_lock_per = give_lock_per;
            this.give_taunt_per = give_taunt_per;
            this.give_counter_per = give_counter_per;
        }

        public Parameter(EnemyDetail enemy, int lv)
        {
            // Enemies scale with a fixed growth value of 100 instead of a growth table row. search
            // is never set and stays 0.
            var temp = 100;
            hp = Calculator.CalcParam(lv, enemy.hp, enemy.max_hp, temp);
            sp = Calculator.CalcParam(lv, enemy.sp, enemy.max_sp, temp);
            attack = Calculator.CalcParam(lv, enemy.attack, enemy.max_attack, temp);
            defense = Calculator.CalcParam(lv, enemy.defense, enemy.max_defense, temp);
            speed = Calculator.CalcParam(lv, enemy.speed, enemy.max_speed, temp);
            critical_per = enemy.critical_per;
        }

        public static Parameter ZeroParameter()
        {
            return new Parameter();
        }

        /// <summary>
        /// Replaces the six core stats. Percent fields are left untouched.
        /// </summary>
        public void Update(int hp, int sp, int attack, int defense, int speed, int search)
        {
            this.hp = hp;
            this.sp = sp;
            this.attack = attack;
            this.defense = defense;
            this.speed = speed;
            this.search = search;
        }

        /// <summary>
        /// Replaces critical_per and the seven resist values. The give values are left as they are.
        /// </summary>
        public void Update(int critical_per, int resist_paralysis_per, int resist_faint_per, int resist_dark_per, int resist_poison_per, int resist_lock_per, int resist_taunt_per, int resist_counter_per)
        {
            this.critical_per = critical_per;
            this.resist_paralysis_per = resist_paralysis_per;
            this.resist_faint_per = resist_faint_per;
            this.resist_dark_per = resist_dark_per;
            this.resist_poison_per = resist_poison_per;
            this.resist_lock_per = resist_lock_per;
            this.resist_taunt_per = resist_taunt_per;
            this.resist_counter_per = resist_counter_per;
        }

        /// <summary>
        /// Each single-field add changes this instance in place, and a negative value lowers the
        /// stat.
        /// </summary>
        public void AddHP(int add)
        {
            hp += add;
        }

        public void AddSP(int add)
        {
            sp += add;
        }

        public void AddAttack(int add)
        {
            attack += add;
        }

        public void AddDefense(int add)
        {
            defense += add;
        }

        public void AddSpeed(int add)
        {
            speed += add;
        }

        public void AddSearch(int add)
        {
            search += add;
        }

        public void AddCritical(int add)
        {
            critical_per += add;
        }

        public void AddResistParalysis(int add)
        {
            resist_paralysis_per += add;
        }

        public void AddResistDark(int add)
        {
            resist_dark_per += add;
        }

        public void AddResistPoison(int add)
        {
            resist_poison_per += add;
        }

        public void AddResistLock(int add)
        {
            resist_lock_per += add;
        }

        public void AddResistCounter(int add)
        {
            resist_counter_per += add;
        }


        public void AddGiveParalysis(int add)
        {
            give_paralysis_per += add;
        }

        public void AddGiveFaint(int add)
        {
            give_faint_per += add;
        }

        public void AddGiveDark(int add)
        {
            give_dark_per += add;
        }

        public void AddGivePoison(int add)
        {
            give_poison_per += add;
        }

        public void AddGiveLock(int add)
        {
            give_lock_per += add;
        }

        public void AddGiveTaunt(int add)
        {
            give_taunt_per += add;
        }

        public void AddGiveCounter(int add)
        {
            give_counter_per += add;
        }


        /// <summary>
        /// Adds every field of the argument into this instance and returns this, so calls can
        /// chain, as in total.Add(a).Add(b). The argument itself is not changed.
        /// </summary>
        public Parameter Add(Parameter add)
        {
            hp += add.hp;
            sp += add.sp;
            attack += add.attack;
            defense += add.defense;
            speed += add.speed;
            search += add.search;
            critical_per += add.critical_per;
            resist_paralysis_per += add.resist_paralysis_per;
            resist_faint_per += add.resist_faint_per;
            resist_dark_per += add.resist_dark_per;
            resist_poison_per += add.resist_poison_per;
            resist_lock_per += add.resist_lock_per;
            resist_taunt_per += add.resist_taunt_per;
            resist_counter_per += add.resist_counter_per;
            give_paralysis_per += add.give_paralysis_per;
            give_faint_per += add.give_faint_per;
            give_dark_per += add.give_dark_per;
            give_poison_per += add.give_poison_per;
            give_lock_per += add.give_lock_per;
            give_taunt_per += add.give_taunt_per;
            give_counter_per += add.give_counter_per;

            return this;
        }

        public Parameter CalcRate(RateParameter rateParam)
        {
            // param starts as this, but += calls operator + and rebinds param to a new object. The
            // receiver is left unchanged, and a fresh Parameter is returned. Example: attack 200
            // with attack_rate 0.15 returns attack 230.
            var param = this;
            param += CalcRateValue(rateParam);
            return param;
        }

        public Parameter CalcRateValue(RateParameter rateParam)
        {
            // The result holds only the extra amount per core stat, each truncated toward zero by
            // the int cast. For example, hp 105 at rate 0.1 adds 10, not 10.5. critical_per and
            // the resist and give values of the result stay 0, so rates never affect them.
            var temp = new Parameter();
            temp.hp = (int)(hp * rateParam.hp_rate);
            temp.sp += (int)(sp * rateParam.sp_rate);
            temp.attack += (int)(attack * rateParam.attack_rate);
            temp.defense += (int)(defense * rateParam.defense_rate);
            temp.speed += (int)(speed * rateParam.speed_rate);
            temp.search += (int)(search * rateParam.search_rate);
            return temp;
        }

        public static Parameter operator +(Parameter z, Parameter w)
        {
            // Field-by-field sum into a new object. Neither operand is modified.
            return new Parameter(
              z.hp + w.hp, z.sp + w.sp, z.attack + w.attack, z.defense + w.defense, z.speed + w.speed, z.search + w.search, 
              z.critical_per + w.critical_per, 
              z.resist_paralysis_per + w.resist_paralysis_per, z.resist_faint_per + w.resist_faint_per, z.resist_dark_per + w.resist_dark_per, z.resist_poison_per + w.resist_poison_per, z.resist_lock_per + w.resist_lock_per, z.resist_taunt_per + w.resist_taunt_per, z.resist_counter_per + w.resist_counter_per,
              z.give_paralysis_per + w.give_paralysis_per, z.give_faint_per + w.give_faint_per, z.give_dark_per + w.give_dark_per, z.give_poison_per + w.give_poison_per, z.give_lock_per + w.give_lock_per, z.give_taunt_per + w.give_taunt_per, z.give_counter_per + w.give_counter_per
            );
        }

        public static Parameter operator -(Parameter z, Parameter w)
        {
            // Field-by-field difference into a new object. Any field can come out negative when w
            // exceeds z.
            return new Parameter(
              z.hp - w.hp, z.sp - w.sp, z.attack - w.attack, z.defense - w.defense, z.speed - w.speed, z.search - w.search,
              z.critical_per - w.critical_per,
              z.resist_paralysis_per - w.resist_paralysis_per, z.resist_faint_per - w.resist_faint_per, z.resist_dark_per - w.resist_dark_per, z.resist_poison_per - w.resist_poison_per, z.resist_lock_per - w.resist_lock_per, z.resist_taunt_per - w.resist_taunt_per, z.resist_counter_per - w.resist_counter_per,
              z.give_paralysis_per - w.give_paralysis_per, z.give_faint_per - w.give_faint_per, z.give_dark_per - w.give_dark_per, z.give_poison_per - w.give_poison_per, z.give_lock_per - w.give_lock_per, z.give_taunt_per - w.give_taunt_per, z.give_counter_per - w.give_counter_per
            );
        }

        public static Parameter operator *(Parameter z, double w)
        {
            // Scales every field, then truncates toward zero: speed 15 at w = 0.5 gives 7.5,
            // stored as 7. A result of -7.5 would be stored as -7.
            return new Parameter(
              (int)(z.hp * w), (int)(z.sp * w), (int)(z.attack * w), (int)(z.defense * w), (int)(z.speed * w), (int)(z.search * w),
              (int)(z.critical_per * w),
              (int)(z.resist_paralysis_per * w), (int)(z.resist_faint_per * w), (int)(z.resist_dark_per * w), (int)(z.resist_poison_per * w), (int)(z.resist_lock_per * w), (int)(z.resist_taunt_per * w), (int)(z.resist_counter_per * w),
              (int)(z.give_paralysis_per * w), (int)(z.give_faint_per * w), (int)(z.give_dark_per * w), (int)(z.give_poison_per * w), (int)(z.give_lock_per * w), (int)(z.give_taunt_per * w), (int)(z.give_counter_per * w)
            );
        }

    }

    /// <summary>
    /// Fractional stat bonuses that start at 0 and are summed, not multiplied. Two +0.1 attack
    /// bonuses give 0.2, so 200 attack gains 40 through CalcRateValue rather than the 42 a
    /// compounding scheme would give.
    /// </summary>
    public class RateParameter
    {
        public float hp_rate { get; private set; }
        public float sp_rate { get; private set; }
        public float attack_rate { get; private set; }
        public float defense_rate { get; private set; }
        public float speed_rate { get; private set; }
        public float search_rate { get; private set; }

        public RateParameter ()
        {
        }

        /// <summary>
        /// Rates are fractions, such as 0.1 for +10%, because CalcRateValue multiplies the stat by
        /// them directly.
        /// </summary>
        public void AddHP(float add)
        {
            hp_rate += add;
        }

        public void AddSP(float add)
        {
            sp_rate += add;
        }

        public void AddAttack(float add)
        {
            attack_rate += add;
        }

        public void AddDefense(float add)
        {
            defense_rate += add;
        }

        public void AddSpeed(float add)
        {
            speed_rate += add;
        }

        public void AddSearch(float add)
        {
            search_rate += add;
        }

        /// <summary>
        /// Adds each rate of the argument into this instance. The argument is unchanged.
        /// </summary>
        public void Add(RateParameter add)
        {
            hp_rate += add.hp_rate;
            sp_rate += add.sp_rate;
            attack_rate += add.attack_rate;
            defense_rate += add.defense_rate;
            speed_rate += add.speed_rate;
            search_rate += add.search_rate;
        }
    }
}
