/*
 * Pairs a command name with its arguments. The arguments are always built by
 * AdvCommandArgs.Create. The name comes from the enum directly or from a string converted by
 * AdvCommand.StrToName.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Adv
{
    /// <summary>
    /// アドベンチャーパート用のコマンドデータクラス
    /// </summary>
    public class AdvCommandData
    {
        private AdvCommandDefine.CommandName name;
        private AdvCommandArgs args;


        public AdvCommandData(AdvCommandDefine.CommandName commandName, Dictionary<string, string> arguments) {
            this.name = commandName;
            this.args = AdvCommandArgs.Create(name, arguments);
        }

        public AdvCommandData(string commandName, Dictionary<string, string> arguments)
        {
            this.name = AdvCommand.StrToName(commandName);
            this.args = AdvCommandArgs.Create(name, arguments);
        }

        public AdvCommandDefine.CommandName Name {
            get { return name; }
        }

        public AdvCommandArgs Args {
            get { return args; }
        }

        public AdvCommandData Copy()
        {
            // The dictionary is copied and Create stores its entries in a new one, so the copy
            // shares no argument storage with this command.
            AdvCommandData instance = new AdvCommandData(this.Name, new Dictionary<string, string>(this.Args.GetAllValue()));
            return instance;
        }
    }
}
