using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーのコマンド仕様を記述。
    /// 演出データ全体の仕様を決める
    /// </summary>
    public class AdvCommandFile
    {
        private List<AdvCommandData> commands = new List<AdvCommandData>();
		private Dictionary<string, string> info = new Dictionary<string, string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AdvCommandFile()
        {
            this.commands = new List<AdvCommandData>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AdvCommandFile(List<AdvCommandData> commands)
        {
            // Copies the list so later changes to the caller's list do not affect this file. The
            // AdvCommandData items themselves are shared.
            this.commands = new List<AdvCommandData>(commands);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AdvCommandFile(AdvCommandData[] commands)
        {
            this.commands = new List<AdvCommandData>(commands);
        }

        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="other">Other.</param>
        public void Copy(AdvCommandFile other)
        {
            // Shallow copies: the entries stay shared with other.
            this.commands = new List<AdvCommandData>(other.commands);
            this.info = new Dictionary<string, string>(other.info);
        }

        /// <summary>
        /// コマンドを取得
        /// </summary>
        /// <value>The commands.</value>
        public List<AdvCommandData> Commands
        {
            // The setter keeps the given list without copying it. HasCommand treats null as having
            // no commands.
            get { return commands; }
            set { commands = value; }
        }

        /// <summary>
        /// 読み込みファイルのInfoを取得
        /// </summary>
        /// <value>The info.</value>
		public Dictionary<string, string> Info
		{
			get { return info; }
            set { info = value; }
		}

        /// <summary>
        /// 目的のコマンドのリストを取得
        /// </summary>
        /// <returns>The commands.</returns>
        /// <param name="command">Command.</param>
        public List<AdvCommandData> GetCommands(string command)
        {
            return GetCommands(AdvCommand.StrToName(command));
        }

        /// <summary>
        /// 目的のコマンドのリストを取得
        /// </summary>
        /// <returns>The commands.</returns>
        /// <param name="command">Command.</param>
        public List<AdvCommandData> GetCommands(AdvCommandDefine.CommandName command)
		{
			// A new list in file order, empty when nothing matches.
			var returnCommands = new List<AdvCommandData>();

            for (int i=0;i<commands.Count;i++)
            {
                if (commands[i].Name != command)
                    continue;

                returnCommands.Add(commands[i]);
            }

			return returnCommands;
		}

        /// <summary>
        /// コマンドを保有しているか
        /// </summary>
        /// <value><c>true</c> if this instance has command; otherwise, <c>false</c>.</value>
        public bool HasCommand
        {
            get { return commands != null && commands.Count > 0; }
        }

        /// <summary>
        /// Infoを取得
        /// </summary>
        /// <returns>The info.</returns>
        /// <param name="type">Type.</param>
		public string GetInfo(AdvCommandDefine.Info type)
		{
			var key = type.ToString();

			// A missing key returns an empty string, so callers cannot tell an unset key from one
			// set to empty.
			if (!this.info.ContainsKey(key))
				return string.Empty;

			return this.info[key];
		}

        /// <summary>
        /// Infoの追加
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void AddInfo(string key, string value)
        {
            // An existing key is overwritten, so the last value wins.
            if (!this.info.ContainsKey(key))
                this.info.Add(key, value);
            else 
                this.info[key] = value;
        }

        /// <summary>
        /// Infoの追加
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="value">Value.</param>
        public void AddInfo(AdvCommandDefine.Info type, string value)
		{
            // The enum name is the key, which matches the element names ReadXml stores from the
            // info section.
            var key = type.ToString();

            AddInfo(key, value);
		}
	}
}
