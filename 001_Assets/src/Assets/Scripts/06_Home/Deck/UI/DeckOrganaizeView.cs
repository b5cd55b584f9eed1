/*
 * Deck organisation view: SetView defers entirely to the shared deck-select base, and Create
 * builds the page from its prefab through UICreator.CreatePage, which takes no parent.
 */
using UnityEngine;

namespace Jallalio.Home.Deck.UI
{
    /// <summary>
    /// デッキ編成ビュー
    /// </summary>
    public class DeckOrganaizeView : DeckSelectViewBase
    {
        /// <summary>
        /// コンテンツの表示に必要な情報を持ってくる
        /// </summary>
        public override void SetView( DeckSelectModelBase model )
        {
            base.SetView( model );
        }

        /// <summary>
        /// 生成メソッド
        /// </summary>
        public static DeckOrganaizeView Create()
        {
            var filePath = "Prefabs/UI/Deck/DeckOrganaizeView";
            return Jallalio.UI.UICreator.CreatePage<DeckOrganaizeView>(filePath);
        }
    }
}
