/*
 * Carries one character's card state for the selection list. The page sets the flags and ids, and
 * the character master record is looked up by CharacterId on first read and then cached.
 */
using Jallalio.Master;

namespace Jallalio.Home.QuestSelect.CharacterQuest.Model
{
    public class CharacterQuestGroupDTO :IQuestGroupDTO
    {

        private Character _mCharacter;

        public bool IsRelease { get; set; }
        public bool IsView { get; set; }
        public bool IsNew { get; set; }
        public bool IsClear { get; set; }
        public bool IsComplete { get; set; }
        public int CharacterId { get; set; }
        public int DivisionId { get; set; }

        public Character mCharacter
        {
            get
            {
                // Only a non-null lookup is cached; a null result is looked up again on the next
                // read.
                if ((_mCharacter == null))
                {
                    _mCharacter = Character.Get(CharacterId);
                }
                return _mCharacter;
            }
        }
        
    }
}
