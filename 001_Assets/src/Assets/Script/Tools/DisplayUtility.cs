/*
 * Formats held item counts for display, capping anything above 999 as 999+.
 */
namespace Jallalio
{
    /// <summary>
    /// 振り分けとかはここが一番良さそう
    /// </summary>
    public static class DisplayUtility
    {
        /// <summary>
        /// 所持数
        /// </summary>
        /// <returns></returns>
        public static string ItemAmountString(this int amount)
        {
            // 1000 gives "999+", while 999 and negative values print as they are.
            if(amount > 999)
            {
                return "999+";
            }
            return string.Format("{0}", amount);
        }
    }
}
