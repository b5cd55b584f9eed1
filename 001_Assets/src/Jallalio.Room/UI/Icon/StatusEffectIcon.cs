/*
 * Shows one buff, debuff, ailment or interval-effect icon with a button whose clicks are exposed
 * as OnClick. Each Set method first switches the child image's icon category and then assigns the
 * nullable id, so the category and the id are written together.
 */
using System;
using UnityEngine;
using UniRx;

namespace Jallalio.UI
{
    public class StatusEffectIcon : MonoBehaviour
    {
        #region Inspector
        [SerializeField] private GameObject root;
        [SerializeField] private StatusEffectIconImage imgIcon;
        [SerializeField] private ButtonEx btn;
        #endregion

        public static StatusEffectIcon Create(Transform parent)
        {
            var path = "Prefabs/UI/Icon/StatusEffectIcon";
            var r = UICreator.Create<StatusEffectIcon>(path, parent, Vector3.one);
            return r;
        }

        public IObservable<Unit> OnClick { get { return this.btn.OnClickAsObservable(); } }
        
        /// <summary>
        /// Toggles the root object, which can be a different GameObject from this component's own.
        /// </summary>
        public void SetActive(bool active)
        {
            this.root.SetActive(active);
        }

        public void SetBuff(int? buff)
        {
            this.imgIcon.SetIconType(StatusEffectIconType.Buff);
            // ReactiveProperty notifies only when the value changes, so reusing the same id with a
            // new category raises no notification through id.
            this.imgIcon.id.Value = buff;
        }

        public void SetDebuff(int? debuff)
        {
            this.imgIcon.SetIconType(StatusEffectIconType.Debuff);
            this.imgIcon.id.Value = debuff;
        }

        public void SetAilment(int? ailment)
        {
            this.imgIcon.SetIconType(StatusEffectIconType.StatusAilment);
            this.imgIcon.id.Value = ailment;
        }
        
        public void SetInterval(int? effectType)
        {
        	this.imgIcon.SetIconType(StatusEffectIconType.IntervalEffect);
            this.imgIcon.id.Value = effectType;
        }
        
        public void SetButtonEnable(bool b)
        {
            this.btn.enabled = b;
        }
    }
}
