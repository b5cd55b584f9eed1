/*
 * Creates the gimmick-release cut-in overlay from a prefab and fills it with a character's
 * attack-face icon, with an optional disguise mask.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest
{
    public class GimmickReleaseCutIn : OverlayEffectBase
    {
        [SerializeField]
        private RawImage imgChar;

        [SerializeField]
        private GameObject disguisedMask;

        public static GimmickReleaseCutIn Create(Transform parent)
        {
            const string path = "Prefabs/Quest/Effects/GimmickReleaseCutIn";

            var instance = Instantiate(ResourceLoader.Load<GameObject>(path));
            // Passing false keeps the prefab's local position, rotation and scale, so its world
            // placement is not preserved.
            instance.transform.SetParent(parent, false);
            instance.SetActive(false);

            return instance.GetComponent<GimmickReleaseCutIn>();
        }

        public void SetChar(int charId, bool isDisguised = false)
        {
            // 解除は攻撃時の顔で行う
            imgChar.texture = ResourceLoader.LoadFromAssetBundle<Texture>(AssetPath.GetCharacterIconPath(charId, SDCharacterFaceType.Attack), gameObject);

            // The mask reference is optional. When the prefab has none, isDisguised is ignored.
            if(disguisedMask != null)
            {
                disguisedMask.SetActive(isDisguised);
            }
        }
    }
}
