// Stands in for CRIWARE ADX2's CriAtomSource: a sound source that keeps its cue, volume and pause, and starts
// playbacks of the cues of the registered cue sheets (its own cue sheet, or any when it names none).
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	public string cueSheet = "";
	public string cueName = "";
	public float volume = 1f;
	bool played, error;

	public CriAtomExPlayback Play()
	{
		return Play(cueName);
	}

	public CriAtomExPlayback Play(string cueName)
	{
		played = true;
		foreach (var sheet in CriAtom.cueSheets)
			if ((string.IsNullOrEmpty(cueSheet) || sheet.name == cueSheet) && sheet.acb.TryGetLength(cueName, out var length))
			{
				error = false;
				return CriAtomExPlayback.Start(this, length);
			}
		error = true;
		Debug.LogError("[CRIWARE] Cue not found (" + cueName + ")");
		return default(CriAtomExPlayback);
	}

	public void Stop()
	{
		CriAtomExPlayback.StopAll(this);
		played = false;
	}

	public void Pause(bool sw)
	{
		foreach (var v in CriAtomExPlayback.Of(this)) v.paused = sw;
	}

	public Status status
	{
		get
		{
			if (error) return Status.Error;
			foreach (var v in CriAtomExPlayback.Of(this)) return Status.Playing;
			return played ? Status.PlayEnd : Status.Stop;
		}
	}

	public long time
	{
		get
		{
			long t = 0;
			foreach (var v in CriAtomExPlayback.Of(this)) t = v.time;
			return t;
		}
	}

	public void AttachToAnalyzer(CriAtomExOutputAnalyzer analyzer) { analyzer.source = this; }
	public void DetachFromAnalyzer(CriAtomExOutputAnalyzer analyzer) { analyzer.source = null; }
}
