// How the party moves into a wave, as quest_wave.action_id numbers it.
namespace Jallalio.Quest
{
    public enum ActorActionType
    {
        None = 0,
        Barricade = 1,
        Arch = 2,
        JumpUp = 3,
        JumpUpDown = 4,
        Wire = 5,
        None2F = 6,
    }
}
