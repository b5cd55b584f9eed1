// Stands in for CRIWARE ADX2's CriAtomExPlayback: a sound started by a source. No sound is made; a playback plays
// for its cue's length on the frame loop (in unscaled time, paused while paused), then is removed (some of the game's
// files name that status PlayEnd).
using System.Collections.Generic;
using UnityEngine;

public struct CriAtomExPlayback
{
	public enum Status { Prep, Playing, Removed, PlayEnd = Removed }

	internal class Voice
	{
		public CriAtomSource source;
		public long length, time;
		public bool paused;
	}

	static readonly Dictionary<uint, Voice> voices = new Dictionary<uint, Voice>();
	static uint lastId;

	static CriAtomExPlayback()
	{
		PlayerLoop.Update += () =>
		{
			long ms = (long)(Time.unscaledDeltaTime * 1000f);
			foreach (var pair in new List<KeyValuePair<uint, Voice>>(voices))
			{
				if (pair.Value.paused) continue;
				pair.Value.time += ms;
				if (pair.Value.time >= pair.Value.length) voices.Remove(pair.Key);
			}
		};
	}

	public uint id { get; private set; }

	internal static CriAtomExPlayback Start(CriAtomSource source, long length)
	{
		voices[++lastId] = new Voice { source = source, length = length };
		return new CriAtomExPlayback { id = lastId };
	}

	internal static IEnumerable<Voice> Of(CriAtomSource source)
	{
		foreach (var v in voices.Values) if (v.source == source) yield return v;
	}

	internal static void StopAll(CriAtomSource source)
	{
		foreach (var pair in new List<KeyValuePair<uint, Voice>>(voices))
			if (pair.Value.source == source) voices.Remove(pair.Key);
	}

	public Status status { get { return voices.ContainsKey(id) ? Status.Playing : Status.Removed; } }

	public void Stop() { voices.Remove(id); }
	public void Pause() { Pause(true); }
	public void Pause(bool sw) { if (voices.TryGetValue(id, out var v)) v.paused = sw; }
	public void Resume(CriAtomEx.ResumeMode mode) { Pause(false); }
}
