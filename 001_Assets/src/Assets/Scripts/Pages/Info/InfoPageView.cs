/*
 * Displays the tab bar and a scrollable list of information entries, reusing entry objects across
 * tab switches. SetInfo fills the first N pooled elements with data and hides the rest, creating
 * new elements only when the pool is too small. Entries are looked up by information id through
 * FindElement, and clicks from every pooled element are combined into one stream.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Info
{
    public class InfoPageView : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private InfoTab[] tabs;
        [SerializeField] private ScrollRect scroll;
        [SerializeField] private Transform elementParent;
        [SerializeField] private Text txtNoElemet;
        
        /// <summary>
        /// Pool of entry elements; it only grows, and its elements are reused by index.
        /// </summary>
        private ReactiveCollection<InfoElement> CreatedInfoElements = new ReactiveCollection<InfoElement>();

        public static InfoPageView Create()
        {
            return Jallalio.UI.UICreator.CreatePage<InfoPageView>("Prefabs/UI/Info/InfoPageUI");
        }

        public IObservable<int> OnClickTab => tabs.Select(t => t.OnClick).Merge();
        
        private IObservable<InfoDTO> _onClickInfo;
        public IObservable<InfoDTO> OnClickInfo
        {
            get
            {
                if (_onClickInfo == null)
                {
                    // Each time the pool's count changes, and once on subscribe, the clicks of all
                    // current elements are merged again, and Switch drops the previous merge;
                    // Publish().RefCount() shares one such chain among all subscribers.
                    _onClickInfo = CreatedInfoElements.ObserveCountChanged(notifyCurrentCount: true)
                        .Select(_ => CreatedInfoElements.Select(e => e.OnClick).Merge()).Switch().Publish()
                        .RefCount();
                }
                return _onClickInfo;
            }
        }

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void InitTab(InfoTabDTO[] dtos)
        {
            // Tabs beyond the DTO count stay hidden; dtos must not outnumber the serialized tabs.
            tabs.ForEach(t => t.SetActive(false));
            
            for (var i = 0; i < dtos.Length; i++)
            {
                tabs[i].Init(dtos[i]);
                tabs[i].SetActive(true);
            }
        }

        public void SetInfo(InfoDTO[] infoList)
        {
            CloseAllInfo();
            
            // Hidden elements keep their old DTO; only the first infoList.Length elements are
            // refilled, shown and collapsed.
            CreatedInfoElements.ForEach(e => e.SetActive(false));
            txtNoElemet.gameObject.SetActive( ! infoList.Any());
            for (var i = 0; i < infoList.Length; i++)
            {
                var element = GetOrCreateInfoElement(i);
                element.SetData(infoList[i]);
                element.SetActive(true);
                element.Close();
            }
            
            // A normalized y of 1 is the top of a ScrollRect; the helper applies it after a delay.
            scroll.SetNormalizedPositionDelay(new Vector2(0, 1), 1);
        }

        public void SwitchTab(int activeTabId)
        {
            foreach (var tab in tabs)
            {
                // Hidden tabs are left as they are.
                if (! tab.IsActive)
                {
                    continue;
                }
                
                if (tab.TabId == activeTabId)
                {
                    tab.Switch(isOn: true);
                }
                else
                {
                    tab.Switch(isOn: false);
                }
            }
        }

        public bool IsOpenInfo(int infoId)
        {
            return FindElement(infoId).IsOpen;
        }

        public void OpenInfo(int infoId)
        {
            FindElement(infoId).Open();
        }

        public void CloseInfo(int infoId)
        {
            FindElement(infoId).Close();
        }

        private InfoElement FindElement(int infoId)
        {
            var element = CreatedInfoElements.FirstOrDefault(i => i.DTO.InformationId == infoId);
            if (element == null)
            {
                Debug.LogError("!" + infoId);
                return null;
            }

            return element;
        }
        
        public void CloseAllInfo()
        {
            CreatedInfoElements.ForEach(i => i.Close());
        }

        /// <summary>
        /// Grows the pool one element at a time until the index exists; with 2 elements and index
        /// 4, three elements are created.
        /// </summary>
        private InfoElement GetOrCreateInfoElement(int index)
        {
            while (true)
            {
                if (CreatedInfoElements.Count > index)
                {
                    return CreatedInfoElements[index];
                }
                
                CreatedInfoElements.Add(InfoElement.Create(elementParent));
            }
        }
        
        public void AdjustScrollPosition(int adjustTargetInfoId)
        {
            var element = FindElement(adjustTargetInfoId);
            // Uses the element's anchored y as a fraction of the content height; an anchored y of
            // 300 in content 1200 tall gives 0.25.
            var noramlizedPositionY = element.AnchoredPosition.y / scroll.content.sizeDelta.y;
            scroll.normalizedPosition = new Vector2(0, noramlizedPositionY);
        }

        private void OnDestroy()
        {
            CreatedInfoElements.DisposeSafe();
        }
    }
}
