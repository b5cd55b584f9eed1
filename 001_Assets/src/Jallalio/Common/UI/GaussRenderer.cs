/*
 * Sets a shader's _Value and _PixelSize from a serialized integer and the RectTransform's current
 * size, using a material it creates for its Image. Awake builds that material from the
 * Jallalio/Gauss shader, and LateUpdate pushes both properties every frame, in edit mode too, so
 * size changes apply without an explicit call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI {
    [ExecuteInEditMode]
    [RequireComponent (typeof (Image))]
    public class GaussRenderer : MonoBehaviour {
        [SerializeField]
        private int value;

        private Image img;
        private RectTransform uiTransform;

        /// <summary>
        /// The setter returns early when the value is unchanged; otherwise it updates the material
        /// at once instead of waiting for LateUpdate.
        /// </summary>
        public int Value {
            get { return value; }
            set {
                if (this.value == value) {
                    return;
                }
                this.value = value;
                UpdateMaterial ();
            }
        }

        public Image Img {
            get {
                if (img == null) {
                    img = gameObject.GetComponent<Image> ();
                }
                return img;
            }
        }

        public RectTransform UITransform {
            get {
                if (uiTransform == null) {
                    uiTransform = gameObject.GetComponent<RectTransform> ();
                }
                return uiTransform;
            }
        }

        private int Width {
            // The cast truncates: a width of 100.7 becomes 100, so the pixel size is 1/100 = 0.01.
            get { return (int)UITransform.rect.width; }
        }

        private int Height {
            get { return (int)UITransform.rect.height; }
        }

        void UpdateValue () {
            Img.material.SetFloat ("_Value", (float)Value);
        }

        void UpdatePixelSize () {
            // Gives the size of one pixel in normalized units; a zero width or height makes that
            // component infinite, because the division is done in float.
            Img.material.SetVector ("_PixelSize",
                new Vector2 (1.0f / Width, 1.0f / Height));
        }

        public void InitializeMaterial () {
            // Each call gives the Image a new material instance, so property writes reach only
            // this Image.
            Img.material = new Material (Shader.Find ("Jallalio/Gauss"));
            UpdateMaterial ();
        }

        public void UpdateMaterial () {
            UpdatePixelSize ();
            UpdateValue ();
        }

        void Awake () {
            InitializeMaterial ();
        }

        void LateUpdate () {
            UpdateMaterial ();
        }
    }
}
