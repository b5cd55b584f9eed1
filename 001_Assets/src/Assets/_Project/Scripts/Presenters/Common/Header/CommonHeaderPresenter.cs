/*
 * Drives the shared header on home pages. OnSceneInitialized binds the LocalUser reactive values
 * to both the compact header elements and the top-page group, and wires buttons to page changes,
 * the back stack and purchase dialogs. Show picks the visible elements from a flag set and stores
 * it in CurrentElement, so overlays can hide the header and later restore it. The static Instance
 * is set in Awake.
 */
using DG.Tweening;
using Spy.Mypage;
using Jallalio.Home.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jallalio.Home
{
    public class CommonHeaderPresenter : MonoBehaviour, ISceneInitializedHandler
    {
        /// <summary>
        /// The values combine with |. For example, Back | Title | Stamina is 2 + 4 + 8 = 14.
        /// </summary>
        [Flags]
        public enum ElementFlag
        {
            None = 0,
            ForTopPage = 1 << 0,
            Back       = 1 << 1,
            Title      = 1 << 2,
            Stamina    = 1 << 3,
            Gold       = 1 << 4,
            Crystal    = 1 << 5,
            EventPoint = 1 << 6,
        }

        private static CommonHeaderPresenter instance;
        public static CommonHeaderPresenter Instance => instance;

        /// <summary>
        /// Read by overlays before Hide so the same flags can be passed back to Show.
        /// </summary>
        public ElementFlag CurrentElement { get; private set; }

        public const float FadeTimeSec = 0.1f;
        const float BannerAutoScrollTimeSec = 3;

        [SerializeField] GameObject root;
        [SerializeField] Animator animator;

        [SerializeField] HeaderBack back = default;
        [SerializeField] HeaderTitle title = default;
        [SerializeField] HeaderStamina stamina = default;
        [SerializeField] HeaderGold gold = default;
        [SerializeField] HeaderCrystal crystal = default;
        [SerializeField] HeaderEventPoint eventPoint = default;

        [SerializeField] HeaderGroupForTopPage groupForTopPage = default;

        Tweener fadeTweener;
        /// <summary>
        /// Stays null until SetEventPointEventId sets it, and selects which event's points the
        /// header shows.
        /// </summary>
        ReactiveProperty<int?> eventPointEventId = new ReactiveProperty<int?>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Expects LocalUser.Instance to exist. Every subscription is tied to this component with
        /// AddTo, so each one ends when the component is destroyed.
        /// </summary>
        public void OnSceneInitialized()
        {
            // スタミナ
            Observable.CombineLatest( LocalUser.Instance.CurrentStamina, LocalUser.Instance.MaxStamina,
                (current, max) => { return new { current, max }; })
            .Subscribe(pair =>
            {
                stamina.SetStamina(pair.current, pair.max);
                groupForTopPage.stamina.SetStamina(pair.current, pair.max);
            }).AddTo(this);

            // 汎用マネー
            LocalUser.Instance.Gold.Subscribe(g =>
            {
                gold.SetGold(g);
                groupForTopPage.gold.SetGold(g);
            }).AddTo(this);

            // クリスタル
            LocalUser.Instance.CrystalTotal.Subscribe(c =>
            {
                crystal.SetCrystal(c);
                groupForTopPage.crystal.SetCrystal(c);
            }).AddTo(this);

            // イベントポイント
            eventPointEventId.Merge(
                LocalUser.Instance.UserEventList.OnUpdate.Select(_ => eventPointEventId.Value)
            ).Where(eventId => eventId.HasValue).Select(eventId => eventId.Value).Subscribe(eventId =>
            {
                var eventPoint = LocalUser.Instance.UserEventList.GetEventPoint(eventId);
                this.eventPoint.SetEventPoint(eventId, eventPoint);
            }).AddTo(this);

            // ヘッダーのユーザーアイコン
            LocalUser.Instance.HomeUnitIdOne.Where(id => id != 0).Subscribe(unitId =>
            {
                this.groupForTopPage.userIcon.SetUserIcon(unitId);
            }).AddTo(this);

            // ヘッダーのユーザーLv
            LocalUser.Instance.UserLv.CurrentLv
                .Subscribe(lv =>
                {
                    this.groupForTopPage.userLv.SetLv(lv);
                })
                .AddTo(this);

            // ヘッダーのユーザー経験値
            Observable.CombineLatest(Observable.CombineLatest(LocalUser.Instance.UserLv.CurrentExpInLv, LocalUser.Instance.UserLv.NextExpInLv,
                (current, next) => { return new { current, next }; }),
                LocalUser.Instance.UserLv.IsMaxLv, (exp, isMax) => { return new { exp, isMax }; })
                .Subscribe(pair =>
                {
                    this.groupForTopPage.userLv.SetExp(pair.exp.current, pair.exp.next, pair.isMax);
                })
                .AddTo(this);

            // ヘッダーのプレゼントボックス
            LocalUser.Instance.PresentCount
                .Subscribe(c =>
                {
                    groupForTopPage.present.SetBadge(c);
                })
                .AddTo(this);

            // ヘッダーのお知らせ
            LocalUser.Instance.NewInfoCount
                .Select(c => c > 0)
                .Subscribe(exist =>
                {
                    groupForTopPage.info.SetBadge(exist);
                })
                .AddTo(this);

            // 戻るボタン
            back.OnClickBack.Subscribe(_ =>
            {
                // BackManager decides where back leads, using its stack or the top-page fallback.
                BackManager.Back();
            }).AddTo(this);

            // ユーザーアイコン
            groupForTopPage.userIcon.OnClickIcon.Subscribe(_ =>
            {
                HomePresenter.Instance.ChangePage(PageType.MyProfile, null, true, true, false);
            }).AddTo(this);

            // お知らせボタン
            groupForTopPage.info.OnClick.Subscribe(_ =>
            {
                HomePresenter.Instance.ChangePage(PageType.Info, null, true, true, false);
            }).AddTo(this);

            // プレゼントボタン
            groupForTopPage.present.OnClick.Subscribe(_ =>
            {
                HomePresenter.Instance.ChangePage(PageType.PresentBox, null, true, true, false);
            }).AddTo(this);

            // スタミナ回復
            stamina.OnClickPlusButton.Merge(groupForTopPage.stamina.OnClickPlusButton).Subscribe(_ =>
            {
                StaminaRecoverHandler.Instance.Show();
            }).AddTo(this);

            // クリスタル追加
            crystal.OnClickPlusButton.Merge(groupForTopPage.crystal.OnClickPlusButton).Subscribe(_ =>
            {
                ItemPurchase.ItemPurchaseManager.Open();
            }).AddTo(this);
        }

        /// <summary>
        /// Fires the immediate-open trigger on every call, then sets each element by its own bit,
        /// so any element whose bit is clear is hidden. For example, ForTopPage alone shows only
        /// the top-page group.
        /// </summary>
        public void Show(ElementFlag activeElementFlags)
        {
            this.animator.SetTrigger("OpenImmediate");

            CurrentElement = activeElementFlags;

            back.SetActive(activeElementFlags.HasFlag(ElementFlag.Back));
            title.SetActive(activeElementFlags.HasFlag(ElementFlag.Title));
            stamina.SetActive(activeElementFlags.HasFlag(ElementFlag.Stamina));
            gold.SetActive(activeElementFlags.HasFlag(ElementFlag.Gold));
            crystal.SetActive(activeElementFlags.HasFlag(ElementFlag.Crystal));
            eventPoint.SetActive(activeElementFlags.HasFlag(ElementFlag.EventPoint));
            groupForTopPage.SetActive(activeElementFlags.HasFlag(ElementFlag.ForTopPage));
        }

        public void Hide()
        {
            // Hide is Show with no flags, so it still fires the open trigger and resets
            // CurrentElement to None.
            Show(ElementFlag.None);
        }

        public void SetTitle(string txt)
        {
            title.SetTitle(txt);
        }

        public void SetEventPointEventId(int eventId)
        {
            this.eventPointEventId.Value = eventId;
        }

        public void SetBanners(IEnumerable<ResponseIndex.Types.MAppBanner> mAppBanners)
        {
            groupForTopPage.banners.SetData(mAppBanners);
        }

        /// <summary>
        /// The "Open" bool controls the header's show and hide animation and doesn't change which
        /// elements are active.
        /// </summary>
        public void StartShowAnimation()
        {
            this.animator.SetBool("Open", true);
        }

        public void StartHideAnimation()
        {
            this.animator.SetBool("Open", false);
        }

        void OnDestroy()
        {
            this.eventPointEventId.DisposeSafe();
        }
    }
}
