// Why a battle started: a battle wave, or a failed sneaking gimmick.
namespace Jallalio.Quest.Model
{
    public enum BattleFactor
    {
        Default,
        GimmickFailed,
    }
}
