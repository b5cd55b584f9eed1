/*
 * Shows a row of page-indicator dots. Setting MaxCount clones the template dot up to that count
 * and hides the extras. Setting ActiveIndex lights the dot at that index and dims all the others.
 * Dots are created but never destroyed, so later counts reuse earlier clones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class PageDot : MonoBehaviour
    {
        [SerializeField]
        private Image img;

        [SerializeField]
        private Color lightColor= Color.white;
        [SerializeField]
        private Color darkColor= new Color(1, 1, 1, 0.3f);
        public void SetActive(bool active)
        {
            // This toggles the image's object, which is what Clone copies.
            img.gameObject.SetActive(active);
        }
        public void SetLight(bool light)
        {
            img.color = light ? lightColor : darkColor;
        }

        public PageDot Clone()
        {
            // The image object is copied and reparented beside the original without keeping world
            // position. The PageDot component is then read from the copy.
            var obj = UnityEngine.Object.Instantiate(img.gameObject);
            obj.transform.SetParent(img.transform.parent, false);
            obj.name = "Dot";
            return obj.GetComponent<PageDot>();
        }
    }
    public class PageDots : MonoBehaviour
    {
        [SerializeField]
        private PageDot dotOriginal;
        
        [SerializeField]
        private int maxCount;
        /// <summary>
        /// The default of -1 matches no index, so no dot is lit until ActiveIndex is set.
        /// </summary>
        private int activeIndex = -1;

        List<PageDot> dotList = new List<PageDot>();       
        public int MaxCount { get { return maxCount; } set { maxCount = value; CreateDots(); } 
        }
        public int ActiveIndex { get { return activeIndex;} set { activeIndex = value;UpdateDots(); } }

        void CreateDots()
        {
            // The serialized template becomes dot 0 the first time, so it is used as a dot, not
            // kept as a hidden template.
            if (!dotList.Any())
                dotList.Add(dotOriginal);

            // For example, MaxCount 5 from empty adds the template and clones 4 more. A later
            // MaxCount of 3 clones nothing and hides dots 3 and 4.
            if(dotList.Count <= maxCount)
            {
                var createCount = maxCount - dotList.Count;
                for (int i = 0; i < createCount; i++)
                    dotList.Add(dotOriginal.Clone());
            }

            for (int i = 0; i < dotList.Count; i++)
                dotList[i].SetActive(i < maxCount);
        }
        void UpdateDots()
        {
            for (int i = 0; i < dotList.Count; i++)
                dotList[i].SetLight(activeIndex == i);
        }
    }
}    
