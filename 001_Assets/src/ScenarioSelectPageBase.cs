/*
 * Plays archived scenarios for pages derived from this class. ReadArchive loads a quest's scenario
 * script and starts it. When the scenario ends, OnADVEnd reports the read to the server, updates
 * local archive records, then calls OnADVClearAPISuccessed, which derived pages override to
 * rebuild their lists.
 */
using System;
using UniRx;
using Spy.Archive;
using Jallalio.Home.QuestSelect;
using Jallalio.Networking;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Adv;

namespace Jallalio.Home.ScenarioArchive
{
    public class ScenarioSelectPageBase : QuestSelectPageBase
    {
        protected void ReadArchive(int questId)
        {
            var mQuestAdv = QuestAdv.Get(questId);
            // A quest id with no scenario master entry stops here with an exception.
            if (mQuestAdv == null) { throw new NullReferenceException("指定されたmQuestADVが存在しません " + questId); }

            // Releases any earlier presenter and its subscriptions, so a new read replaces the old
            // one.
            if (advPresenter != null) advPresenter.Dispose();

            if (questStartDisposables != null) questStartDisposables.Dispose();
            questStartDisposables = new CompositeDisposable();

            advPresenter = new AdvPresenter(() => { this.OnADVEnd(questId); }, CanvasManager.Instance.FrontParent);
            Loading.Instance.Show(LoadingType.Mini);

            var advLoadProcess = advPresenter.LoadAdvAsync(mQuestAdv.script_file);
            // OnADVStart runs when the load emits; Finally hides the loading indicator on
            // completion, error or disposal.
            advLoadProcess
                .Do(_ => this.OnADVStart())
                .Finally(() => { Loading.Instance.Hide(); })
                .Subscribe()
                .AddTo(questStartDisposables)
                ;
        }

        protected override void OnADVEnd(int questId)
        {
            Loading.Instance.Show(LoadingType.Mini);
            var archiveRead = API.ReadArchive(questId);

            // Takes the first response, stores the returned archive list, then signals success.
            archiveRead.Take(1)
                .Do(r => LocalUser.Instance.Update(r.Response.TUserArchiveList))
                .Finally(() => Loading.Instance.Hide())
                .Subscribe(_ => OnADVClearAPISuccessed())
                .AddTo(questStartDisposables);
        }
    }
}
