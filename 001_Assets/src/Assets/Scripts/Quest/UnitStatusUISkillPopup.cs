/*
 * Fills the skill detail popup. SetInfo writes a skill's name, SP cost and description into three
 * labels, and SetSkillIcon loads the icon texture from an asset bundle, at once if it is already
 * loaded and asynchronously otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Master;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUISkillPopup : MonoBehaviour
    {
        [SerializeField]
        private RawImage imgSkillIcon;

        [SerializeField]
        private Text txtSkillName;

        [SerializeField]
        private Text txtSkillSpValue;

        [SerializeField]
        private Text txtDescription;

        public void SetSkillIcon(int iconId)
        {
            string path = AssetPath.GetSkillIconPath(iconId);

            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                imgSkillIcon.texture = ResourceLoader.LoadFromAssetBundle<Texture>(path, gameObject);
            }
            else
            {
                // The subscription is disposed with this GameObject, so a texture that arrives
                // after the popup is destroyed is not assigned.
                ResourceLoader
                    .LoadFromAssetBundleAsync<Texture>(path, gameObject)
                    .Subscribe(texture =>
                    {
                        imgSkillIcon.texture = texture;
                    })
                    .AddTo(gameObject);
            }
        }

        public void SetInfo(Skill skill)
        {
            txtSkillName.text = skill.name;
            txtSkillSpValue.text = skill.sp.ToString();
            txtDescription.text = skill.description;
        }
    }
}
