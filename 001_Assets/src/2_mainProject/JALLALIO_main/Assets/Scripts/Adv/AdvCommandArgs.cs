/*
 * Holds one adventure command's arguments as string pairs and also writes each value into a
 * matching private field of the runtime object. This lets subclasses read typed values from those
 * fields. Create asks AdvCommandDefine for a per-command instance, falls back to this base class,
 * then passes every non-null argument through SetValue. Readers use the dictionary directly or
 * convert through AdvCommand.Convert. Replace derives a new instance by text substitution and then
 * goes through Create again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーパート用デフォルト引数クラス
    /// </summary>
    public class AdvCommandArgs
    {
        private AdvCommandDefine.CommandName commandName;
        /// <summary>
        /// Create always assigns a new dictionary here, so instances obtained through Create never
        /// leave it null.
        /// </summary>
        private Dictionary<string, string> arguments;

        /// <summary>
        /// Protected so outside code obtains instances through Create or a subclass.
        /// </summary>
        protected AdvCommandArgs() { }

        /// <summary>
        /// アドベンチャーパート用デフォルト引数インスタンス生成
        /// </summary>
        /// <param name="commandName">引数を紐付けるコマンド名</param>
        /// <param name="arguments">引数</param>
        /// <returns>アドベンチャーパート用デフォルト引数インスタンス</returns>
        public static AdvCommandArgs Create(AdvCommandDefine.CommandName commandName, Dictionary<string, string> arguments)
        {
            // The result may be a command-specific subclass; a null result falls back to a plain
            // instance.
            AdvCommandArgs instance = AdvCommandDefine.GetCommandArg(commandName);

            if (instance == null) {
                instance = new AdvCommandArgs();
            }

            instance.commandName = commandName;
            // Replaced on every Create call, so values already held by the returned instance are
            // discarded.
            instance.arguments = new Dictionary<string, string>();

            if (arguments != null) {
                foreach (KeyValuePair<string, string> value in arguments) {
                    // Null values are skipped, so a key paired with null never appears in the
                    // stored arguments.
                    if (value.Value == null) {
                        continue;
                    }

                    instance.SetValue(value.Key, value.Value);
                }
            }           

            return instance;
        }

        public T To<T>() where T : AdvCommandArgs
        {
            // Throws InvalidCastException when the runtime type is not T or derived from it.
            return (T)(this);
        }

        /// <summary>
        /// 登録されている引数一覧を取得
        /// </summary>
        /// <returns>引数が保存されているDictionary</returns>
        public Dictionary<string, string> GetAllValue()
        {
            // Returns the stored dictionary itself; editing it changes the arguments without
            // updating the mirrored fields that SetValue maintains.
            return arguments;
        }

        /// <summary>
        /// 登録されている項目キー名一覧を取得
        /// </summary>
        /// <returns>項目キー名が格納されている配列</returns>
        public string[] GetKeys()
        {
            return arguments.Keys.ToArray<string>();
        }

        /// <summary>
        /// 指定の引数名が存在するか判定
        /// </summary>
        /// <param name="key">引数名</param>
        public bool HasKey(string key)
        {
            return arguments.ContainsKey(key);
        }

        /// <summary>
        /// 指定の引数の値が存在するか判定
        /// </summary>
        /// <param name="value">引数の値</param>
        /// <returns>true:あり false:なし</returns>
        public bool HasValue(string value)
        {
            foreach (KeyValuePair<string, string> item in arguments) {
                if (item.Value == value) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 引数の値を設定する
        /// </summary>
        /// <param name="key">引数名</param>
        /// <param name="value">引数の値</param>
        public void SetValue(string key, string value)
        {
            if (!arguments.ContainsKey(key)) {
                arguments.Add(key, value);
            }
            else {
                arguments[key] = value;
            }

            System.Type type = this.GetType();

            // For example, key "speed" looks for a non-public instance field named "_speed"; keys
            // without such a field stay only in the dictionary.
            System.Reflection.FieldInfo field = type.GetField("_" + key, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (field != null) {
                object constantValue = AdvCommand.Convert(value, field.FieldType);
                // If conversion yields null, the field keeps its previous value while the
                // dictionary already holds the new string.
                if(constantValue != null)
                {
                    field.SetValue(this, constantValue);
                }
            }
        }

        /// <summary>
        /// 引数の値を取得
        /// </summary>
        /// <param name="key">引数名</param>
        /// <returns>取得した値</returns>
        public string GetValue(string key)
        {
            if (!arguments.ContainsKey(key)) {
                return null;
            }
            return arguments[key];
        }

        /// <summary>
        /// 引数の値を取得
        /// </summary>
        /// <typeparam name="T">変換対象の型</typeparam>
        /// <param name="key">引数名</param>
        /// <returns>変換して取得した値</returns>
        public T GetValue<T>(string key)
        {
            // A missing key gives default(T), for example 0 for int or null for string.
            return GetValue<T>(key, default(T));
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            if (!arguments.ContainsKey(key)) {
                return defaultValue;
            }

            return AdvCommand.Convert<T>(arguments[key]);
        }

        /// <summary>
        /// デフォルト引数インスタンスとして保存している引数の値を、指定された辞書表記内容で置き換えたコマンドを生成する
        /// </summary>
        /// <param name="define">置き換え定義</param>
        /// <returns>置き換え済みの引数値</returns>
        public AdvCommandArgs Replace(Dictionary<string, string> define)
        {
            Dictionary<string, string> arguments = GetAllValue();
            Dictionary<string, string> set = new Dictionary<string, string>(arguments);
            foreach (KeyValuePair<string, string> item in arguments)
            {
                foreach (KeyValuePair<string, string> def in define) {
                    // Every define pair is applied to every value in turn, so later pairs see
                    // earlier results; for example, "{a}" with define {"{a}":"10"} becomes "10".
                    set[item.Key] = set[item.Key].Replace(def.Key, def.Value);
                }
            }

            // Rebuilding through Create yields a new instance of the command's argument type with
            // its fields repopulated from the substituted strings.
            return AdvCommandArgs.Create(commandName, set);
        }
    }
}
