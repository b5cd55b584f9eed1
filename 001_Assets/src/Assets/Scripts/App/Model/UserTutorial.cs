/*
 * Stores tutorial progress as a reactive status, set from raw server integers cast to
 * TutorialStatus, and stores the tutorial end time parsed from text. IsTutorialEnded reads the
 * current status and is true only while it equals End.
 */
using System;
using Jallalio.Tutorial;
using UniRx;

namespace Jallalio.Model
{
    /// <summary>
    /// チュートリアル情報を管理するクラス
    /// </summary>
    public class UserTutorial : IDisposable
    {
        private ReactiveProperty<TutorialStatus> _tutorialStatus = new ReactiveProperty<TutorialStatus>();

        /// <summary>
        /// チュートリアルが終了したかどうか
        /// </summary>
        public bool IsTutorialEnded
        {
            // The global:: qualifier is needed because the property named TutorialStatus hides the
            // enum type of the same name inside this class.
            get { return _tutorialStatus.Value == global::Jallalio.Tutorial.TutorialStatus.End; }
        }

		/// <summary>
		/// チュートリアルの進行状況
		/// </summary>
		public IReadOnlyReactiveProperty<TutorialStatus> TutorialStatus
        {
            get { return _tutorialStatus; }
        }

        /// <summary>
        /// チュートリアル終了日
        /// </summary>
        public DateTime? TutorialEndedAt { get; private set; }

        public void UpdateTutorialStatus(int tutorialStatus)
        {
            // The cast does no range check, so an integer with no named member is stored and
            // published as it is.
            _tutorialStatus.Value = (global::Jallalio.Tutorial.TutorialStatus)tutorialStatus;
        }

        public void UpdateTutorialEndedAt(string endedAt)
        {
            TutorialEndedAt = MasterDataUtil.StringToDateTime(endedAt);
        }

        #region IDisposable Support

        public void Dispose()
        {
            _tutorialStatus.DisposeSafe();
        }

        #endregion
    }
}
