/*
 * Holds what is needed to display one weapon skill: icon id, name, rarity and description text.
 * The second constructor fills numbered placeholders in the description from a weapon status
 * instead of storing the text as given.
 */
namespace Jallalio.Model
{
    public class DispWeaponSkillModel
    {
        public int iconId;
        public string name;
        public string description;
        public int rarity;

        public DispWeaponSkillModel(int iconId, string name, string description, int rarity)
        {
            this.iconId = iconId;
            this.name = name;
            this.description = description;
            this.rarity = rarity;
        }

        public DispWeaponSkillModel(int iconId, string name, string description, int rarity, UserWeaponStatusModel status)
        {
            this.iconId = iconId;
            this.name = name;
            this.rarity = rarity;
            // The description is a composite format string: "Attack +{0}" with status_value_1 = 15
            // becomes "Attack +15". A placeholder above {2} makes string.Format throw
            // FormatException, because only three values are passed.
            this.description = string.Format(description, status.status_value_1,status.status_value_2,status.status_value_3);
        }
    }
}
