/*
 * Shared base for quest select pages. A quest click sets the access flag, then opens the quest
 * info page for battles or starts an ADV for stories. The ADV flow calls the start API and keeps
 * its token, loads the script, hides the header and menu, and on end sends the clear API with that
 * token before restoring them. Subclasses hook OnADVStart and OnADVClearAPISuccessed, and the base
 * saves the header state before the first and restores it in the second.
 */
namespace Jallalio.Home.QuestSelect {
using Jallalio.Adv;
using Jallalio.Master;
using Jallalio.Networking;
using UniRx; using Unit = UniRx.Unit;
using UnityEngine;

/// <summary>
/// クエストセレクトページの親インスタンス
/// </summary>
public class QuestSelectPageBase : PageBase, System.IDisposable
{
    // ADV
    protected CompositeDisposable questStartDisposables;

    // ADV
    protected AdvPresenter advPresenter;

    /// <summary>
    /// Token from the start API. OnADVEnd reads it once and empties it, so each token goes to at
    /// most one clear call.
    /// </summary>
    private string questStartToken;

    public override PageType PageType {
        get {
            // Subclasses must override this, because reading it here throws.
            throw new System.NotImplementedException();
        }
    }

    public AdvPresenter AdvPresenter {
        get {
            return advPresenter;
        }
    }

    // クリックしたクエストの処理
    protected virtual void OnClickQuest(int questId) {
        // 後の処理でクエストタイプが必要になるので、予めクエストマスタを取っておく
        QuestType questType = QuestType.Story;
        // If the quest master is missing, the quest is handled as a story.
        var mQuest = Jallalio.Master.Quest.Get(questId);
        if (mQuest != null) {
            questType = (QuestType)mQuest.quest_type;
        }

        // アクセスフラグを立てる
        UserQuestProgressHelper.SetFlagQuestAccess(questId);

        // クエストタイプに応じて分岐
        if (questType == QuestType.Battle) {
            // クエスト情報画面へ
            var data = new System.Collections.Generic.Dictionary<string, object>();
            // The quest info page reads the quest id from the quest_id key.
            data.Add("quest_id", questId);
            HomePresenter.Instance.ChangePage(PageType.QuestInfo, data);
        } else if (questType == QuestType.Story) {
            // ストーリー開始
            StartADV(questId);
        } else {
            // Any quest type other than battle or story ends in this exception.
            throw new System.NotImplementedException("指定のクエストタイプに対する処理がありません " + questType);
        }
    }

    protected void StartADV(int questId) {
        var mQuestAdv = QuestAdv.Get(questId);
        // A story quest with no QuestAdv row cannot start, so it fails here before anything is
        // torn down.
        if (mQuestAdv == null) {
            throw new System.NullReferenceException("指定されたmQuestADVが存在しません " + questId);
        }

        // Starting a new ADV first disposes the previous presenter and its pending API work, so
        // only one ADV flow is live at a time.
        if (advPresenter != null) {
            advPresenter.Dispose();
        }

        if (questStartDisposables != null) {
            questStartDisposables.Dispose();
        }
        questStartDisposables = new CompositeDisposable();

        questStartToken = string.Empty;

        // The presenter calls OnADVEnd with this quest id when the ADV finishes.
        advPresenter = new AdvPresenter(() => OnADVEnd(questId), CanvasManager.Instance.FrontParent);
        Loading.Instance.Show(LoadingType.Mini);
        // Wraps the start API: the worker data is updated and the token stored before a single
        // Unit is emitted. The inner subscription is returned, so disposing also cancels the
        // request.
        var loadStart = Observable.Create<Unit>(observer =>
        {
            return Networking.API.QuestStartADV(questId)
                .Subscribe(res =>
                {
                    LocalUser.Instance.Update(res.Response.TUserWorker);

                    questStartToken = res.Response.Token;

                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
        });

        var advLoad = advPresenter.LoadAdvAsync(mQuestAdv.script_file);

        // The script load is chained after the start API result, and OnADVStart runs when the load
        // emits. Finally hides the loading indicator on completion, on error or on disposal.
        Observable.Finally(loadStart.SelectMany(_ => advLoad)
            .Do(_ => OnADVStart()),
            () => Loading.Instance.Hide()
        )
        .Subscribe()
        .AddTo(questStartDisposables);
    }

    protected virtual void OnADVStart() {
        // The current header state is saved here so that OnADVClearAPISuccessed can show the same
        // elements again.
        tmpHeaderElement = CommonHeaderPresenter.Instance.CurrentElement;
        CommonHeaderPresenter.Instance.Hide();
        AccordionMenuPresenter.Instance.SetActive(false);
    }

    protected virtual void OnADVEnd(int questId) {
        Loading.Instance.Show(LoadingType.Mini);
        // The token is taken and cleared before the call, so a second end event sends an empty
        // token.
        var token = questStartToken;
        questStartToken = string.Empty;
        // APIを叩く
        Networking.API.QuestClearADV(questId, token)
            .Do(r => UpdateLocalUser(r.Response))
            .Finally(() => Loading.Instance.Hide())
            .Subscribe(_ => OnADVClearAPISuccessed())
            .AddTo(questStartDisposables);
    }

    /// <summary>
    /// Applies the archive list, worker, user and quest progress returned by the clear API to the
    /// local user.
    /// </summary>
    protected void UpdateLocalUser(global::Spy.Quest.ResponseClearAdv response) {
        LocalUser.Instance.Update(response.TUserArchiveList);
        LocalUser.Instance.Update(response.TUserWorker);
        LocalUser.Instance.Update(response.TUser);
        LocalUser.Instance.Update(response.TUserQuest);
    }

    protected virtual void OnADVClearAPISuccessed() {
        CommonHeaderPresenter.Instance.Show(tmpHeaderElement);
        AccordionMenuPresenter.Instance.SetActive(true);
    }

    public virtual void Dispose() {
        if (questStartDisposables != null) {
            questStartDisposables.Dispose();
        }
        if (advPresenter != null) {
            advPresenter.Dispose();
        }
    }

    /// <summary>
    /// Header state saved by OnADVStart; it only holds a value after an ADV has started.
    /// </summary>
    CommonHeaderPresenter.ElementFlag tmpHeaderElement;
}

}
