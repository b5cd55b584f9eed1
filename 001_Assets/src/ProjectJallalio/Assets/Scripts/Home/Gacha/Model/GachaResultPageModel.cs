/*
 * Bundles the draw result, gacha model and detail model that the result page reads from its
 * navigation data. There is one class per gacha type, and each reports a fixed GachaType.
 */
namespace Jallalio.Home.Gacha.Model
{
	public class GachaResultPageModelForNormalGacha
	{
		public GachaResultPageModelForNormalGacha()
		{
		}

		public GachaType GachaType { get { return GachaType.Normal; } }
		public GachaResultDTO Result { get; set; }
		public NormalGachaModel GachaModel { get; set; }
		public NormalGachaDetailModel DetailModel { get; set; }
	}

	public class GachaResultPageModelForStepupGacha
	{
		public GachaResultPageModelForStepupGacha()
		{
		}

		public GachaType GachaType { get { return GachaType.StepUp; } }
		public GachaResultDTO Result { get; set; }
		public StepupGachaModel GachaModel { get; set; }
		public StepupGachaDetailModel DetailModel { get; set; }
	}
}
