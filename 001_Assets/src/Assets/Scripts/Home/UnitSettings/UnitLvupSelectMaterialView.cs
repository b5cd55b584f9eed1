/*
 * Builds the material selection screen for levelling up a unit. SetView destroys the previous
 * scroll icons, clears the selected slots, creates or reuses the spine unit, and fills the info
 * panels. It then creates one tappable icon per usable item. AddMaterial and RemoveMaterial keep
 * the selected icons packed into the fixed slot transforms, in list order. Clicks reach callers
 * through OnSelect and OnRemove. Awake rebuilds those streams from the two collections, so callers
 * must subscribe after Awake. OnSpineUnit is only usable after the first SetView has created the
 * spine unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.UnitSettings
{
    /// <summary>
    /// レベルアップ素材選択画面
    /// </summary>
    public class UnitLvupSelectMaterialView : ViewBase
    {
        [SerializeField] private Transform spineUnitParent;
        [SerializeField] private NamePlateContentUI          namePlateContent;
        [SerializeField] private LvExpContentUI              lvExpContent;
        [SerializeField] private StatusContentUI             beforeStatusContent;
        [SerializeField] private StatusContentUI             afterStatusContent;

        [SerializeField] private Text             txtPossessionGold;
        [SerializeField] private Text             txtNeedGold;
        [SerializeField] private ScrollRect       scrollView;
        [SerializeField] private Transform[]      selectMaterialParents;
        [SerializeField] private ButtonEx         btnDecide;
        [SerializeField] private ButtonEx         btnAuto;
        [SerializeField] private ButtonEx         btnDeselect;
        [SerializeField] private ButtonEx         btnEvolveConfirm;

        private MenuSpineUnit menuSpineUnit;
        /// <summary>
        /// The initial Subject is a placeholder that Awake replaces, so anything subscribed before
        /// Awake listens to a stream that never fires.
        /// </summary>
        private IObservable<ItemIcon>            onSelect     = new Subject<ItemIcon>();
        private IObservable<ItemIcon>            onRemove     = new Subject<ItemIcon>();
        /// <summary>
        /// materialIcons are the icons in the scroll list; selectedIcons are the icons in the
        /// slots, where list index i always corresponds to selectMaterialParents[i].
        /// </summary>
        private ReactiveCollection<ItemIcon>     materialIcons = new ReactiveCollection<ItemIcon>();
        private ReactiveCollection<ItemIcon>     selectedIcons = new ReactiveCollection<ItemIcon>();

        public static UnitLvupSelectMaterialView Create()
        {
            string prefabPath = "Prefabs/UI/UnitSettings/UnitLvupSelectMaterialView";
            var pageObject = UICreator.CreatePage<UnitLvupSelectMaterialView>(prefabPath);
            return pageObject;
        }

        public Text RemainExpText
        {
            get { return lvExpContent.TextRemainExpValue; }
        }

        public Text LevelText
        {
            get { return lvExpContent.TextLevel; }
        }

        public Text MaxLevelText
        {
            get { return lvExpContent.TextMaxLevel; }
        }

        public GaugeUI Gauge
        {
            get { return lvExpContent.Gauge; }
        }

        public StatusContentUI AfterStatusContent
        {
            get { return afterStatusContent; }
        }

        public IObservable<Unit> OnDecide { get { return btnDecide.OnClickAsObservable(); } }

        /// <summary>
        /// 選択解除
        /// </summary>
        public IObservable<Unit> OnDeselect { get { return btnDeselect.OnClickAsObservable(); } }

        public IObservable<ItemIcon> OnSelect { get { return onSelect; } }

        /// <summary>
        /// 素材アイコンタップ
        /// </summary>
        public IObservable<ItemIcon> OnRemove { get { return this.onRemove; } }

        /// <summary>
        /// スパインユニットタップ
        /// </summary>
        public IObservable<MenuSpineUnit> OnSpineUnit { get { return menuSpineUnit.OnClick; } }

        public IObservable<Unit> OnAuto { get { return btnAuto.OnClickAsObservable(); } }
        public IObservable<Unit> OnEvolveConfirm { get { return btnEvolveConfirm.OnClickAsObservable(); } }
        public ButtonEx DecideButton { get { return btnDecide; } }

        public ButtonEx AutoButton { get { return btnAuto; } }

        public ButtonEx DeselectButton { get { return btnDeselect; } }
        
        /// <summary>
        /// ToList returns a snapshot, so changing the returned list does not touch the underlying
        /// collection.
        /// </summary>
        public List<ItemIcon> icons { get { return materialIcons.ToList(); } }

        public IEnumerable<ItemIcon> SelectedMaterialIcons { get { return selectedIcons; } }

        void Awake()
        {
            // ObserveCountChanged(true) emits once immediately and then on every Add, Remove or
            // Clear. Each emission builds a fresh Merge over the OnClick of the icons now present,
            // for example three streams after the third Add. Switch drops the previous merge, so
            // icons that were removed or destroyed are no longer heard. Publish().RefCount()
            // shares one upstream subscription among all subscribers.
            this.onSelect = this.materialIcons.ObserveCountChanged(true).Select(_ => this.materialIcons.Select(icon => icon.OnClick)
                                                                                       .Merge())
                                                           .Switch()
                                                           .Publish()
                                                           .RefCount();
            
            // Works the same way as onSelect, but over the selected slot icons, so tapping a slot
            // icon reports it for removal.
            this.onRemove = this.selectedIcons.ObserveCountChanged(true).Select(_ => this.selectedIcons.Select(icon => icon.OnClick)
                                                                                      .Merge())
                                                           .Switch()
                                                           .Publish()
                                                           .RefCount();
        }

        /// <summary>
        /// 表示の更新
        /// </summary>
        public void SetView(UnitLvupSelectMaterialModel model)
        {
            // 前回のアイコンを削除
            if (this.materialIcons != null)
            {
                // The collection holds only references, so the GameObjects must be destroyed
                // before Clear or they would remain in the scroll content.
                this.materialIcons.ForEach(icon => Destroy(icon .gameObject));
                this.materialIcons.Clear();
            }

            // 選択状態をリセット
            this.SelectReset();

            // スパインユニット作成
            if (this.menuSpineUnit == null)
            {
                // The spine unit is created once on the first call; later calls only swap its
                // avatar through SetUnit.
                this.menuSpineUnit = MenuSpineUnit.Create(this.spineUnitParent, model.UserUnit.AvatarName, false);
            }
            else
            {
                this.menuSpineUnit.SetUnit(model.UserUnit.AvatarName, false);
            }

            // ネームプレート
            this.namePlateContent.SetView(model.UserUnit);
            // Exp
            this.lvExpContent.SetView(model.UserUnit);

            // 強化前のステータス
            this.beforeStatusContent.SetView(model.UserUnit.BaseParameter);

            // 保有金
            this.txtPossessionGold.text = LocalUser.Instance.Gold.Value.FormatGold();

            // MAXレベル
            this.MaxLevelText.text = model.UserUnit.MaxLevel.ToString();

            int style = model.UserUnit.Style;

            // isExpMax is read once, so it applies to every icon built in this pass; a later
            // change needs another SetView to update interactability.
            bool isExpMax = model.SimulateLvup.IsExpMax.Value;

            // アイコン一覧構築する
            model.SimulateUseItem.ItemUseModelList.ForEach(kvp =>
            {
                // Each icon is parented to the scroll content, so the list grows in the order of
                // ItemUseModelList.
                var icon = ItemIcon.Create(scrollView.content.transform);
                // 所持数を表示するため、所持数
                icon.SetDataWithAmountAndStyle(kvp.Key, kvp.Value.Possession.Value, style);
                // 選択時の音声
                icon.SetButtonSE(SE.Checked);
                this.materialIcons.Add(icon);

                // 経験値が最大か使用可能数がない場合はアイコンをタップできなくする
                icon.Interactable(!isExpMax && kvp.Value.AvailableCount > 0);
            });
            // The evolve-confirm button is only shown while the unit's rarity is below its
            // maximum.
            this.btnEvolveConfirm.gameObject.SetActive((! model.UserUnit.IsRarityMax));
        }
        
        public void SetGold(int gold)
        {
            this.txtNeedGold.text = gold.FormatGold();
        }

        /// <summary>
        /// The slot is chosen by the current selection count. For example, with two icons already
        /// selected, the new one goes into selectMaterialParents[2]. The caller must therefore keep
        /// the count below the length of selectMaterialParents.
        /// </summary>
        public void AddMaterial(int id, int unitStyle)
        {
            var count = this.selectedIcons.Count;

            // 要素数により追加する場所を変える
            var parent = this.selectMaterialParents[count];

            // アイコン追加
            var icon = ItemIcon.Create(parent);

            // アイコンの大きさを指定パネルの大きさにさせる
            icon.GetComponent<RectTransform>().sizeDelta = parent.GetComponent<RectTransform>().sizeDelta;
           
            icon.SetDataWithStyle(id, unitStyle);
            icon.transform.ResetTRS();
            // アイコンタップ時の音声
            icon.SetButtonSE(SE.Cancel);

            // Adding raises a count change, which rebuilds onRemove so the new icon's taps are
            // reported.
            this.selectedIcons.Add(icon);
        }

        public void RemoveMaterial(ItemIcon removeIcon)
        {
            // The icon is removed from the collection before it is destroyed, so the rebuilt
            // onRemove stream no longer includes it.
            this.selectedIcons.Remove(removeIcon);

            Destroy(removeIcon.gameObject);

            // ローカルに持っているアイコンの親の付け替え
            this.selectedIcons.ForEachWithIncr((i, icon) =>
            {
                var parent = this.selectMaterialParents[i];
                icon.transform.SetParent(parent);
                icon.transform.localPosition = new Vector3(0f, 0f, 0f);
            });
        }

        /// <summary>
        /// 現在の選択状態をリセットします。
        /// </summary>
        public void SelectReset()
        {
            // When nothing is selected, the method does nothing.
            if (!this.selectedIcons.IsNullOrNotAny())
            {
                this.selectedIcons.ForEach(icon => Destroy(icon.gameObject));
                this.selectedIcons.Clear();
            }
        }       

        private void OnDestroy()
        {
            // Disposing the collections completes their count-change streams, which ends the
            // derived onSelect and onRemove pipelines.
            this.materialIcons?.Dispose();
            this.selectedIcons?.Dispose();
        }
    }
}
