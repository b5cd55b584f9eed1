/*
 * Drives the home screen's accordion menu, turning view clicks into open/close state, page changes
 * and a campaign popup. Awake stores the static instance and hides the campaign button.
 * OnSceneInitialized then wires every subscription into one CompositeDisposable. HomePresenter's
 * page-open stream opens the menu at once on the top page and closes it on any other page. Open is
 * gated by IsOpenable unless forced, while Close is not gated. Dispose tears down the
 * subscriptions and the reactive properties.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio.Home.UI;
using Jallalio.UI;
using Jallalio.Home.Campaign;

namespace Jallalio.Home
{
    public class AccordionMenuPresenter : MonoBehaviour, ISceneInitializedHandler
    {
        /// <summary>
        /// Returns whichever component ran Awake last, and is null before any Awake.
        /// </summary>
        public static AccordionMenuPresenter Instance { get { return instance; } }
        private static AccordionMenuPresenter instance;
        public enum CloseAnimationMode
        {
            Normal,
            Fast,
        }

        [SerializeField]
        private AccordionMenuView view;

        public ReactiveProperty<bool> AchievementExclamation = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> ItemShopExclamation = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> OptionExclamation = new ReactiveProperty<bool>(false);

        /// <summary>
        /// Set true in Open before the view animates and false in Close; outside code only gets the
        /// read-only view through IsOpen.
        /// </summary>
        private ReactiveProperty<bool> isOpen = new ReactiveProperty<bool>();
        /// <summary>
        /// Stays false from creation until OnSceneInitialized, so any Open call without forceOpen
        /// before then returns without doing anything.
        /// </summary>
        public bool IsOpenable { get; private set; }
        public IReadOnlyReactiveProperty<bool> IsOpen { get { return this.isOpen; } }
        public bool IsActive { get { return this.view.IsActive; } }


        private CompositeDisposable disposable;

        private void Awake()
        {
            instance = this;

            // With false, SetCampaign returns before reading CampaignManager, so Awake does not
            // build the campaign list.
            SetCampaign(false);
        }

        public void OnSceneInitialized()
        {
            //暫定的にはじめてフレームが流れたときの状態管理で回避
            IsOpenable = true;

            disposable = new CompositeDisposable();

            // On a non-top page the menu closes and the view switches layout. On the top page it
            // opens immediately, with no sound, because IsOpenable is true by this point.
            HomePresenter.Instance.OnPageOpen.Subscribe(type =>
            {
                if (type != PageType.Top)
                {
                    Close();
                    view.SetWithoutHomeView();
                }
                else
                {
                    Open(true);
                    view.SetHomeView();
                }
            }).AddTo(disposable);

            //アコーディオンメニュー自体の開閉を制御
            Observable.Merge(
                    view.OnClickOpen.Select(_ => true),
                    view.OnClickClose.Select(_ => false),
                    view.OnClickCover.Select(_ => false)
                )
                .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
                .Subscribe(isOpen =>
                {
                    // Values here passed a 0.5 s ThrottleFirst over the merged open, close and
                    // cover clicks. For example, a close at 0.0 s followed by a cover tap at 0.3 s
                    // yields a single close.
                    if (isOpen)
                    {
                        // A user open plays the open sound and animates.
                        Open(false);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySE(SE.MenuClose);
                        // Resets to Normal before closing so a Fast mode set earlier through
                        // SetAnimationMode does not carry into a user close.
                        view.SetAnimationMode(CloseAnimationMode.Normal);
                        Close();
                    }
                })
                .AddTo(disposable);

            //アコーディオンメニュー内のボタンIDサイドでの制御
            Observable.Merge(
                    view.OnClickHome.Select(_ => PageType.Top),
                    view.OnClickUnit.Select(_ => PageType.UnitList),
                    view.OnClickAchievement.Select(_ => PageType.Achievement),
                    view.OnClickGacha.Select(_ => PageType.Gacha),
                    view.OnClickShop.Select(_ => PageType.Shop),
                    view.OnClickOption.Select(_ => PageType.Option),
                    view.OnClickQuest.Select(_ => PageType.QuestSelectTop),
                    view.OnClickTeamOrganaization.Select(_ => PageType.TeamOrganaizationTop),
                    view.OnClickFacility.Select(_ => PageType.FacilityTop)
                )
                .ThrottleFirst(TimeSpan.FromSeconds(0.2f))
                .Subscribe(page =>
                {
                    // Each menu button maps to a fixed PageType, and a 0.2 s ThrottleFirst drops
                    // further taps inside that window.
                    HomePresenter.Instance.ChangePage(page);
                })
                .AddTo(disposable);

            //キャンペーンボタン
            view.OnClickCampaign
                .Subscribe(_ =>
                {
                    // The query is lazy, so Any and OrderBy each re-evaluate IsWithInPeriod. The
                    // popup lists the in-period campaigns in ascending Order.
                    var allModels = CampaignManager.Instance.campaignModelList
                        .Where(c => c.IsWithInPeriod);

                    if (allModels.Any())
                    {
                        CampaignPopup.Instance.SetView(allModels.OrderBy(c => c.Order));
                        PopupManager.Open(CampaignPopup.Instance);
                    }
                    else
                    {
                        // When nothing is in period, a message popup is shown and the campaign
                        // button is hidden, so it is not offered again.
                        UICreator.OpenSimplePopup(WordManager.GetWord("campaign_msg_end"));
                        view.SetActiveCampaign(false);
                    }
                })
                .AddTo(disposable);

        // ReactiveProperty pushes its current value on subscribe, so each badge matches its
        // property as soon as this runs.
        AchievementExclamation.Subscribe(active => view.SetActiveAchievementExclamation(active)).AddTo(disposable);
            ItemShopExclamation.Subscribe(active => view.SetActiveItemShopExclamation(active)).AddTo(disposable);
            OptionExclamation.Subscribe(active => view.SetActiveOptionExclamation(active)).AddTo(disposable);
        }

        public void SetActive(bool active)
        {
            view.SetActive(active);
        }

        /// <summary>
        /// Toggles on isOpen; the open path uses the animated, sound-playing Open, which is still
        /// blocked while IsOpenable is false.
        /// </summary>
        public void Switch()
        {
            if (isOpen.Value)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        /// <summary>
        /// immediate skips both the open sound and the animation; forceOpen bypasses the IsOpenable
        /// check only.
        /// </summary>
        public void Open(bool immediate = false, bool forceOpen = false)
        {
            if (!IsOpenable && !forceOpen)
            {
                return;
            }

            isOpen.Value = true;

            if (immediate)
            {
                view.OpenImmediate();
            }
            else
            {
                SoundManager.Instance.PlaySE(SE.MenuOpen);
                view.Open();
            }
        }

        public void Close()
        {
            isOpen.Value = false;
            view.Close();
        }

        /// <summary>
        /// The close runs before the flag changes. Passing false for forceCloseIfNotOpenable leaves
        /// an open menu open but blocks later opens.
        /// </summary>
        public void SetOpenable(bool openable, bool forceCloseIfNotOpenable = true)
        {
            if (!openable && forceCloseIfNotOpenable)
            {
                Close();
            }
            IsOpenable = openable;
        }

        public void SetCampaign(bool show)
        {
            //非表示なら不要な処理はスキップ
            if (!show)
            {
                view.SetActiveCampaign(false);
                return;
            }

            //開催中のキャンペーンが存在するか
            var any = CampaignManager.Instance.campaignModelList.Where(c => c.IsWithInPeriod).Any();

            // Shows the button only if at least one campaign is in period right now; the first
            // call with true builds CampaignManager.
            view.SetActiveCampaign(any);
        }

        public void SetAnimationMode(CloseAnimationMode closeAnimationMode)
        {
            view.SetAnimationMode(closeAnimationMode);
        }

        public void SetHomeView()
        {
            view.SetHomeView();
        }

        /// <summary>
        /// Nulled fields make a second call skip them. Open, Close and Switch must not run after
        /// this, since isOpen is then null.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }

            if (isOpen != null)
            {
                isOpen.Dispose();
                isOpen = null;
            }

            AchievementExclamation.DisposeSafe();
            ItemShopExclamation.DisposeSafe();
            OptionExclamation.DisposeSafe();
        }
    }
}
