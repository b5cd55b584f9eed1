/*
 * Shows a gimmick effect icon whose sprite comes from a sprite atlas chosen by a string id. The id
 * is held in a reactive property that the SpriteFromAtlas base reads through ID. SetDamage and
 * SetBattle switch between the two ids this class sets. Clicks are passed straight through from
 * the button.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Jallalio.UI
{
    public class GimmickEffectIcon : SpriteFromAtlas<string>
    {
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private ButtonEx btn;
        [SerializeField]
        private SpriteAtlas atlas;

        public static GimmickEffectIcon Create(Transform parent)
        {
            string path = "Prefabs/UI/Icon/GimmickEffectIcon";
            var icon = UICreator.Create<GimmickEffectIcon>(path, parent, Vector3.one);
            return icon;
        }

        public IObservable<Unit> OnClick => btn.OnClickAsObservable();
        /// <summary>
        /// This property backs ID, and its value is the key GetSprite receives.
        /// </summary>
        ReactiveProperty<string> type = new ReactiveProperty<string>();
        protected override IReadOnlyReactiveProperty<string> ID => type;

        protected override Sprite GetSprite(string id)
        {
            // When nothing has been set yet, the id is null or empty and no sprite is returned.
            if (string.IsNullOrEmpty(id))
                return null;

            // For example, SetBattle stores "vs", which resolves to the atlas sprite "gimmick_vs".
            return atlas.GetSprite($"gimmick_{id}");
        }
        public void SetActive(bool active)
        {
            // This toggles the root object, not this component's own GameObject.
            root.SetActive(active);
        }
        

        public void SetDamage()
        {
            type.Value = "damage";
        }

        public void SetBattle()
        {
            type.Value = "vs";
        }
        public void SetButtonEnable(bool b)
        {
            btn.enabled = b;
        }

        protected override void OnDestroy()
        {
            // The base cleanup runs before the reactive property it observes is disposed.
            base.OnDestroy();
            type.DisposeSafe();
        }
    }
}
