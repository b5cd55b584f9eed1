/*
 * Loads the ng_word_data text asset from Resources on first access, keeps the first CSV column of
 * each line, and caches the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio
{
    public static class NGWord
    {
        static List<string> data;
        public static List<string> Data {
            get {
                if (data == null) {
                    var textAsset = Resources.Load("ng_word_data") as TextAsset;
                    data = Reader.CreateList(textAsset.bytes);
                }
                return data;
            }
        }
    }
}
