/*
 * Plain data holders built from gacha master data. TutorialGachaModel copies the identifying,
 * display and period fields of an MGacha. TutorialGachaDetailModel turns an MGachaNormalDetail
 * into a flag, a draw count and the resource one draw costs. No property is assigned outside the
 * constructors.
 */
using static Spy.Tutorial.ResponseGachaInfo.Types;

namespace Jallalio.Home.Gacha.Model
{
    public class TutorialGachaModel
    {
        public TutorialGachaModel(MGacha mGacha, MGachaNormalDetail detail)
        {
            gachaId = mGacha.GachaId;
            gachaType = mGacha.GachaType;
            bgId = mGacha.BackgroundId;
            gachaName = mGacha.Name;
            startDate = mGacha.StartDate;
            endOfTutorialFrom = mGacha.EndOfTutorialFrom;
            endDate = mGacha.EndDate;
            header = mGacha.Header;
            description = mGacha.Description;
        }

        public int gachaId { get; private set; }
        public int gachaType { get; private set; }
        public int bgId { get; private set; }
        public string gachaName { get; private set; }
        public string startDate { get; private set; }
        public int endOfTutorialFrom { get; private set; }
        public string endDate { get; private set; }
        public string header { get; private set; }
        public string description { get; private set; }

        public TutorialGachaDetailModel Detail { get; private set; }
    }

    public class TutorialGachaDetailModel
    {
        public TutorialGachaDetailModel(MGachaNormalDetail detail)
        {
            // Only the value 1 counts as true; 0 or any other number gives false.
            OneDayFlag = detail.OneDayFlag == 1 ? true : false;
            DrawCount = detail.DrawCount;
            // The raw resource type number is cast to ResourceType and grouped with the id, value
            // id and amount into one ResourcePair that describes the cost.
            NeedResource = new ResourcePair { resource_type = (ResourceType)detail.ResourceType, resource_id = detail.ResourceId, resource_value_id = detail.ResourceValueId, amount = detail.Amount };

        }

        public bool OneDayFlag { get; private set; }
        public int DrawCount { get; private set; }
        public ResourcePair NeedResource { get; private set; }
    }
}
