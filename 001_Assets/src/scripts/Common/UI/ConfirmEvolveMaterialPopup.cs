/*
 * Lists the materials an evolution needs and offers a single confirm button that closes the popup.
 * Awake sets the fixed title and button text and binds closing, so a caller only creates the popup
 * and calls SetDataMaterial with the material entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.UnitSettings;
using UniRx;

namespace Jallalio.UI
{
    public class ConfirmEvolveMaterialPopup : PopupBase
    {
        public static ConfirmEvolveMaterialPopup Create()
        {
            var resoucePath = "Prefabs/UI/Common/ConfirmEvolveMaterialPopup";
            return UICreator.CreatePopup<ConfirmEvolveMaterialPopup>(resoucePath);
        }

        [SerializeField]
        EvolveMaterialContentUI[] materialContents = null;
        [SerializeField]
        private Text txtPositive;
        [SerializeField]
        private Button btnPositive;

        protected override void Awake()
        {
            base.Awake();

            txtTitle.text = WordManager.GetWord("popup_title_confirm_evolve_material");
            txtPositive.text = Constants.BUTTON_CONFIRM;
            // Both the confirm button and the base close event close the topmost popup through
            // PopupManager. The subscription lives as long as this component.
            btnPositive.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                PopupManager.CloseLatest();
            }).AddTo(this);
        }

        public void SetDataMaterial(IEnumerable<Tuple<int, int, int>> evolveInfo, Action<int>onClickItemIcon)
        {
            // All slots are hidden first and then shown one per entry in order, so slots left over
            // from a longer earlier list do not stay visible. evolveInfo must not have more
            // entries than materialContents has slots.
            materialContents.ForEach(mat => {mat.gameObject.SetActive(false);});

            evolveInfo.ForEachWithIncr((i, unit) =>
            {
                var matCont = materialContents[i];
                matCont.SetView(unit.Item1, unit.Item2, unit.Item3, onClickItemIcon);
                matCont.gameObject.SetActive(true);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
