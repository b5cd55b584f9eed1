/*
 * Tutorial IDs, one per page, explicitly numbered 9901 to 9915 in a row; the explicit values keep
 * each ID fixed even if members are reordered.
 */
namespace Jallalio
{
	public enum TutorialType
	{
		UnitLvupSelectMaterialPage = 9901,

		BoardPage = 9902,

		DeckOrganaizePage = 9903,

		FriendshipPage = 9904,

		ScenarioArchivePage = 9905,

		AtelierTopPage = 9906,

		ExpeditionTopPage = 9907,

		MainQuestChapterSelectPage = 9908,

		EventQuestEventSelectPage = 9909,

		CharacterQuestCharacterSelectPage = 9910,

		SubQuestStorySelectPage = 9911,

		DeckSelectForQuestPage = 9912,

		QuestBattleItemSettingPage = 9913,

		QuestBoostItemSettingPage = 9914,

		FriendSelectPage = 9915,
	}
}
