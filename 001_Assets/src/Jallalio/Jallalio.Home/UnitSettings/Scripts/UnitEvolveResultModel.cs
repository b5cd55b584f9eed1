/*
 * Holds a unit's level and rarity before and after evolving, set together through Update, on top
 * of the unit data the base model builds from the unit ID.
 */
using Jallalio.Home.UnitSettings;
using Jallalio.Master;
using Jallalio.Model;

public class UnitEvolveResultModel : UnitPageModelBase
{
	public int BeforeLevel { get; private set; }

	public int AfterLevel { get; private set; }

	public int BeforeRarity { get; private set; }

	public int AfterRarity { get; private set; }

	public UnitEvolveResultModel(int unitID)
		: base(unitID)
	{
	}

	public void Update(int beforeLevel, int afterLevel, int beforeRarity, int afterRarity)
	{
		BeforeLevel = beforeLevel;
		AfterLevel = afterLevel;
		BeforeRarity = beforeRarity;
		AfterRarity = afterRarity;
	}
}
