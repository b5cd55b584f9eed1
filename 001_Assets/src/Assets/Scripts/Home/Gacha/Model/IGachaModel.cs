// ガチャのモデル (通常 / ステップアップ) の共通部分
namespace Jallalio.Home.Gacha.Model
{
    public interface IGachaModel
    {
        int GachaId { get; }
        string Name { get; }
        int Order { get; }
    }
}
