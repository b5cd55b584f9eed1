/*
 * Data for one tip entry: its id, image, title and whether it is open.
 */
namespace Jallalio.Home.ScenarioArchive {
	public class TipsDTO {
		public int tipsId;
		public string image;
		public string title;
		public bool isOpen;

		public TipsDTO(int tipsId, string image, string title, bool isOpen) {
			this.tipsId = tipsId;
			this.image = image;
			this.title = title;
			this.isOpen = isOpen;
		}

	}
}
