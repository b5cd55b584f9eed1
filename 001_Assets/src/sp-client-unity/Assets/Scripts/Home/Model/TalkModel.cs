/*
 * Turns home voice master rows into an ordered list of sentences for one talk. A unit row gives a
 * one-sentence Unit talk, while a set of character rows gives a Character talk sorted by phrase
 * number. Each Sentence copies the speaker, voice and animation names and converts the integer
 * loop and return-to-idle flags to bools.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;

namespace Jallalio.Home.Model
{
    public class TalkModel
    {
        public TalkModel(HomeVoiceUnit mHomeVoiceUnit)
        {
            TalkType = TalkType.Unit;
            Sentences = new[] { new Sentence(mHomeVoiceUnit) };
        }

        public TalkModel(IEnumerable<HomeVoiceCharacter> mHomeVoiceCharacters)
        {
            TalkType = TalkType.Character;
            // OrderBy is stable, so rows with equal phrase_no keep their input order. An empty
            // input gives an empty array.
            Sentences = mHomeVoiceCharacters
                .Select(m => new Sentence(m))
                .OrderBy(s => s.order)
                .ToArray();
        }

        public TalkType TalkType { get; private set; }
        public Sentence[] Sentences { get; private set; }

        public class Sentence
        {
            public int speakerId;
            public int order;

            public string voice;
            public string faceAnim;
            public string bodyAnim;
            public string eyeAnim;
            public string cheekAnim;

            public bool isLoop;
            public bool endedToIdle;

            public Sentence(HomeVoiceUnit mHomeVoiceUnit)
            {
                speakerId = mHomeVoiceUnit.unit_id;
                //Unitの場合はphrase_noがわからないので、1として扱う
                order = 1;
                voice = mHomeVoiceUnit.voice;
                faceAnim = mHomeVoiceUnit.face_anim_type;
                bodyAnim = mHomeVoiceUnit.body_amin_type;
                eyeAnim = mHomeVoiceUnit.char_spine_eye;
                cheekAnim = mHomeVoiceUnit.char_spine_cheek;

                // Only a value equal to BoolFlag.True counts as true; any other integer yields
                // false.
                isLoop = mHomeVoiceUnit.is_loop == (int)BoolFlag.True;
                endedToIdle = mHomeVoiceUnit.to_idle == (int)BoolFlag.True;
            }

            public Sentence(HomeVoiceCharacter mHomeVoiceCharacter)
            {
                // The speaker comes from each row, so sentences of one character talk can have
                // different speakers.
                speakerId = mHomeVoiceCharacter.speaker;
                order = mHomeVoiceCharacter.phrase_no;
                voice = mHomeVoiceCharacter.voice;
                faceAnim = mHomeVoiceCharacter.face_anim_type;
                bodyAnim = mHomeVoiceCharacter.body_amin_type;
                eyeAnim = mHomeVoiceCharacter.char_spine_eye;
                cheekAnim = mHomeVoiceCharacter.char_spine_cheek;

                isLoop = mHomeVoiceCharacter.is_loop == (int)BoolFlag.True;
                endedToIdle = mHomeVoiceCharacter.to_idle == (int)BoolFlag.True;
            }
        }
    }
}
