/*
 * Fills the unit status panel for a board. It shows the parameter bonuses gained on the board, a
 * localized title and a description naming the unit, and one icon per weapon type. An icon is
 * shown when it is the unit's default weapon or when the board has a square that releases that
 * weapon. It is bright when it is the default or already released, and grey otherwise. A marker
 * object is moved under the default weapon's icon. Both ContentSizeFitters are off while this
 * content changes and come back on one frame later.
 */
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Board.UI {
    public class BoardStatusView : MonoBehaviour {
        [SerializeField]
        RectTransform rectTransform;

        [SerializeField]
        Text txtTitle;

        [SerializeField]
        Text txtDescription;

        [SerializeField]
        Text txtValueHp;

        [SerializeField]
        Text txtValueSp;

        [SerializeField]
        Text txtValueAttack;

        [SerializeField]
        Text txtValueDefense;

        [SerializeField]
        Text txtValueSpeed;

        [SerializeField]
        Text txtValueSearch;

        [SerializeField]
        Image imgSword;

        [SerializeField]
        Image imgShortSword;

        [SerializeField]
        Image imgGun;

        [SerializeField]
        Image imgThrow;

        [SerializeField]
        Image imgPhysical;

        [SerializeField]
        Image imgSpear;

        [SerializeField]
        GameObject goWeaponParent;

        [SerializeField]
        GameObject goDefaultType;

        [SerializeField]
        ContentSizeFitter viewFitter;

        [SerializeField]
        ContentSizeFitter weaponAreaFitter;

        /// <summary>
        /// Only Show and Hide set this flag, so it tracks calls to them rather than the
        /// GameObject's active state.
        /// </summary>
        public bool IsShow { get; private set; }

        Color ON_COLOR = Color.white;
        Color OFF_COLOR = Color.grey;

        public void SetView(BoardModel model) {

            // The fitters stay disabled until the delayed subscription at the end of SetView turns
            // them back on.
            viewFitter.enabled = false;
            weaponAreaFitter.enabled = false;

            SetParamText(txtValueHp, model.UserBoardModel.AddParemeter.hp);
            SetParamText(txtValueSp, model.UserBoardModel.AddParemeter.sp);
            SetParamText(txtValueAttack, model.UserBoardModel.AddParemeter.attack);
            SetParamText(txtValueDefense, model.UserBoardModel.AddParemeter.defense);
            SetParamText(txtValueSpeed, model.UserBoardModel.AddParemeter.speed);
            SetParamText(txtValueSearch, model.UserBoardModel.AddParemeter.search);

            txtTitle.text = WordManager.GetWord("board_title_status_view_unit");
            txtDescription.text = string.Format(WordManager.GetWord("board_msg_status_view_unit"), model.Name2);

            goWeaponParent.SetActive(true);

            var unit = model.UserUnit;
            var type = (WeaponType)unit.DefaultWeaponType;
            var board = model.UserBoardModel;

            // Each lookup returns the IDs of the board squares that release that weapon; null or
            // empty means this board has no such square.
            var existSword = model.UserBoardModel.IsExistIds(BoardSquareType.ReleaseWeaponSword);
            var existShortSword = model.UserBoardModel.IsExistIds(BoardSquareType.ReleaseWeaponShortSword);
            var existGun = model.UserBoardModel.IsExistIds(BoardSquareType.ReleaseWeaponGun);
            var existThrow = model.UserBoardModel.IsExistIds(BoardSquareType.ReleaseWeaponThrow);
            var existPhysical = model.UserBoardModel.IsExistIds(BoardSquareType.ReleaseWeaponPhysical);
            var existSpear = model.UserBoardModel.IsExistIds(BoardSquareType.ReleaseWeaponSpear);

            SetImage(imgSword, type == WeaponType.Sword, existSword, board);
            SetImage(imgShortSword, type == WeaponType.ShortSword, existShortSword, board);
            SetImage(imgGun, type == WeaponType.Gun, existGun, board);
            SetImage(imgThrow, type == WeaponType.Throw, existThrow, board);
            SetImage(imgPhysical, type == WeaponType.Physical, existPhysical, board);
            SetImage(imgSpear, type == WeaponType.Spear, existSpear, board);

            // A default type that none of the first five checks match puts the marker under the
            // spear icon. Its local position is then zeroed to center it on that icon.
            goDefaultType.transform.SetParent(
            type == WeaponType.Sword ? imgSword.transform
            : type == WeaponType.ShortSword ? imgShortSword.transform
            : type == WeaponType.Gun ? imgGun.transform
            : type == WeaponType.Throw ? imgThrow.transform
            : type == WeaponType.Physical ? imgPhysical.transform
            : imgSpear.transform);
            goDefaultType.transform.localPosition = Vector3.zero;

            // Waits one Update frame before turning the fitters back on; AddTo ends the
            // subscription if this GameObject is destroyed first.
            Observable.TimerFrame(1, FrameCountType.Update)
                      .Take(1)
                      .Subscribe(_ =>
                      {
                          weaponAreaFitter.enabled = true;
                          viewFitter.enabled = true;
                      }).AddTo(gameObject);
        }

        /// <summary>
        /// When isDefault is true the icon is shown bright whatever the board holds. Otherwise it
        /// appears only if a release square exists, and its color depends on whether the first such
        /// square is open, ignoring any others.
        /// </summary>
        private void SetImage(Image image, bool isDefault, IEnumerable<int> existId, UserBoardModel userBoardModel) {
            var isExist = !existId.IsNullOrNotAny();

            image.gameObject.SetActive(isDefault || isExist);

            if (isDefault) {
                image.color = ON_COLOR;
            }
            else {
                if (isExist) {
                    image.color = userBoardModel.IsOpen(existId.First()) ? ON_COLOR : OFF_COLOR;
                }
                else {
                    image.color = OFF_COLOR;
                }
            }
        }

        public void Show() {
            IsShow = true;
            this.gameObject.SetActive(true);
        }

        public void Hide() {
            IsShow = false;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Positive bonuses get a plus sign and emerald color; zero and negative values show the
        /// plain number in gray. So 5 becomes "+5", 0 stays "0" and -2 shows "-2".
        /// </summary>
        private void SetParamText(Text txt, int value) {
            if (value > 0) {
                txt.text = $"+{value}";
                txt.color = ColorExtensions.Emerald;
            }
            else {
                txt.text = $"{value}";
                txt.color = ColorExtensions.TextGray;
            }
        }
    }
}
