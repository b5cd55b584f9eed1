/*
 * Drives one skill button. It forwards the ButtonEx click and long-press streams, shows a recast
 * gauge, SP cost and wait marker, loads the skill icon into the button's graphic, and switches
 * between an on look and an off look. Awake hands the serialized long-press threshold to the
 * button's handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Quest.UI
{
    public class UnitStatusUISkillButton : MonoBehaviour
    {
        [SerializeField]
        private Image imgBg;

        [SerializeField]
        private ButtonEx btnSkill;

        [SerializeField]
        private Sprite btnOff;

        [SerializeField]
        private Sprite btnOn;

        [SerializeField]
        private Image imgRecast;

        [SerializeField]
        private Text txtSp;

        [SerializeField]
        private GameObject goWait;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Animator bool name used by Enable and Disable; SetAnimParam must set it before either of
        /// them is called.
        /// </summary>
        private string animParam;

        /// <summary>
        /// Press time needed to count as a long press, applied to the handler in Awake.
        /// </summary>
        [SerializeField]
        private float longPressThreshold = 0.4f;

        public IObservable<Unit> OnClickAsObservable
        {
            get
            {
                return btnSkill.OnClickAsObservable();
            }
        }

        public IObservable<Unit> OnLongPressEnter
        {
            get
            {
                return btnSkill.OnLongPressEnterAsObservable();
            }
        }

        public IObservable<Unit> OnLongPressExit
        {
            get
            {
                return btnSkill.OnLongPressExitAsObservable();
            }
        }

        public void SetAnimParam(string param)
        {
            animParam = param;
        }

        public void SetActiveRecast(bool value)
        {
            imgRecast.gameObject.SetActive(value);
        }

        public void SetRecastGauge(float current, float max)
        {
            // Fill is clamped to 0–1, so 2 of 8 gives 0.25, and a max of 0 gives 0.
            imgRecast.fillAmount = Mathf.InverseLerp(0f, max, current);
        }

        public void SetSkillIcon(int iconId)
        {
            string path = AssetPath.GetSkillIconPath(iconId);

            if (AssetBundleManagerEx.IsAssetLoaded(path))
            {
                var texture = ResourceLoader.LoadFromAssetBundle<Texture>(path, gameObject);
                // targetGraphic must be a RawImage; otherwise the as cast yields null and the
                // assignment throws.
                RawImage img = btnSkill.targetGraphic as RawImage;
                img.texture = texture;
            }
            else
            {
                // Bound to this GameObject, so it is disposed if the button is destroyed first.
                ResourceLoader
                    .LoadFromAssetBundleAsync<Texture>(path, gameObject)
                    .Subscribe(texture =>
                        {
                            RawImage img = btnSkill.targetGraphic as RawImage;
                            img.texture = texture;
                        })
                    .AddTo(gameObject);
            }
        }

        public void SetSp(int use)
        {
            txtSp.text = use.ToString();
        }

        public void SetWait(bool value)
        {
            goWait.SetActive(value);
        }

        public void Enable()
        {
            // Sets full alpha, the on sprite and the animator bool to true; Disable reverses all
            // three, using a lower alpha.
            Color color = btnSkill.targetGraphic.color;
            color.a = 1f;
            btnSkill.targetGraphic.color = color;

            imgBg.sprite = btnOn;

            animator.SetBool(animParam, true);
        }

        public void Disable()
        {
            Color color = btnSkill.targetGraphic.color;
            color.a = 0.5882353f;
            btnSkill.targetGraphic.color = color;

            imgBg.sprite = btnOff;

            animator.SetBool(animParam, false);
        }

        protected virtual void Awake()
        {
            btnSkill.LongPressHandler.thresholdPressTime = longPressThreshold;
        }

        protected void OnDisable()
        {
            // Whenever this component is disabled, the long-press handler gets a pointer-exit
            // call, as if the pointer had left the button.
            btnSkill.LongPressHandler.OnPointerExit();
        }
    }
}
