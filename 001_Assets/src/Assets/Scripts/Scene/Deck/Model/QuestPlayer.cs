// クエストに出るデッキの枠 (DeckModel.members の添字)
namespace Jallalio
{
    public enum QuestPlayer
    {
        Leader,
        Support1,
        Support2,
    }
}
