// Stands in for CRIWARE ADX2's CriAtom: the cue sheets registered by name (AddCueSheet/GetCueSheet/GetAcb/RemoveCueSheet).
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	internal static readonly List<CriAtomCueSheet> cueSheets = new List<CriAtomCueSheet>();

	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
	{
		RemoveCueSheet(name);
		// Loads the ACB at once; CRIWARE may still be loading it on return, as
		// CriAtom.CueSheetsAreLoading reports.
		var cueSheet = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile, acb = CriAtomExAcb.LoadAcbFile(acbFile) };
		cueSheets.Add(cueSheet);
		return cueSheet;
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		return cueSheets.Find(c => c.name == name);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		var cueSheet = GetCueSheet(cueSheetName);
		if (cueSheet == null)
		{
			Debug.LogError("[CRIWARE] Unknown cue sheet name (" + cueSheetName + ")");
			return null;
		}
		return cueSheet.acb;
	}

	public static void RemoveCueSheet(string name)
	{
		cueSheets.RemoveAll(c => c.name == name);
	}
}
