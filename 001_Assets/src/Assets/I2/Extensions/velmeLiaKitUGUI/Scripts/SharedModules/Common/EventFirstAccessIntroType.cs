namespace Jallalio
{
	/// <summary>
	/// The values are explicit, so reordering members leaves them unchanged. 0 means neither intro
	/// plays.
	/// </summary>
	public enum EventFirstAccessIntroType
	{
		None = 0,	// どちらの演出もなし
		EventTitleFirst = 1,	// 最初にEventTitleを演出
		ADVFirst = 2,	// 最初にADVを演出
	}
}
