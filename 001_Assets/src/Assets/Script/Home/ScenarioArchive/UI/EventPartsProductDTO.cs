/*
 * Data for one event story entry: its chapter, its order and whether it has been read.
 */
namespace Jallalio.Home.ScenarioArchive{
	public class EventContentDTO {
		public int chapterId;
		public int order;
		public bool readFlag;

		public EventContentDTO(int chapterId, int order, bool readFlag) {
			this.chapterId = chapterId;
			this.order = order;
			this.readFlag = readFlag;
		}
	}
}
