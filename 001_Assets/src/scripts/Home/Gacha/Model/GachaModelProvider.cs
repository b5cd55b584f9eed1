/*
 * Keeps the current lists of normal and step-up gacha models and exposes the latest instance
 * through a static property that is set on construction and cleared on Dispose.
 * Update(ResponseList) rebuilds both lists from a full list response, grouping master and user
 * rows by gacha id and keeping only gachas whose period includes now. Update(ResponseDraw) patches
 * the one normal or step-up model affected by a draw; the normal gacha executer calls it after
 * each draw response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spy.Common;
using Spy.Gacha;

namespace Jallalio.Home.Gacha.Model
{
    /// <summary>
    /// ガチャ表示更新用のモデルを管理するクラス
    /// </summary>
    public class GachaModelProvider : IDisposable
    {
        public static GachaModelProvider Instance { get; private set; }
        private List<NormalGachaModel> _normals = new List<NormalGachaModel>();
        public IReadOnlyList<NormalGachaModel> Normals => _normals;
        private List<StepupGachaModel> _stepups = new List<StepupGachaModel>();
        public IReadOnlyList<StepupGachaModel> Stepups => _stepups;

        public GachaModelProvider()
        {
            // Each new instance replaces the static reference, and Dispose clears it no matter
            // which instance is current.
            Instance = this;
        }

        public void Update(ResponseList responseList)
        {
            // The lists are cleared and rebuilt, so models from an earlier response are dropped
            // and no longer reached by the draw-response Update.
            _normals.Clear();
            _stepups.Clear();

            foreach (var m in responseList.MGachaList)
            {
                var features = responseList.MGachaFeatureList.Where(m1 => m1.GachaId == m.GachaId).ToArray();
                // Gachas outside their period are skipped and appear in neither list.
                if (!TimeEx.IsWithInPeriod(m.StartAt, m.EndAt)) continue;

                // Types other than Normal and StepUp match neither check and are not listed.
                if ((GachaType)m.GachaType == GachaType.Normal)
                {
                    var normalDetails = responseList.MGachaNormalDetailList.Where(m1 => m1.GachaId == m.GachaId);
                    var normalOmakes = responseList.MGachaNormalOmakeList.Where(m1 => m1.GachaId == m.GachaId);

                    // Only the first user row per gacha is used; FirstOrDefault gives null when
                    // the player has none.
                    var tUserGacha = responseList.TUserGachaNormalList
                        .Where(t => t.GachaId == m.GachaId)
                        .FirstOrDefault();
                    var tUserGachaDetails = responseList.TUserGachaNormalDetailList.Where(t => t.GachaId == m.GachaId);

                    _normals.Add(new NormalGachaModel(m, features, normalDetails, normalOmakes, tUserGacha, tUserGachaDetails));
                }

                if ((GachaType)m.GachaType == GachaType.StepUp)
                {
                    var stepup = responseList.MGachaStepupList.Where(m1 => m1.GachaId == m.GachaId).FirstOrDefault();
                    var stepupDetails = responseList.MGachaStepupDetailList.Where(m1 => m1.GachaId == m.GachaId);
                    var stepupOmakes = responseList.MGachaStepupOmakeList.Where(m1 => m1.GachaId == m.GachaId);

                    var tUserGacha = responseList.TUserGachaStepupList
                        .Where(t => t.GachaId == m.GachaId)
                        .FirstOrDefault();

                    _stepups.Add(new StepupGachaModel(m, stepup, features, stepupDetails, stepupOmakes, tUserGacha));
                }
            }
        }

        /// <summary>
        /// ガチャを引いた際に受け取ったレスポンスから更新
        /// </summary>
        /// <param name="responseDraw"></param>
        public void Update(ResponseDraw responseDraw)
        {
            if (responseDraw.TUserGachaNormal != null)
            {
                // A drawn gacha missing from the list, such as one filtered out by period, is
                // ignored.
                var gacha = _normals.FirstOrDefault(n => n.GachaId == responseDraw.TUserGachaNormal.GachaId);
                if (gacha != null)
                {
                    // The single detail row from the draw is wrapped in a one-element array to fit
                    // the list-based Update.
                    gacha.Update(responseDraw.TUserGachaNormal, new[] {responseDraw.TUserGachaNormalDetail});
                }
            }

            if (responseDraw.TUserGachaStepup != null)
            {
                var gacha = _stepups.FirstOrDefault(s => s.GachaId == responseDraw.TUserGachaStepup.GachaId);
                if (gacha != null)
                {
                    gacha.Update(responseDraw.TUserGachaStepup);
                }
            }
        }

        public void Dispose()
        {
            Instance = null;
        }
    }
}
