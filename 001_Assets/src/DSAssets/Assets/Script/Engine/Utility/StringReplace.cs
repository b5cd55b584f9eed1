/*
 * Replaces each <% name(arg, arg) %> tag in a string with the text returned by the function
 * registered under that name, passing an optional model object and the trimmed arguments. Add
 * registers handlers in order, and Replace scans the text once, rewriting it in place.
 */
using System.Collections.Generic;

using System;
using UnityEngine;
using System.Text;

namespace Jallalio
{
    /**
     * @brief テキストの文字を置き換える
     * <% 名前(引数,引数) %> で括られた部分を、名前に登録した関数の戻り値で置き換える。
     */
    public class StringReplace
    {
        private class ReplaceInfo
        {
            public string targetText = String.Empty;
            public Func<object, string[], string> getText;
        }

        private List<ReplaceInfo> replaceList = new List<ReplaceInfo>();
        public StringReplace() { }

        public void Add(string targetText, Func<object, string[], string> getText)
        {
            var info = new ReplaceInfo();
            info.targetText = targetText;
            info.getText = getText;
            replaceList.Add(info);
        }

        public string Replace(string str)
        {
            return Replace(null, str);
        }

        /// <summary>
        /// Scans pairs of characters, so the loop stops one before the end. Between &lt;% and
        /// %&gt;, plain characters build the name and text inside parentheses builds the argument
        /// list. A tag whose name has no registered handler is left as written.
        /// </summary>
        public string Replace(object modelData, string str)
        {
            StringBuilder target = new StringBuilder(str);
            StringBuilder targetName = new StringBuilder();
            StringBuilder paramName = new StringBuilder();
            bool inName = false;
            int firstPercentIndex = -1;
            for (int i = 0; i < target.Length - 1; i++)
            {
                var first = target[i];
                var second = target[i + 1];
                if (first == '<')
                {
                    if (second == '%')
                    {
                        firstPercentIndex = i;
                        targetName.Remove(0, targetName.Length);
                        paramName.Remove(0, paramName.Length);
                        inName = true;
                        // Skips the '%' and clears both buffers, so only the last <% before a %>
                        // counts.
                        i++;
                    }
                }
                else if (first == '%')
                {
                    if (second == '>')
                    {
                        inName = false;
                        i++;
                        string tName = targetName.ToString().Trim();
                        string[] pName = paramName.ToString().Split(',');
                        // Without parentheses the list is one empty string: <% n %> passes [""].
                        for (int j = 0; j < pName.Length; j++)
                            pName[j] = pName[j].Trim();
                        // The first handler with a matching name wins; later ones with the same
                        // name are never called.
                        for (int j = 0; j < replaceList.Count; j++)
                        {
                            if (replaceList[j].targetText == tName)
                            {
                                string word = string.Empty;
                                try
                                {
                                    word = replaceList[j].getText(modelData, pName);
                                }
                                catch
                                {
                                    Debug.LogError(string.Format("ReplaceError : {0}", tName));
                                    // A throwing handler is logged, and its tag is replaced by the
                                    // bare name.
                                    word = tName;
                                }

                                // Removes from '<' through '>' and inserts the result. For "a<%
                                // n(1, 2) %>b" with n returning "X", indices 1 to 13 are removed,
                                // giving "aXb".
                                target.Remove(firstPercentIndex, i - firstPercentIndex + 1);
                                target.Insert(firstPercentIndex, word);

                                // Puts i on the last inserted character, so the loop resumes after
                                // it and inserted text is never rescanned. In the example, i
                                // becomes 1 and the next step reads 'b'.
                                i = firstPercentIndex + (word ?? string.Empty).Length - 1;
                                break;
                            }
                        }
                    }
                }
                else if (first == '(')
                {
                    // Collects characters up to ')' or the end of the string. This runs even
                    // outside a tag, but the buffers are cleared at the next <%.
                    while (true)
                    {
                        i++;
                        if (target.Length <= i)
                        {
                            break;
                        }
                        if (target[i] == ')')
                        {
                            break;
                        }
                        paramName.Append(target[i]);
                    }
                }
                else
                {
                    if (inName)
                    {
                        targetName.Append(first);
                    }
                }
            }

            return target.ToString();
        }
    }
}
