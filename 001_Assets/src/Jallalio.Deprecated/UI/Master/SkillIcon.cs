/*
 * Displays a skill's icon from master data and exposes its button's click and long-press streams
 * tagged with the skill id. SetDataPlane must be called before the events are useful, since it
 * stores skillID and drives the icon image. Awake only attaches debug-log subscribers to the
 * long-press streams.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class SkillIcon : MonoBehaviour
    {
        #region inspector
        [SerializeField] private SkillImage skillImage;
        [SerializeField] private ButtonEx button;
        #endregion
        public int skillID;

        public static SkillIcon Create(Transform parent)
        {
            var path = "Prefabs/UI/Icon/SkillIcon";
            var r = UICreator.Create<SkillIcon>(path, parent, Vector3.one);
            return r;
        }

        #region UniRx
        /// <summary>
        /// Each subscriber reads skillID when the event fires, so it reports the id from the most
        /// recent SetDataPlane, not the one current at subscription time.
        /// </summary>
        public IObservable<int> OnClick
        {
            get { return button.OnClickAsObservable().Select(_ => skillID); }
        }
        public IObservable<int> OnLongPressEnter
        {
            get { return button.OnLongPressEnterAsObservable().Select(_ => skillID); }
        }

        public IObservable<int> OnLongPressExit
        {
            get { return button.OnLongPressExitAsObservable().Select(_ => skillID); }
        }
        public IObservable<int> OnLongPressing
        {
            get { return button.OnLongPressingAsObservable().Select(_ => skillID); }
        }
        #endregion
        private void Awake()
        {
            this.OnLongPressEnter.Subscribe(_ =>
                {
                    Debug.Log("OnPressEnter");
                });
            this.OnLongPressExit.Subscribe(_ =>
                {
                    Debug.Log("OnPressExit");
                });
            this.OnLongPressing.Subscribe(_ =>
                {
                    Debug.Log("OnPressing");
                });
        }
        /// <summary>
        /// Looks the id up in the Skill master table and throws when it is absent. On success, the
        /// image loads the skill's icon_id, not the skill id itself.
        /// </summary>
        public void SetDataPlane(int skillID)
        {
            var skill = Skill.Get(skillID);
            this.skillID = skillID;
            if (skill == null)
                throw new NullReferenceException("mSkillに存在しないスキルID "+skillID);
            skillImage.iconID.Value = skill.icon_id;
        }
    }
}
