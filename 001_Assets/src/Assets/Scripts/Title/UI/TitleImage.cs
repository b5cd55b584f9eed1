/*
 * Title image that sets its scale from the screen aspect ratio on Awake, exposes the last awakened
 * instance statically, and starts its animation on request.
 */
using UnityEngine;

namespace Jallalio.Title.UI
{
    public class TitleImage : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private RectTransform scaleTarget;

        [SerializeField]
        private float normalScale = 1f;

        [SerializeField]
        private float iPhoneXScale = 1.3f;

        public static TitleImage Instance { get; private set; }

        public void Awake()
        {
            Instance = this;

            // The ratio is width over height times 100, floored. For example, 2436 by 1125 gives
            // 216 and picks iPhoneXScale, while 1920 by 1080 gives 177 and picks normalScale.
            var ratio = Mathf.FloorToInt((float)Screen.width / Screen.height * 100f);

            if (ratio == 216)
            {
                scaleTarget.localScale = new Vector3(iPhoneXScale, iPhoneXScale, 1f);
            }
            else
            {
                scaleTarget.localScale = new Vector3(normalScale, normalScale, 1f);
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void StartAnimation()
        {
            animator.SetBool("Start", true);
        }
    }
}
