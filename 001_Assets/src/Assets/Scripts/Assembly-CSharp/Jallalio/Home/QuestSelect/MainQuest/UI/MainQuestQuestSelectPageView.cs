/*
 * The page's MonoBehaviour is created from a prefab path. It shows or hides its root object,
 * exposes unit button clicks as an observable, and owns the standing unit that Prepare loads.
 */
namespace Jallalio.Home.QuestSelect.MainQuest.UI {
using Jallalio.Home.QuestSelect.UI;
using Jallalio.UI;
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// メインクエスト選択ページのView
/// </summary>
public class MainQuestQuestSelectPageView : MonoBehaviour
{

	[SerializeField] GameObject root;
	[SerializeField] RectTransform unitParent;
	[SerializeField] ButtonEx btnUnit;

	[SerializeField] public QuestList questList;
	[HideInInspector] public StandingUnit standingUnit;

	/// <summary>
	/// インスタンス化
	/// </summary>
	public static MainQuestQuestSelectPageView Create()
	{
		const string PAGE_UI_PATH = "Prefabs/UI/QuestSelect/MainQuest/MainQuestQuestSelectPageUI";
		return Jallalio.UI.UICreator.CreatePage<MainQuestQuestSelectPageView>(PAGE_UI_PATH);
	}

	public IObservable<Unit> OnClickUnit {
        get {
            return btnUnit.OnClickAsObservable();
        }
    }

	public void SetActive(bool active) {
		root.SetActive(active);
	}

	/// <summary>
	/// The standing unit is created under unitParent on the first call and then reused. Later calls
	/// only change which unit it shows.
	/// </summary>
	public IObservable<Unit> LoadUnit(int unitId) {
		if (standingUnit == null){
			standingUnit = StandingUnit.Create(unitParent, 0f);
		}
		return standingUnit.SetUnitAsync(unitId);
	}
}

}
