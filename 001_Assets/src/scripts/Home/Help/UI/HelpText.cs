/*
 * Provides the shared base for help parts, a root object and a layout element, plus the text part,
 * which fills a fixed-width Text with a string at a default size and alignment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Help.UI
{
    public class HelpPartsBase : MonoBehaviour
    {
        [SerializeField] protected GameObject root;
        [SerializeField] protected LayoutElement layoutElement;
        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling both
        /// fields from this object.
        /// </summary>
        void Reset()
        {
            root = gameObject;
            layoutElement = GetComponent<LayoutElement>();
        }
    }

    public class HelpText : HelpPartsBase
    {
        const int WIDTH = 810;
        const int DEFAULT_FONT_SIZE = 24;
        const TextAnchor DEFAULT_TEXT_ANCHOR = TextAnchor.UpperLeft;

        [SerializeField] Text text;

        public static HelpText Create(Transform parent)
        {
            string assetPath = "Prefabs/UI/Help/HelpText";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(assetPath)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<HelpText>();
        }

        public void SetData(string txt, int fontSize = DEFAULT_FONT_SIZE, TextAnchor textAnchor = DEFAULT_TEXT_ANCHOR)
        {
            // Only the preferred width is set here; the height is left to the layout.
            layoutElement.preferredWidth = WIDTH;
            text.text = txt;
            text.fontSize = fontSize;
            text.alignment = textAnchor;
        }
    }
}
