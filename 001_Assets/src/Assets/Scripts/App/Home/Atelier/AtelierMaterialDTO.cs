/*
 * Carries one recipe material for the confirm view: its item id, the amount the recipe needs, and
 * the amount the player owns.
 */
namespace Jallalio.Home.Atelier
{
	public class AtelierMaterialDTO
	{
		public int item_id;
		public int item_amount;
		public int possession_amount;

		public AtelierMaterialDTO(int item_id, int item_amount, int possession_amount)
		{
			this.item_id = item_id;
			this.item_amount = item_amount;
			this.possession_amount = possession_amount;
		}
	}
}
