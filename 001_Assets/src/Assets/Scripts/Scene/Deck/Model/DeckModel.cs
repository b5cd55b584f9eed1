/*
 * Keeps a three-position party deck in which each position has a main and a sub unit id, and
 * provides swapping, removal, left-packing and validation of those slots. The six private ids are
 * the working copy. Each method that edits them changes the ids first and then calls
 * UpdateByCache, which pushes them into the three DeckMemberModel objects in members, so those
 * objects are reused rather than rebuilt. A unit id of 0 marks an empty slot. Character ids are
 * looked up through the Unit master, which lets duplicate checks catch different units of the same
 * character.
 */
using System.Linq;
using Spy.Common;
using Jallalio.Master;
using Jallalio.Tutorial;

namespace Jallalio.Model
{
    public class DeckModel
    {
        /// <summary>
        /// Cached unit ids for the three positions. Members is built from these and only reflects a
        /// change after UpdateByCache runs.
        /// </summary>
        private int MainUnitID_1 { get; set; }
        private int MainUnitID_2 { get; set; }
        private int MainUnitID_3 { get; set; }
        private int SubUnitID_1 { get; set; }
        private int SubUnitID_2 { get; set; }
        private int SubUnitID_3 { get; set; }

        public int id;
        public string name;
        public DeckMemberModel[] members;


        /// <summary>
        /// Tutorial decks take their six ids from the scripted party, so Members must hold at least
        /// three entries. id and name stay at their defaults (0 and null).
        /// </summary>
        public DeckModel(TutorialQuestData tutorialData)
        {
            MainUnitID_1 = tutorialData.Members[0].MainId;
            MainUnitID_2 = tutorialData.Members[1].MainId;
            MainUnitID_3 = tutorialData.Members[2].MainId;
            SubUnitID_1 = tutorialData.Members[0].SubId;
            SubUnitID_2 = tutorialData.Members[1].SubId;
            SubUnitID_3 = tutorialData.Members[2].SubId;
            members = new DeckMemberModel[3];
            members[0] = new DeckMemberModel(MainUnitID_1, SubUnitID_1, 0);
            members[1] = new DeckMemberModel(MainUnitID_2, SubUnitID_2, 1);
            members[2] = new DeckMemberModel(MainUnitID_3, SubUnitID_3, 2);
        }

        /// <summary>
        /// Fills the cache from the stored deck and builds fresh members from the same six ids, so
        /// the cache and members start out in agreement.
        /// </summary>
        public DeckModel(TUserDeck deck)
        {
            id = deck.DeckNo;
            name = deck.Name;
            Cache(deck);
            members = new DeckMemberModel[3];
            members[0] = new DeckMemberModel(deck.UnitId1, deck.SubUnitId1, 0);
            members[1] = new DeckMemberModel(deck.UnitId2, deck.SubUnitId2, 1);
            members[2] = new DeckMemberModel(deck.UnitId3, deck.SubUnitId3, 2);
        }

        /// <summary>
        /// Produces a copy with its own DeckMemberModel instances. Edits to the copy change the
        /// copy's members array, not the source's.
        /// </summary>
        public DeckModel(DeckModel model)
        {
            id = model.id;
            name = model.name;
            MainUnitID_1 = model.MainUnitID_1;
            MainUnitID_2 = model.MainUnitID_2;
            MainUnitID_3 = model.MainUnitID_3;
            SubUnitID_1 = model.SubUnitID_1;
            SubUnitID_2 = model.SubUnitID_2;
            SubUnitID_3 = model.SubUnitID_3;
            members = new DeckMemberModel[3];
            members[0] = new DeckMemberModel(MainUnitID_1, SubUnitID_1, 0);
            members[1] = new DeckMemberModel(MainUnitID_2, SubUnitID_2, 1);
            members[2] = new DeckMemberModel(MainUnitID_3, SubUnitID_3, 2);
        }


        /// <summary>
        /// Unlike the constructor, this reuses the existing member objects and only refreshes them
        /// from the new cache.
        /// </summary>
        public void Update(TUserDeck deck)
        {
            id = deck.DeckNo;
            name = deck.Name;
            Cache(deck);
            UpdateByCache ();
        }

        public void UpdateName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Passes each position's cached ids and its index 0 to 2 to the matching member. Member i
        /// must stay paired with Main/Sub i+1 for areas and members to line up.
        /// </summary>
        private void UpdateByCache ()
        {
            members[0].Update(MainUnitID_1, SubUnitID_1, 0);
            members[1].Update(MainUnitID_2, SubUnitID_2, 1);
            members[2].Update(MainUnitID_3, SubUnitID_3, 2);
        }

        public int TotalBattlePower
        {
            // Sums the values reported by the member objects, so it reflects cache edits only once
            // UpdateByCache has run.
            get { return members.Select(member => member.BattlePower).Sum(); }
        }

        public int TotalSearchPower
        {
            get { return members.Select(member => member.SearchPower).Sum(); }
        }

        private int[] CharacterIDArray
        {
            get
            {
                // Collects the character ids of every main and sub unit in members. Slots for
                // which Unit.Get returns null are dropped before character_id is read.
                var list = members.Select(member => new Unit[] {Unit.Get(member.MainUnitID), Unit.Get(member.SubUnitID)})
                    .SelectMany(pair => pair)
                    .Where(unit => unit != null).Select(unit => unit.character_id);
                return list == null ? new int[1] : list.ToArray();
            }
        }

        private void Cache(TUserDeck deck)
        {
            MainUnitID_1 = deck.UnitId1;
            MainUnitID_2 = deck.UnitId2;
            MainUnitID_3 = deck.UnitId3;
            SubUnitID_1 = deck.SubUnitId1;
            SubUnitID_2 = deck.SubUnitId2;
            SubUnitID_3 = deck.SubUnitId3;
        }

        /// <summary>
        /// Returns 0 for any value outside the six areas, the same value an empty slot has.
        /// </summary>
        public int GetUnitIdByArea(DeckUnitArea area)
        {
            switch (area)
            {
                case DeckUnitArea.Main1: return MainUnitID_1;
                case DeckUnitArea.Main2: return MainUnitID_2;
                case DeckUnitArea.Main3: return MainUnitID_3;
                case DeckUnitArea.Sub1: return SubUnitID_1;
                case DeckUnitArea.Sub2: return SubUnitID_2;
                case DeckUnitArea.Sub3: return SubUnitID_3;
                default: return 0;
            }
        }

        /// <summary>
        /// Slots are searched in the order Main1 to Sub3, so a unit held twice reports its first
        /// slot. An id not in the deck also yields Main1, so a Main1 result alone does not prove
        /// the unit is present.
        /// </summary>
        public DeckUnitArea GetAreaIdByUnitId(int unitId)
        {
            if (MainUnitID_1 == unitId)
            {
                return DeckUnitArea.Main1;
            }
            if (MainUnitID_2 == unitId)
            {
                return DeckUnitArea.Main2;
            }
            if (MainUnitID_3 == unitId)
            {
                return DeckUnitArea.Main3;
            }
            if (SubUnitID_1 == unitId)
            {
                return DeckUnitArea.Sub1;
            }
            if (SubUnitID_2 == unitId)
            {
                return DeckUnitArea.Sub2;
            }
            return SubUnitID_3 == unitId ? DeckUnitArea.Sub3 : DeckUnitArea.Main1;
        }

        public int[] GetCharacterIds()
        {
            // Reads the cached ids rather than members. Distinct collapses several units of one
            // character into a single id.
            var oginals = new int[] {MainUnitID_1, MainUnitID_2, MainUnitID_3, SubUnitID_1, SubUnitID_2, SubUnitID_3};
            return oginals
                .Select(Unit.Get)
                .Where(master => master != null)
                .Select(master => master.character_id)
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// Writes the given id into the target's area and refreshes members. Passing 0 leaves that
        /// slot empty.
        /// </summary>
        public void RemoveUnit(int remove, DeckMemberDTO target)
        {
            ChangeUnitID(remove, target.area);
            UpdateByCache();
        }

        /// <summary>
        /// Zeroes all six slots. The member objects are kept and updated with the empty ids.
        /// </summary>
        public void RemoveAll()
        {
            MainUnitID_1 = 0;
            MainUnitID_2 = 0;
            MainUnitID_3 = 0;
            SubUnitID_1 = 0;
            SubUnitID_2 = 0;
            SubUnitID_3 = 0;
            UpdateByCache();
        }

        public void ChangeUnit(int select, DeckMemberDTO target)
        {
            // -1 temporarily tags the slot that held the selected unit, so that slot can be found
            // again after the target area is overwritten. Example: Main1=10, Sub2=20,
            // ChangeUnit(20, target at Main1 with unitId 10). Sub2 becomes -1, Main1 becomes 20,
            // then the -1 slot receives 10, so the two units swap. If 20 was not in the deck,
            // success is false and 10 is simply replaced by 20.
            const int remove = -1;
            var success = ChangeUnitID(remove, select);
            ChangeUnitID(select, target.area);
            if (success)
            {
                ChangeUnitID(target.unitId, remove);
            }
            UpdateByCache();
        }

        /// <summary>
        /// Replaces only the first slot, in the order Main1 to Sub3, whose id equals targetID, and
        /// reports whether one matched. A targetID of 0 matches the first empty slot.
        /// </summary>
        private bool ChangeUnitID(int id, int targetID)
        {
            if (MainUnitID_1 == targetID)
            {
                MainUnitID_1 = id;
            }
            else if (MainUnitID_2 == targetID)
            {
                MainUnitID_2 = id;
            }
            else if (MainUnitID_3 == targetID)
            {
                MainUnitID_3 = id;
            }
            else if (SubUnitID_1 == targetID)
            {
                SubUnitID_1 = id;
            }
            else if (SubUnitID_2 == targetID)
            {
                SubUnitID_2 = id;
            }
            else if (SubUnitID_3 == targetID)
            {
                SubUnitID_3 = id;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Area values outside the six cases fall through the switch and change nothing.
        /// </summary>
        private void ChangeUnitID(int id, DeckUnitArea area)
        {
            switch (area)
            {
                case DeckUnitArea.Main1:
                    MainUnitID_1 = id;
                    break;
                case DeckUnitArea.Main2:
                    MainUnitID_2 = id;
                    break;
                case DeckUnitArea.Main3:
                    MainUnitID_3 = id;
                    break;
                case DeckUnitArea.Sub1:
                    SubUnitID_1 = id;
                    break;
                case DeckUnitArea.Sub2:
                    SubUnitID_2 = id;
                    break;
                case DeckUnitArea.Sub3:
                    SubUnitID_3 = id;
                    break;
            }            
        }

        /// <summary>
        /// Swaps the units of two areas given as integers. Both ids are read before either write,
        /// so no temporary is needed. If one integer is not a valid area, it reads as 0 and its
        /// write is ignored, so the other area ends up empty.
        /// </summary>
        public void ChangeUnitIdByAreaId(int areaId1, int areaId2)
        {
            var area1 = (DeckUnitArea)areaId1;
            var unitId1 = GetUnitIdByArea(area1);
            var area2 = (DeckUnitArea)areaId2;
            var unitId2 = GetUnitIdByArea(area2);
            ChangeUnitID(unitId1, area2);
            ChangeUnitID(unitId2, area1);
            UpdateByCache();
        }

        public bool CheckDuplicateCharacterID()
        {
            // Skip(1) keeps the second and later entries of each character group. Any is therefore
            // true as soon as one character occupies two of the six slots.
            return CharacterIDArray
                .GroupBy(i => i)
                .SelectMany(group => group.Skip(1))
                .Any();
        }

        // メインに武器がついていないユニットがある場合
        public bool CheckExistInadequacy()
        {
            // 0 is the empty-slot value. The check is made per position, so a sub at position 2 is
            // not covered by a main at position 1.
            int noneArea = 0;
            return (MainUnitID_1 == noneArea && SubUnitID_1 != noneArea)
                || (MainUnitID_2 == noneArea && SubUnitID_2 != noneArea)
                || (MainUnitID_3 == noneArea && SubUnitID_3 != noneArea);
        }

        public bool CheckNotSetUnit()
        {
            int noneArea = 0;
            // True only when all six slots are empty, that is, the deck holds no units at all.
            return MainUnitID_1 == noneArea 
                && MainUnitID_2 == noneArea 
                && MainUnitID_3 == noneArea 
                && SubUnitID_1 == noneArea 
                && SubUnitID_2 == noneArea 
                && SubUnitID_3 == noneArea;
        }

        public void Alignment()
        {
            var noneArea = 0;

            // 2枚武器がある状態でメインに武器をつけていなかった時は補正
            if (MainUnitID_1 == noneArea && SubUnitID_1 != noneArea)
            {
                // Promotes the sub into the empty main. After these three checks, every position
                // that holds any unit has a main.
                MainUnitID_1 = SubUnitID_1;
                SubUnitID_1 = noneArea;
            }
            if (MainUnitID_2 == noneArea && SubUnitID_2 != noneArea)
            {
                MainUnitID_2 = SubUnitID_2;
                SubUnitID_2 = noneArea;
            }
            if (MainUnitID_3 == noneArea && SubUnitID_3 != noneArea)
            {
                MainUnitID_3 = SubUnitID_3;
                SubUnitID_3 = noneArea;
            }
            // 3枚以下の時にAreaを左に詰める
            for (var i = 0; i < 3; i++)
            {
                // Three passes let empty positions move right one step at a time. Example:
                // (0,0),(0,0),(7,0) becomes (0,0),(7,0),(0,0) on pass 1, then (7,0),(0,0),(0,0) on
                // pass 2, and pass 3 changes nothing.
                if (MainUnitID_1 == noneArea && SubUnitID_1 == noneArea)
                {
                    MainUnitID_1 = MainUnitID_2;
                    SubUnitID_1 = SubUnitID_2;
                    MainUnitID_2 = MainUnitID_3;
                    SubUnitID_2 = SubUnitID_3;
                    MainUnitID_3 = noneArea;
                    SubUnitID_3 = noneArea;
                }
                else if (MainUnitID_2 == noneArea && SubUnitID_2 == noneArea)
                {
                    MainUnitID_2 = MainUnitID_3;
                    SubUnitID_2 = SubUnitID_3;
                    MainUnitID_3 = noneArea;
                    SubUnitID_3 = noneArea;
                }
            }
            // Members are refreshed once, after every slot move is done.
            UpdateByCache();
        }
    }

}
