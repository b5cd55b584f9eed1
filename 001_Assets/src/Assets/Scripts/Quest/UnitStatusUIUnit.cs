/*
 * Shows a unit's portrait slot. This covers the main and optional sub character faces loaded from
 * asset bundles, a tappable button, the wait, down and no-character markers, and a change
 * animation whose callback fires after a fixed delay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUIUnit : MonoBehaviour
    {
        /// <summary>
        /// Seconds between triggering ChangeUnit and invoking the callback.
        /// </summary>
        private const float CHANGE_TIME = 0.25f;

        [SerializeField]
        private ButtonEx btnUnit;

        [SerializeField]
        private RawImage imgMainUnit;

        [SerializeField]
        private RawImage imgSubUnit;

        [SerializeField]
        private Image imgDown;

        [SerializeField]
        private GameObject goWait;

        [SerializeField]
        private GameObject goCharacterNone;

        [SerializeField]
        private Animator animator;

        public bool UnitButltonInteractable
        {
            get
            {
                return btnUnit.interactable;
            }

            set
            {
                btnUnit.interactable = value;
            }
        }

        public IObservable<UniRx.Unit> OnClickUnitButtonObservable
        {
            get
            {
                return btnUnit.OnClickAsObservable();
            }
        }

        public void SetFaceImage(int mainCharId, int subCharId, SDCharacterFaceType faceType, GameObject unloadObject)
        {
            SetFaceImage(mainCharId, imgMainUnit, faceType, unloadObject);

            // A sub id of 0 or less, including the -1 from the shorter overload, hides the sub
            // face; this method never shows it again.
            if (subCharId > 0)
            {
                SetFaceImage(subCharId, imgSubUnit, faceType, unloadObject);
            }
            else
            {
                imgSubUnit.gameObject.SetActive(false);
            }
        }

        public void SetFaceImage(int mainCharId, SDCharacterFaceType faceType, GameObject unloadObject)
        {
            SetFaceImage(mainCharId, -1, faceType, unloadObject);
        }

        /// <summary>
        /// unloadObject is handed to the loader, while the async subscription is bound to this
        /// GameObject, so the two can differ.
        /// </summary>
        private void SetFaceImage(int charId, RawImage targetImage, SDCharacterFaceType faceType, GameObject unloadObject)
        {
            string path = AssetPath.GetCharacterIconPath(charId, faceType);

            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                var texture = ResourceLoader.LoadFromAssetBundle<Texture>(path, unloadObject);
                targetImage.texture = texture;
            }
            else
            {
                ResourceLoader
                    .LoadFromAssetBundleAsync<Texture>(path, unloadObject)
                    .Subscribe(texture =>
                        {
                            targetImage.texture = texture;
                        })
                    .AddTo(gameObject);
            }
        }

        public void SetWait(bool value)
        {
            goWait.SetActive(value);
        }

        public void SetCharacterNone(bool value)
        {
            goCharacterNone.SetActive(value);
        }

        public void Down(bool value)
        {
            imgDown.gameObject.SetActive(value);
        }

        public void PlayChangeUnit(Action onChange)
        {
            // Started on QuestManager.Instance, so the delay and callback continue even if this
            // object is deactivated during the change.
            QuestManager.Instance.StartCoroutine(PlayChangeUnitCore(onChange));
        }

        private IEnumerator PlayChangeUnitCore(Action onChange)
        {
            animator.SetTrigger("ChangeUnit");
            // WaitForSeconds uses scaled time, so a time scale of 0 holds the callback back;
            // onChange may be null.
            yield return new WaitForSeconds(CHANGE_TIME);
            onChange?.Invoke();
        }
    }
}
