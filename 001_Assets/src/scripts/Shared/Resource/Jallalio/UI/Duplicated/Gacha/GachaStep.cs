/*
 * Shows step progress as current and max values in a localized template; for example, current 2
 * and max 5 fill its arguments 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaStep : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Text txtStep;

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetStep(int current, int max)
        {
            txtStep.text = string.Format(WordManager.GetWord("value_current_max_2"), current, max);
        }
    }
}
