/*
 * Builds per-test server data: Copy clones Server.DefaultDataFolder into a fresh temp folder and
 * points Application.persistentDataPath inside it. Table and Api then edit that copy in place
 * before a Server reads it.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Boot
{
	// A temp copy of the server stand-in's default data, with the rows and answers a test writes over it.
	static class ServerData
	{
		public static string Copy()
		{
			// A GUID in the name keeps each copy's folder apart from every other copy.
			var folder = Path.Combine(Path.GetTempPath(), "jallalio-boot-" + Guid.NewGuid().ToString("N"));
			foreach (var file in Directory.GetFiles(Server.DefaultDataFolder, "*", SearchOption.AllDirectories))
			{
				var to = Path.Combine(folder, Path.GetRelativePath(Server.DefaultDataFolder, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			// persistentDataPath is global, so the most recent Copy decides it for the whole game.
			UnityEngine.Application.persistentDataPath = Path.Combine(folder, "device");
			Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
			return folder;
		}

		// Replaces a master table's rows; each row names its cells "column=value|column=value", the others stay blank.
		public static void Table(string folder, string table, params string[] rows)
		{
			// Only the first txt file that holds a "= table" line is rewritten; the method returns
			// right after it.
			foreach (var file in Directory.GetFiles(Path.Combine(folder, "sqlites"), "*.txt", SearchOption.AllDirectories))
			{
				var lines = File.ReadAllLines(file).ToList();
				var at = lines.IndexOf("= " + table);
				if (at < 0) continue;
				// Only the part of each header cell before ':' is kept as the column name.
				var header = lines[at + 1].Split('\t').Select(c => c.Split(':')[0]).ToArray();
				var end = at + 2;
				while (end < lines.Count && !lines[end].StartsWith("= ")) end++;
				lines.RemoveRange(at + 2, end - at - 2);
				lines.InsertRange(at + 2, rows.Select(r =>
				{
					// Split with a count of 2 keeps any further '=' inside the value; a cell
					// without '=' or a repeated column throws.
					var cells = r.Split('|').Select(c => c.Split('=', 2)).ToDictionary(c => c[0], c => c[1]);
					Assert.All(cells.Keys, k => Assert.Contains(k, header));
					return string.Join("\t", header.Select(h => cells.TryGetValue(h, out var v) ? v : ""));
				}).Append(""));
				File.WriteAllLines(file, lines);
				return;
			}
			throw new ArgumentException("no master table " + table);
		}

		public static void Api(string folder, string path, string json, string status = null)
		{
			File.WriteAllText(Path.Combine(folder, "api", path + ".json"), json);
			// The status file is written only when a status is given.
			if (status != null) File.WriteAllText(Path.Combine(folder, "api", path + ".status"), status);
		}
	}
}
