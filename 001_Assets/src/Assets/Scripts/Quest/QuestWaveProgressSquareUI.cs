/*
 * Displays one square of a wave progress bar. Create instantiates the square prefab under a given
 * parent, and SetSprite sets the square's image to the atlas sprite that matches a SquareType.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace Jallalio.Quest.UI
{
    public class QuestWaveProgressSquareUI : MonoBehaviour
    {
        [SerializeField]
        private Image imgSquare;

        [SerializeField]
        private SpriteAtlas atlas;

        /// <summary>
        /// Loads the prefab from resources and returns the new instance created under parent, not
        /// the loaded prefab itself.
        /// </summary>
        public static QuestWaveProgressSquareUI Create(Transform parent)
        {
            QuestWaveProgressSquareUI prefab = ResourceLoader.Load<QuestWaveProgressSquareUI>("Prefabs/UI/Quest/QuestWaveProgressSquareUI");
            prefab = Instantiate(prefab, parent);
            return prefab;
        }

        public void SetSprite(SquareType squareType)
        {
            // A value outside the four cases leaves the current sprite unchanged.
            switch (squareType)
            {
                case SquareType.Goal:
                    imgSquare.sprite = atlas.GetSprite("mass_wave_goal");
                    break;
                case SquareType.Unachieve:
                    imgSquare.sprite = atlas.GetSprite("mass_wave_unachieve");
                    break;
                case SquareType.Achieve:
                    imgSquare.sprite = atlas.GetSprite("mass_wave_achieve");
                    break;
                case SquareType.Current:
                    imgSquare.sprite = atlas.GetSprite("mass_wave_current");
                    break;
            }
        }

        public enum SquareType
        {
            Goal,
            Unachieve,
            Achieve,
            Current
        }
    }
}
