/*
 * Detail view of a deck's three members. Create loads and instantiates the prefab under a parent,
 * SetView hands members 0 to 2 to the three member panels in order, and OnSelectUnit merges unit
 * clicks from all three panels.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Deck.UI
{
    public class DeckDetailView : ViewBase
    {
        [SerializeField]
        private DeckMemberDetailContent memberContent1 = default;   //隊事情報その１
        [SerializeField]
        private DeckMemberDetailContent memberContent2 = default;   //隊事情報その２
        [SerializeField]
        private DeckMemberDetailContent memberContent3 = default;   //隊事情報その３

        /// <summary>
        /// 生成メソッド
        /// </summary>
        public static DeckDetailView Create(Transform parent)
        {
            var path = "Prefabs/UI/Deck/DeckDetailView";
            var obj = GameObject.Instantiate( ResourceLoader.Load<GameObject>(path) );
            var view = obj.GetComponent<DeckDetailView>();
            // Passing false keeps the prefab's local layout under the new parent instead of
            // preserving its world position.
            obj.transform.SetParent( parent, false);
            return view;
        }

        /// <summary>
        /// A new merged stream is built each time this property is read.
        /// </summary>
        public IObservable<int> OnSelectUnit =>
            Observable.Merge(
                memberContent1.OnSelectUnit,
                memberContent2.OnSelectUnit,
                memberContent3.OnSelectUnit);

        /// <summary>
        /// ビューのセット
        /// </summary>
        public void SetView(Jallalio.Model.DeckModel deckModel)
        {
            // Index order fixes panel order, and members must hold at least three entries or
            // indexing throws.
            memberContent1.SetData(deckModel.members[0]);
            memberContent2.SetData(deckModel.members[1]);
            memberContent3.SetData(deckModel.members[2]);
        }
    }
}
