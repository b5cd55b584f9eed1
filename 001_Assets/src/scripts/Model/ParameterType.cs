// Unit parameter ids, as Actor.Initialize keys its base parameters.
namespace Jallalio.Quest
{
    /// <summary>
    /// Values are explicit and grouped by hundreds: 1xx base stats, 2xx Resist*, 3xx Give*, 801 Hp
    /// and 901 Sp; 104, 106 and 107 have no member.
    /// </summary>
    public enum ParameterType
    {
        Attack = 101,
        Defense = 102,
        Speed = 103,
        Search = 105,
        CriticalPer = 108,
        ResistParalysis = 201,
        ResistFaint = 202,
        ResistDark = 203,
        ResistPoison = 204,
        ResistLock = 205,
        ResistTaunt = 206,
        ResistCounter = 207,
        GiveParalysis = 301,
        GiveFaint = 302,
        GiveDark = 303,
        GivePoison = 304,
        GiveLock = 305,
        GiveTaunt = 306,
        GiveCounter = 307,
        Hp = 801,
        Sp = 901,
    }
}
