// String helpers: gold amounts with thousands separators, and a master row's start_at/end_at period check.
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
    }
}
