// Stands in for CRIWARE ADX2's CriAtomEx: its enums and the cue information of an ACB.
public static class CriAtomEx
{
	public enum ResumeMode { AllPlayback, PausedPlayback, PreparedPlayback }

	public struct CueInfo { public string name; public long length; }
}
