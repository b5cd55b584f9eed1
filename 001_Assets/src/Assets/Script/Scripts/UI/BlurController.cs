/*
 * Drives a blur shader's "_Distance" property from a 0–5 slider, also in the editor. Each instance
 * gets its own material, and the shader property is written only when the slider changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    [ExecuteInEditMode]
    public class BlurController : MonoBehaviour
    {
        [Range(0, 5)]
        public float value;

        [SerializeField]
        Graphic graphic;

        [SerializeField]
        Shader shader;

        float beforeValue;

        private void Awake()
        {
            CreateMaterial();
        }

        private void CreateMaterial()
        {
            if (graphic != null)
            {
                // A new material per instance keeps this blur setting from affecting other
                // graphics that share the shader.
                graphic.material = new Material(shader);
            }
        }

        private void Update()
        {
            // beforeValue starts at 0, so a value of 0 is never pushed until it changes. Example:
            // 5 is written as 0.05.
            if (value != beforeValue)
            {
                beforeValue = value;
                UpdateMaterial(value);
            }
        }

        private void UpdateMaterial(float value)
        {
            graphic.material.SetFloat("_Distance", value / 100f);
        }

        /// <summary>
        /// Editor reset fills graphic from the same object and looks up the shader by name.
        /// </summary>
        private void Reset()
        {
            graphic = GetComponent<Graphic>();
            shader = Shader.Find("Jallalio/Blur");
        }
    }
}
