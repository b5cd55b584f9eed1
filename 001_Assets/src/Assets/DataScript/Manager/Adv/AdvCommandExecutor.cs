/*
 * Runs an array of adventure commands in order, handing each one by its name to a registered
 * handler. Handlers are kept in a table keyed by the command name as a string. ReadCommand loads
 * the array, resets the position and registers the built-in label, jump and define handlers. Each
 * call to Next runs commands until the end of the array, until a handler calls Stop, or after one
 * command when executeOnce is set. Every handler gets its arguments after they have been rewritten
 * with the values collected from define commands. The jump handler works by moving
 * CurrentCommandPosition, which Next then advances past the label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーコマンド実行クラス
    /// </summary>
    public class AdvCommandExecutor
    {
        /// <summary>
        /// コマンドハンドラの定義
        /// </summary>
        public delegate void CommandHandler(AdvCommandArgs args);

        /// <summary>
        /// Handlers are keyed by CommandName.ToString(). AddCommand ignores a name that is already
        /// registered, so the first handler registered for a name wins.
        /// </summary>
        private Dictionary<string, CommandHandler> registerCommandList = new Dictionary<string, CommandHandler>();
        /// <summary>
        /// Key/value pairs set by define commands. Next passes every command's args through Replace
        /// with this table. ReadCommand does not clear it, so defines carry over to later arrays
        /// loaded into the same executor.
        /// </summary>
        private Dictionary<string, string> defineList = new Dictionary<string, string>();
        /// <summary>
        /// Maps a label id to the index of its command_position command. Labels are recorded only
        /// when that command is executed, so a goto to a label that has not run yet does nothing.
        /// It is cleared on each ReadCommand.
        /// </summary>
        private Dictionary<string, int> commandPosition = new Dictionary<string, int>();

        /// <summary>
        /// Index of the next command to run. Next increments it after each handler returns.
        /// </summary>
        private int currentCommandPosition;
        /// <summary>
        /// Set by Stop, usually from inside a handler, to end the current Next loop after that
        /// command. Next clears it again when it starts.
        /// </summary>
        private bool isCommandStop;

        private AdvCommandData[] commands;

        private AdvCommandData currentCommand;

        private System.Action onEnd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AdvCommandExecutor()
        {
        }

        /// <summary>
        /// 実行中のコマンドポジション
        /// </summary>
        /// <value>The order position.</value>
        public int CurrentCommandPosition
        {
            get{return currentCommandPosition;}
			set { currentCommandPosition = value; }
        }

        /// <summary>
        /// コマンドの実行中かどうか
        /// </summary>
        /// <value><c>true</c> if this instance is run; otherwise, <c>false</c>.</value>
        public bool IsRun
        {
            // True only after ReadCommand has supplied an array and the position has not reached
            // its end.
            get { return commands != null && !IsEnded; }
        }

        /// <summary>
        /// コマンドリストが終了しているか
        /// </summary>
        /// <value><c>true</c> if this instance is ended; otherwise, <c>false</c>.</value>
        public bool IsEnded
        {
            // The array counts as ended once the position reaches or passes Length. With 3
            // commands, positions 3 and above are ended.
            get { return commands.Length <= CurrentCommandPosition; }
        }

        /// <summary>
        /// コマンド処理中断
        /// </summary>
        public void Stop()
        {
            isCommandStop = true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            isCommandStop = false;
        }

        /// <summary>
        /// コマンドデータの取得
        /// </summary>
        /// <value>The commands.</value>
        public AdvCommandData[] Commands
        {
            get { return commands; }
        }

        /// <summary>
        /// 現在処理中のコマンドを取得
        /// </summary>
        /// <value>The order.</value>
        public AdvCommandData CurrentCommand
        {
            get { return currentCommand; }
        }

        /// <summary>
        /// On end
        /// </summary>
        public System.Action OnEnd
        {
            get { return onEnd; }
            set { onEnd = value; }
        }

        #region コマンド処理

        /// <summary>
        /// コマンド読み込み
        /// </summary>
        /// <param name="commands">Commands.</param>
        public void ReadCommand(AdvCommandData[] commands)
        {
            CurrentCommandPosition = 0;
            this.commands = commands;

            commandPosition.Clear();

            // AddCommand keeps the first registration of a name, so calling ReadCommand again
            // leaves the handlers from the first call in place.
            AddCommand(
                AdvCommandDefine.CommandName.command_position,
                (AdvCommandArgs args) =>
                {
                    AdvCommandDefine.command_position command = args as AdvCommandDefine.command_position;

                    if (!commandPosition.ContainsKey(command.id))
                        commandPosition.Add(command.id, CurrentCommandPosition);
                });

            AddCommand(
                AdvCommandDefine.CommandName.goto_command,
                (AdvCommandArgs args) =>
                {
                    AdvCommandDefine.goto_command command = args as AdvCommandDefine.goto_command;

                    if (commandPosition.ContainsKey(command.id))
                        CurrentCommandPosition = commandPosition[command.id];
                });

            AddCommand(
                AdvCommandDefine.CommandName.define,
                (AdvCommandArgs args) =>
                {
                    AdvCommandDefine.define command = args as AdvCommandDefine.define;

                    if (defineList.ContainsKey(command.key))
                        defineList[command.key] = command.value;
                    else
                        defineList.Add(command.key, command.value);
                });
        }

        /// <summary>
        /// コマンドコールバック登録
        /// </summary>
        /// <param name="commandName">Command name.</param>
        /// <param name="function">Function.</param>
        public void AddCommand(AdvCommandDefine.CommandName commandName, CommandHandler function)
        {
            // The key uses the same string form that Next looks up.
            var key = commandName.ToString();

            if (registerCommandList.ContainsKey(key))
                return;

            registerCommandList.Add(key, function);
        }

        /// <summary>
        /// 指定コマンドまでスキップ
        /// </summary>
        /// <param name="commandName">Command name.</param>
        public void Skip(AdvCommandDefine.CommandName commandName)
        {
            // Stops on the first matching command without running it, so the next call to Next
            // executes it. If there is no match, the position ends at Length. Commands passed
            // over, including labels and defines, are never run.
            while (true)
            {
                if (!IsRun)
                    break;

                var command = commands[CurrentCommandPosition];
                if (command.Name == commandName)
                    break;

                CurrentCommandPosition += 1;
            }
        }

        /// <summary>
        /// 指定コマンドの指定IDのコマンドを見つけたら、次の行にスキップする
        /// </summary>
        /// <param name="commandName"></param>
        /// <param name="id"></param>
        public void SkipNextId(AdvCommandDefine.CommandName commandName, string id)
        {
            while (true)
            {
                if (!IsRun)
                    break;

                // The post-increment consumes the matching command too. A match at index 2 leaves
                // the position at 3. The id is compared as a string against the "id" argument.
                var command = commands[CurrentCommandPosition++];
                if (command.Name == commandName && command.Args.GetValue("id") == id)
                    break;
            }
        }

        /// <summary>
        /// 次のコマンドに進む
        /// </summary>
        public bool Next(bool executeOnce = false)
        {
            // If the array was already ended on entry, OnEnd fires here and the IsRun check then
            // returns false.
            if (IsEnded && OnEnd != null)
                OnEnd();

            if (!IsRun)
                return false;

            isCommandStop = false;
            while (true)
            {
                // コマンドを全て実行したら終了
                if (IsEnded)
                {
                    if (OnEnd != null)
                        OnEnd();
                    break;
                }

                if (!IsRun)
                    break;

                // currentCommand keeps pointing at the last executed command after the loop exits.
                currentCommand = commands[CurrentCommandPosition];
                CommandHandler handler = null;
                if (registerCommandList.TryGetValue(currentCommand.Name.ToString(), out handler))
                {
                    if (handler != null)
                        handler(currentCommand.Args.Replace(defineList));
                }
                else
                    Debug.LogWarning("AdvCommand not found command : " + currentCommand.Name);

                // The increment happens after the handler so that a goto lands just past its
                // label.
                CurrentCommandPosition += 1;

				if (executeOnce)
					break;

                if (isCommandStop)
                    break;
            }

            // Returns true whenever at least one pass was attempted, including when the loop
            // stopped because the end was reached.
            return true;
        }

        #endregion
    }
}
