// String helpers: gold amounts with thousands separators, a master row's start_at/end_at period check,
// a word-table key's text, and input text without surrogate pairs (emoji).
using System.Linq;

namespace Jallalio
{
    public static class StringExtensions
    {
        public static string FormatGold(this int gold)
        {
            return gold.ToString("#,0");
        }

        public static bool IsWithInPeriod(this string start_at, string end_at)
        {
            return TimeEx.IsWithInPeriod(start_at, end_at);
        }

        public static string GetWord(this string key)
        {
            return WordManager.GetWord(key);
        }

        public static string RemoveSurrogate(this string str)
        {
            return new string(str.Where(c => !char.IsSurrogate(c)).ToArray());
        }
    }
}
