// 実績のカテゴリー (マスタの category の値、All はタブの「すべて」)
namespace Jallalio.Home.Achievement
{
    public enum CategoryType
    {
        All,
        Main,
        Sub,
        Daily,
        Weekly,
        Limited,
    }
}
