/*
 * Builds the client-side state of one normal gacha from master data and the user's per-detail
 * records, and lets that state be refreshed later. The regular constructor turns master rows into
 * detail models, order-sorted features and bonus resource pairs. The tutorial constructor builds a
 * single detail from a tutorial response and leaves features and bonuses null. Both constructors
 * compute optional start and end times, and a nonzero tutorial offset makes the end time relative
 * to when the user finished the tutorial. Update pushes fresh user records into the matching
 * detail models and then signals OnUpdate once, and Dispose releases the details, CurrentFeature
 * and the update subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using static Spy.Gacha.ResponseList.Types;
using Jallalio.Master;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;

namespace Jallalio.Home.Gacha.Model
{
    /// <summary>
    /// 通常ガチャのModelBase
    /// </summary>
    public class NormalGachaModel : IDisposable, IGachaModel
    {
        /// <summary>
        /// Holds the feature currently shown; it is assigned from outside this class and disposed
        /// here in Dispose.
        /// </summary>
        public ReactiveProperty<GachaFeatureModel> CurrentFeature = new ReactiveProperty<GachaFeatureModel>();

        /// <summary>
        /// Emits once per Update call, after the detail models have been refreshed, and is exposed
        /// read-only through OnUpdate.
        /// </summary>
        Subject<Unit> _onUpdate = new Subject<Unit>();

        public NormalGachaModel(
            MGacha mGacha,
            IEnumerable<MGachaFeature> mGachaFeatures,
            IEnumerable<MGachaNormalDetail> mGachaNormalDetails,
            IEnumerable<MGachaNormalOmake> mGachaNormalOmakes,
            TUserGachaNormal tUserGachaNormal,
            IEnumerable<TUserGachaNormalDetail> userGachaNormalDetails)
        {
            // ガチャ情報
            GachaId = mGacha.GachaId;
            Name = mGacha.Name;
            Header = mGacha.Header;
            Description = mGacha.Description;
            Order = mGacha.Order;
            BackgroundId = mGacha.BackgroundId;
            EndOfTutorialFrom = mGacha.EndOfTutorialFrom;

            // 開始終了日時
            if (!String.IsNullOrEmpty(mGacha.StartAt))
            {
                // DateTime.Parse throws on a string it cannot read, so a malformed master date
                // fails the whole construction; an empty string leaves StartAt null.
                StartAt = DateTime.Parse(mGacha.StartAt);
            }

            // A nonzero offset takes priority, so mGacha.EndAt is ignored, and if the tutorial has
            // not ended yet EndAt stays null. Example: a tutorial that ended at 10:00 with an
            // offset of 72 gives an EndAt three days later at 10:00.
            if (mGacha.EndOfTutorialFrom != 0)
            {
                if (LocalUser.Instance.UserTutorial.TutorialEndedAt != null)
                {
                    EndAt = LocalUser.Instance.UserTutorial.TutorialEndedAt.Value.AddHours(mGacha.EndOfTutorialFrom);
                    Debug.Log("チュートリアル後ガチャ 終了時間 " + EndAt);
                }
            }
            else if (!String.IsNullOrEmpty(mGacha.EndAt))
            {
                EndAt = DateTime.Parse(mGacha.EndAt);
            }

            // Only the exact value 1 turns the end notice on; any other value leaves it off.
            DispTerm = mGacha.DispTermFlag == 1;

            // ガチャチケット
            var item = ItemGachaTicket.GetByGachaId(GachaId);
            // Stays null when no ticket item is registered for this gacha id.
            if (item != null) UsableGachaTicketItemId = item.item_id;

            // Each master detail is paired with the user record whose GachaDetailId equals its
            // DetailId. With no match the detail model receives null, and with duplicate records
            // only the first is used.
            Details = mGachaNormalDetails.Select(d =>
            {
                var userDetail = userGachaNormalDetails.FirstOrDefault(u => u.GachaDetailId == d.DetailId);
                return new NormalGachaDetailModel(this, d, userDetail);
            }).ToArray();

            // features
            Features = mGachaFeatures
                .Select(f => new GachaFeatureModel(f))
                .OrderBy(m => m.Order)
                .ToArray();

            // おまけ
            Omakes = mGachaNormalOmakes
                .Select(m => new ResourcePair
                {
                    resource_type = (ResourceType) m.ResourceType,
                    resource_id = m.ResourceId,
                    resource_value_id = m.ResourceValueId,
                    amount = m.Amount
                }).ToArray();

            IsTutorial = false;
        }

        // チュートリアルガチャ用
        public NormalGachaModel(
            Spy.Tutorial.ResponseGachaInfo.Types.MGacha mGacha,
            Spy.Tutorial.ResponseGachaInfo.Types.MGachaNormalDetail mGachaNormalDetail)
        {
            // ガチャ情報
            GachaId = mGacha.GachaId;
            Name = mGacha.Name;
            Header = mGacha.Header;
            Description = mGacha.Description;
            Order = mGacha.Order;
            BackgroundId = mGacha.BackgroundId;
            EndOfTutorialFrom = mGacha.EndOfTutorialFrom;
            // The tutorial response has its own message type, so its fields are copied one by one
            // into a master detail object that the shared detail model accepts.
            var detail = new MGachaNormalDetail();
            detail.GachaId = mGachaNormalDetail.GachaId;
            detail.DetailId = mGachaNormalDetail.DetailId;
            detail.OneDayFlag = mGachaNormalDetail.OneDayFlag;
            detail.DrawCount = mGachaNormalDetail.DrawCount;
            detail.ResourceType = mGachaNormalDetail.ResourceType;
            detail.ResourceId = mGachaNormalDetail.ResourceId;
            detail.ResourceValueId = mGachaNormalDetail.ResourceValueId;
            detail.Amount = mGachaNormalDetail.Amount;
            detail.ExecutionLimit = mGachaNormalDetail.ExecutionLimit;

            var details = new List<MGachaNormalDetail>();
            details.Add(detail);

            // 開始終了日時
            if (!String.IsNullOrEmpty(mGacha.StartDate))
            {
                StartAt = DateTime.Parse(mGacha.StartDate);
            }

            // Follows the same end-time rule as the regular constructor, but reads the tutorial
            // response's StartDate and EndDate fields.
            if (mGacha.EndOfTutorialFrom != 0)
            {
                if (LocalUser.Instance.UserTutorial.TutorialEndedAt != null)
                {
                    EndAt = LocalUser.Instance.UserTutorial.TutorialEndedAt.Value.AddHours(mGacha.EndOfTutorialFrom);
                    Debug.Log("チュートリアル後ガチャ 終了時間 " + EndAt);
                }
            }
            else if (!String.IsNullOrEmpty(mGacha.EndDate))
            {
                EndAt = DateTime.Parse(mGacha.EndDate);
            }

            // The end notice is always off for the tutorial gacha.
            DispTerm = false;

            // ガチャチケット
            var item = ItemGachaTicket.GetByGachaId(GachaId);
            if (item != null) UsableGachaTicketItemId = item.item_id;

            // The tutorial detail has no user record, so null is passed in its place.
            Details = details.Select(d => new NormalGachaDetailModel(this, d, null)).ToArray();

            // features
            Features = null;

            // おまけ
            Omakes = null;

            // Features and Omakes are set to null above, where the regular constructor builds
            // arrays, so code that reads them gets null for a tutorial model.
            IsTutorial = true;
        }

        public int GachaId { get; private set; }
        public string Name { get; private set; }
        public string Header { get; private set; }
        public string Description { get; private set; }
        public int BackgroundId { get; private set; }
        public int Order { get; private set; }
        public DateTime? StartAt { get; private set; }
        public DateTime? EndAt { get; private set; }

        /// <summary>
        /// ガチャ終了予告表示フラグ
        /// </summary>
        public bool DispTerm { get; private set; }

        /// <summary>
        /// チュートリアル完了からN時間を起点に終了するガチャフラグ
        /// </summary>
        public int EndOfTutorialFrom { get; private set; }

        /// <summary>
        /// Null when the gacha has no ticket item.
        /// </summary>
        public int? UsableGachaTicketItemId { get; private set; }
        public bool IsTutorial { get; private set; }
        public NormalGachaDetailModel[] Details { get; private set; }
        public GachaFeatureModel[] Features { get; private set; }
        public ResourcePair[] Omakes { get; private set; }

        /// <summary>
        /// The presenter sets this to the current time in its OnSetup.
        /// </summary>
        public DateTime PageAccessDate { get; set; }

        public IObservable<Unit> OnUpdate => _onUpdate;

        /// <summary>
        /// Each user record is matched to a detail model by detail id and passed to that model's
        /// own Update. OnUpdate is raised once afterwards, even when the sequence is empty.
        /// </summary>
        public void Update(
            TUserGachaNormal tUserGachaNormal,
            IEnumerable<TUserGachaNormalDetail> userGachaNormalDetails)
        {
            foreach (var u in userGachaNormalDetails)
            {
                var detail = Details.FirstOrDefault(d => d.DetailId == u.GachaDetailId);
                detail.Update(u);
            }

            _onUpdate.OnNext(Unit.Default);
        }

        public void Dispose()
        {
            // Disposes every detail model first, then CurrentFeature and the update subject.
            Details.ForEach(d => d.Dispose());
            CurrentFeature.DisposeSafe();
            _onUpdate.DisposeSafe();
        }
    }
}
