/*
 * Stores the ids of tips already shown as a single comma-separated string in PlayerPrefs and reads
 * them back as an int array.
 */
using System.Linq;
using UnityEngine;

namespace Jallalio
{
    public static class LocalTipsReadFlag
    {
        public static void SetFlag(int tipsId) {
            
            var flags = GetFlags();
            // An id that is already stored is not added again.
            if(flags.Contains(tipsId)) return;

            var appendedFlags = flags.Append(tipsId);
            var set = string.Join(",", appendedFlags);
            
            PlayerPrefs.SetString("Jallalio_TipsReadFlag", set);
        }

        public static int[] GetFlags() {
            var flags = PlayerPrefs.GetString("Jallalio_TipsReadFlag", string.Empty);
            if(string.IsNullOrEmpty(flags)) {
                return new int[0];
            }

            var split = flags.Split(','); 
            // int.Parse throws on any entry that is not a number.
            var result = split.Select(int.Parse);
            return result.ToArray();
        }

        public static void ClearFlags() {
            // GetFlags reads an empty string back as no flags.
            PlayerPrefs.SetString("Jallalio_TipsReadFlag", string.Empty);
        }
    }
}
