// 演出Prefabの対象レアリティ (0 は指定なし、それ以外はレバー / シーン3の種類と比べる)
namespace Jallalio.Home.Gacha
{
    public enum EffectRarity
    {
        Always = -1
    }
}
