// Home backgrounds, as BackgroundManager.LoadBG switches on them.
namespace Jallalio.Home
{
	public enum BGType
	{
		Default,
		AtelierWeapon,
		AtelierItem,
		Expedition,
		Friendly,
		Shop,
		Archive,
		MissionSelect,
		User,
	}
}
