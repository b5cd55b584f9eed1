namespace Jallalio.Home.Deck
{
    /// <summary>
    /// デッキ編成のモデル
    /// </summary>
    public class DeckOrganaizeModel : DeckSelectModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeckOrganaizeModel( int deckNo ) : base(deckNo)
        {
        }        
    }
}
