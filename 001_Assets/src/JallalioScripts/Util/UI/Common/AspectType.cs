namespace Jallalio
{
	public enum AspectType
	{
		/// <summary>
		/// Default is 0, so an unset value means the 16:9 layout.
		/// </summary>
		Default,	// 16:9
		IPhoneX,	// 19.5:9
		IPad,		// 4:3
        AndroidWide,    // 21:9 e.g. Galaxy S8/Xperia XZ2
        AndroidNarrow,  // 18:9 e.g. Google Pixel2/OnePlus5T
    }
}
