/*
 * Page showing one deck's details. Open reads the deck number from the transition data, takes that
 * deck from the local user's deck list, sets the header and black background, creates the view
 * once and refreshes it, then subscribes to unit selection to move to the unit detail page. Close
 * restores the white background and hides the view. RegisterToBackStack stores the deck model's id
 * under the same key that Open reads. Subscriptions live in one CompositeDisposable that is
 * disposed and replaced on each Open.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Jallalio.Home.Deck
{
    /// <summary>
    /// デッキ詳細のページ
    /// </summary>
    public class DeckDetailPage : PageBase
    {
        public const string DATA_KEY_DECK_NO = "deck_id";  //テキトー

        Jallalio.Home.Deck.UI.DeckDetailView view;  //表示ビュー
        Jallalio.Model.DeckModel deckModel;  //デッキモデル

        CompositeDisposable disposable; //subscribe捨てる用
        /// <summary>
        /// プロパティ、PageType
        /// </summary>
        public override PageType PageType =>
            PageType.DeckDetail;

        /// <summary>
        /// プロパティ、BGMType
        /// </summary>
        public override BGMType BGMType =>
            BGMType.DontChange;

        /// <summary>
        /// ページをオープンする
        /// </summary>
        /// <param name="data">前情報</param>
        public override void Open(Dictionary<string, System.Object> data)
        {
            var deckNo = 0;
            // If the key is missing or the value is not a boxed int, the exception is swallowed
            // and Open returns before touching the header, view or subscriptions.
            try {
                deckNo = (int)data[ DATA_KEY_DECK_NO];
            } catch( System.Exception ){
                return;
            }

            //モデルの作成
            deckModel = LocalUser.Instance.UserDeckList[deckNo];

            //ヘッダーの整理
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("title_deck_detail"));
            CommonHeaderPresenter.Instance.Show(
                    CommonHeaderPresenter.ElementFlag.Back
                    | CommonHeaderPresenter.ElementFlag.Title
                    | CommonHeaderPresenter.ElementFlag.Stamina
                    | CommonHeaderPresenter.ElementFlag.Gold
                    | CommonHeaderPresenter.ElementFlag.Crystal
                    );
            //背景
            CommonBackgroundPresenter.Instance.SwitchBlack();
            //表示
            if (view == null) {
                // The view is created on the first Open and reused afterwards; later opens only
                // refresh its contents.
                view = Jallalio.Home.Deck.UI.DeckDetailView.Create(
                        CanvasManager.Instance.PageParent
                        );
            }
            view.SetView(deckModel);
            view.Show();

            //イベント付与
            Dispose();
            // This comes after Dispose, so subscriptions from a previous Open are dropped first;
            // otherwise each reopen would add another handler and one click would navigate several
            // times.
            disposable = new CompositeDisposable();
            // Clicks carrying unit id 0, the value a unit panel holds before its data is set, are
            // ignored.
            view.OnSelectUnit
                .Where( unitId => unitId != 0 )
                .Subscribe( unitId => {
                        ToUnitDetail( unitId );
                        }
                        ).AddTo(disposable);
        }

        /// <summary>
        /// ページをとじる
        /// </summary>
        /// <param name="destination">向かう宛先</param>
        public override void Close(PageType destination)
        {
            base.Close(destination);

            //背景
            CommonBackgroundPresenter.Instance.SwitchWhite();
            view.Hide();
        }

        /// <summary>
        /// BackStackへの登録
        /// </summary>
        public override void RegisterToBackStack()
        {
            var data = new Dictionary<string, object>();
            data.Add(DATA_KEY_DECK_NO, deckModel.id);
            BackManager.Register(PageType, data);
        }

        /// <summary>
        /// 現在のﾕﾆｯﾄ詳細に移動する
        /// </summary>
        private void ToUnitDetail(int unitId)
        {
            // Collects main and sub unit ids from every non-null member, dropping 0 and
            // duplicates; for example, members (5,7), (7,0) and null give 5, 7. The query is lazy
            // and is evaluated when the receiving page enumerates it.
            var unitIdList = deckModel.members.Where( member => member != null)
                .SelectMany( m => new[]{ m.MainUnitID, m.SubUnitID} )
                .Where( id => id != 0 ).Distinct();

            //遷移データのセット
            var data = new Dictionary<string, object>();
            data.Add("user_id", unitId);
            // The unit detail page is asked to open on its status view, with the clicked unit and
            // the deck's unit list.
            data.Add("first_view", UnitSettings.DetailType.Status);
            data.Add("unit_id_list", unitIdList );
            //ページを変える
            Jallalio.Home.HomePresenter.Instance.ChangePage(Jallalio.Home.PageType.UnitDetail, data);
        }

        /// <summary>
        /// メモリリーク防止の為Dispose
        /// </summary>
        public void Dispose()
        {
            // Returns early when no subscription set exists yet, as on the very first Open.
            if( disposable == null ){ return; }
            disposable.Dispose();
        }
    }
}
