/*
 * Shows the score rank as one of five serialized sprites on a single image, and can show or hide
 * the whole component.
 */
using Jallalio.Quest.Result.DTO;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result.UI
{
    public class RankUI : MonoBehaviour
    {
        [SerializeField]
        private Image rankImage;
        [SerializeField]
        private Sprite s;
        [SerializeField]
        private Sprite a;
        [SerializeField]
        private Sprite b;
        [SerializeField]
        private Sprite c;
        [SerializeField]
        private Sprite d;

        /// <summary>
        /// A rank outside S to D matches no case and leaves the current sprite unchanged.
        /// </summary>
        public void Set(ScoreRank rank)
        {
            switch (rank)
            {
                case ScoreRank.S: 
                    rankImage.sprite = s;
                    break;
                case ScoreRank.A: 
                    rankImage.sprite = a;
                    break;
                case ScoreRank.B: 
                    rankImage.sprite = b;
                    break;
                case ScoreRank.C: 
                    rankImage.sprite = c;
                    break;
                case ScoreRank.D: 
                    rankImage.sprite = d;
                    break;
            }
        }

        public void Show() { this.gameObject.SetActive(true); } 
        public void Hide() { this.gameObject.SetActive(false); }
    }
}
