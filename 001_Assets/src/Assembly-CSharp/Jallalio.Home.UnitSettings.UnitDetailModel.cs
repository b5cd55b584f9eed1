/*
 * Tracks which unit the detail screen shows, plus an ordered list of unit ids and the current
 * position in that list, so the screen can step to the neighbouring unit. The two-argument Update
 * replaces the list and finds the position of the given id. ChangeUnitNext and ChangeUnitPreview
 * move the position by one and call the one-argument base Update, which leaves the list untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
    public class UnitDetailModel : UnitPageModelBase
    {
        public UnitDetailModel(int unitId) : base(unitId)
        {
        }

        public UnitDetailModel(int unitId, IEnumerable<int> unitIds) : base(unitId)
        {
            this.Update(unitId, unitIds);
        }

        public DetailType CurrentDetailType { get; set; }

        public IEnumerable<int> UnitIds { get; private set; }

        public void Update(int unitId, IEnumerable<int> unitIds)
        {
            base.Update(unitId);
            this.UnitIds = unitIds;
            // The position is found by matching the id against each element of the list in order.
            this.currentOrder = unitIds.ElementOrder<int>(new Predicate<int>((int id) => id == unitId));
        }

        protected override void UpdateID(int id)
        {
            base.UpdateID(id);
        }

        public void ChangeUnitNext()
        {
            if (!this.IsCanNext)
            {
                return;
            }
            // The pre-increment moves the position before the lookup; the one-argument Update
            // keeps UnitIds and currentOrder as they are.
            int id = this.UnitIds.ElementAt(++this.currentOrder);
            this.Update(id);
        }

        public void ChangeUnitPreview()
        {
            if (!this.IsCanPreview)
            {
                return;
            }
            int id = this.UnitIds.ElementAt(--this.currentOrder);
            this.Update(id);
        }

        public bool IsCanNext
        {
            get
            {
                // For a list of 3 ids, the valid positions are 0 to 2; at position 2 the check is
                // 2 < 2, so there is no next unit.
                return this.currentOrder < this.UnitIds.Count<int>() - 1;
            }
        }

        public bool IsCanPreview
        {
            get
            {
                return this.currentOrder > 0;
            }
        }

        public int currentOrder;
    }
}
