// クエストの種類 (マスタ Quest.quest_type の値); チュートリアル用特殊クエストは QuestCategory.Tutorial と同じ 99
namespace Jallalio.Quest
{
    public enum DifficultyType
    {
        Tutorial = 99,
    }
}
