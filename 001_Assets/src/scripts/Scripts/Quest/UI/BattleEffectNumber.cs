/*
 * Shows a battle number with sprites from an atlas, in either a normal style (tinted number plus
 * background) or a critical style. Create instantiates the prefab at the given path, such as PATH
 * or TOTAL_PATH, under a parent. Set then picks which images show and which sprites they use.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
    public class BattleEffectNumber : MonoBehaviour
    {
        public static readonly string PATH = "Prefabs/UI/Quest/BattleEffectNumber"; // ダメージ数値エフェクト
        public static readonly string TOTAL_PATH = "Prefabs/UI/Quest/BattleEffectTotalNumber"; // ダメージ数値エフェクト
        
        [SerializeField]
        private SpriteAtlas atlas;
        [SerializeField]
        private Image imgNumber;
        [SerializeField]
        private Image imgNumberBackground;
        [SerializeField]
        private Image imgCriticalNumber;
        
        public static BattleEffectNumber Create(Transform parent, string path)
        {
            var original = ResourceLoader.Load<BattleEffectNumber>(path);
            var instance = Instantiate(original, parent);
            return instance;
        }

        /// <summary> 数値をセット </summary>
        public void Set(int num, Color color, bool isCritical)
        {
            // Only one style is visible at a time. Set(7, red, false) uses battlenumber_7 and
            // battlenumber_base_7 with the number tinted red. Set(7, red, true) uses
            // battlenumber_critical_7 and ignores the color.
            SetActiveImage(isCritical);

            if (isCritical)
            {
                imgCriticalNumber.sprite = atlas.GetSprite(GetSpriteNameCriticalNumber(num));
            }
            else
            {
                // 通常数値
                imgNumber.sprite = atlas.GetSprite(GetSpriteNameNumber(num));
                imgNumberBackground.sprite = atlas.GetSprite(GetSpriteNameNumberBackground(num));
                // The tint goes on the number only; the background keeps its own color.
                imgNumber.color = color;
            }
        }

        /// <summary> 表示セット </summary>
        public void SetActiveImage(bool isCritical)
        {
            // The critical image and the normal pair are never shown together.
            imgNumber.gameObject.SetActive(!isCritical);
            imgNumberBackground.gameObject.SetActive(!isCritical);
            imgCriticalNumber.gameObject.SetActive(isCritical);
        }

        /// <summary> スプライト名です </summary>
        private string GetSpriteNameNumber(int num)
        {
            return $"battlenumber_{num}";
        }
        
        /// <summary> 背景のスプライト名です </summary>
        private string GetSpriteNameNumberBackground(int num)
        {
            return $"battlenumber_base_{num}";
        }
        
        /// <summary> クリティカル画像のスプライト名です </summary>
        private string GetSpriteNameCriticalNumber(int num)
        {
            return $"battlenumber_critical_{num}";
        }
    }
}
