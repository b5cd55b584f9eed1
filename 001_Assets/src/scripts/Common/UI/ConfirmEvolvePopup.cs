/*
 * Final confirmation before evolving a unit, showing the unit's name, the materials and the gold
 * to be spent. The caller creates it, calls SetData for the texts and the two actions, fills the
 * material list with SetDataCurrency and fills the gold row with SetConfirmConsume. These three
 * calls touch separate fields, so their order does not matter. Once closing completes, the popup
 * destroys its own object, which runs OnDestroy and disposes the button subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Home.UnitSettings;
using UniRx;
using Jallalio.UI.Parts;

namespace Jallalio.UI
{
    public class ConfirmEvolvePopup : PopupBase
    {
        public static ConfirmEvolvePopup Create()
        {
            var resoucePath = "Prefabs/UI/Common/ConfirmEvolvePopup";
            return UICreator.CreatePopup<ConfirmEvolvePopup>(resoucePath);
        }

        [SerializeField]
        EvolveMaterialContentUI[] materialContents = null;
        [SerializeField]
        ConfirmConsumeUI confirmConsumeUI = null;
        [SerializeField]
        private Text txtMessage;
        [SerializeField]
        private Text txtPositive;
        [SerializeField]
        private Button btnPositive;
        [SerializeField]
        private Text txtNegative;
        [SerializeField]
        private Button btnNegative;

        CompositeDisposable disposable;

        protected override void Awake()
        {
            base.Awake();

            // SetData replaces this title, so it only shows if SetData is never called.
            txtTitle.text = WordManager.GetWord("unit_start_evolve");
        }

        public void SetData(int unit_id, string positive, string negative, Action onPositive, Action onNegative)
        {
            Dispose();

            disposable = new CompositeDisposable();

            // コレだけは「ファインプレー」などの見出しが不要だぜ
            txtTitle.text = Constants.BUTTON_CONFIRM;

            // The unit's name with nickname goes through ToDarkPink and is wrapped in line breaks
            // before being inserted as the format argument, so it sits on a line of its own.
            txtMessage.text = WordManager.GetWordFormat("unit_msg_unit_evolve", '\n' + Jallalio.Master.Unit.Get(unit_id).NameWithNickname.ToDarkPink() + '\n');
            txtPositive.text = positive;
            btnPositive.OnClickAsObservable().Subscribe(_ =>
            {
                onPositive();
            }).AddTo(disposable);

            txtNegative.text = negative;
            btnNegative.OnClickAsObservable().Merge(OnRaiseCloseEvent).Subscribe(_ =>
            {
                onNegative();
            }).AddTo(disposable);
        }

        public void SetDataCurrency(IEnumerable<Tuple<int, int, int>> evolveInfo)
        {
            materialContents.ForEach(mat => {mat.gameObject.SetActive(false);});

            // Every slot is hidden, then one is shown per entry; entries must not outnumber the
            // slots. Passing null as the click handler leaves the material icons here without an
            // action.
            evolveInfo.ForEachWithIncr((i, unit) =>
            {
                // 素材はクリック不可
                var matCont = materialContents[i];
                matCont.SetView(unit.Item1, unit.Item2, unit.Item3, null);
                matCont.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Before, after and consume are handed on unchanged to the gold variant of the consume
        /// row.
        /// </summary>
        public void SetConfirmConsume(int before, int after, int consume)
        {
            confirmConsumeUI.SetDataForGold(before, after, consume);
        }

        protected override void OnCloseComplete()
        {
            base.OnCloseComplete();
            Destroy(gameObject);
        }

        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Dispose();
        }
    }
}
