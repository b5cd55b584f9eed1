// プレゼントボックスの表示中のリスト (受け取り可能 / 受け取り履歴)
namespace Jallalio.Home.PresentBox
{
    public enum PresentBoxState
    {
        List,
        ReceivedList,
    }
}
