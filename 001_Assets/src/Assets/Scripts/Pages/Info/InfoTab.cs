/*
 * One tab button of the information page: it shows a tab's name, reports its TabId when clicked,
 * and switches its visual state and text color between on and off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.Info
{
    public class InfoTab : MonoBehaviour
    {
        [SerializeField] private GameObject root;
        [SerializeField] private SwitchComponent switchComponent;
        [SerializeField] private Text txt;
        [SerializeField] private ButtonEx btn;
        [SerializeField] private Color colorBtnON;
        [SerializeField] private Color colorBtnOFF;
        
        public int TabId { get; private set; }

        public IObservable<int> OnClick => btn.OnClickAsObservable().Select(_ => TabId);
        
        /// <summary>
        /// Reflects the root's own active flag, which InfoPageView uses to skip unused tabs.
        /// </summary>
        public bool IsActive => root.activeSelf;

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
        
        public void Init(InfoTabDTO dto)
        {
            TabId = dto.TabId;
            txt.text = dto.Name;
        }

        public void Switch(bool isOn)
        {
            switchComponent.Switch(isOn);
            txt.color = isOn ? colorBtnON : colorBtnOFF;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; this makes root
        /// default to this object.
        /// </summary>
        private void Reset()
        {
            root = gameObject;
        }
    }
}
