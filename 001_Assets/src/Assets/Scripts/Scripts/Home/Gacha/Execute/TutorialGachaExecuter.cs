/*
 * Runs the tutorial gacha draw by overriding two steps of NormalGachaExecuter. The confirmation
 * popup shows a tutorial message instead of the normal one, and the draw calls the tutorial draw
 * API. Its response first updates the local user's resources and user data. It is then packed into
 * a GachaResultDTO, which the caller receives as one value followed by completion.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio.Home.Gacha.Model;
using Jallalio.Networking;

namespace Jallalio.Home.Gacha
{
    public class TutorialGachaExecuter : NormalGachaExecuter
    {
        protected override void ShowConfirmPopup(NormalGachaModel gacha, NormalGachaDetailModel detail)
        {
            var message = WordManager.GetWord("tutorial_msg_confirm_gacha");
            // OK hands the same gacha and detail to ConfirmOK, while Cancel only closes the newest
            // popup.
            ConfirmPopup.SetData(
                Constants.BUTTON_CONFIRM,
                message,
                Constants.BUTTON_OK,
                Constants.BUTTON_CANCEL,
                () => ConfirmOK(gacha, detail), () => { Jallalio.UI.PopupManager.CloseLatest(); });
            Jallalio.UI.PopupManager.Open(ConfirmPopup);
        }

        /// <summary>
        /// The gacha, detail and crystal flag are not sent to the API; only the pre-draw unit ids
        /// reach the result, with an empty resource list.
        /// </summary>
        protected override IObservable<GachaResultDTO> CallGachaExecuteAPI(NormalGachaModel gacha, NormalGachaDetailModel detail, int[] possessionUnitIdsBeforeGacha, bool isExchangeCrystal)
        {
            return Observable.Create<GachaResultDTO>(observer =>
            {
                // Returning this subscription means that disposing the outer observable also
                // disposes the pending request.
                return API.TutorialDrawGacha().Subscribe(res =>
                {
                    var user = LocalUser.Instance;
                    var response = res.Response;
                    user.UpdateResource(response.UpdateResourceResult); //これを最初にしないとダメ(他に何かすると頭身調整の際に表示バグが発生したため)
                    user.Update(response.TUser);
                    var dto = new GachaResultDTO(response.DrawResultList, Enumerable.Empty<Spy.Common.Resource>(), possessionUnitIdsBeforeGacha, response.Effect1, response.Effect2, response.Effect3List);
                    observer.OnNext(dto);
                    observer.OnCompleted();
                }, e =>
                {
                    Debug.LogException(e);
                });
            });
        }
    }
}
