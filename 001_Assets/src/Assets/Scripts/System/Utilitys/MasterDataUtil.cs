/*
 * Parses text fields from master data: date strings into nullable DateTime values, and
 * comma-separated lists into int arrays.
 */
namespace Jallalio
{
    using System;
    using System.Collections.Generic;

    public static class MasterDataUtil
    {
        public static DateTime? StringToDateTime(string str)
        {
            // Null, empty text and any text containing the zero date all give null. Other text
            // goes through DateTime.TryParse, and a value it cannot parse throws.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            if (str.Contains("0000-00-00 00:00:00"))
            {
                return null;
            }

            DateTime datetime;
            if (!DateTime.TryParse(str, out datetime))
            {
                throw new Exception("日付のパースに失敗 " + str);
            }

            return datetime;
        }

        public static int[] CommaSeparatedStringToIntArray(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return Array.Empty<int>();
            }

            // Text without a comma is parsed as a single number, so "5" gives [5].
            if (!str.Contains(","))
            {
                int value = 0;
                if (int.TryParse(str, out value))
                {
                    return new int[1] { value };
                }
                else
                {
                    UnityEngine.Debug.LogError("string => intの変換に失敗しました " + str);
                    throw new InvalidCastException("string => intの変換に失敗しました " + str);
                }
            }

            // "1,2,3" gives [1, 2, 3]. An empty piece, as in "1,,2" or a trailing comma, fails
            // TryParse and throws InvalidCastException after logging.
            var values = str.Split(',');
            var intList = new List<int>();
            foreach (var v in values)
            {
                int value = 0;
                if (int.TryParse(v, out value))
                {
                    intList.Add(value);
                }
                else
                {
                    UnityEngine.Debug.LogError("string => intの変換に失敗しました " + str);
                    throw new InvalidCastException("string => intの変換に失敗しました " + str);
                }
            }

            return intList.ToArray();
        }
    }
}
