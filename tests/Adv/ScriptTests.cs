/*
 * Reads ADV scripts and checks how their commands are parsed and run. Root climbs from the test
 * binary's folder to the one holding Jallalio.sln, and Source reads plain XML sources below it.
 * Command builds an AdvCommandData from a name and key/value pairs, so argument typing and the
 * executor can be tested without any file. The executor test registers its own handlers, which
 * stop or skip the executor from inside Next.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jallalio.Adv;
using UnityEngine;
using Xunit;

namespace Tests.Adv
{
	// The ADV script files and their reading rules, through the game's own AdvCommandIO, AdvCommandArgs and AdvCommandExecutor.
	[Collection("Unity")]
	public class ScriptTests
	{
		internal static string Source(string name)
		{
			return File.ReadAllText(Path.Combine(Root(), "tests", "Adv", "data", name + ".xml"));
		}

		internal static string Root()
		{
			var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "Jallalio.sln"))) dir = dir.Parent;
			return dir.FullName;
		}

		static AdvCommandData Command(string name, params (string key, string value)[] args)
		{
			// ToDictionary throws on a repeated key, so each argument may be given once.
			return new AdvCommandData(name, args.ToDictionary(a => a.key, a => a.value));
		}

		[Fact]
		public void ServedFilesAreTheEncryptedXmlOfTheirSourcesAndGarbageReadsAsAnEmptyFile()
		{
			var served = Path.Combine(Root(), "stubs", "GameServer", "data", "assetbundles", "adv");
			var file = AdvCommandIO.TryReadFile(Path.Combine(served, "story", "s_0001"));
			var plain = AdvCommandIO.ReadXml(Source("s_0001"));
			Assert.Equal(plain.Commands.Select(c => c.Name), file.Commands.Select(c => c.Name));
			Assert.Equal(AdvCommandDefine.CommandName.bg, file.Commands[0].Name);
			Assert.Equal("", file.GetInfo(AdvCommandDefine.Info.VoiceCueSheet));
			// The raw served text is not accepted as the game's XML, yet TryReadFile still reads
			// the same command names from it.
			Assert.False(AdvCommandIO.IsJallalioAdvXml(File.ReadAllText(Path.Combine(served, "story", "s_0001"))));

			// A round trip through ToXml, XmlToByte and ReadXml has to keep every command's text
			// argument.
			var again = AdvCommandIO.ReadXml(AdvCommandIO.XmlToByte(AdvCommandIO.ToXml(file)));
			Assert.Equal(file.Commands.Select(c => c.Args.GetValue("text")), again.Commands.Select(c => c.Args.GetValue("text")));

			// Truncated XML reads as a file with no commands instead of throwing.
			Assert.False(AdvCommandIO.ReadXml("<adv><command>").HasCommand);

			var settings = AdvCommandIO.ReadCommonSettings(File.ReadAllBytes(Path.Combine(served, "commonsettings")));
			Assert.Equal("1001", settings.CharacterSettings["アリア"].IconId);
			Assert.True(settings.CharacterSettings.ContainsKey("_Other_"));
			Assert.Equal(new Vector2(-300f, 0f), settings.PositionSettings["left"].Position);
		}

		[Fact]
		public void ArgumentsAreTypedFromTheirAttributesAndKeepTheirDefaultsOtherwise()
		{
			var msg = (AdvCommandDefine.msg)Command("msg", ("text", "やあ"), ("stop", "true"), ("window_type", "SystemMsg"), ("spd", "fast")).Args;
			Assert.Equal("やあ", msg.text);
			Assert.True(msg.stop);
			Assert.Equal(AdvCommandDefine.MsgWindowType.SystemMsg, msg.window_type);
			// "fast" is not a number, so spd keeps its default of 100; can_skip, which is not
			// given, keeps true.
			Assert.Equal(100, msg.spd);
			Assert.True(msg.can_skip);

			var bg = (AdvCommandDefine.bg)Command("bg", ("color", "#FF000080")).Args;
			// The alpha byte 0x80 is 128, giving 128/255; "red" is not read as a color and leaves
			// the default opaque black.
			Assert.Equal(new Color(1f, 0f, 0f, 128f / 255f), bg.color);
			Assert.Equal(new Color(0f, 0f, 0f, 1f), ((AdvCommandDefine.bg)Command("bg", ("color", "red")).Args).color);

			Assert.Throws<System.ArgumentException>(() => Command("no_such_command"));
			// The part in 《》 is left out of the displayed speaker name.
			Assert.Equal("Aria", AdvCommand.SpeakerToViewString("Aria《ありあ》"));
		}

		[Fact]
		public void TheExecutorRunsUntilAStopAndFollowsDefinesAndChoicesToTheEnd()
		{
			var said = new List<string>();
			var ended = 0;
			var executor = new AdvCommandExecutor();
			executor.AddCommand(AdvCommandDefine.CommandName.msg, a =>
			{
				var m = (AdvCommandDefine.msg)a;
				said.Add(m.text);
				if (m.stop) executor.Stop();
			});
			executor.AddCommand(AdvCommandDefine.CommandName.select_pos, a => executor.Skip(AdvCommandDefine.CommandName.select_end));
			executor.OnEnd = () => ended++;
			executor.ReadCommand(new[]
			{
				Command("define", ("key", "$who"), ("value", "アリア")),
				Command("msg", ("text", "$whoです"), ("stop", "true")),
				Command("msg", ("text", "二回目")),
				Command("select_pos", ("id", "yes")),
				Command("msg", ("text", "はい")),
				Command("select_pos", ("id", "no")),
				Command("msg", ("text", "いいえ"), ("stop", "true")),
				Command("select_end"),
				Command("msg", ("text", "おわり")),
			});

			// The define runs first, so $who in the next message is replaced; that message's stop
			// ends this Next.
			executor.Next();
			Assert.Equal(new[] { "アリアです" }, said);

			// Every message between the stop and the select_pos whose id is "no" is passed over,
			// and its reply's stop halts the second Next.
			executor.SkipNextId(AdvCommandDefine.CommandName.select_pos, "no");
			executor.Next();
			Assert.Equal(new[] { "アリアです", "いいえ" }, said);
			Assert.Equal(0, ended);

			executor.Next();
			Assert.Equal(new[] { "アリアです", "いいえ", "おわり" }, said);
			// The last Next runs past select_end to the final message, reaches the end of the
			// list, and calls OnEnd exactly once.
			Assert.Equal(1, ended);
			Assert.False(executor.IsRun);
		}
	}
}
