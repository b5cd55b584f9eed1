/*
 * Shows one recipe's details in a single shared popup reached through Instance, which builds the
 * popup on first use. Start subscribes the close event and the confirm button so that either one
 * closes the topmost popup through PopupManager. OnDestroy clears the static reference, so the
 * next Instance access builds a new popup.
 */
using Jallalio.Model;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class RecipeDetailPopup : PopupBase
    {
        [SerializeField]
        private RecipeContentUI recipeContent;
        [SerializeField]
        private ButtonEx btnConfirm;
        [SerializeField]
        private Text txtConfirm;

        #region SingletonCode
        /// <summary>
        /// Holds the one live popup; cleared in OnDestroy.
        /// </summary>
        static RecipeDetailPopup instance = null;

        public static RecipeDetailPopup Instance
        {
            get
            {
                // Unity's overloaded equality also treats a destroyed object as null, so a
                // destroyed popup is recreated here.
                if (instance == null)
                {
                    RecipeDetailPopup.instance = RecipeDetailPopup.Create();
                }
                return instance;
            }
        }
        #endregion

        private static RecipeDetailPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/RecipeDetailPopup";
            return UICreator.CreatePopup<RecipeDetailPopup>(path);
        }

        private IObservable<Unit> OnClickClose
        {
            get
            {
                return OnRaiseCloseEvent;
            }
        }

        private IObservable<Unit> OnClickConfirm
        {
            get
            {
                return btnConfirm.OnClickAsObservable();
            }
        }

        public void SetData(RecipeModel item)
        {
            recipeContent.SetView(item);
        }

        void Start()
        {
            // Both streams close the popup the same way, so callers only set data and never
            // subscribe to clicks themselves.
            Observable.Merge(OnClickClose, OnClickConfirm).Subscribe(_ =>
            {
                // ポップアップウィンドウを閉じる
                PopupManager.CloseLatest();
            }).AddTo(gameObject);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clearing the static field after destruction keeps Instance from returning the
            // destroyed popup.
            RecipeDetailPopup.instance = null;
        }
    }
}
