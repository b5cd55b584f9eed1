/*
 * Wraps one QuestAdv master row, copying its quest id and casting its situation_type to
 * AdvSituationType; AlreadyPlaying is the only field callers may change afterwards.
 */
using Jallalio.Master;

namespace Jallalio.Quest.Model
{
    /// <summary>
    /// クエスト中のテキスト
    /// Master.QuestAdvのラップクラス
    /// </summary>
    public class QuestAdvModel
    {
        public int QuestId { get; private set; }
        public AdvSituationType SituationType { get; private set; }
        public bool AlreadyPlaying { get; set; }
        public QuestAdv QuestAdv { get; private set; }
        
        public QuestAdvModel(QuestAdv adv)
        {
            QuestAdv = adv;
            QuestId = adv.quest_id;
            SituationType = (AdvSituationType) adv.situation_type;
        }
    }
}
