// ホームの会話の種類 (ユニット一人のボイス / キャラクターの掛け合い)
namespace Jallalio.Home.Model
{
    public enum TalkType
    {
        Unit,
        Character,
    }
}
