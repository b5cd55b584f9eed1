// ガチャの実行単位 (通常 / ステップアップ) の共通部分
namespace Jallalio.Home.Gacha.Model
{
    public interface IGachaDetailModel
    {
    }
}
