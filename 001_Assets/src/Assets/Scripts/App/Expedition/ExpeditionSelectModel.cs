/*
 * Constructing this model runs Update, whose body is empty.
 */
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Home.Expedition
{
	public class ExpeditionSelectModel
	{
		public ExpeditionSelectModel()
		{
			Update();
		}

		public void Update()
		{
		}
	}
}
