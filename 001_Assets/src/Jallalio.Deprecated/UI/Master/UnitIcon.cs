/*
 * Draws a unit tile made of a rarity background and frame, the face, a style badge, and a corner
 * that shows either the level or one sorted stat. It also carries NEW, spying, in-deck and
 * selection-number markers. Every SetDataIn variant starts with SetDataPlane, which pushes ids
 * into the child image properties and hides NEW and the level. The variant then layers its own
 * markers and the level-or-status text on top, so that order must be kept. SetEnable tints all
 * child graphics and remembers its flag, and Awake reapplies that flag whenever the face image
 * reports completion, so a late-loading texture still gets the right tint.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Home;

namespace Jallalio.UI
{
    public class UnitIcon : MonoBehaviour
    {
        #region Inspector
        [SerializeField] private RarityBGImage bg;
        [SerializeField] private RarityFrameImage frame;
        [SerializeField] private UnitFaceImage unitImage;
        [SerializeField] private StyleIconImage styleImage;
        [SerializeField] private GameObject statusRoot;
        [SerializeField] private Text txtStatusValue;
        [SerializeField] private GameObject lvRoot;
        [SerializeField] private Text txtLvValue;
        [SerializeField] private Outline outlineLvValue;
        [SerializeField] private GameObject goNew;
        [SerializeField] private ButtonEx button;
        [SerializeField] private GameObject goSpyNow;
        [SerializeField] private GameObject goInDeck;
        [SerializeField] private GameObject[] goSelectNumberForSpyList;
        [SerializeField] private Text txtSelectNumberForSpy;
        [SerializeField] private Color disableColor;
        [SerializeField] private Color enableLvValueOutlineColor;
        [SerializeField] private Color disableLvValueOutlineColor;
        [SerializeField] private Graphic[] disableIgnoreGraphics;
        #endregion
        /// <summary>
        /// Set by SetDataPlane and SetDataGachaResult; OnClick emits this value.
        /// </summary>
        public int unitID;
        /// <summary>
        /// Last value passed to SetEnable, replayed when the face image completes; starts as
        /// enabled.
        /// </summary>
        private bool isEnable = true;

        public static UnitIcon Create(Transform parent)
        {
            var path = "Prefabs/UI/Icon/UnitIcon";
            var r = UICreator.Create<UnitIcon>(path, parent, Vector3.one);
            return r;
        }
        /// <summary>
        /// Reads rarity and style from the master unit row rather than from a user's unit.
        /// </summary>
        public static UnitIcon Create(Transform parent, int unitId)
        {
            var r = UnitIcon.Create(parent);
            var unit = Jallalio.Master.Unit.Get(unitId);
            r.SetDataPlane(unitId, unit.rarity, unit.style);
            return r;
        }

        public IObservable<int> OnClick
        {
            get { return button.OnClickAsObservable().Select(_ => unitID); }
        }
        /// <summary>
        /// Both markers start hidden. AddTo ties the OnComplete subscription to this component's
        /// lifetime.
        /// </summary>
        private void Awake()
        {
            goInDeck.SetActive(false);
            goSpyNow.SetActive(false);
            this.unitImage.OnComplete.Subscribe(_ => {

                this.SetEnable(this.isEnable);

            }).AddTo(this);
        }

        /// <summary>
        /// ユニットリスト用のセットアップ処理
        /// </summary>
        /// <param name="model"></param>
        public void SetDataInUnitList(UserUnitModel model, UnitSortType sortType)
        {
            this.SetDataPlane(model.UnitID, model.DisplayRarity, model.Style);
            // An unwritten PlayerPrefs key reads as 0, which counts as new. The spy marker shows
            // only when the unit is not new, so for a new unit that is spying, NEW wins.
            var key = string.Format("Jallalio_UnitDetail_{0}", model.UnitID);
            var newFlag = PlayerPrefs.GetInt(key, 0) == 0;
            this.goNew.SetActive(newFlag);
            this.SetSpyNow(!newFlag && JudgeCondition.JudgeSpying(model.UnitID));

            SetLevelOrStatus(model, sortType);
        }

        /// <summary>
        /// ユニット選択リスト用のセットアップ処理
        /// </summary>
        /// <param name="model"></param>
        public void SetDataInTeamSelectUnitList(UserUnitModel model, UnitSortType sortType)
        {
            this.SetDataPlane(model.UnitID, model.DisplayRarity, model.Style);
            var key = string.Format("Jallalio_UnitDetail_{0}", model.UnitID);
            var newFlag = PlayerPrefs.GetInt(key, 0) == 0;
            this.goNew.SetActive(newFlag);

            // Here the precedence is reversed: this second goNew call overrides the one above, so
            // a spying unit shows the spy marker and hides NEW even when the key is unset.
            var spy = JudgeCondition.JudgeSpying(model.UnitID);
            this.SetSpyNow(spy);
            this.goNew.SetActive(!spy && newFlag);

            SetLevelOrStatus(model, sortType);
        }

        /// <summary>
        /// ユニット選択リスト用のセットアップ処理
        /// </summary>
        /// <param name="model"></param>
        public void SetDataInExpeditionUnitList(UserUnitModel model, UnitSortType sortType)
        {
            this.SetDataPlane(model.UnitID, model.DisplayRarity, model.Style);
            // Spying units are greyed out, marked, and have button input blocked.
            this.SetSpyNowAndEnable(JudgeCondition.JudgeSpying(model.UnitID));

            SetLevelOrStatus(model, sortType);
        }

        public void SetDataPlane(int unitId)
        {
            var u = Jallalio.Master.Unit.Get(unitId);
            this.SetDataPlane(unitId, u.rarity, u.style);
        }

        /// <summary>
        /// スポーン用SetData
        /// </summary>
        /// <param name="userUnit"></param>
        public void SetDataInBoard(UserUnitModel userUnit)
        {
            // Shows the level from the model's LvExp, whereas the list variants use model.Level.
            this.SetDataPlane(userUnit.UnitID, userUnit.DisplayRarity, userUnit.Style);
            this.SetLevel(userUnit.LvExp.Level);
        }

        /// <summary>
        /// ユニットIDを受け取り、SetDataPlane
        /// </summary>
        /// <param name="unitId"></param>
        /// <param name="rarity"></param>
        /// <param name="style"></param>
        public void SetDataPlane(int unitId, int rarity, int style)
        {
            // goNew and lvRoot are null-checked, so prefabs lacking them still work. statusRoot is
            // left as it was, so callers that need it settled call SetLevel or SetStatus
            // afterwards.
            this.bg.rarity.Value = rarity;
            this.unitImage.unitID.Value = unitId;
            this.frame.rarity.Value = rarity;
            this.styleImage.style.Value = style;
            if (this.goNew != null) this.goNew.SetActive(false);
            if (this.lvRoot != null) this.lvRoot.SetActive(false);
            this.unitID = unitId;
        }
		
		/// <summary>
	    /// ガチャ結果表示用のセットアップ処理
	    /// NEW表示の有無も設定する
	    /// </summary>
	    /// <param name="unitId"></param>
	    /// <param name="rarity"></param>
	    /// <param name="style"></param>
	    /// <param name="isNew"></param>
	    public void SetDataGachaResult(int unitId,int rarity,Style style,bool isNew)
        {
            // Unlike SetDataPlane, this sets goNew from isNew and touches goNew and lvRoot without
            // null checks, so both must be assigned on the prefab used here.
            this.bg.rarity.Value = rarity;
            this.frame.rarity.Value = rarity;
            this.unitImage.unitID.Value = unitId;
            this.unitID = unitId;
            this.styleImage.style.Value = (int)style;
            this.goNew.SetActive(isNew);

            this.lvRoot.SetActive(false);
        }

        /// <summary>
        /// Shows or hides every selection-number object together. The text is written even when
        /// hiding, and number defaults to 0, giving "0".
        /// </summary>
        public void SetSelectNumber(bool b, int number = 0)
        {
            goSelectNumberForSpyList.ForEach(go => go.SetActive(b));
            txtSelectNumberForSpy.text = String.Format("{0}", number);
        }
    
        /// <summary>
        /// Level, Rarity, GetOrder and CharacterId sorts show the level. Each stat sort shows a
        /// localized label, a space and the unit's total value; for example, a Speed sort with a
        /// total of 85 shows the speed label followed by " 85". Any other sort type changes
        /// nothing, leaving lvRoot hidden from SetDataPlane.
        /// </summary>
        private void SetLevelOrStatus(UserUnitModel model, UnitSortType sortType)
        {
            var str = string.Empty; 

            switch(sortType)
            {
                case UnitSortType.Level: 
                case UnitSortType.Rarity:
                case UnitSortType.GetOrder: 
                case UnitSortType.CharacterId: 
                    SetLevel(model.Level);
                    break;

                case UnitSortType.HP:
                    str =  WordManager.GetWord("unit_status_hp");
                    SetStatus(str + " " + model.GetTotalParameter.hp);
                    break;

                case UnitSortType.SP:
                    str =  WordManager.GetWord("unit_status_sp");
                    SetStatus(str + " " + model.GetTotalParameter.sp);
                    break;

                case UnitSortType.Attack:
                    str =  WordManager.GetWord("unit_status_attack");
                    SetStatus(str + " " + model.GetTotalParameter.attack);
                    break;

                case UnitSortType.Defense:
                    str =  WordManager.GetWord("unit_status_defense");
                    SetStatus(str + " " + model.GetTotalParameter.defense);
                    break;

                case UnitSortType.Speed:
                    str =  WordManager.GetWord("unit_status_speed");
                    SetStatus(str + " " + model.GetTotalParameter.speed);
                    break;
                    
                case UnitSortType.Search: 
                    str =  WordManager.GetWord("unit_status_search");
                    SetStatus(str + " " + model.GetTotalParameter.search);
                    break;

                default:
                    break;

            }
        }
            
        /// <summary>
        /// SetLevel and SetStatus are exclusive: each shows its own root and hides the other,
        /// skipping whichever root is unassigned.
        /// </summary>
        public void SetLevel(int level)
        {
            if(this.lvRoot!=null) this.lvRoot.SetActive(true);
            if(this.statusRoot!=null) this.statusRoot.SetActive(false);
            UIUtility.SetTextSafe(txtLvValue, level.ToString());
        }

        public void SetStatus(string str)
        {
            if(this.lvRoot!=null) this.lvRoot.SetActive(false);
            if(this.statusRoot!=null) this.statusRoot.SetActive(true);
            UIUtility.SetTextSafe(txtStatusValue, str);
        }

        private void SetSpyNow(bool b)
        {
            goSpyNow.SetActive(b);
        }

        /// <summary>
        /// Passing true greys the icon, shows the spy marker and blocks button input; passing false
        /// reverses all three.
        /// </summary>
        private void SetSpyNowAndEnable(bool b)
        {
            this.SetEnable(!b);
            goSpyNow.SetActive(b);
            Interactable(!b);
        }

        /// <summary>
        /// チーム編成に所属するユニットであることを示すメソッド
        /// Spying状態の場合、そちらを優先する
        /// </summary>
        /// <param name="b"></param>
        public void SetInDeck(bool b)
        {
            // Spying takes precedence: while the spy marker is active, the in-deck marker is left
            // as it is, whether shown or hidden.
            if (!goSpyNow.activeSelf)
            {
                goInDeck.SetActive(b);
            }
        }

        public void SetEnable(bool enable)
        {
            // The flag is stored first so that Awake's face-image callback can reapply it.
            // GetComponentsInChildren without includeInactive skips inactive objects, so graphics
            // under hidden markers keep their old color until SetEnable runs again after they
            // become active.
            isEnable = enable;
            var graphics = transform.GetComponentsInChildren<Graphic>();

            graphics.ForEach(graphic =>
                {
                    if (graphic.mainTexture == null || graphic.mainTexture == Texture2D.whiteTexture)
                    {
                        // 中身がテクスチャ設定されていないものは白影として描画されるため除外する
                        graphic.color = Color.clear;
                    }
                    else if (!disableIgnoreGraphics.IsNullOrNotAny() && disableIgnoreGraphics.Contains(graphic))
                    {// 無効化処理対象外指定
                        graphic.color = Color.white;
                    }
                    else
                    {
                        graphic.color = enable ? Color.white : disableColor;
                    }
                });

            // The level outline uses its own pair of colors rather than disableColor, and
            // outlineLvValue must be assigned.
            this.outlineLvValue.effectColor = enable ? enableLvValueOutlineColor : disableLvValueOutlineColor;
        }

        /// <summary>
        /// interactable blocks input and shows the button's disabled state, whereas
        /// SetButtonEnabled switches the whole ButtonEx component off.
        /// </summary>
        public void Interactable(bool b)
        {
            this.button.interactable = b;
        }

        public void SetButtonEnabled(bool b)
        {
            this.button.enabled = b;
        }

    }
}
