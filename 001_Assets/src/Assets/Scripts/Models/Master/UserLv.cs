/*
 * Holds the user level table read from a binary stream and answers level queries from rows whose
 * start_at to end_at period includes the current time. LoadAllBinary replaces the static array
 * with all rows sorted by lv. Get, GetByExp and MaxLv filter by period on each call, while GetAll
 * returns every row.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Jallalio.Master
{
    public class UserLv
    {
        /// <summary>
        /// Reads three Int32 values, then two length-prefixed strings, in constructor order.
        /// </summary>
        public UserLv(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadString(),
                reader.ReadString()
            ) {}

        
        public UserLv(
            int lv,
            int exp,
            int max_stamina,
            string start_at,
            string end_at
        ){
            this.lv = lv;
            this.exp = exp;
            this.max_stamina = max_stamina;
            this.start_at = start_at;
            this.end_at = end_at;
        }

        public int lv { get; private set; }
        public int exp { get; private set; }
        public int max_stamina { get; private set; }
        public string start_at { get; private set; }
        public string end_at { get; private set; }



        private static UserLv[] cache;


        public static void LoadAllBinary(BinaryReader reader)
        {
            var list = new List<UserLv>();

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var model = new UserLv(reader);
                list.Add(model);
            }

            // Sorting by lv here is what lets GetByExp compare each row with the next level.
            cache = list.OrderBy(d => d.lv).ToArray();
        }

        public static UserLv Get(int lv)
        {
            return cache
                .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                .FirstOrDefault(d => d.lv == lv);
        }

        /// <summary>
        /// Returns the row whose exp is at most totalExp while the next in-period level's exp is
        /// above it. With exp values 0, 100 and 250, a total of 150 returns the 100 row. A total of
        /// 300 matches no pair and returns MaxLv.
        /// </summary>
        public static UserLv GetByExp(int totalExp)
        {
            var userLvAll = cache
                .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                .ToArray();

            var count = userLvAll.Length;
            for (int i = 0; i < count; i++)
            {
                // The last row has no next level, so the loop stops there and the top level is
                // handled by MaxLv.
                if (i + 1 == count)
                    break;

                var lvg = userLvAll[i];
                var lvg_next = userLvAll[i + 1];
                if (lvg.exp <= totalExp && totalExp < lvg_next.exp)
                    return lvg;
            }

            return MaxLv();
        }

        /// <summary>
        /// Returns the stored array itself, out-of-period rows included.
        /// </summary>
        public static UserLv[] GetAll()
        {
            return cache;
        }

        /// <summary>
        /// First throws InvalidOperationException when no row is in period.
        /// </summary>
        public static UserLv MaxLv()
        {
            return cache
                .Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at))
                .OrderByDescending(m => m.lv)
                .First();
        }
    }
}
