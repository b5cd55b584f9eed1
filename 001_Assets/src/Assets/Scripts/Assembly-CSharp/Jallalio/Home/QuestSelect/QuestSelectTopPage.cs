/*
 * Controls the quest category menu. Prepare creates the view once, hides it and waits for both the
 * base preparation and the four category images. Open sets the header, replaces the click
 * subscription, fills and shows the view, and then sends each category click to its own page.
 * Dispose releases only the subscription; the view is kept for the next Prepare.
 */
namespace Jallalio.Home.QuestSelect {
using Jallalio.Home.QuestSelect.UI;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// クエスト開始画面のコントローラ
/// </summary>
public class QuestSelectTopPage : PageBase, System.IDisposable
{

    CompositeDisposable disposables;

    QuestSelectTopPageView view;

    public override PageType PageType {
        get {
            return PageType.QuestSelectTop;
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
        if (view == null) {
            view = QuestSelectTopPageView.Create();
        }
        // The view is hidden on every Prepare, not only the first, so it stays hidden until Open
        // shows it.
        view.SetActive(false);
        string[] targetAssetBundlePathList = new string[]
        {
            AssetPath.ToQuestCategoryImage(QuestCategory.Main),
            AssetPath.ToQuestCategoryImage(QuestCategory.Sub),
            AssetPath.ToQuestCategoryImage(QuestCategory.Character),
            AssetPath.ToQuestCategoryImage(QuestCategory.Event)
        };
        // Zip finishes only once the base preparation and the asset bundle load have both emitted.
        // The bundles are loaded against the view's game object.
        return Observable.Zip(
            base.Prepare(data),
            ResourceLoader.LoadAssetBundles(targetAssetBundlePathList, view.gameObject, false).AsSingleUnitObservable()
        ).AsSingleUnitObservable();

    }

    /// <summary>
    /// ページを開く
    /// </summary>
    public override void Open(Dictionary<string, object> data) {
        CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
        CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_quest_select_top"));
        // Drops the subscription from an earlier Open before a new one is made, so clicks are
        // never handled twice.
        Dispose();
        disposables = new CompositeDisposable();

        view.SetTexture();
        view.SetActive(true);
		// The event button's state comes from the current unlock check each time the page opens.
		view.SetUnlockEvent(Jallalio.Model.LockUnlock.IsUnlockEvent());
        // 各ボタンのクリックイベント
        view.OnClick
            .Subscribe(type =>
            {
                Transition(type);
            })
            .AddTo(disposables);
    }

    private void Transition(QuestCategory questType) {
        // Each category maps to exactly one page. A category not listed here does nothing.
        switch (questType)
        {
            case QuestCategory.Main:
                HomePresenter.Instance.ChangePage(PageType.MainQuestChapterSelect);
                break;
            case QuestCategory.Character:
                HomePresenter.Instance.ChangePage(PageType.CharacterQuestCharacterSelect);
                break;
            case QuestCategory.Sub:
                HomePresenter.Instance.ChangePage(PageType.SubQuestStorySelect);
                break;
            case QuestCategory.Event:
                HomePresenter.Instance.ChangePage(PageType.EventQuestEventSelect);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ページを閉じる
    /// </summary>
    public override void Close(PageType destination) {
        base.Close(destination);
        view.SetActive(false);
    }

    /// <summary>
    /// 戻るスタックに登録する
    /// </summary>
    public override void RegisterToBackStack() {
        base.RegisterToBackStack();
    }

    /// <summary>
    /// The null check and reset let this run several times without error, including before the
    /// first Open.
    /// </summary>
    public void Dispose() {
        if (disposables != null) {
            disposables.Dispose();
            disposables = null;
        }
    }
}
}
