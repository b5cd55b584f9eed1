/*
 * Six deck slots: Main1–Main3 are 0–2, Sub1–Sub3 are 3–5.
 */
namespace Jallalio
{
    /// <summary>
    /// デッキのキャラクター配置のエリア
    /// </summary>
	public enum DeckUnitArea
	{
		Main1,
		Main2,
		Main3,
		Sub1,
		Sub2,
		Sub3
	}
}
