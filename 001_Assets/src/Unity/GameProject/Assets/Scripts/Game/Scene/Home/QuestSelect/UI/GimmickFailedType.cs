// What a failed gimmick leads to, as quest_gimmick_detail.effect_value_1 numbers it (1: a battle, as StartQuestModel reads it).
namespace Jallalio.Home.QuestSelect.UI
{
    public enum GimmickFailedType
    {
        /// <summary>
        /// The values are read from the data as numbers, so they must not be renumbered.
        /// </summary>
        Battle = 1,
        Effect = 2,
    }
}
