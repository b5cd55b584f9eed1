/*
 * Extension methods that treat dictionaries nested up to five levels deep as one table addressed
 * by a chain of keys. Lookups walk the levels from the root. They stop with the value type's
 * default, or false, at the first level that lacks its key. Writes create each missing
 * intermediate dictionary on the way down, then overwrite or add the leaf value. Clearing empties
 * inner dictionaries before the outer one, and a final group of lookups also accepts a null
 * dictionary.
 */
using System.Collections.Generic;
namespace Jallalio
{
    public static class DictionaryExtension
    {

        //GetOrDefault
        public static TValue GetOrDefault<TKey1, TValue>(this Dictionary<TKey1, TValue> dic, TKey1 key1)
        {
            // The key is checked and then indexed, so a hit costs two hash lookups. A missing key
            // yields default(TValue), which is null for reference types and zero for numbers. A
            // stored default therefore looks the same as an absent key.
            if (dic.ContainsKey(key1))
            {
                return dic[key1];
            }
            return default(TValue);
        }
        public static TValue GetOrDefault<TKey1, TKey2, TValue>(this Dictionary<TKey1, Dictionary<TKey2, TValue>> dic, TKey1 key1, TKey2 key2)
        {
            // The && short-circuits, so dic[key1] is only indexed after key1 is confirmed. For
            // example, if key1 is present and key2 absent, the second test fails and default is
            // returned.
            if (dic.ContainsKey(key1) && dic[key1].ContainsKey(key2))
            {
                return dic[key1][key2];
            }
            return default(TValue);
        }
        public static TValue GetOrDefault<TKey1, TKey2, TKey3, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, TValue>>> dic, TKey1 key1, TKey2 key2, TKey3 key3)
        {
            // Each level is re-indexed from the root, so a hit repeats lookups on the upper
            // levels. The left-to-right order of the tests keeps every indexer call behind its own
            // ContainsKey.
            if (dic.ContainsKey(key1) && dic[key1].ContainsKey(key2) && dic[key1][key2].ContainsKey(key3))
            {
                return dic[key1][key2][key3];
            }
            return default(TValue);
        }
        public static TValue GetOrDefault<TKey1, TKey2, TKey3, TKey4, TKey5, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, TValue>>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4)
        {
            // This is the same guarded walk one level deeper: any one of the four keys missing
            // returns default.
            if (dic.ContainsKey(key1) && dic[key1].ContainsKey(key2) && dic[key1][key2].ContainsKey(key3) && dic[key1][key2][key3].ContainsKey(key4))
            {
                return dic[key1][key2][key3][key4];
            }
            return default(TValue);
        }
        public static TValue GetOrDefault<TKey1, TKey2, TKey3, TKey4, TKey5, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, Dictionary<TKey5, TValue>>>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TKey5 key5)
        {
            // The path must exist at all five levels. The first missing key stops the chain before
            // any deeper indexer runs.
            if (dic.ContainsKey(key1) && dic[key1].ContainsKey(key2) && dic[key1][key2].ContainsKey(key3) && dic[key1][key2][key3].ContainsKey(key4) && dic[key1][key2][key3][key4].ContainsKey(key5))
            {
                return dic[key1][key2][key3][key4][key5];
            }
            return default(TValue);
        }


        //ClearAll
        public static void ClearAll<TKey1, TValue>(this Dictionary<TKey1, TValue> dic)
        {
            // At one level there is nothing nested to empty, so this reduces to a plain Clear.
            dic.Clear();
        }
        public static void ClearAll<TKey1, TKey2, TValue>(this Dictionary<TKey1, Dictionary<TKey2, TValue>> dic)
        {
            // Inner dictionaries are cleared before the outer one. Any other reference still held
            // to an inner dictionary then sees it empty, not merely detached. Clearing inside
            // foreach is allowed because only the inner values change, not the dictionary being
            // enumerated.
            foreach (var pair1 in dic)
            {
                pair1.Value.Clear();
            }
            dic.Clear();
        }
        public static void ClearAll<TKey1, TKey2, TKey3, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, TValue>>> dic)
        {
            foreach (var pair1 in dic)
            {
                foreach (var pair2 in pair1.Value)
                {
                    // The deepest dictionaries are emptied first, then the middle level, then the
                    // root.
                    pair2.Value.Clear();
                }
                pair1.Value.Clear();
            }
            dic.Clear();
        }
        public static void ClearAll<TKey1, TKey2, TKey3, TKey4, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, TValue>>>> dic)
        {
            foreach (var pair1 in dic)
            {
                foreach (var pair2 in pair1.Value)
                {
                    foreach (var pair3 in pair2.Value)
                    {
                        pair3.Value.Clear();
                    }
                    pair2.Value.Clear();
                }
                pair1.Value.Clear();
            }
            dic.Clear();
        }
        public static void ClearAll<TKey1, TKey2, TKey3, TKey4, TKey5, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, Dictionary<TKey5, TValue>>>>> dic)
        {
            // The clearing runs bottom-up across all five levels. The TValue leaves themselves are
            // not touched; they only lose their references from the emptied dictionaries.
            foreach (var pair1 in dic)
            {
                foreach (var pair2 in pair1.Value)
                {
                    foreach (var pair3 in pair2.Value)
                    {
                        foreach (var pair4 in pair3.Value)
                        {
                            pair4.Value.Clear();
                        }
                        pair3.Value.Clear();
                    }
                    pair2.Value.Clear();
                }
                pair1.Value.Clear();
            }
            dic.Clear();
        }


        //AddSafe
        public static void AddSafe<TKey1, TValue>(this Dictionary<TKey1, TValue> dic, TKey1 key1, TValue value)
        {
            // Unlike Dictionary.Add, which throws on a duplicate key, this overwrites an existing
            // key, so the last write wins. For example, AddSafe(k, 1) then AddSafe(k, 2) leaves 2.
            if (dic.ContainsKey(key1))
            {
                dic[key1] = value;
            }
            else
            {
                dic.Add(key1, value);
            }
        }
        public static void AddSafe<TKey1, TKey2, TValue>(this Dictionary<TKey1, Dictionary<TKey2, TValue>> dic, TKey1 key1, TKey2 key2, TValue value)
        {
            // A missing first-level key gets a fresh empty inner dictionary. Because of this, the
            // dic[key1] indexing below cannot throw KeyNotFoundException.
            if (!dic.ContainsKey(key1))
            {
                dic.Add(key1, new Dictionary<TKey2, TValue>());
            }

            if (dic[key1].ContainsKey(key2))
            {
                dic[key1][key2] = value;
            }
            else
            {
                dic[key1].Add(key2, value);
            }
        }
        public static void AddSafe<TKey1, TKey2, TKey3, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, TValue>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TValue value)
        {
            // Intermediate levels are created top-down. Each check must come after the one above
            // it, because dic[key1] only exists once the previous step has made sure of it.
            if (!dic.ContainsKey(key1))
            {
                dic.Add(key1, new Dictionary<TKey2, Dictionary<TKey3, TValue>>());
            }
            if (!dic[key1].ContainsKey(key2))
            {
                dic[key1].Add(key2, new Dictionary<TKey3, TValue>());
            }

            // Only the leaf write decides between overwrite and add. The levels above are
            // guaranteed to exist at this point.
            if (dic[key1][key2].ContainsKey(key3))
            {
                dic[key1][key2][key3] = value;
            }
            else
            {
                dic[key1][key2].Add(key3, value);
            }
        }
        public static void AddSafe<TKey1, TKey2, TKey3, TKey4, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, TValue>>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TValue value)
        {
            // On one path, at most one new dictionary is added per level. Existing ones are
            // reused, so other entries under the same key prefix are kept.
            if (!dic.ContainsKey(key1))
            {
                dic.Add(key1, new Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, TValue>>>());
            }
            if (!dic[key1].ContainsKey(key2))
            {
                dic[key1].Add(key2, new Dictionary<TKey3, Dictionary<TKey4, TValue>>());
            }
            if (!dic[key1][key2].ContainsKey(key3))
            {
                dic[key1][key2].Add(key3, new Dictionary<TKey4, TValue>());
            }

            if (dic[key1][key2][key3].ContainsKey(key4))
            {
                dic[key1][key2][key3][key4] = value;
            }
            else
            {
                dic[key1][key2][key3].Add(key4, value);
            }
        }
        public static void AddSafe<TKey1, TKey2, TKey3, TKey4, TKey5, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, Dictionary<TKey5, TValue>>>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TKey5 key5, TValue value)
        {
            // Each step indexes from the root again, so the creation checks must stay in this
            // order for the deeper indexers to find their parent.
            if (!dic.ContainsKey(key1))
            {
                dic.Add(key1, new Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, Dictionary<TKey5, TValue>>>>());
            }
            if (!dic[key1].ContainsKey(key2))
            {
                dic[key1].Add(key2, new Dictionary<TKey3, Dictionary<TKey4, Dictionary<TKey5, TValue>>>());
            }
            if (!dic[key1][key2].ContainsKey(key3))
            {
                dic[key1][key2].Add(key3, new Dictionary<TKey4, Dictionary<TKey5, TValue>>());
            }
            if (!dic[key1][key2][key3].ContainsKey(key4))
            {
                dic[key1][key2][key3].Add(key4, new Dictionary<TKey5, TValue>());
            }

            // Five levels down, the same overwrite-or-add choice applies. A repeated call with the
            // same five keys replaces the earlier value.
            if (dic[key1][key2][key3][key4].ContainsKey(key5))
            {
                dic[key1][key2][key3][key4][key5] = value;
            }
            else
            {
                dic[key1][key2][key3][key4].Add(key5, value);
            }
        }

        //ContainsKey
        public static bool ContainsKey<TKey1, TKey2, TValue>(this Dictionary<TKey1, Dictionary<TKey2, TValue>> dic, TKey1 key1, TKey2 key2)
        {
            // This checks two keys. The one-key form is the built-in Dictionary.ContainsKey, which
            // this overload does not hide because it takes an extra argument.
            return dic.ContainsKey(key1) && dic[key1].ContainsKey(key2);
        }
        public static bool ContainsKey<TKey1, TKey2, TKey3, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, TValue>>> dic, TKey1 key1, TKey2 key2, TKey3 key3)
        {
            return dic.ContainsKey(key1) && dic[key1].ContainsKey(key2) && dic[key1][key2].ContainsKey(key3);
        }
        public static bool ContainsKey<TKey1, TKey2, TKey3, TKey4, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, TValue>>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4)
        {
            return dic.ContainsKey(key1) && dic[key1].ContainsKey(key2) && dic[key1][key2].ContainsKey(key3) && dic[key1][key2][key3].ContainsKey(key4);
        }
        public static bool ContainsKey<TKey1, TKey2, TKey3, TKey4, TKey5, TValue>(this Dictionary<TKey1, Dictionary<TKey2, Dictionary<TKey3, Dictionary<TKey4, Dictionary<TKey5, TValue>>>>> dic, TKey1 key1, TKey2 key2, TKey3 key3, TKey4 key4, TKey5 key5)
        {
            // This returns true only when the whole path exists. A value stored as default still
            // counts as present, which makes it different from comparing GetOrDefault's result
            // against default.
            return dic.ContainsKey(key1) && dic[key1].ContainsKey(key2) && dic[key1][key2].ContainsKey(key3) && dic[key1][key2][key3].ContainsKey(key4) && dic[key1][key2][key3][key4].ContainsKey(key5);
        }


        //セーフクエリ
        //手元の環境でテストプレイしている人向け。アセットバンドルを開封した際にリモート環境に合致していない場合があるためのクエリ
        public static bool TryGetValueSafe<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, out TValue val)
        {
            // Extension methods can be called on a null receiver, which is what makes this check
            // reachable. A null dictionary is treated like one without the key: val is set to
            // default and false is returned, instead of a NullReferenceException.
            if (dic == null)
            {
                val = default(TValue);
                return false;
            }

            return dic.TryGetValue(key, out val);
        }
        public static bool ContainsKeySafe<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key)
        {
            if (dic == null)
            {
                // A null dictionary reports every key as absent.
                return false;
            }
            return dic.ContainsKey(key);
        }
        /// <summary>
        /// These IReadOnlyDictionary overloads mirror the two above for read-only views. A variable
        /// typed as Dictionary binds to the Dictionary overload, since that is the more specific
        /// match.
        /// </summary>
        public static bool TryGetValueSafe<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dic, TKey key, out TValue val)
        {
            if (dic == null)
            {
                val = default(TValue);
                return false;
            }

            return dic.TryGetValue(key, out val);
        }
        public static bool ContainsKeySafe<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dic, TKey key)
        {
            if (dic == null)
            {
                return false;
            }
            return dic.ContainsKey(key);
        }
    }
}
