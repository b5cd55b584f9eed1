/*
 * Hosts the achievement page: six category tabs, a scroll grid of AchievementElement rows and a
 * white cover. SetData hands the array to the grid, which calls OnItemScroll to bind each row
 * view. It then subscribes to the click streams of the row views the grid currently returns and
 * forwards them into three page-level subjects, so callers subscribe once on the page instead of
 * once per row. OnClickTab turns tab clicks into the matching CategoryType, and UpdateTab and
 * SetActiveExclamation push state back into the tabs through tabDic, which Awake fills.
 * SetConfirmView and CancelConfirmView switch confirm mode across the rows.
 */
using System.Linq;
using System.Collections.Generic;
using Jallalio.Home.Achievement.Model;
using Jallalio.Master;
using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Achievement.UI {
    public class AchievementPageView : MonoBehaviour {
        [SerializeField]
        GameObject root;

        [SerializeField]
        CategoryTab tabMain;

        [SerializeField]
        CategoryTab tabSub;

        [SerializeField]
        CategoryTab tabDaily;

        [SerializeField]
        CategoryTab tabWeekly;

        [SerializeField]
        CategoryTab tabLimited;

        [SerializeField]
        CategoryTab tabAll;

        [SerializeField]
        ScrollRect scrollRect;

        [SerializeField]
        ScrollGrid scrollGrid;

        [SerializeField]
        Transform elementParent;

        [SerializeField]
        GameObject txtNone;

        [SerializeField]
        GameObject whiteCover;

        /// <summary>
        /// Maps each category to its tab. Awake fills it, so UpdateTab and SetActiveExclamation
        /// need Awake to have run.
        /// </summary>
        Dictionary<CategoryType, CategoryTab> tabDic;

        public static AchievementPageView Create () {
            string path = "Prefabs/UI/Achievement/AchievementUI";
            return UICreator.CreatePage<AchievementPageView> (path);
        }

        /// <summary>
        /// Each read builds a new merged stream that emits the category of whichever tab was
        /// clicked.
        /// </summary>
        public System.IObservable<CategoryType> OnClickTab {
            get {
                return Observable.Merge (
                    tabMain.OnClick.Select (_ => CategoryType.Main),
                    tabSub.OnClick.Select (_ => CategoryType.Sub),
                    tabDaily.OnClick.Select (_ => CategoryType.Daily),
                    tabWeekly.OnClick.Select (_ => CategoryType.Weekly),
                    tabLimited.OnClick.Select (_ => CategoryType.Limited),
                    tabAll.OnClick.Select (_ => CategoryType.All)
                );
            }
        }

        /// <summary>
        /// The subjects outlive the per-row subscriptions, so page subscribers keep working when
        /// SetData rewires the rows; OnDestroy disposes them.
        /// </summary>
        private Subject<Achievement.Model.Achievement> _onClickReceive = new Subject<Achievement.Model.Achievement> ();

        public System.IObservable<Achievement.Model.Achievement> OnClickReceive {
            get {
                return _onClickReceive;
            }
        }

        private Subject<Achievement.Model.Achievement> _onClickDetail = new Subject<Achievement.Model.Achievement> ();

        public System.IObservable<Achievement.Model.Achievement> OnClickDetail {
            get {
                return _onClickDetail;
            }
        }

        private Subject<Achievement.Model.Achievement> _onClickConfirm = new Subject<Achievement.Model.Achievement> ();

        public System.IObservable<Achievement.Model.Achievement> OnClickConfirm {
            get {
                return _onClickConfirm;
            }
        }

        void Awake () {
            tabDic = new Dictionary<CategoryType, CategoryTab> {
                {
                    CategoryType.Main, tabMain
                },
                {
                    CategoryType.Sub, tabSub
                },
                {
                    CategoryType.Daily, tabDaily
                },
                {
                    CategoryType.Weekly, tabWeekly
                },
                {
                    CategoryType.Limited, tabLimited
                },
                {
                    CategoryType.All, tabAll
                }
            };
        }

        public void SetActive (bool active) {
            root.SetActive (active);
        }

        public void SetData (Achievement.Model.Achievement[] achievements) {
            // With nothing to show, it shows the none text, clears the grid and returns before the
            // click subscriptions are touched.
            if (achievements.IsNullOrNotAny ()) {
                // 表示するミッションがないとき
                txtNone.SetActive (true);
                scrollGrid.SetScrollItem (null, null);
                return;
            }

            txtNone.SetActive (false);

            scrollGrid.SetScrollItem (
                achievements,
                OnItemScroll
            );

            // Drops the forwarding from the previous SetData, so a row that is wired again does
            // not emit twice.
            clickDisposable.DisposeSafe ();
            clickDisposable = new CompositeDisposable ();

            // Only the rows the grid returns at this moment are wired, and each row reports its
            // own bound model when clicked.
            List<ScrollGrid.ItemInfo> list = scrollGrid.GetViewItemList ();
            for (int i = 0; i < list.Count; i++) {
                var achievementElement = list[i].UITransform.GetComponent<AchievementElement> ();
                achievementElement.OnClickReceive.Subscribe (m => {
                    _onClickReceive.OnNext (m);
                }).AddTo (clickDisposable);

                achievementElement.OnClickDetail.Subscribe (m => {
                    _onClickDetail.OnNext (m);
                }).AddTo (clickDisposable);

                achievementElement.OnClickConfirm.Subscribe (m => {
                    _onClickConfirm.OnNext (m);
                }).AddTo (clickDisposable);
            }

            // Runs last, so a fresh list starts with no cover and every row out of confirm mode.
            CancelConfirmView ();
        }

        void OnItemScroll (ScrollGrid.ItemInfo item) {
            // The cast expects the grid to hold Achievement models, as SetData supplies.
            var achievement = (Achievement.Model.Achievement) item.ItemData;
            var view = item.UITransform.GetComponent<AchievementElement> ();

            view.SetData (achievement);
        }

        /// <summary>
        /// Matches rows by AchievementId. The matching row enters confirm mode without white-out,
        /// every other returned row is whitened and kept in normal mode, and the page cover is
        /// shown.
        /// </summary>
        public void SetConfirmView (Achievement.Model.Achievement achievement) {
            whiteCover.SetActive (true);
            scrollGrid
                .GetViewItemList ()
                .ForEach (item => {
                    var view = item.UITransform.GetComponent<AchievementElement> ();
                    if (view.Achievement.AchievementId == achievement.AchievementId) {
                        view.SetWhiteOut (false);
                        view.SetConfirmView (true);
                    } else {
                        view.SetWhiteOut (true);
                        view.SetConfirmView (false);
                    }
                });
        }

        public void CancelConfirmView () {
            whiteCover.SetActive (false);
            scrollGrid
                .GetViewItemList ()
                .ForEach (item => {
                    var view = item.UITransform.GetComponent<AchievementElement> ();
                    view.SetWhiteOut (false);
                    view.SetConfirmView (false);
                });
        }

        /// <summary>
        /// Switches on only the tab whose key equals categoryType, so choosing All lights the All
        /// tab alone.
        /// </summary>
        public void UpdateTab (CategoryType categoryType) {
            tabDic.ForEach ((pair) => {
                pair.Value.Switch (pair.Key == categoryType);
            });
        }

        /// <summary>
        /// A tab shows its mark when its category appears in the sequence; the sequence is
        /// enumerated once per tab.
        /// </summary>
        public void SetActiveExclamation (IEnumerable<CategoryType> receivableCategories) {
            tabDic.ForEach ((pair) => {
                pair.Value.SetActiveExclamation (receivableCategories.Any (c => c == pair.Key));
            });
        }

        public void SetScrollable (bool active) {
            scrollRect.vertical = active;
        }

        /// <summary>
        /// Forwarding subscriptions from the rows, recreated by each SetData that has achievements
        /// to show.
        /// </summary>
        CompositeDisposable clickDisposable;

        void OnDestroy () {
            _onClickReceive.DisposeSafe ();
            _onClickDetail.DisposeSafe ();
            _onClickConfirm.DisposeSafe ();
        }
    }
}
