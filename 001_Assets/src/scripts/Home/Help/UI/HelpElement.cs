/*
 * One collapsible help entry: Init turns the entry's contents into a vertical list of HelpText and
 * HelpImage parts under partsParent, Switch shows or hides those parts, and Update keeps the
 * layout height matched to what is visible. The contents are read line by line: each line starting
 * with <img> becomes an image, and runs of other lines are merged into one text block.
 */
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Help.Model;
using UniRx;

namespace Jallalio.Home.Help.UI
{
    public class HelpElement : MonoBehaviour
    {
        [SerializeField] GameObject root;
        [SerializeField] Text txtTitle;
        [SerializeField] SwitchComponent switchButton;
        [SerializeField] ButtonEx btn;
        [SerializeField] Transform partsParent;
        [SerializeField] LayoutElement layout;
        [SerializeField] RectTransform titleRect;
        [SerializeField] RectTransform partsRect;

        List<HelpPartsBase> CreatedPartsList = new List<HelpPartsBase>();

        public static HelpElement Create(Transform parent)
        {
            string assetPath = "Prefabs/UI/Help/HelpElement";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(assetPath)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<HelpElement>();
        }

        public IObservable<HelpElement> OnClick
        {
            get
            {
                return btn.OnClickAsObservable()
                    .Select(_ => this);
            }
        }

        /// <summary>
        /// 要素情報
        /// </summary>
        public HelpContentDTO DTO { get; private set; }

        /// <summary>
        /// 要素が開かれているかどうか
        /// </summary>
        public bool IsOpen { get; private set; }

        public void Init(HelpContentDTO helpContent)
        {
            DTO = helpContent;
            txtTitle.text = helpContent.Title;

            // Old parts are destroyed before rebuilding; Destroy is deferred, so the indices stay
            // valid while looping.
            for (int i = 0; i < partsParent.childCount; i++)
            {
                Destroy(partsParent.GetChild(i).gameObject);
            }
            CreatedPartsList.Clear();

            using (var sr = new StringReader(helpContent.Contents))
            {
                var currentTextBuilder = new System.Text.StringBuilder();

                // Peek returns -1 at the end of the string, ending the loop after the last line.
                while (sr.Peek() > -1)
                {
                    var line = sr.ReadLine();
                    if (line.StartsWith("<img>", StringComparison.Ordinal))
                    {
                        // Text gathered so far is flushed before the image so the parts keep their
                        // order; for lines A, B, <img>x</img>, C this yields a text block with A
                        // and B, then image x, then a text block with C.
                        if (currentTextBuilder.ToString() != string.Empty)
                        {
                            CreateText(currentTextBuilder.ToString());
                            currentTextBuilder.Clear();
                        }
                        // Both tags are stripped and the remainder of the line is passed as the
                        // image path.
                        CreateImage(line.Replace("<img>", string.Empty).Replace("</img>", string.Empty));
                        continue;
                    }
                    currentTextBuilder.AppendLine(line);
                }

                // Lines after the last image form a final text block; AppendLine leaves each block
                // ending with a line break.
                if (currentTextBuilder.Length > 0)
                {
                    CreateText(currentTextBuilder.ToString());
                }
            }
        }

        public void Switch(bool on)
        {
            IsOpen = on;
            switchButton.Switch(on);
            partsParent.gameObject.SetActive(on);
        }

        void Update()
        {
            if (partsParent.gameObject.activeSelf)
            {
                // When open, the fixed 40 adds space below the parts; when closed, only the title
                // row counts.
                layout.preferredHeight = titleRect.sizeDelta.y + partsRect.sizeDelta.y + 40;
            }
            else
            {
                layout.preferredHeight = titleRect.sizeDelta.y;
            }
        }

        private HelpText CreateText(string text)
        {
            var created = HelpText.Create(partsParent);
            created.SetData(text);
            CreatedPartsList.Add(created);
            return created;
        }

        private HelpImage CreateImage(string path)
        {
            var created = HelpImage.Create(partsParent);
            created.SetData(path);
            CreatedPartsList.Add(created);
            return created;
        }
    }
}
