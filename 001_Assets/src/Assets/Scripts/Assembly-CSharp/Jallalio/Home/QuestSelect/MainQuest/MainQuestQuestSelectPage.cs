/*
 * Drives the main quest list for one chapter. Prepare builds a new model from the incoming data,
 * looks up the chapter master and loads the chapter's standing unit, background and voice cue
 * sheet at the same time. Open then sets the header, refills the back stack when the page is
 * reached from a quest scene, turns each mission of the chapter into a MainQuestDTO from the
 * user's progress, and passes the visible ones to the view. Subscriptions made while the page is
 * open live in pageDisposables, which Open, ReloadPage and Dispose each reset. Finishing a story
 * ADV reloads the page through the base class hooks.
 */
namespace Jallalio.Home.QuestSelect.MainQuest {
using Jallalio.Home.QuestSelect.MainQuest.Model;
using Jallalio.Home.QuestSelect.MainQuest.UI;
using Jallalio.Home.QuestSelect.Model;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// メインクエスト選択ページのコントローラ
/// </summary>
public class MainQuestQuestSelectPage : QuestSelectPageBase
{
    /// <summary>
    /// Keys into the dictionary passed to Prepare. Only the chapter id is required; the
    /// back-from-quest flag is optional and counts as false when absent.
    /// </summary>
    public const string DATA_KEY_IS_BACK_FROM_QUEST_SCENE = "back_from_quest_scene";
	public const string DATA_KEY_CHAPTER_ID = "chapter_id";

    public override PageType PageType {
        get {
            return PageType.MainQuestQuestSelect;
        }
    }

    public override BGMType BGMType {
        get {
            return BGMType.Briefing;
        }
    }

    /// <summary>
    /// 準備
    /// </summary>
    public override IObservable<Unit> Prepare(Dictionary<string, object> data) {
        // Clears whatever an earlier Prepare left, including the model, so each Prepare starts
        // from a new model.
        Dispose();

        model = new MainQuestQuestSelectPageModel();
        // The dictionary indexer throws if the key is missing, and the cast needs a boxed int, so
        // callers must always put an int under this key.
        model.ChapterId = (int)data[DATA_KEY_CHAPTER_ID];
        if (data.ContainsKey(DATA_KEY_IS_BACK_FROM_QUEST_SCENE))
        {
        	model.BackFromQuestScene = (bool)data[DATA_KEY_IS_BACK_FROM_QUEST_SCENE];
        }
        else
        {
        	model.BackFromQuestScene = false;
        }

        model.mMainquestChapter = Jallalio.Master.MainquestChapter.Get(model.ChapterId);

        if (view == null)
  		{
  			// The view is created once and reused by later Prepare calls, because Dispose never
  			// clears it. It stays hidden until Open shows it.
  			view = MainQuestQuestSelectPageView.Create();
            view.SetActive(false);
  		}
        // キャラクター画像、背景画像をそれぞれ先行読み込み。
        // パフォーマンス向上＆遷移直後に画像が無い状態にならないように
        var loadUnit = view.LoadUnit(model.mMainquestChapter.unit_id);
        var loadBackground = BackgroundManager.Instance.LoadBG(model.mMainquestChapter.background_id);
        // Registers the chapter's cue sheet now. OnClickUnit later plays a voice cue built from
        // the same two arguments.
        var loadSound = SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetQuestSelect(1, model.ChapterId), true).AsSingleUnitObservable();
        // Zip emits only after the unit, background and sound loads have each produced a value.
        // The result is then reduced to a single Unit that only signals readiness.
        return Observable.Zip(loadUnit, loadBackground, loadSound).Select(_ => Unit.Default);

    }

    /// <summary>
    /// ページを開く
    /// </summary>
    public override void Open(Dictionary<string, object> data) {
        // Open also runs through ReloadPage, so the old subscriptions are dropped first; otherwise
        // every reopen would add one more click handler.
        pageDisposables.DisposeSafe();
        pageDisposables = new CompositeDisposable();

        // 共通ヘッダー設定
        CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back
        		| CommonHeaderPresenter.ElementFlag.Title);
		// The header title is the chapter name and the chapter description joined by one space.
		var titletext = model.mMainquestChapter.chapter_name + " " + model.mMainquestChapter.chapter_description;
        CommonHeaderPresenter.Instance.SetTitle(titletext);
        // クエストシーンから戻ってきた場合は戻るスタックにチャプター選択までのページを積み直す
        if (model.BackFromQuestScene)
        {
        	// This runs only when the flag was set in Prepare's data; ReloadPage clears the flag,
        	// so a reload does not register the pages twice.
        	OnBackFromQuestScene();
        }

        view.SetActive(true);

        // クエストリスト作成
		var questList = Jallalio.Master.MainquestMission.Gets(model.mMainquestChapter.chapter_id);
        var dtos = new List<MainQuestDTO>();
        // Each mission of the chapter becomes one DTO, built from the user's progress on its
        // quest.
        questList.ForEach(mMainQuestMission => {
        	var questId = mMainQuestMission.quest_id;
        	// クリア済み（いわゆる緑クエ）
        	var isComplete = UserQuestProgressHelper.IsCompleteQuest(questId);
        	// 挑戦済み（いわゆる黄クエ以上）
        	var isClear = isComplete ? true : UserQuestProgressHelper.IsClearQuest(questId);
            // 星3個の獲得状況
            var stars = UserQuestProgressHelper.GetQuestStar(questId);
        	// 解放済み
        	var isRelease = UserQuestProgressHelper.CheckIsRelease(questId);
            // Story quests are shown only while their view flag is set and they are not yet
            // cleared. Other quests are shown once released, or earlier if their view flag is set.
            // For example, a cleared story quest with the flag on gives isView false, and a
            // released battle quest with the flag off gives true.
            var isStory = Jallalio.Master.Quest.Get(questId).quest_type == (int)QuestType.Story;
        	// 閲覧フラグ
            var isView = (isStory)
                ? (UserQuestProgressHelper.CheckIsView(questId) && !isClear)
                : (isRelease ? true : UserQuestProgressHelper.CheckIsView(questId));
            // 新規挑戦可能、解放済みかつ未挑戦
        	var isNew = isRelease && !UserQuestProgressHelper.IsAccessedQuest(questId);
        	// Released quests get an empty reason; the helper is asked only about locked quests.
        	var unreleasedReason = isRelease ? string.Empty : UserQuestProgressHelper.GetUnreleasedReason(questId);

            var dto = new MainQuestDTO() {
                QuestId = mMainQuestMission.quest_id,
                IsNew = isNew,
                IsClear = isClear,
                IsComplete = isComplete,
                Stars = stars,
                IsRelease = isRelease,
                IsView = isView,
                UnreleasedReason = unreleasedReason,
                mMainquestMission = mMainQuestMission
            };

            dtos.Add(dto);
        });
        // 表示順の大きい順にソート
        model.MainQuestModels = dtos.OrderByDescending(d => d.mMainquestMission.order).ToArray();
        // The model keeps every DTO, sorted by descending order (orders 1, 2, 3 come out as 3, 2,
        // 1). Only entries with IsView reach the list, passed as IQuestDTO.
        view.questList.SetQuests(model.MainQuestModels.Where(d => d.IsView).Select(d => d as IQuestDTO), false);

        // クエストボタン押下イベント
        view.questList.OnClickQuest.Subscribe(id => OnClickQuest(id)).AddTo(pageDisposables);
        // ユニット押下イベント
        view.OnClickUnit
            .Subscribe(_ => OnClickUnit())
            .AddTo(pageDisposables);
    }

    /// <summary>
    /// ADV開始時に呼ばれる
    /// </summary>
    protected override void OnADVStart() {
        // The page UI is hidden while the ADV plays; the base call has already saved and hidden
        // the header and the menu.
        base.OnADVStart();
        view.SetActive(false);
    }

    /// <summary>
    /// ADV消化API成功時に呼ばれる
    /// </summary>
    protected override void OnADVClearAPISuccessed() {
        // The base call restores the header and the menu first. The page is then rebuilt so that
        // the progress flags changed by the clear show up.
        base.OnADVClearAPISuccessed();
        // 表示更新
        ReloadPage();
    }

    // ユニット押下時にチャプターのボイスを再生する
    private CriAtomExPlayback unitTalkPlayBack;
    /// <summary>
    /// Stops any voice still playing, attaches lip sync to the ADV voice player and plays the
    /// chapter voice. It then checks every frame until the playback reaches Removed. The Select
    /// reads the field each frame, so it follows whichever playback was stored last.
    /// </summary>
    private void OnClickUnit() {
        // 再生中のボイスを停止
        unitTalkPlayBack.Stop();
        view.standingUnit.SetLipSync(SoundManager.Instance.AdvUnitVoicePlayer, 0.05f);
        unitTalkPlayBack = SoundManager.Instance.PlayVoice(CueName.GetQuestSelect(1,model.ChapterId),true);
        // Take(1) ends the watch at the first Removed frame, and Finally then detaches lip sync.
        // Finally also runs if pageDisposables is disposed first, and view is checked before use
        // there.
        Observable.EveryUpdate()
            .Select(_ => unitTalkPlayBack)
            .Where(t => t.status == CriAtomExPlayback.Status.Removed)
            .Take(1)
            .Finally(() =>
        {
            if(view != null)view.standingUnit.SetLipSync(null, 0.05f);
            unitTalkPlayBack.Stop();
        })
        .Subscribe()
        .AddTo(pageDisposables);
    }

    /// <summary>
    /// ページの再表示
    /// </summary>
    private void ReloadPage() {
        pageDisposables.DisposeSafe();
        pageDisposables = new CompositeDisposable();
        // Only the chapter id is rebuilt, and BackFromQuestScene is cleared before Open, so a
        // reload never registers the back pages again.
        var data = new Dictionary<string, object>() {
        	{DATA_KEY_CHAPTER_ID, model.ChapterId}
        };
        model.BackFromQuestScene = false;
        Open(data);
    }

    /// <summary>
    ///　クエストシーンから戻ってきた場合に戻るスタックをチャプター選択前のクエスト選択画面まで戻す用
    /// </summary>
    private void OnBackFromQuestScene()
    {
        // The pages are registered from the top page down to chapter select, in the order a user
        // normally passes through them to reach this page.
        BackManager.Register(PageType.Top, new Dictionary<string, object>());
        BackManager.Register(PageType.QuestSelectTop, new Dictionary<string, object>());
        BackManager.Register(PageType.MainQuestChapterSelect, new Dictionary<string, object>());
    }

    /// <summary>
    /// ページを閉じる
    /// </summary>
    public override void Close(PageType destination) {
        // Dispose sets the model to null, so the page needs Prepare again before it can open.
        base.Close(destination);
        view.SetActive(false);
        Dispose();
    }

    /// <summary>
    /// 戻るスタックに登録する
    /// </summary>
    public override void RegisterToBackStack() {
        // This reads model.ChapterId, so it must run before Close disposes the model. Only the
        // chapter id is stored, so a later return here is never treated as a return from a quest
        // scene.
        var data = new Dictionary<string, object>() {
            { DATA_KEY_CHAPTER_ID, model.ChapterId }
        };
        BackManager.Register(PageType, data);
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public override void Dispose() {
		// The base call disposes any running ADV and its API subscriptions.
		base.Dispose();
        // UIパーツの破棄などをここで
        pageDisposables.DisposeSafe();
        model.DisposeSafe();
        model = null;
    }

    /// <summary>
    /// 画面のView部分。
    /// </summary>
    MainQuestQuestSelectPageView view;

    /// <summary>
    /// 画面のModel部分。
    /// ページ内のデータの管理や、業務ロジックをこちらで。
    /// </summary>
    MainQuestQuestSelectPageModel model;

    /// <summary>
    /// Holds the click and voice subscriptions made by Open and OnClickUnit; Open and ReloadPage
    /// replace it.
    /// </summary>
    CompositeDisposable pageDisposables;

}
}
