/*
 * Models one deck slot as a main unit ID, a sub unit ID and an order, and derives battle, search,
 * HP and SP figures from the local user's units each time a property is read. Units are looked up
 * by ID on every access, so the results follow the user's current data. An ID that finds no unit
 * counts as empty and contributes zero. When both units are present, a friendship bonus from
 * CurrentFriendshipModel is added to each unit's total parameters. DeckMemberDTO separately pairs
 * a unit ID with its deck area.
 */
using Jallalio.Master;
using Jallalio.Home.Facility.Friendship;
using UnityEngine;

namespace Jallalio.Model
{

    public struct DeckMemberDTO{
        public int unitId;
        public DeckUnitArea area;
        public DeckMemberDTO(int unitId, DeckUnitArea area){
            this.unitId = unitId;
            this.area = area;
        }
    }

    public class DeckMemberModel
    {
        public DeckMemberModel(int main_unit_id, int sub_unit_id, int order)
        {
            Update(main_unit_id, sub_unit_id, order);
        }

        public void Update(int main_unit_id, int sub_unit_id, int order)
        {
            UpdateUnit(main_unit_id, sub_unit_id);
            Order = order;
        }

        public void UpdateUnit(int main_unit_id, int sub_unit_id)
        {
            UpdateMainUnit(main_unit_id);
            UpdateSubUnit(sub_unit_id);
        }

        public void UpdateMainUnit(int main_unit_id)
        {
            if (MainUnitID != main_unit_id)
            {
                MainUnitID = main_unit_id;
            }
        }

        public void UpdateSubUnit(int sub_unit_id)
        {
            if (SubUnitID != sub_unit_id)
            {
                SubUnitID = sub_unit_id;
            }
        }

        public int Order { get; private set; }
        public int MainUnitID { get; private set; }
        public int SubUnitID { get; private set; }

        /// <summary>
        /// The parameter and power properties treat a null result from FindUnit as an empty slot.
        /// </summary>
        public UserUnitModel MainUserUnit
        {
            get
            {
                return LocalUser.Instance.FindUnit(MainUnitID);
            }
        }
        public UserUnitModel SubUserUnit
        {
            get
            {
                return LocalUser.Instance.FindUnit(SubUnitID);
            }
        }

        public Parameter MainUnitTotalParameter
        {
            get
            {
                var mainUnit = MainUserUnit;
                if (mainUnit != null)
                {
                    // The same friendship bonus is added to both the main and the sub totals, so
                    // it raises each unit separately.
                    return mainUnit.GetTotalParameter + GetFriendlyParameter();
                }
                else
                {
                    return Parameter.ZeroParameter();
                }
            }
        }

        public Parameter SubUnitTotalParameter
        {
            get
            {
                var subUnit = SubUserUnit;
                if (subUnit != null)
                {
                    return subUnit.GetTotalParameter + GetFriendlyParameter();
                }
                else
                {
                    return Parameter.ZeroParameter();
                }
            }
        }

        public int? GetFriendlyId
        {
            get
            {
                // A zero ID means no unit. When both IDs are set, the pair's character IDs select
                // the CharacterFriendly master entry, main character first, then sub.
                if (MainUnitID != 0 && SubUnitID != 0)
                {
                    int characterId = MainUserUnit.Character.character_id;
                    int friend_character_id = SubUserUnit.Character.character_id;

                    var fr = CharacterFriendly.Get(characterId, friend_character_id);
                    int friend_id = fr.friendly_id;
                    return friend_id;
                }
                return null;
            }
        }

        public UserCharacterFriendlyModel GetCharacterFriendlyModel
        {
            get
            {
                // This is null whenever either slot holds ID 0.
                var fr_id = GetFriendlyId;
                if (fr_id != null)
                {
                    return LocalUser.Instance.FindFriendly(fr_id.Value);
                }
                return null;
            }
        }

        public int BattlePower
        {
            get
            {
                int mainUnitBattlePower = 0;
                if (MainUserUnit != null)
                {
                    // Each unit's power is computed from its total parameters including the
                    // friendship bonus, and HpPower is then added on top of both.
                    mainUnitBattlePower = Calculator.CalcUnitBattlePower(MainUnitTotalParameter);
                }

                int subUnitBattlePower = 0;
                if (SubUserUnit != null)
                {
                    subUnitBattlePower = Calculator.CalcUnitBattlePower(SubUnitTotalParameter);
                }
                return mainUnitBattlePower + subUnitBattlePower + HpPower;
            }
        }

        public int SearchPower
        {
            get
            {
                int mainUnitSearch = 0;
                if (MainUserUnit != null)
                {
                    mainUnitSearch = MainUnitTotalParameter.search;
                }

                int subUnitSearch = 0;
                if (SubUserUnit != null)
                {
                    subUnitSearch = SubUnitTotalParameter.search;
                }
                return mainUnitSearch + subUnitSearch;
            }
        }

        public int HpPower
        {
            get
            {
                int mainUnitHP = 0;
                if (MainUserUnit != null)
                {
                    mainUnitHP = MainUnitTotalParameter.hp;
                }

                int subUnitHP = 0;
                if (SubUserUnit != null)
                {
                    subUnitHP = SubUnitTotalParameter.hp;
                    // With both units, HP is the integer average, e.g. 1001 and 500 give 750. With
                    // only a main unit, its HP is used alone. With only a sub unit, the result is
                    // half the sub's HP, because the main counts as 0.
                    return (mainUnitHP + subUnitHP) / 2;
                }
                return mainUnitHP;
            }
        }

        public int SpPower
        {
            get
            {
                int mainSp = 0;
                if (MainUserUnit != null)
                {
                    mainSp = MainUnitTotalParameter.sp;
                }

                int subSp = 0;
                if (SubUserUnit != null)
                {
                    subSp = SubUnitTotalParameter.sp;
                    // SP follows the same rule as HpPower: it is averaged when a sub unit exists,
                    // and otherwise it is the main unit's SP alone.
                    return (mainSp + subSp) / 2;
                }
                return mainSp;
            }
        }

        public Parameter GetFriendlyParameter()
        {
            if (MainUserUnit != null && SubUserUnit != null)
            {
                // Two units of the same character get no friendship bonus.
                if (MainUserUnit.Character.character_id == SubUserUnit.Character.character_id)
                {
                    return Parameter.ZeroParameter();
                }

                // The model is built from the main character and then given the sub character, so
                // the bonus belongs to that ordered pair.
                var friendlyModle = new CurrentFriendshipModel(MainUserUnit.Character.character_id);
                friendlyModle.SetData(SubUserUnit.Character.character_id);
                return friendlyModle.BonusStatus;
            }
            else
            {
                // If either slot is empty, there is no bonus.
                return Parameter.ZeroParameter();
            }
        }
    }
}
