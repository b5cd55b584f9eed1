/*
 * Plain data holder for one skill: id, icon id, category, SP value, name and description. The
 * constructor sets all of them, and they stay publicly writable afterwards.
 */
namespace Jallalio.Model
{
    public class SkillModel
    {
        public int id;
        public int iconId;
        public int category;
        public int sp;
        public string name;
        public string description;

        public SkillModel(int id, int iconId, int category, int sp, string name, string description)
        {
            this.id = id;
            this.iconId = iconId;
            this.category = category;
            this.sp = sp;
            this.name = name;
            this.description = description;
        }
    }
}
