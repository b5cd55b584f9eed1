// Wave の種類 (マスタ QuestWave.wave_type の値: 1 潜入, 2 戦闘, 3 分岐)
namespace Jallalio.Quest
{
    public enum WaveType
    {
        Gimmick = 1,
        Action = 2,
        EnemyOrBoss = 3,
    }
}
