/*
 * Deck organisation page built on the shared deck-select base. Open ignores its data and instead
 * reads the current team id saved in PlayerPrefs, defaulting to 1. It then sets the header and
 * background, shows the tutorial if unread, creates or refreshes the model, creates and
 * initializes the view once, and refreshes it. While the page is open, each time the accordion
 * menu opens the deck is saved through SaveDeckAPI.
 */
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Deck
{
    /// <summary>
    /// デッキ編成のページ
    /// </summary>
    public class DeckOrganaizePage : DeckSelectPageBase
    {
        /// <summary>
        /// ページタイプ
        /// </summary>
        public override PageType PageType =>
            PageType.TeamOrganaizationTop;

        /// <summary>
        /// ﾍﾟｰｼﾞを開く
        /// </summary>
        /// <param name="data">前データ</param>
        public override void Open(System.Collections.Generic.Dictionary<string, object> data)
        {
            // The deck shown comes from this saved value, not from the transition data.
            var teamID = PlayerPrefs.GetInt("Jallalio_CurrentTeamID", 1);
            //ヘッダーの整理
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("title_deck_organaize"));
            CommonHeaderPresenter.Instance.Show(
                    CommonHeaderPresenter.ElementFlag.Back
                    | CommonHeaderPresenter.ElementFlag.Title
                    | CommonHeaderPresenter.ElementFlag.Stamina
                    | CommonHeaderPresenter.ElementFlag.Gold
                    | CommonHeaderPresenter.ElementFlag.Crystal
                    );
            //背景
            CommonBackgroundPresenter.Instance.SwitchBlack();

            //チュートリアルオープン
            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.DeckOrganaizePage, true);

            // The model is brought up to date before the view is created and before UpdateView
            // reads it.
            UpdateModel(teamID);

            //表示
            if (view == null) {
                view = Jallalio.Home.Deck.UI.DeckOrganaizeView.Create();
                // Runs only when the view is first created, so the base setup happens once per
                // page instance.
                Initialize();
            }

            //アコーディオン開いたときの処理を登録
            accordionOpenDisposable = AccordionMenuPresenter.Instance.IsOpen
                            .Where( isOpen => isOpen )
                            .Subscribe( _ => SaveDeckAPI().Subscribe() );
                        
            UpdateView();
        }

        /// <summary>
        /// BackStackへの登録
        /// </summary>
        public override void RegisterToBackStack()
        {
            var data = new System.Collections.Generic.Dictionary<string, object>();
            // Records the deck currently shown, although Open itself reads the deck from
            // PlayerPrefs rather than from this data.
            data.Add(DATA_KEY_DECK_NO, model.CurrentDeckNo);
            BackManager.Register(PageType, data);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// モデルの更新
        /// </summary>
        private void UpdateModel( int teamID )
        {
            if( model == null ){
                // The first call builds the model for the team; later calls reuse it, setting
                // CurrentDeckNo and reloading it through Update.
                model = new DeckOrganaizeModel(teamID);
            }else{
                model.CurrentDeckNo = teamID;
                model.Update( model.CurrentDeckNo );
            }
        }
    }
}
