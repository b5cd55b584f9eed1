/*
 * A material-selection model for levelling a unit. When the base class reports a new unit id
 * through UpdateID, it creates or refreshes a SimulateLvup and a SimulateUseExpItem for UserUnit.
 * It also sets the level-up simulator's exp rate from any running level-up campaign. Both
 * simulators are kept across id changes rather than rebuilt.
 */
using UniRx;
using Jallalio.Model;
using Jallalio.Home.Campaign;

namespace Jallalio.Home.UnitSettings
{
    public class UnitLvupSelectMaterialModel : UnitPageModelBase
    {
        public const int SELECT_MAX = 10;

        public float ExpRate { get; private set; } = 1;

        public UnitLvupSelectMaterialModel(int unitID) : base(unitID) { }

        public SimulateLvup SimulateLvup { get; private set; }
        public SimulateUseExpItem SimulateUseItem { get; private set; }

        protected override void UpdateID(int id)
        {
            // The simulators below read UserUnit after base.UpdateID has run.
            base.UpdateID(id);
            if (SimulateLvup == null)
            {
                SimulateLvup = new SimulateLvup(UserUnit);
            }
            else
            {
                SimulateLvup.Update(UserUnit);
            }

            SimulateLvup.ExpRate = GetRate();

            if (SimulateUseItem == null)
            {
                SimulateUseItem = new SimulateUseExpItem(UserUnit);
            }
            else
            {
                SimulateUseItem.Update();
            }
        }

        private float GetRate()
        {
            CampaignModel campaignModel = CampaignManager.Instance.FindCampaignByType(CampaignType.LvupExp);
            // effect_value is read as a percentage, so 150 gives a rate of 1.5; with no campaign
            // the rate is 1.
            return campaignModel == null ? 1f : campaignModel.campaignDetailMaster.effect_value / 100f;
        }

        protected override void DisposeAll()
        {
            base.DisposeAll();
            SimulateLvup?.Dispose();
        }
    }
}
