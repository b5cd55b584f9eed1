/*
 * Shows one costume entry in a dress-change list: a Spine avatar under spineParent, a selection
 * marker and a secret state that swaps the material and locks the button. SetView builds the
 * avatar on its first call and reuses it on later calls, so it must run before SetOpened or
 * SetSecret use spineUnit. Clicks arrive as a stream that carries this content, so one handler can
 * tell the entries apart.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.UnitSettings
{
    public class DressChangeContent : MonoBehaviour
    {
        [SerializeField] Transform spineParent;
        [SerializeField] GameObject goSelect;
        [SerializeField] Material defaultMaterial;
        [SerializeField] Material secretMaterial;
        [SerializeField] Color secretColor;
        [SerializeField] GameObject goSecretBg;

        [SerializeField] Jallalio.UI.ButtonEx btn;

        MenuSpineUnit spineUnit;

        /// <summary>
        /// Set here only through SetEvolve; callers read it.
        /// </summary>
        public bool IsEvolve { get; private set; } = false;

        public System.IObservable<DressChangeContent> OnClick
        {
            get
            {
                return btn.OnClickAsObservable()
                          .Select(_ => this);
            }
        }

        public void SetView(string avatarName, bool isSecret)
        {
            // The first call creates the avatar; later calls swap the avatar on the existing
            // instance.
            if(spineUnit == null)
            {
                spineUnit = MenuSpineUnit.Create(spineParent, avatarName, false);
            }
            else
            {
                spineUnit.SetUnit(avatarName, false);
            }

            if(isSecret)
            {
                SetSecret();
            }
            else
            {
                SetOpened();
            }

        }

        void SetOpened()
        {
            spineUnit.Skeleton.material = defaultMaterial;
            btn.interactable = true;
            goSecretBg.SetActive(false);
        }

        void SetSecret()
        {
            spineUnit.Skeleton.material = secretMaterial;
            // The tint is set on the serialized secretMaterial itself, so every entry that uses
            // that material shows the same color.
            secretMaterial.SetColor("_Color", secretColor);
            // A secret entry can't be clicked, so OnClick sends nothing for it.
            btn.interactable = false;
            goSecretBg.SetActive(true);
        }

        /// <summary>
        /// Hides the avatar's parent but keeps the avatar, so a later SetView reuses it.
        /// </summary>
        public void SetActiveSpineUnit(bool active)
        {
            spineParent.gameObject.SetActive(active);
        }

        public void SetSelect(bool b)
        {
            goSelect.SetActive(b);
        }

        public void SetEvolve(bool b)
        {
            IsEvolve = b;
        }


    }
}
