/*
 * Derives levels, experience tables, stats, gold, experience gains and stamina recovery from
 * numeric curves and master data. The table builders fit a power curve scale·L^x + offset, with x
 * = n/100, through two pinned points. LevelExpInfo and GetExpToNextLevel read arrays of running
 * totals, where entry i is the total at which level i ends. CalcParam and CalcGold use the same
 * curve for single values. The unit helpers combine Parameter values looked up through Master and
 * LocalUser.
 */
using Jallalio.Model;
using System;
using System.Linq;
using UnityEngine;

namespace Jallalio
{
    public static class Calculator
    {
        /// <summary>
        /// Returns (level, experience still needed, progress from 0 to 1 within the level). Level i
        /// covers totals from sections[i-1] up to but not including sections[i]. For example,
        /// sections {0,100,250,...} with current 150 stops at i = 2 and gives (2, 100, about 0.33).
        /// </summary>
        public static Tuple<int, int, float> LevelExpInfo(int current, int[] totalExpSections)
        {
            if (totalExpSections.IsNullOrNotAny())
            {
                Debug.LogError("要素がない");
                return new Tuple<int, int, float>(0, 0, 0);
            }

           int to_next_level_exp = 0;
           int current_level = 0;
           float current_level_exp_rate = 0;
           int? next_nullable_lv_exp = null;

            // Zero experience is handled up front as level 1 with no progress. It reads index 1,
            // so the array needs at least two entries.
            if (current == 0)
            {
                to_next_level_exp = totalExpSections[1]; //currentと同じ
                current_level = 1;
                current_level_exp_rate = 0F;
            }
            else if (current >= totalExpSections.Last())
            {
                to_next_level_exp = 0;
                current_level = totalExpSections.Count();
                current_level_exp_rate = 1F;
            }
            else
            {
                // どこで切れるか
                for (int i = 0; i < totalExpSections.Length; i++)
                {
                    var v = totalExpSections.ElementAt(i);

                    // 手持ちの経験値よりあったところ
                    if (current <= v - 1)
                    {
                        current_level = i;
                        next_nullable_lv_exp = v;
                        break;
                    }
                }

                // ギブアップ
                if (next_nullable_lv_exp != null)
                {
                    to_next_level_exp = (int)next_nullable_lv_exp - current;

                    var current_lv_exp = totalExpSections.ElementAt(current_level - 1);
                    current_level_exp_rate = Mathf.InverseLerp(current_lv_exp, (int)next_nullable_lv_exp, current);
                }
            }
            return new Tuple<int, int, float>(
                   current_level,
                   to_next_level_exp,
                   current_level_exp_rate
            );
        }
        #region ステータス計算
        /// <summary>
        /// ユニットのパラメータを計算
        /// </summary>
        /// <param name="unitID"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static Parameter UnitParameterByLevel(int unitID, int level)
        {
            // The stat values are computed inside the Parameter constructor from this master
            // record and the level.
            var unit = Master.Unit.Get(unitID);
            //base_para + 指数関数(lv) = 現在の数値 - base_paraと変化
            var param = new Parameter(unit, level);
            return param;
        }

        /// <summary>
        /// xの値は「(0～100の整数)/100」で調整する
        ///   </summary>
        /// <returns></returns>
        public static int CalcParam(int currentLevel, int minParam, int maxParam, int n)
        {
            float x = n / (float)100;
            int level = 0;
            int max = 100000000;
            int min = 1;

            //lv: 0 <  x < 1
            //min: 1
            //max: 100000000
            //n: 50
            //x: 0.5
            double scale = (level - max) / (Math.Pow(min, x) - Math.Pow(100, x));
            double offset = level - scale * Math.Pow(min, x);
            double xn = (scale * System.Math.Pow(currentLevel, x) + offset);

            // miminとmaxの間、なってないから補正
            int res = Mathf.CeilToInt((float)(minParam + (maxParam - minParam) * xn / max));
            return res;
        }

        /// <summary>
        /// 各レベルによって必要な経験値をリストにして返す
        /// どのレベルが何以下なのか管理する為の配列
        /// </summary>
        /// <param name="minParam"></param>
        /// <param name="maxParam"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int[] CalcExpSections(int minParam, int maxParam, int n)
        {
            float x = n / (float)100;
            int min = 2;
            int maxLv = 100;

            double pow = Math.Pow(min, x);
            // Fits scale and offset so that the curve passes through minParam at level 2 and
            // maxParam at level 100.
            double scale = (minParam - maxParam) / (pow - Math.Pow(maxLv, x));
            double offset = minParam - scale * pow;

            int[] list = new int[maxLv];
            list[0] = 0;
            list[1] = minParam;
            // Entry i holds the curve at i + 1, rounded up, so entries 1 and 99 equal the pinned
            // ends. With n = 100, minParam 100 and maxParam 9900 the curve is 100·L − 100, which
            // gives 0, 100, 200, ..., 9800, 9900.
            for (int i = min; i < maxLv - 1; i++)
            {
                int xn = (int)(Math.Ceiling(scale * Math.Pow(i + 1, x) + offset));
                list[i] = xn;
            }

            list[maxLv - 1] = maxParam;

            return list;
        }

        /// <summary>
        /// Uses the same curve as CalcExpSections, but each entry is the running total of the
        /// per-level values, so that example becomes 0, 100, 300, 600 and so on. The sums are held
        /// in an int and must fit its range.
        /// </summary>
        public static int[] CalcTotalExpSections(int minParam, int maxParam, int n)
        {
            float x = n / (float)100;
            int min = 2;
            int maxLv = 100;

            double pow = Math.Pow(min, x);
            double scale = (minParam - maxParam) / (pow - Math.Pow(maxLv, x));
            double offset = minParam - scale * pow;

            int[] list = new int[maxLv];

            int total = 0;
            list[0] = total;
            total += minParam;
            list[1] = total;
            for (int i = min; i < maxLv - 1; i++)
            {
                int xn = (int)(Math.Ceiling(scale * Math.Pow(i + 1, x) + offset));
                total += xn;
                list[i] = total;
            }

            // The final entry adds maxParam itself rather than a curve value.
            total += maxParam;
            list[maxLv - 1] = total;
            return list;
        }

        /// <summary>
        /// 各レベルによって必要な経験値をリストにして返す
        /// どのレベルが何以下なのか管理する為の配列
        /// </summary>
        /// <param name="minParam"></param>
        /// <param name="maxParam"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int[] CalcTotalExpSectionsSetMaxLv(int maxLv, int minParam, int maxParam, int n)
        {
            float x = n / (float)100;
            int min = 2;

            double pow = Math.Pow(min, x);
            // The curve is pinned at level 2 and at maxLv instead of 100, giving a table with
            // maxLv entries. maxLv must be at least 2; with exactly 2 the loop is skipped and the
            // last entry becomes minParam + maxParam.
            double scale = (minParam - maxParam) / (pow - Math.Pow(maxLv, x));
            double offset = minParam - scale * pow;

            int[] list = new int[maxLv];

            int total = 0;
            list[0] = total;
            total += minParam;
            list[1] = total;
            for (int i = min; i < maxLv - 1; i++)
            {
                int xn = (int)(Math.Ceiling(scale * Math.Pow(i + 1, x) + offset));
                total += xn;
                list[i] = total;
            }

            total += maxParam;
            list[maxLv - 1] = total;
            return list;
        }

        /// <summary>
        /// Subtracts the experience already held from the running total at currentLevel. For
        /// example, level 2 with totals[2] = 300 and 150 exp returns 150. Level 100 or higher
        /// returns 0, and any array length other than 100 logs an error and returns 0.
        /// </summary>
        public static int GetExpToNextLevel(int currentLevel, int currentExp, int[] expTotalSections)
        {
            //リストの作りによって変わる場合あり
            //エラー範囲内
            if (currentLevel >= 100)
            {
                // 最大Lvだったら経験値は0
                return 0;
            }

            //配列指定
            if (expTotalSections.Length == 100)
            {
                var lvTotalExp = expTotalSections[currentLevel];
                var lv = lvTotalExp - currentExp;
                return lv;
            }
            else
            {
                Debug.LogError(string.Format("配列数が足りない : Length = {0}", expTotalSections.Length));
                return 0;
            }
        }
        #endregion


        /// <summary>
        /// ゴールドを計算する
        /// </summary>
        /// <param name="currentLevel"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int CalcGold(int currentLevel, int min, int max, int n)
        {
            float x = n / (float)100;
            int max_param = 2;
            int min_param = 100;

            // Despite their names, max_param (2) and min_param (100) are the pinned levels: level
            // 2 yields min and level 100 yields max.
            double s = (min - max) / (Math.Pow(max_param, x) - Math.Pow(min_param, x));
            double o = min - s * Math.Pow(max_param, x);
            var xn = (s * System.Math.Pow(currentLevel, x) + o);

            var res = Mathf.CeilToInt((float)xn);
            // The result is then rounded up to the next multiple of 100, so 1234 becomes 1300
            // while 1200 stays as it is.
            var mod = res % 100;
            if (mod != 0)
            {
                res += (100 - mod);
            }
            return res;
        }

        /// <summary>
        /// 支度システム計算
        /// 個体値とレベルからパラメータを割り出す
        /// </summary>
        /// <param name="main"></param>
        /// <param name="sub"></param>
        /// <returns></returns>
        public static Parameter CalcUnitTotalParameter(UserUnitModel main, UserUnitModel sub)
        {
            // Adds 5% of the sub unit's total to the main unit's total through Parameter's + and *
            // operators.
            return main.GetTotalParameter + sub.GetTotalParameter * 0.05f;
        }

        public static Parameter CalcUnitTotalParameter(int main_unit_id, int sub_unit_id)
        {
            // Both units are looked up in the local user's data and passed to the overload above.
            var mainUser = LocalUser.Instance.FindUnit(main_unit_id);
            var subUesr = LocalUser.Instance.FindUnit(sub_unit_id);

            return CalcUnitTotalParameter(mainUser, subUesr);
        }

        public static int CalcUnitBattlePower(Parameter parameter)
        {
            return parameter.attack + parameter.defense + parameter.speed;
        }

        /// <summary>
        /// 取得経験値計算
        /// </summary>
        /// <param name="item_id"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static int CalcExp(int item_id, int style)
        {
            var itemunit = Master.ItemUnitExp.Get(item_id);

            // The style bonus applies when the item's effective_style equals style or equals 99.
            // For example, add_exp 100 with EffectRate 1.5 gives 150; with no match the plain
            // add_exp is returned.
            if (((int)itemunit.effective_style == style) || ((int)itemunit.effective_style == 99))
            {
                return Mathf.RoundToInt((float)(itemunit.add_exp * itemunit.EffectRate));
            }

            return itemunit.add_exp;

        }

        /// <summary>
        /// 有効レート
        /// 補正かかってない場合は1
        /// </summary>
        /// <param name="item_id"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public static float CalcStyleRate(int item_id, int style)
        {
            var itemunit = Master.ItemUnitExp.Get(item_id);

            // Uses the same match as CalcExp, so the rate returned is the factor that CalcExp
            // applied.
            if (((int)itemunit.effective_style == style) || ((int)itemunit.effective_style == 99))
            {
                return itemunit.EffectRate;
            }

            return 1;
        }

        public static int CalcRecoverStamina(Master.ItemStamina master)
        {

            int recover_amount = 0;
            // recover_type 1 restores a flat amount. Type 2 restores add_stamina percent of max
            // stamina, rounded up, so 25 with a max of 50 gives 13. Any other type restores 0.
            if (master.recover_type == 1)
            {
                recover_amount = master.add_stamina;
            }
            else if (master.recover_type == 2)
            {
                recover_amount = (int)System.Math.Ceiling(LocalUser.Instance.MaxStamina.Value * (master.add_stamina / 100f));
            }

            return recover_amount;
        }

    }
}
