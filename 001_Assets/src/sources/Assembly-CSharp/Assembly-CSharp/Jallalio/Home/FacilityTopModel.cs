/*
 * Holds the notice state of the facility top screen: a reactive flag for finished expeditions and
 * an on-demand check for unread scenario archive entries.
 */
using System;
using System.Linq;
using Jallalio.Home;
using Jallalio.Home.Expedition;
using Jallalio.Home.ScenarioArchive;
using Jallalio.Master;
using Jallalio.Model;
using UniRx;
using UnityEngine;

namespace Jallalio.Home
{
    public class FacilityTopModel : IDisposable
    {
        public CompositeDisposable disposable = new CompositeDisposable();
        public BoolReactiveProperty ExistNewFinishedExpedition = new BoolReactiveProperty();

        public bool ExistNewArchive
        {
            get
            {
                // Rebuilds the archive detail first so the lists read below are current. Every
                // read of this property repeats that work.
                LocalUser.Instance.UserArchive.CreateDetail();

                // 未読の進行度が無いか
                var processDisplayIds = ScenarioArchiveModel.DisplayEventIds;
                // A missing list counts as having nothing unread. An entry is unread when its
                // Item2 is false, and events are checked before characters.
                if (processDisplayIds != null)
                    if (processDisplayIds.Any(e => { return !e.Item2; })) return true;

                // 未読のキャラクターが無いか
                var displayCharaIds = ScenarioArchiveModel.DisplayCharacterIds;
                if (displayCharaIds != null)
                    if (displayCharaIds.Any(c => { return !c.Item2; })) return true;

                return false;
            }
        }

        public void Update()
        {
        }

        public void Dispose()
        {
            if (ExistNewFinishedExpedition != null)
                ExistNewFinishedExpedition.Dispose();
        }
    }
}
