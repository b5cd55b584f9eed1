// Stands in for CRIWARE ADX2's CriAtomExAcb: the cues of an ACB file. The stand-in's ACB file is a text table,
// one cue a line: its name, a tab, and its length in milliseconds.
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class CriAtomExAcb
{
	readonly Dictionary<string, long> lengths = new Dictionary<string, long>();

	public static CriAtomExAcb LoadAcbFile(string acbPath)
	{
		var acb = new CriAtomExAcb();
		foreach (var line in File.ReadAllLines(acbPath))
		{
			var cells = line.Split('\t');
			if (cells.Length == 2 && long.TryParse(cells[1], out var length)) acb.lengths[cells[0]] = length;
		}
		return acb;
	}

	public bool Exists(string cueName)
	{
		return lengths.ContainsKey(cueName);
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return lengths.Select(cue => new CriAtomEx.CueInfo { name = cue.Key, length = cue.Value }).ToArray();
	}

	internal bool TryGetLength(string cueName, out long length)
	{
		return lengths.TryGetValue(cueName, out length);
	}
}
