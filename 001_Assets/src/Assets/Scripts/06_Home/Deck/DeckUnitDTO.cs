/*
 * Plain mutable holder for one deck unit's display values. Set overwrites all six fields at once,
 * so a reused instance keeps nothing from its previous unit.
 */
namespace Jallalio.Home.Deck
{
    /// <summary>
    /// デッキ内ユニットの表示データ
    /// </summary>
    public class DeckUnitDTO
    {
        public int unitId;          //ユニットID
        public int lv;              //レベル
        public int style;           //スタイル
        public int weaponType;      //武器種
        public bool isSpying;       //捜査中か
        public string avatarName;   //アバター名

        /// <summary>
        /// データのセット
        /// </summary>
        public void Set( int unitId, int lv, int style, int weaponType, bool isSpying, string avatarName )
        {
            this.unitId = unitId;
            this.lv = lv;
            this.style = style;
            this.weaponType = weaponType;
            this.isSpying = isSpying;
            this.avatarName = avatarName;
        }
    }
}
