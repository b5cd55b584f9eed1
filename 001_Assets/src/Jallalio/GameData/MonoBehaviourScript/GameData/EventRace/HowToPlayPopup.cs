/*
 * Paged popup that shows a list of images, one TipsElement per page, inside a ScrollRectSnap with
 * arrow buttons and page dots. SetData reuses elements it already created and clones the template
 * only when more pages are needed. Each SetData call disposes the previous CompositeDisposable and
 * rebuilds all its subscriptions. Open and close notifications from PopupBase are passed on
 * through two subjects, which are disposed with the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Master;

namespace Jallalio.UI {

    public class HowToPlayPopup : PopupBase {

        [ SerializeField ] private ButtonEx btnArrowRight;
        [ SerializeField ] private ButtonEx btnArrowLeft;
        [ SerializeField ] private ScrollRectSnap scrollRectSnap;
        [ SerializeField ] private Transform contentParent;
        [ SerializeField ] private TipsElement elementOriginal;
        [ SerializeField ] private PageDots pageDots;

        private CompositeDisposable disposables;

        public static HowToPlayPopup CreateForEvent() {

            // Loaded through ResourceLoader. Parenting with worldPositionStays false keeps the
            // prefab's local layout under PopupParent.
            var path = "Prefabs/UI/QuestSelect/EventQuest/EventHowToPlayPopup";
            var obj = Instantiate( ResourceLoader.Load<UnityEngine.Object>( path ) ) as GameObject;
            obj.transform.SetParent( CanvasManager.Instance.PopupParent, false );
            return obj.GetComponent<HowToPlayPopup>();
        }

        private Subject<Unit> _onOpenAsObservable = new Subject<Unit>();

        public IObservable<Unit> OnOpenAsObservable {
            get { return _onOpenAsObservable; }
        }

        private Subject<Unit> _onCloseAsObservable = new Subject<Unit>();

        public IObservable<Unit> OnCloseAsObservable {
            get { return _onCloseAsObservable; }
        }

        private List<TipsElement> createdElements = new List<TipsElement>();

        public void SetData( int howToPlayId ) {

            var datas = HowToPlay.Gets( howToPlayId );
            // Pages follow the records' order field; only each record's image path is passed on.
            var sentences = datas.OrderBy( m => m.order ).Select( m => m.image_path ).ToArray();

            SetData( sentences );

        }

        public void SetData( string[] imgPathList ) {
            txtTitle.text = WordManager.GetWord( "how_to_play" );

            // Drops the previous call's image loads, pager watcher and button handlers, so calling
            // SetData again does not stack subscriptions.
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            // The template itself serves as page 0. All elements are hidden, then the first N are
            // shown. Example: 5 existing elements and 3 paths leave elements 3 and 4 hidden; 7
            // paths add two clones.
            if( !createdElements.Any() ) {
                createdElements.Add( elementOriginal );
            }
            createdElements.ForEach( e => e.SetActive( false ) );


            for( int i = 0 ; i < imgPathList.Length ; i++ ) {

                if( i >= createdElements.Count() ) {
                    createdElements.Add( elementOriginal.Clone() );
                }

                var tipsElement = createdElements[i];
                tipsElement.SetActive( true );

                // Subscribed with no handler and tied to disposables, so the next SetData or
                // OnDestroy disposes a load still in progress.
                tipsElement.LoadImage( imgPathList[i] )
                    .Subscribe()
                    .AddTo( disposables );
            }

            // Resets to the first page and sets the page count before the pager watcher below
            // reads them.
            scrollRectSnap.HorizontalIndex     = 0;
            scrollRectSnap.HorizontalPageCount = imgPathList.Length;

            pageDots.MaxCount = imgPathList.Length;

            // ページャーをアップデート
            this.EveryUpdate().Where( _ => gameObject.activeSelf ).Select( _ => scrollRectSnap.HorizontalIndex ).DistinctUntilChanged().Subscribe( index => {
                // Runs only when the index changes. The left arrow hides on page 0 and the right
                // arrow on the last page; with 3 pages, index 2 hides the right arrow.
                pageDots.ActiveIndex = index;
                btnArrowLeft.gameObject.SetActive( index > 0 );
                btnArrowRight.gameObject.SetActive( index < scrollRectSnap.HorizontalPageCount - 1 );
            } ).AddTo( disposables );

            btnArrowRight.OnClickAsObservable().Select( _ => 1 ).Merge( btnArrowLeft.OnClickAsObservable().Select( _ => -1 ) ).Subscribe( add => {

                var goalIndex = scrollRectSnap.HorizontalIndex + add;
                // Clamping keeps the index within the page range. With 3 pages, a right click at
                // index 2 stays at 2.
                goalIndex              = Mathf.Clamp( goalIndex , 0, scrollRectSnap.HorizontalPageCount - 1 );
                scrollRectSnap.HorizontalIndex = goalIndex;

            } ).AddTo( disposables );


            OnRaiseCloseEvent.Subscribe( _ => {
                // Closes the most recent popup through PopupManager, not this instance directly.
                PopupManager.CloseLatest();
            } ).AddTo( disposables );

        }

        protected override void OnOpen() {
            base.OnOpen();
            // Emitted after the base class has run its own open handling.
            _onOpenAsObservable.OnNext( Unit.Default );
        }

        protected override void OnClose() {
            base.OnClose();
            _onCloseAsObservable.OnNext( Unit.Default );
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            _onOpenAsObservable.DisposeSafe();
            _onCloseAsObservable.DisposeSafe();
            disposables.DisposeSafe();
        }

    }

}
