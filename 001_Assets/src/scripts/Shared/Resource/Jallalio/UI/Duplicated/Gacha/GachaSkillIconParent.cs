/*
 * Holds one SkillIcon created at Awake under parent, forwards its click and long-press streams,
 * and passes skill ids to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;
using Jallalio.Master;

namespace Jallalio.Home.Gacha.UI
{
    public class GachaSkillIconParent : MonoBehaviour
    {
        [SerializeField] Transform parent;
        SkillIcon icon;

        public IObservable<int> OnClick
        {
            // icon is unset before Awake, so these properties need Awake to have run.
            get { return icon.OnClick; }
        }

        public IObservable<int> OnLongPressing
        {
            get { return icon.OnLongPressing; }
        }

        void Awake()
        {
            icon = SkillIcon.Create(parent);
        }

        public void SetActive(bool active)
        {
            // Toggles parent, which Reset sets to this object's own transform by default.
            parent.gameObject.SetActive(active);
        }

        public void SetSkillIcon(int skillId)
        {
            icon.SetDataPlane(skillId);
        }

        ///////////////////////////////////////////////////////////////////////
        // Unity event
        ///////////////////////////////////////////////////////////////////////
        void Reset()
        {
            parent = transform;
        }
    }
}
