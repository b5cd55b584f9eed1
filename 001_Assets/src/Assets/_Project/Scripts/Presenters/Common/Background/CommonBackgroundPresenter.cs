/*
 * Switches the shared background color by setting an Animator integer and exposes the latest
 * awakened instance through a static property.
 */
using UnityEngine;

namespace Jallalio
{
    public class CommonBackgroundPresenter : MonoBehaviour
    {
        public enum Color
        {
            White,
            Black,
            Blue,
            Pink,
        }

        /// <summary>
        /// The integer parameter on the Animator that selects the color state.
        /// </summary>
        const string ANIM_NAME = "Color";

        [SerializeField]
        Animator animator = default;

        public static CommonBackgroundPresenter Instance { get; private set; }


        void Awake()
        {
            // Each Awake overwrites Instance, so the last awakened presenter wins.
            Instance = this;
        }

        public void SwitchWhite()
        {
            // The values 0 to 3 set by the four Switch methods follow the order of the Color
            // members.
            this.animator.SetInteger(ANIM_NAME, 0);
        }

        public void SwitchBlack()
        {
            this.animator.SetInteger(ANIM_NAME, 1);
        }

        public void SwitchBlue()
        {
            this.animator.SetInteger(ANIM_NAME, 2);
        }

        public void SwitchPink()
        {
            this.animator.SetInteger(ANIM_NAME, 3);
        }

        public void SetActive(bool b)
        {
            gameObject.SetActive(b);
        }
    }
}
