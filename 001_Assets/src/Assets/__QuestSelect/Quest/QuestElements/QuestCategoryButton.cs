/*
 * A click target for a quest category; all of its images show that category's texture.
 */
using Jallalio.Home.QuestSelect.Model;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.QuestSelect.UI
{
    public class QuestCategoryButton : MonoBehaviour
    {
        [SerializeField] private GameObject root = default;
        [SerializeField] private Jallalio.UI.ButtonEx button = default;
        [SerializeField] private RawImage[] images = default;

        public IObservable<Unit> OnClick => button.OnClickAsObservable();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// Loads synchronously, calling the loader once per image; each image receives the result
        /// of a load from the same category path.
        /// </summary>
        public void SetTexture(QuestCategory questCategory)
        {
            foreach (var image in images)
            {
                image.texture = 
                    ResourceLoader.LoadFromAssetBundle<Texture>(AssetPath.ToQuestCategoryImage(questCategory),this.gameObject);
            }
        }
    }
}
