// Keys of the word table (WordManager.GetWord) named by the sub-quest pages.
namespace Jallalio.Home.QuestSelect.SubQuest.Model
{
	public static class WordKey
	{
		public const string page_title_side_story = "page_title_side_story";
	}
}
