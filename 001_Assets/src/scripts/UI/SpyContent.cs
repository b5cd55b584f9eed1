/*
 * Slot in the expedition list, created under a parent from a prefab. Its four buttons each emit
 * the slot index set by SetIndex, so one subscriber can tell the slots apart. The Set...View
 * methods switch between the locked, open, running and completed looks by turning child objects on
 * and off. Mission data and unit icons go to the embedded ExpeditionContent, and SetTimer shows a
 * seconds value as HH:MM:SS.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using System.Linq;
using Jallalio.Model;
using Jallalio.UI;

namespace Jallalio.Home.Expedition.UI
{
    public class SpyContent : MonoBehaviour
    {
        [SerializeField]
        private ExpeditionContent content;
        [SerializeField]
        private Text txtTimer;
        [SerializeField]
        private ButtonEx btnSelect;
        [SerializeField]
        private ButtonEx btnStop;
        [SerializeField]
        private ButtonEx btnClear;
        [SerializeField]
        private ButtonEx btnForceClear;
        [SerializeField]
        private GameObject goLock;
        [SerializeField]
        private GameObject goOpen;
        [SerializeField]
        private GameObject goHold;
        [SerializeField]
        private GameObject goDuring;
        [SerializeField]
        private GameObject goComplete;
        [SerializeField]
        private Text txtLock;

        /// <summary>
        /// Read when a click fires, not when the stream is built, so SetIndex may run before or
        /// after subscribing.
        /// </summary>
        private int index;

        public ReactiveCollection<UnitIcon> icons = new ReactiveCollection<UnitIcon>();

        public static SpyContent Create(Transform parent)
        {
            string path = "Prefabs/UI/Expedition/SpyContent";
            return UICreator.Create<SpyContent>(path, parent);
        }

        public IObservable<int> OnSelect { get { return btnSelect.OnClickAsObservable().Select(_ => index); } }

        public IObservable<int> OnStop { get { return btnStop.OnClickAsObservable().Select(_ => index); } }
        public IObservable<int> OnClear { get { return btnClear.OnClickAsObservable().Select(_ => index); } }
        public IObservable<int> OnForceClear { get { return btnForceClear.OnClickAsObservable().Select(_ => index); } }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// SetCanView and SetLockView change only goOpen, goHold and goLock, so goDuring and
        /// goComplete keep whatever state they last had.
        /// </summary>
        public void SetCanView()
        {
            goOpen.SetActive(true);
            goHold.SetActive(false);
            goLock.SetActive(false);
        }

        /// <summary>
        /// The running and completed views both show goHold; they differ only in which of goDuring
        /// and goComplete is active.
        /// </summary>
        public void SetDuringView()
        {
            goOpen.SetActive(false);
            goHold.SetActive(true);
            goLock.SetActive(false);
            goDuring.SetActive(true);
            goComplete.SetActive(false);
        }

        public void SetReceiveView()
        {
            goOpen.SetActive(false);
            goHold.SetActive(true);
            goLock.SetActive(false);
            goDuring.SetActive(false);
            goComplete.SetActive(true);
        }

        public void SetLockView(string message)
        {
            goOpen.SetActive(false);
            goHold.SetActive(false);
            goLock.SetActive(true);
            txtLock.text = message;
        }

        public void SetView(UserSpyModel dto)
        {
            content.SetView(dto);
        }

        public void SetUnit1(int unit_id, int rarity, int style, int lv)
        {
            content.SetUnit1(unit_id, rarity, style, lv);
        }
        public void SetUnit2(int unit_id, int rarity, int style, int lv)
        {
            content.SetUnit2(unit_id, rarity, style, lv);
        }

        public void SetTimer(int time)
        {
            txtTimer.text = ConvertTime(time);
        }

        /// <summary>
        /// Whole days are dropped: 3725 seconds shows 01:02:05, and 86400 seconds shows 00:00:00.
        /// </summary>
        private string ConvertTime(int time)
        {
            TimeSpan ts = TimeSpan.FromSeconds(time);
            return string.Format("{0}:{1}:{2}", ts.Hours.ToString("D2"), ts.Minutes.ToString("D2"), ts.Seconds.ToString("D2"));
        }

        /// <summary>
        /// Disposing the collection ends its change streams when the slot is destroyed. The null
        /// check covers the public field having been set to null from outside.
        /// </summary>
        void OnDestroy()
        {
            if (icons == null)
            {
                return;
            }
            icons.Dispose();
        }
    }
}
