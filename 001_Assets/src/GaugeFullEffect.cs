/*
 * Wraps a particle system in a prefab created under a parent; Play starts it.
 */
using UnityEngine;

namespace Jallalio.UI.Parts
{
    public class GaugeFullEffect : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particle;
        public static GaugeFullEffect Create(Transform parent)
        {
            var path = "Prefabs/UI/Common/GaugeFullEffect";
            return UICreator.Create<GaugeFullEffect>(path, parent);
        }

        public void Play()
        {
            // Plays the serialized particle system in the prefab.
            particle.Play();
        }
    }
}
