/*
 * One collapsible help category: Init sets its title and creates a HelpElement for each content
 * entry, Switch opens or closes it, and Update resizes its layout every frame from the title and
 * element areas. Element clicks are exposed as one shared stream that follows the element
 * collection as it changes.
 */
using Jallalio.UI;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.Help.Model;
using UniRx;

namespace Jallalio.Home.Help.UI
{
    public class HelpCategory : MonoBehaviour , IDisposable
    {
        [SerializeField] GameObject root;
        [SerializeField] Text txtTitle;
        [SerializeField] ButtonEx btn;
        [SerializeField] SwitchComponent openCloseImage;
        [SerializeField] Transform elementParent;
        [SerializeField] LayoutElement layout;
        [SerializeField] RectTransform titleRect;
        [SerializeField] RectTransform elementRect;

        /// <summary>
        /// Backs OnClickElement; adding or clearing elements changes its count, which rebuilds the
        /// merged click stream.
        /// </summary>
        private ReactiveCollection<HelpElement> createdHelpElements = new ReactiveCollection<HelpElement>();
        public static HelpCategory Create(Transform parent)
        {
            string assetPath = "Prefabs/UI/Help/HelpCategory";
            var go = Instantiate(ResourceLoader.Load<UnityEngine.Object>(assetPath)) as GameObject;
            go.transform.SetParent(parent, false);
            return go.GetComponent<HelpCategory>();
        }

        public IObservable<HelpCategory> OnClick
        {
            get
            {
                return btn.OnClickAsObservable()
                    .Select(_ => this);
            }
        }

        private IObservable<HelpElement> _onClickElement;
        public IObservable<HelpElement> OnClickElement
        {
            get
            {
                // ObserveCountChanged(true) emits the current count on subscribe and again on each
                // change; each time, the OnClick streams of all elements are merged anew and
                // Switch drops the previous merge. Publish().RefCount() shares one upstream
                // subscription, and the field caches the stream so every caller gets the same one.
                return _onClickElement ?? (_onClickElement = createdHelpElements.ObserveCountChanged(true)
                    .Select(_ => createdHelpElements.Select(c => c.OnClick).Merge())
                    .Switch()
                    .Publish()
                    .RefCount());
            }
        }

        /// <summary>
        /// カテゴリ情報
        /// </summary>
        public HelpCategoryDTO DTO { get; private set; }

        /// <summary>
        /// カテゴリが開かれているかどうか
        /// </summary>
        public bool IsOpen { get; private set; }

        public void Init(HelpCategoryDTO helpCategory, HelpContentDTO[] helpContents)
        {
            this.DTO = helpCategory;
            txtTitle.text = helpCategory.Name;

            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every index stays valid.
            for (int i = 0; i < elementParent.childCount; i++)
            {
                Destroy(elementParent.GetChild(i).gameObject);
            }
            createdHelpElements.Clear();

            for (int i = 0; i < helpContents.Length; i++)
            {
                var c = helpContents[i];
                var element = HelpElement.Create(elementParent);
                element.Init(c);
                createdHelpElements.Add(element);
            }

        }

        public void Switch(bool on)
        {
            IsOpen = on;
            openCloseImage.Switch(on);
            elementParent.gameObject.SetActive(on);
            // Closing a category also collapses all of its elements, so they start closed when it
            // is reopened.
            if (!on)
            {
                createdHelpElements.ForEach(e =>
                {
                    e.Switch(false);
                });
            }
        }

        void Update()
        {
            // The height follows the child rects every frame, so expanding or collapsing any
            // element inside shows up without extra calls.
            if (elementParent.gameObject.activeSelf)
            {
                layout.preferredHeight = titleRect.sizeDelta.y + elementRect.sizeDelta.y;
            }
            else
            {
                layout.preferredHeight = titleRect.sizeDelta.y;
            }
        }

        public void Dispose()
        {
            createdHelpElements.DisposeSafe();
        }

        void OnDestroy()
        {
            Dispose();
        }
    }
}
