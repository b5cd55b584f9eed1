// Stands in for CRIWARE ADX2's CriAtomExOutputAnalyzer: measures a source's output level; no sound is made, so the RMS is 0.
using System;

public class CriAtomExOutputAnalyzer : IDisposable
{
	public struct Config
	{
		public bool enableLevelmeter;
		public bool enableSpectrumAnalyzer;
		public int numSpectrumAnalyzerBands;
	}

	public readonly Config config;
	internal CriAtomSource source;

	public CriAtomExOutputAnalyzer(Config config) { this.config = config; }

	public float GetRms(int channel) { return 0f; }

	public void Dispose() { source = null; }
}
