/*
 * Plain data holders for material routes: a RouteDTO pairs one material resource id with the
 * quests that can drop it, and each RouteQuestDTO carries the quest id, its category as an int and
 * two title strings.
 */
using System.Collections.Generic;

namespace Jallalio.Home.Route
{
    public class RouteDTO
    {
        public int resourceId;
        public IEnumerable<RouteQuestDTO> quests;

        public RouteDTO(int resourceId, IEnumerable<RouteQuestDTO> quests)
        {
            this.resourceId = resourceId;
            // The sequence is kept as passed, so a lazy query is re-evaluated on each enumeration.
            this.quests = quests;
        }
    }

    public class RouteQuestDTO
    {
        public int resourceId;
        public int questId;
        public int questCategory;
        public string title1;
        public string title2;

        public RouteQuestDTO(int resourceId, int questId, int questCategory, string title1, string title2)
        {
            this.resourceId = resourceId;
            this.questId = questId;
            this.questCategory = questCategory;
            this.title1 = title1;
            this.title2 = title2;
        }
    }
}
