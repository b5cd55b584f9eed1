/*
 * Drives the age-registration flow. It builds the view and model, subscribes to each popup's
 * events, and opens the verification popup first. Registering a month stores it in the model and
 * opens the confirmation. OK there sends the month to the billing API as a yyyyMM integer and
 * opens the completion popup. Completion removes stacked popups, disposes this presenter and
 * reopens the purchase manager, while cancelling verification closes the popup and the manager.
 * All subscriptions, including the API call, share one CompositeDisposable that Dispose releases.
 */
using System;
using Jallalio.Networking;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.ItemPurchase
{
    public class ItemPurchaseAgePresenter : IDisposable
    {
        private CompositeDisposable disposable;

        private ItemPurchaseAgeView view;
        private ItemPurchaseAgeModel model;

        public static ItemPurchaseAgePresenter Create()
        {
            var instance = new ItemPurchaseAgePresenter();
            instance.OnInitialize();
            return instance;
        }

        void OnInitialize()
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = new CompositeDisposable();

            view = ItemPurchaseAgeView.Create();
            model = new ItemPurchaseAgeModel();

            view.OnConfirmCancel().Subscribe(_ =>
            {
                PopupManager.CloseLatest();
            })
            .AddTo(disposable);

            view.OnConfirmOk().Subscribe(_ =>
            {
                // Only year and month survive the conversion: March of year 1990 becomes "199003"
                // and then the integer 199003.
                int date = int.Parse(DateTimeToInputString(model.InputDateTime));

                API.BillingRegisterBirthday(date).Subscribe(res =>
                {
                    view.OpenRegisterComplete();
                })
                .AddTo(disposable);
            })
            .AddTo(disposable);

            view.OnRegisterCompleteOk().Subscribe(_ =>
            {
                // Three popup entries are removed before disposing. Dispose destroys the view and
                // all subscriptions, so nothing from this presenter runs afterwards.
                PopupManager.RemoveStack(3);
                Dispose();
                ItemPurchaseManager.Open();
            })
            .AddTo(disposable);

            view.OnRegister().Subscribe(dateTime =>
            {
                model.InputDateTime = dateTime;
                view.OpenRegisterConfirm(dateTime);
            })
            .AddTo(disposable);

            view.OnRegisterCancel().Subscribe(_ =>
            {
                // Disposal runs inside the close callback, so the popup finishes closing before
                // its view is destroyed.
                PopupManager.CloseLatest(() =>
                {
                    Dispose();
                    ItemPurchaseManager.Close();
                });
            })
            .AddTo(disposable);

            // Subscriptions are all in place before the first popup opens.
            view.OpenVerification();
        }

        public void Dispose()
        {
            if (view != null)
            {
                UnityEngine.GameObject.Destroy(view.gameObject);
            }

            if (model != null)
            {
                model.Dispose();
                model = null;
            }

            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }

        }

        public static string DateTimeToInputString(DateTime dateTime)
        {
            // Four-digit year plus two-digit month, e.g. year 2005 month 7 gives "200507". This is
            // the same six-character shape the verification popup parses back.
            return dateTime.ToString("yyyyMM");
        }
    }
}
