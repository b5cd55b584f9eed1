namespace Jallalio.Home.QuestSelect.MainQuest.Model {
using System;

/// <summary>
/// メインクエスト選択ページのModel
/// </summary>
public class MainQuestQuestSelectPageModel : IDisposable
{
	/// <summary>
	/// メインクエストチャプターID
	/// </summary>
	public int ChapterId { get; set; }

	/// <summary>
	/// クエストシーンから戻ってきた場合true
	/// </summary>
	public bool BackFromQuestScene { get; set; }

	/// <summary>
	/// Every quest of the chapter in descending order, including hidden ones.
	/// </summary>
	public MainQuestDTO[] MainQuestModels { get; set; }

	/// <summary>
	/// マスタデータ
	/// </summary>
	public Jallalio.Master.MainquestChapter mMainquestChapter { get; set; }


	/// <summary>
	/// The model holds no resources, so this does nothing.
	/// </summary>
	public void Dispose() {
	}
}
}
