/*
 * Plays a status-up animation for a released board square. SetView fills the square icon, the
 * bonus label and the status icon, and Execute fires the animator trigger. OnStart and OnComplete
 * run the callbacks stored earlier through the two setters.
 */
using Jallalio.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Board.UI {
    public class BoardResultStatusUpEffect : MonoBehaviour {
        private const string EXECUTE = "execute";

        [SerializeField]
        Animator animator;

        [SerializeField]
        BoardSquareImage imgIcon;

        [SerializeField]
        StatusIcon statusIcon;

        [SerializeField]
        Text txtValue;

        private Action onStart;
        private Action onComplete;

        public static BoardResultStatusUpEffect Create(Transform parent) {
            const string path = "Prefabs/UI/Board/BoardEffectStatusUp";
            return UICreator.Create<BoardResultStatusUpEffect>(path, parent);
        }

        public void SetView(BoardReleaseDTO dto) {
            this.imgIcon.type.Value = dto.square_type;
            // A square type value of 3 shows as "+3".
            this.txtValue.text = $"+{dto.square_type_value}";
            statusIcon.SetView(((BoardSquareType)dto.square_type).ConvertType());
        }

        /// <summary>
        /// A later call replaces the stored callback rather than adding to it.
        /// </summary>
        public void SetOnStart(Action onStart) {
            this.onStart = onStart;
        }

        public void SetOnComplete(Action onComplete) {
            this.onComplete = onComplete;
        }

        /// <summary>
        /// Does nothing when no callback has been stored.
        /// </summary>
        public void OnStart() {
            this.onStart?.Invoke();
        }

        public void OnComplete() {
            this.onComplete?.Invoke();
        }

        public void Execute() {
            this.animator.SetTrigger(EXECUTE);
        }

    }
}
