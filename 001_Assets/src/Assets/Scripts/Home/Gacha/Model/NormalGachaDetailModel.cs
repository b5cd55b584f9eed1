/*
 * Merges master settings for one normal-gacha draw option with the player's draw record. The
 * constructor copies fixed settings such as draw count, daily flag, execution limit and cost, then
 * hands the user record to Update. Each Update recomputes whether a gacha ticket can replace the
 * cost and how many seconds remain before a once-a-day option can be drawn again, and it publishes
 * the seconds through a reactive property. The executor reads these values to decide whether a
 * draw is allowed.
 */
using System;
using Jallalio.Home.Gacha;
using Jallalio.Home.Gacha.Model;
using Jallalio.Model;
using Spy.Common;
using Spy.Gacha;
using static Spy.Gacha.ResponseList.Types;
using UniRx;

namespace Jallalio.Home.Gacha.Model
{
    /// <summary>
    /// マスタデータから作ったモデルとユーザーデータから作ったモデルをマージして
    /// 使いやすくしたモデル (Normal)
    /// </summary>
    public class NormalGachaDetailModel : IDisposable, IGachaDetailModel
    {
        #region Public Properties

        public NormalGachaModel GachaModel { get; private set; }
        
        public int GachaId { get; private set; }

        public int DetailId { get; private set; }
        
        /// <summary>
        /// 1日1回の引き回数制限のフラグ
        /// </summary>
        public bool OneDayFlag { get; protected set; }
        
        /// <summary>
        /// 実行回数制限 (0の場合回数制限なし)
        /// </summary>
        public int ExecutionLimit { get; protected set; }
        
        /// <summary>
        /// 引き回数
        /// </summary>
        public int DrawCount { get; protected set; }
        
        /// <summary>
        /// 必要なリソースの種類
        /// </summary>
        public ResourcePair NeedResource { get; private set; }

        /// <summary>
        /// ユーザが最後に実行した時刻
        /// </summary>
        public DateTime? UserLastDrawTime { get; protected set; }

        /// <summary>
        /// ユーザの実行回数
        /// </summary>
        public int UserExecutionCount { get; private set; }

        /// <summary>
        /// ガチャチケットを使ってガチャが実行可能であるか
        /// </summary>
        public bool GachaTicketUsable { get; private set; }
        #endregion

        #region Public ReactiveProperty

        private ReactiveProperty<int> _nextExecutableTimeSec = new ReactiveProperty<int>();

        /// <summary>
        /// 次実行可能時刻までの残り時間(秒)
        /// </summary>
        public IReadOnlyReactiveProperty<int> NextExecutableTimeSec => _nextExecutableTimeSec;
        #endregion

        public NormalGachaDetailModel(NormalGachaModel gachaModel, MGachaNormalDetail mGachaNormalDetail, TUserGachaNormalDetail userGachaNormalDetail)
        {
            GachaModel = gachaModel;
            
            GachaId = mGachaNormalDetail.GachaId;
            DetailId = mGachaNormalDetail.DetailId;
            // The master flag is stored as an integer, and only the value 1 turns the once-a-day
            // limit on.
            OneDayFlag = mGachaNormalDetail.OneDayFlag == 1;
            DrawCount = mGachaNormalDetail.DrawCount;
            ExecutionLimit = mGachaNormalDetail.ExecutionLimit;
            // Cost of one execution, rebuilt from the flat master columns.
            NeedResource = new ResourcePair
            {
                resource_type = (ResourceType) mGachaNormalDetail.ResourceType,
                resource_id = mGachaNormalDetail.ResourceId,
                resource_value_id = mGachaNormalDetail.ResourceValueId,
                amount = mGachaNormalDetail.Amount
            };
            // Runs last because the ticket and countdown calculations read DrawCount, OneDayFlag
            // and NeedResource, which are set above.
            Update(userGachaNormalDetail);
        }

        /// <summary>
        /// ユーザーデータの更新
        /// </summary>
        /// <param name="userGachaNormalDetail"></param>
        public void Update(TUserGachaNormalDetail userGachaNormalDetail)
        {
            // Cleared first so a missing or unparsable UpdatedAt leaves no stale draw time; when
            // userGachaNormalDetail is null, UserExecutionCount keeps its current value, which is
            // 0 right after construction.
            UserLastDrawTime = null;
            if (userGachaNormalDetail != null)
            {
                DateTime userLastDrawTime;

                if (!String.IsNullOrEmpty(userGachaNormalDetail.UpdatedAt) &&
                    DateTime.TryParse(userGachaNormalDetail.UpdatedAt, out userLastDrawTime))
                {
                    UserLastDrawTime = userLastDrawTime;
                }

                UserExecutionCount = userGachaNormalDetail.ExecutionCount;
            }
            GachaTicketUsable = IsGachaTicketUsable();
            // This is the only place the value is assigned, so it is a snapshot taken at this
            // Update rather than a ticking countdown.
            _nextExecutableTimeSec.Value = CalcNextExecutableTimeSec();
        }

        /// <summary>
        /// 次に実行可能になるまでの時間を計算
        /// </summary>
        /// <returns>残り秒 (0のときは実行可能)</returns>
        private int CalcNextExecutableTimeSec()
        {
            if (!OneDayFlag)
            {
                return 0;
            }

            if (!UserLastDrawTime.HasValue)
            {
                return 0;
            }

            var now = TimeEx.NowDateTime();
            // A last draw before today's midnight means today's draw is still open. Example: last
            // draw yesterday at 23:00 and now 08:00; today's midnight is later than the draw, so
            // the result is 0.
            if (now.Date > UserLastDrawTime.Value)
            {
                return 0;
            }

            // Otherwise the draw happened today, and the result is the seconds until the next
            // midnight. Example: now 21:00 gives 3 hours, which is 10800.
            var tommorrowDate = now.Date.AddDays(1d);
            return (int) (tommorrowDate - now).TotalSeconds;
        }

        private bool IsGachaTicketUsable()
        {
            // A ticket may stand in only for a single draw whose cost is Crystal with resource id
            // 3, and only when the gacha names a usable ticket item and the player holds at least
            // one of it.
            int? gachaTicketId = GachaModel.UsableGachaTicketItemId; 
            if(gachaTicketId.HasValue == false)
            {
                return false;
            }

            if(DrawCount != 1)
            {
                return false;
            }

            if(NeedResource.resource_type != ResourceType.Crystal)
            {
                return false;
            }

            if(NeedResource.resource_id != 3)
            {
                return false;
            }

            ItemModel gachaTicket = null;
            if(LocalUser.Instance.ItemGachaTicket.TryGetValue(gachaTicketId.Value, out gachaTicket)
                && gachaTicket.amount >= 1)
            {
                return true;
            }
            return false;
        }
        
        public void Dispose()
        {
            _nextExecutableTimeSec.DisposeSafe();
        }
    }
}
