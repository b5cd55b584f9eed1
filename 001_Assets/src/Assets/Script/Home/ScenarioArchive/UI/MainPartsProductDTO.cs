/*
 * Data for one main story entry: its chapter id and name, its order and whether it has been read.
 */
namespace Jallalio.Home.ScenarioArchive {
	public class MainContentDTO {
		public int chapterId;
		public int order;
		public bool readFlag;
		public string chapterName;

		public MainContentDTO(int chapterId, int order, bool readFlag, string chapterName) {
			this.chapterId = chapterId;
			this.order = order;
			this.readFlag = readFlag;
			this.chapterName = chapterName;
		}
	}
}
