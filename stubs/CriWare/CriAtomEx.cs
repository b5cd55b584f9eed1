// Stands in for CRIWARE ADX2's CriAtomEx: its enums.
public static class CriAtomEx
{
	public enum ResumeMode { AllPlayback, PausedPlayback, PreparedPlayback }
}
