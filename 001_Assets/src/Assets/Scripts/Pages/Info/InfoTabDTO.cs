// お知らせのタブ (マスタの MInformationTab から InfoPage が作る)
namespace Jallalio.Home.Info
{
    public class InfoTabDTO
    {
        public int TabId;
        public string Name;
        public int Order;
    }
}
