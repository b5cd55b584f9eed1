/*
 * Looks up display text by key in the word_data dictionary, which is loaded from Resources on
 * first access and cached for later calls.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Jallalio
{
    public static class WordManager {

        static Dictionary<string,  string> data;
        public static Dictionary<string, string> Data{
            get {
                if(data == null){
                    var textAsset = Resources.Load("word_data") as TextAsset;
                    data = Reader.CreateDictionary(textAsset.bytes);
                }
                return data;
            }
        }

        /// <summary>
        /// Extension on the key: looks it up, then fills {0}-style placeholders from str with
        /// string.Format.
        /// </summary>
        public static string GetWordFormat(this string key,params object[] str ){
            string text = GetWord(key);
            return string.Format(text, str);
        }
        /// <summary>
        /// Throws when the key is null or empty, or when the word is missing or empty.
        /// </summary>
        public static string GetWord(string key){


            if( string.IsNullOrEmpty(key) ){
                throw new System.Exception("Wordのkeyがセットされていません");
            }

            string s = string.Empty;
            Data.TryGetValue(key, out s);
            if( string.IsNullOrEmpty(s) ){
                throw new System.Exception("Wordのkeyが存在しません Key: " + key);
            }
            return s;
        }

        /// <summary>
        /// Softer lookup: a missing or empty word gives an empty string instead of throwing, and
        /// quotes are stripped.
        /// </summary>
        public static string GetWordInspector(string key){
            string word = string.Empty;
            Data.TryGetValue(key, out word);

            if(string.IsNullOrEmpty(word)){return string.Empty;}
            else{
                return word.Replace("\"", string.Empty);
            }
        }

    }
}
