/*
 * Looks up the master gimmick row and its detail row once in the constructor and exposes both
 * read-only; nothing changes them later.
 */
namespace Jallalio.Quest
{
    using Master;

    /// <summary>
    /// ボス決戦用ギミックのモデル
    /// ユニークボス戦とマルチバトルでは使わない
    /// </summary>
    public class GimmickModel 
    {
        public GimmickModel(int gimmickId, int gimmickDetailId)
        {
            mQuestGimmick = Master.QuestGimmick.Get(gimmickId);
            // The detail row is keyed by both the gimmick id and the detail id.
            mQuestGimmickDetail = QuestGimmickDetail.Get(gimmickId, gimmickDetailId);
        }

        public Jallalio.Master.QuestGimmick MQuestGimmick => mQuestGimmick;

        public Jallalio.Master.QuestGimmickDetail MQuestGimmickDetail => mQuestGimmickDetail;

        /// <summary>
        /// ギミックのタイプ
        /// </summary>
        private Master.QuestGimmick mQuestGimmick;
        
        /// <summary>
        /// ギミックの種類別の詳細
        /// </summary>
        private Master.QuestGimmickDetail mQuestGimmickDetail;

    }
}
