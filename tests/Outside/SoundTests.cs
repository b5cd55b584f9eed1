/*
 * Plays voice cues through AdvUnitVoicePlayer against a cue sheet written as a text file, one cue
 * name and length per line. The constructor registers the sheet and Dispose removes it. A length
 * of 500 makes the cue end somewhere between 0.3 and 0.6 seconds of frame time.
 */
using System;
using System.IO;
using Jallalio;
using UnityEngine;
using Xunit;

namespace Tests.Outside
{
	// The game's AdvUnitVoicePlayer (voice lines and lip sync) on the CRIWARE stand-in: a cue plays for its length on the frame loop.
	[Collection("Unity")]
	public class SoundTests : IDisposable
	{
		readonly string acb = Path.Combine(Path.GetTempPath(), "jallalio-" + Guid.NewGuid().ToString("N") + ".acb");

		public SoundTests()
		{
			File.WriteAllText(acb, "v_1001_01\t500\nv_1001_02\t2000\n");
			CriAtom.AddCueSheet("Voice_1001", acb, "");
		}

		public void Dispose()
		{
			CriAtom.RemoveCueSheet("Voice_1001");
			File.Delete(acb);
		}

		[Fact]
		public void VoicePlaysForItsCueLengthAndStopsAtTheEnd()
		{
			var go = new GameObject("Voice");
			var voice = go.AddComponent<AdvUnitVoicePlayer>();
			// One frame runs first so the new component is started on the frame loop before Play
			// is called.
			PlayerLoop.RunFrame(0.016f);

			var playback = voice.Play("v_1001_01");
			Assert.True(voice.IsPlaying);
			PlayerLoop.RunFrame(0.3f);
			Assert.Equal(0.3f, voice.CurrentTime, 2);
			// The total of 0.6 seconds passes the 500 length, so the playback ends and is marked
			// Removed.
			PlayerLoop.RunFrame(0.3f);
			Assert.False(voice.IsPlaying);
			Assert.Equal(CriAtomExPlayback.Status.Removed, playback.status);

			playback = voice.Play("v_1001_02");
			PlayerLoop.RunFrame(0.5f);
			voice.CRIAtomSource.Stop();
			Assert.False(voice.IsPlaying);
			Assert.Equal(CriAtomExPlayback.Status.Removed, playback.status);

			// An unknown cue starts nothing.
			voice.Play("v_9999_99");
			Assert.False(voice.IsPlaying);
			UnityEngine.Object.DestroyImmediate(go);
		}
	}
}
