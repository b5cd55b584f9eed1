/*
 * Parses and strips angle-bracket tags in ADV text. GetTagInfo walks a string once: each opening
 * tag is recorded as a TagInfo, and each output position gets the ids of the tags open at that
 * point, all packed into a StringTagInfo. Tags still open at the end are flagged IsNonCloseTag.
 * The Remove methods edit a StringBuilder in place: RemoveTag drops every tag, while
 * RemoveCustomTag drops only the names in CustomTagList, one RemoveTargetTag pass per name.
 */
namespace Jallalio.Adv {
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// 独自の制御文字列
    /// </summary>
    public static class AdvStringTag {
        //タグ解釈文の独自と見なすタグ
        static readonly List<string> CustomTagList = new List<string> { "ruby", "spd" };

        //自動で閉じタグを付加しない独自と見なすタグ
        static readonly List<string> IgnoreAutoCloseTagList = new List<string> { "ruby" };

        /// <summary>
        /// 独自タグかどうかを判定
        /// </summary>
        public static bool IsCustomTag(string tagName) {
            // A closing form such as "/spd" also counts as custom. A lone "/" does not, because
            // the name must be longer than one character.
            if (CustomTagList.Contains(tagName)) {
                return true;
            }
            if (tagName.Length > 1 && tagName[0] == '/') {
                return CustomTagList.Contains(tagName.Substring(1));
            }
            return false;
        }

        /// <summary>
        /// 自動閉じタグを追加する場合に true を返す
        /// </summary>
        public static bool IsAutoCloseTag(string tagName) {
            // Returns true for every name except "ruby", including unknown names and closing
            // forms.
            return !IgnoreAutoCloseTagList.Contains(tagName);
        }

        ///<summary>
        /// 文字列に含まれるタグを取得
        ///</summary>
        public static StringTagInfo GetTagInfo(string str) {
            bool insideTag = false;
            // isName turns false at the first '=' inside a tag, so "spd=2" splits into name "spd"
            // and value "2".
            bool isName = false;

            StringBuilder sbName = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            // tagIds holds the ids of currently open tags in opening order; tagInfoList holds
            // every opening tag; tagIdList holds one id list per output position.
            List<int> tagIds = new List<int>();
            List<TagInfo> tagInfoList = new List<TagInfo>();
            List<List<int>> tagIdList = new List<List<int>>();

            for (int n = 0; n < str.Length; n++) {
                char strn = str[n];
                switch (strn) {
                    // The buffers are not cleared here, only at '>'. After a '<' that never
                    // closes, the rest of the string goes into the buffers and adds no positions.
                    case '<':
                        isName = true;
                        insideTag = true;
                        continue;

                    case '>':
                        // A stray '>' outside a tag is skipped and adds no position.
                        if (insideTag == false) continue;

                        insideTag = false;

                        // 独自タグでなければ予め追加
                        // 文字列は入れない
                        string tagName = sbName.ToString();
                        string tagValue = sbValue.ToString();
                        if (!IsCustomTag(tagName)) {
                            // Non-custom tags stay in the text, so each of their characters gets
                            // an empty entry. For example, "<color=red>" gives 5 + 2 + (3 + 1) =
                            // 11 and "</color>" gives 6 + 2 = 8, each the tag's exact length.
                            // Custom tags add nothing, so positions follow the text as it reads
                            // with custom tags stripped.
                            var add_index = tagName.Length + 2 + (tagValue.Length > 0 ? tagValue.Length + 1 : 0);
                            for (int i = 0; i < add_index; i++) {
                                tagIdList.Add(new List<int>());
                            }
                        }

                        // Scans backward for the most recently opened tag with the matching name.
                        // Remove(i) deletes that id value from the open list, and a closer with no
                        // matching opener changes nothing.
                        if (tagName.Length > 1 && tagName[0] == '/') {
                            for (int i = tagInfoList.Count - 1; i >= 0; i--) {
                                if ("/" + tagInfoList[i].Name == tagName) {
                                    tagIds.Remove(i);
                                    break;
                                }
                            }
                        } else {
                            TagInfo tag = new TagInfo(tagName, tagValue);
                            tagIds.Add(tagInfoList.Count);
                            tagInfoList.Add(tag);
                        }

                        sbName.Remove(0, sbName.Length);
                        sbValue.Remove(0, sbValue.Length);

                        continue;

                    case '=':
                        // A '=' outside a tag is also skipped and adds no position.
                        if (insideTag == false) continue;
                        isName = false;
                        continue;
                }

                if (insideTag) {
                    if (isName) {
                        sbName.Append(strn);
                    } else {
                        sbValue.Append(strn);
                    }
                } else {
                    // Each visible character gets its own copy of the ids open at that moment.
                    tagIdList.Add(new List<int>());
                    tagIdList[tagIdList.Count - 1].AddRange(tagIds);
                }
            }

            // The ids still open after the last character become the non-closed tags.
            return new StringTagInfo(tagInfoList, tagIdList, tagIds);
        }

        /// <summary>文字列に含まれるタグを除去したものを返す</summary>
        public static string RemoveTag(string str) {
            var sb = new StringBuilder(str);
            RemoveTag(sb);

            return sb.ToString();
        }

        /// <summary>文字列に含まれるタグを除去</summary>
        public static void RemoveTag(StringBuilder sb) {
            bool insideTag = false;
            // Every removal is followed by n-- so the next character is not skipped. A stray '>'
            // outside a tag is kept, while a '<' with no closing '>' removes everything after it.
            for (int n = 0; n < sb.Length; n++) {
                switch (sb[n]) {
                    case '<':
                        insideTag = true;
                        sb.Remove(n, 1);
                        n--;
                        break;

                    case '>':
                        if (insideTag == false) continue;

                        insideTag = false;
                        sb.Remove(n, 1);
                        n--;
                        break;

                    default:
                        if (insideTag) {
                            sb.Remove(n, 1);
                            n--;
                        }
                        break;
                }
            }
        }

        /// <summary>文字列に含まれる独自のタグを除去したものを返す</summary>
        public static string RemoveCustomTag(string str) {
            var sb = new StringBuilder(str);
            RemoveCustomTag(sb);

            return sb.ToString();
        }

        /// <summary>文字列に含まれる独自のタグを除去</summary>
        public static void RemoveCustomTag(StringBuilder sb) {
            // Each custom name gets its own full pass over the builder.
            for (int i = 0; i < CustomTagList.Count; i++) {
                RemoveTargetTag(sb, CustomTagList[i]);
            }
        }

        /// <summary>文字列に含まれるタグを除去したものを返す</summary>
        public static string RemoveTargetTag(string str, string target) {
            var sb = new StringBuilder(str);
            RemoveTargetTag(sb, target);

            return sb.ToString();
        }

        /// <summary>文字列に含まれるタグを除去</summary>
        public static void RemoveTargetTag(StringBuilder sb, string target) {
            // Only the name is collected, never the value, so "<spd=2>" matches the target "spd".
            bool insideTag = false;
            bool isName = false;
            int startIndex = 0;

            StringBuilder tagName = new StringBuilder();

            for (int n = 0; n < sb.Length; n++) {
                char strn = sb[n];
                switch (strn) {
                    case '<':
                        insideTag = true;
                        isName = true;
                        startIndex = n;
                        continue;

                    case '>':
                        if (insideTag == false) continue;

                        insideTag = false;

                        // 文字列が合ったらタグ削除
                        if (tagName.ToString() == target) {
                            // Deletes from '<' through '>'. The recursive call rescans the
                            // shortened builder from the start and removes every remaining match,
                            // and resetting n to startIndex keeps the outer index inside the new
                            // length.
                            sb.Remove(startIndex, n - startIndex + 1);
                            RemoveTargetTag(sb, target);
                            n = startIndex;
                        }
                        tagName.Remove(0, tagName.Length);

                        continue;

                    case '=':
                        // Stops collecting the name at the first '=', so the rest of the tag is
                        // ignored in the comparison.
                        if (insideTag && isName) isName = false;
                        continue;

                    // '/' is skipped everywhere, so "</spd>" matches the same target as "<spd>"
                    // and both are removed.
                    case '/':
                        continue;
                }

                if (insideTag) {
                    if (isName) {
                        tagName.Append(sb[n]);
                    }
                }
            }
        }

        /// <summary> タグ </summary>
        public class TagInfo {
            string name = string.Empty;
            string value = string.Empty;
            /// <summary>
            /// Set by the StringTagInfo constructor for tags left open at the end of the parsed
            /// string.
            /// </summary>
            bool isNonCloseTag;

            /// <summary>
            /// <param name="tagName"> タグ名 </param>
            /// <param name="tagValue"> 値 </param>
            /// </summary>
            public TagInfo(string tagName, string tagValue) {
                name = tagName;
                value = tagValue;
            }

            /// <summary> タグ名 </summary>
            public string Name { get { return name; } }

            /// <summary> 値 </summary>
            public string Value { get { return value; } set { this.value = value; } }

            /// <summary> 閉じていないタグかどうか </summary>
            public bool IsNonCloseTag { get { return isNonCloseTag; } set { isNonCloseTag = value; } }
        }

        /// <summary> 文字列中に含まれるタグの情報 </summary>
        public class StringTagInfo {
            TagInfo[] tagInfos;
            int length;

            int[][] tagIds;

            /// <summary>
            /// <param name="tagInfoList"> タグ情報 </param>
            /// <param name="tagIds"> 文字へ適用するタグID </param>
            /// <param name="nonClose"> 非閉じタグのタグID </param>
            /// </summary>
            public StringTagInfo(List<TagInfo> tagInfoList, List<List<int>> tagIds, List<int> nonClose) {
                tagInfos = tagInfoList.ToArray();

                // Length counts positions, not characters of the source: visible characters plus
                // the entries reserved for non-custom tags.
                length = tagIds.Count;
                this.tagIds = new int[length][];
                for (int i = 0; i < length; i++) {
                    this.tagIds[i] = tagIds[i].ToArray();
                }

                // nonClose holds indices into tagInfoList, the ids still open when parsing ended.
                for (int i = 0; i < nonClose.Count; i++) {
                    tagInfos[nonClose[i]].IsNonCloseTag = true;
                }
            }

            /// <summary> 文字列の長さ </summary>
            public int Length { get { return length; } }

            /// <summary> タグ群 </summary>
            public TagInfo[] TagInfos { get { return tagInfos; } }

            /// <summary>
            /// 現在の文字番目に適用されているタグのID群
            /// <param name="index"> 文字番目 </param>
            /// </summary>
            public int[] GetTagIds(int index) {
                // Out-of-range indices yield null instead of throwing. In range, the stored array
                // itself is returned, so writing to it alters this object.
                if (index < 0 || index >= tagIds.Length) {
                    return null;
                }
                return tagIds[index];
            }

            /// <summary>
            /// 現在の文字番目に適用されているタグ群
            /// <param name="index"> 文字番目 </param>
            /// </summary>
            public TagInfo[] GetTagInfos(int index) {
                int[] tIds = GetTagIds(index);
                if (tIds == null) {
                    return null;
                }

                TagInfo[] ret = new TagInfo[tIds.Length];
                for (int i = 0; i < ret.Length; i++) {
                    ret[i] = tagInfos[tIds[i]];
                }

                return ret;
            }

            /// <summary>
            /// 現在の文字番目に指定したタグを含んでいるかどうか
            /// <param name="index"> 文字番目 </param>
            /// <param name="tagName"> タグ名 </param>
            /// </summary>
            public bool HasTag(int index, string tagName) {
                // False for an out-of-range index as well as for a missing tag.
                return !(GetTagInfo(index, tagName) == null);
            }

            /// <summary>
            /// 現在の文字番目に存在する指定したタグ(末尾からの)
            /// <param name="index"> 文字番目 </param>
            /// <param name="tagName"> タグ名 </param>
            /// </summary>
            public TagInfo GetTagInfo(int index, string tagName) {
                TagInfo[] tags = GetTagInfos(index);
                if (tags == null) {
                    return null;
                }

                // Ids are kept in opening order, so scanning from the end returns the innermost
                // tag of that name; with nested spd tags the inner one's value wins.
                for (int i = tags.Length - 1; i >= 0; i--) {
                    if (tags[i].Name == tagName) {
                        return tags[i];
                    }
                }

                return null;
            }
        }
    }
}
