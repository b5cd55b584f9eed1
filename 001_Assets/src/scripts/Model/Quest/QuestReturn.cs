/*
 * Tracks one unfinished, resumable quest and drives the prompt to resume it or retire it. Check
 * decides from a server status record whether a quest can be resumed and stores it. OpenPopup
 * offers the choice and then calls the resume API or Retire. The private Retire sends the retire
 * API together with the locally saved used-item list. The stored status is the shared state: the
 * popup callbacks read it when clicked, and each path clears it once the server answers.
 */
using System;
using Spy.Common;
using Jallalio.Master;
using Jallalio.Networking;
using Proto.Api.Response;
using Jallalio.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Quest
{
    public class QuestReturn
    {
        private TUserQuestStatus status = null;

        /// <summary>
        /// Lazily created on first access to Instance, with no locking.
        /// </summary>
        private static QuestReturn instance = null;

        public static QuestReturn Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QuestReturn();
                }

                return instance;
            }
        }

        public bool CanReturn => status != null;

        /// <summary>
        /// The field is cleared first, so any early return leaves CanReturn false. A status is kept
        /// only if EndAt is empty, its quest is in the master and it is not a tutorial.
        /// </summary>
        public void Check(TUserQuestStatus t_user_quest_status)
        {
            status = null;
            if (t_user_quest_status == null) return;
            if (string.IsNullOrEmpty(t_user_quest_status.EndAt) == false) return;

            var data = Jallalio.Master.Quest.Get(t_user_quest_status.QuestId);
            // A quest missing from the master is retired at once with an empty item list. A new
            // GameObject owns that request's subscription.
            if (data == null)
            {
                GameObject gameObject = new GameObject("DisposableObject");
                Retire(t_user_quest_status.QuestId, null, gameObject, true);
                return;
            }

            if (data.quest_type == (int) DifficultyType.Tutorial) return;

            status = t_user_quest_status;
        }

        /// <summary>
        /// Must be called only while CanReturn is true, because both buttons read status.QuestId
        /// when clicked.
        /// </summary>
        public void OpenPopup(Action onCancel = null)
        {
            CommonPopup popup = CommonPopup.CreateNoCloseButton();
            popup.SetData(
                Jallalio.Constants.BUTTON_CONFIRM,
                WordManager.GetWord("quest_return_message"),
                Jallalio.Constants.BUTTON_YES,
                Jallalio.Constants.BUTTON_NO,
                () =>
                {
                    PopupManager.CloseLatest();
                    QuestManager.QuestReturnAPI(status.QuestId, status.Token)
                        .Subscribe(dto =>
                        {
                            // Cleared as soon as the server answers, before the outside-period
                            // branch, so the quest is no longer offered for resuming either way.
                            status = null;
                            if (dto.StatusCode == ResStatusCode.QuestOutsidePeriod)
                            {
                                OpenOutsidePeriodPopup(dto.QuestId);
                                return;
                            }

                            QuestManager.QuestStart(dto);
                        }).AddTo(popup);
                },
                () =>
                {
                    // Declining retires the quest. The popup closes and onCancel runs only after
                    // the retire API responds, and the popup's GameObject owns that subscription.
                    Retire(
                        status.QuestId, () =>
                        {
                            status = null;
                            PopupManager.CloseLatest();
                            onCancel?.Invoke();
                        },
                        popup.gameObject);
                });
            PopupManager.Open(popup);
        }

        public void OpenOutsidePeriodPopup(int questId)
        {
            string title = WordManager.GetWord("title_error");
            string message = WordManager.GetWord("msg_out_of_term");
            CommonPopup popup = CommonPopup.Create();
            // Pressing OK retires the expired quest and closes the popup after the server
            // responds.
            popup.SetData(title, message, Jallalio.Constants.BUTTON_OK, () => { Retire(questId, PopupManager.CloseLatest, popup.gameObject); });
            PopupManager.Open(popup);
        }

        public void Retire()
        {
            if (CanReturn == false) return;

            GameObject gameObject = new GameObject("QuestReturnDisposeObject");
            Retire(status.QuestId, null, gameObject);
        }

        private void Retire(int questId, Action onAction, GameObject unloadObject, bool masterNotFind = false)
        {
            // A null item list means the saved file could not be read. GetUseItemList has then
            // already sent the user to the error flow, so no retire request is sent.
            var itemList = masterNotFind ? Array.Empty<Tuple<int, int>>() : QuestUseItemManager.Instance.GetUseItemList()?.ToArray();

            if (itemList == null)
            {
                return;
            }

            // AddTo ties the subscription to unloadObject, so destroying that object before the
            // response arrives drops the callback.
            QuestManager.QuestRetireAPI(questId, itemList)
                .Subscribe(_ => { onAction?.Invoke(); }).AddTo(unloadObject);
        }
    }
}
