// Stands in for CRIWARE ADX2's CriAtomCueSheet: a registered cue sheet, its files and its ACB.
public class CriAtomCueSheet
{
	public string name = "";
	public string acbFile = "";
	public string awbFile = "";
	public CriAtomExAcb acb;
}
