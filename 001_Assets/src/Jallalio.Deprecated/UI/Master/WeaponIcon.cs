/*
 * Shows a weapon icon with lock, equip, check-count, cover and selection overlays. It re-emits its
 * button's click and long-press events carrying the icon itself, so subscribers can read WeaponID
 * and UserWeaponID. SetData(UserWeaponModel) is the only path that fills both ids and mirrors the
 * model's lock and equip state. SetDataPlane and SetData(int) only change the picture. Awake
 * attaches debug-log subscribers to the long-press streams.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio;
using Jallalio.Model;
using Jallalio.Master;

namespace Jallalio.UI
{
    public class WeaponIcon : MonoBehaviour
    {
        #region inspector
        [SerializeField] private Image frameImage;
        [SerializeField] private WeaponImage image;
        [SerializeField] private ButtonEx button;
        [SerializeField] private Text txtCheckCount;
        [SerializeField] private GameObject goEquip;
        [SerializeField] private GameObject goLock;
        [SerializeField] private GameObject check;
        [SerializeField] private GameObject cover;
        [SerializeField] private GameObject selected;
        #endregion

        public static WeaponIcon Create(Transform parent)
        {
            var path = "Prefabs/UI/Icon/WeaponIcon";
            return UICreator.Create<WeaponIcon>(path, parent, Vector3.one);
        }

        #region properties
        /// <summary>
        /// Both ids stay 0 until SetData(UserWeaponModel) runs, and the other setters leave them
        /// unchanged.
        /// </summary>
        public int WeaponID { get; private set; }
        public int UserWeaponID { get; private set; }
        #endregion
        #region UniRx
        /// <summary>
        /// Each stream emits this icon instance, so a subscriber sees whatever ids and overlay
        /// state the icon holds when the event fires.
        /// </summary>
        public IObservable<WeaponIcon> OnClick
        {
            get { return button.OnClickAsObservable().Select(_ => this); }
        }
        public IObservable<WeaponIcon> OnLongPressEnter
        {
            get { return button.OnLongPressEnterAsObservable().Select(_ => this); }
        }
        public IObservable<WeaponIcon> OnLongPressExit
        {
            get { return button.OnLongPressExitAsObservable().Select(_ => this); }
        }
        public IObservable<WeaponIcon> OnLongPressing
        {
            get { return button.OnLongPressingAsObservable().Select(_ => this); }
        }
        #endregion

        private void Awake()
        {
            this.OnLongPressEnter.Subscribe(_ =>
                {
                    Debug.Log("OnPressEnter");
                });
            this.OnLongPressExit.Subscribe(_ =>
                {
                    Debug.Log("OnPressExit");
                });
            this.OnLongPressing.Subscribe(_ =>
                {
                    Debug.Log("OnPressing");
                });
        }
        /// <summary>
        /// Display-only setup: clears the lock and equip markers and switches the button component
        /// off without recording WeaponID.
        /// </summary>
        public void SetDataPlane(int weaponId)
        {
            image.weaponID.Value = weaponId;
            this.SetLock(false);
            this.SetEquip(false);
            button.enabled = false;
        }
        /// <summary>
        /// Copies both ids from the model and sets the lock and equip markers from IsLock and
        /// IsEquip; button state is left as it was.
        /// </summary>
        public void SetData(UserWeaponModel model)
        {
            image.weaponID.Value = model.weapon.weapon_id;
            this.WeaponID = model.weapon.weapon_id;
            this.UserWeaponID = model.user_weapon_id;
            this.SetLock(model.IsLock);
            this.SetEquip(model.IsEquip);
        }
        public void SetInactiveCheck()
        {
            this.check.SetActive(false);
        }
        /// <summary>
        /// Shows the check overlay with the count as text (for example, 2 becomes "2").
        /// SetInactiveCheck hides the overlay without clearing the text.
        /// </summary>
        public void SetActiveCheck(int count)
        {
            this.check.SetActive(true);
            this.txtCheckCount.text = count.ToString();
        }

        /// <summary>
        /// Changes only the image; ids, markers and button state keep whatever was set before.
        /// </summary>
        public void SetData(int weaponID)
        {
            image.weaponID.Value = weaponID;
        }

        public void SetLock(bool b)
        {
            goLock.SetActive(b);
        }

        public void SetEquip(bool b)
        {
            goEquip.SetActive(b);
        }

        public void SwitchCover(bool b)
        {
            cover.SetActive(b);
        }

        public void SwitchSelect(bool b)
        {
            selected.SetActive(b);
        }

        public void SetButtonEnable(bool b)
        {
            this.button.enabled = b;
        }

        public void Interactable(bool b)
        {
            this.button.interactable = b;
        }
    }
}
