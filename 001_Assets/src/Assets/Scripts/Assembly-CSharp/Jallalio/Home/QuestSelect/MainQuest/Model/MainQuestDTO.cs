/*
 * Value type that carries one quest button's state: the quest id, the mission master row and the
 * per-user flags the page computes. It implements IQuestDTO so the shared quest list can show it.
 * All fields are plain get/set except mQuest, which is loaded on demand.
 */
namespace Jallalio.Home.QuestSelect.MainQuest.Model {
using Jallalio.Home.QuestSelect.Model;
using Jallalio.Master;

/// <summary>
/// メインクエスト画面のクエストボタンを管理するための情報構造体
/// マスタから取得したクエスト情報 + ユーザーに紐づく情報
/// </summary>
public struct MainQuestDTO : IQuestDTO {
    private int _questId;
    private Quest _mQuest;
    private MainquestMission _mMainquestMission;
    private bool _isNew;
    private bool _isClear;
    private bool _isComplete;
    private bool[] _stars;
    private bool _isRelease;
    private bool _isView;
    private string _unreleasedReason;

    public int QuestId { get { return _questId; } set { _questId = value; } }
    /// <summary>
    /// Loads the Quest master by QuestId on the first read. Because this is a struct, the cached
    /// row stays with the copy it was read through.
    /// </summary>
    public Quest mQuest {
        get {
            if (_mQuest == null) {
                _mQuest = Quest.Get(QuestId);
            }
            return _mQuest;
        }
    }
    public MainquestMission mMainquestMission { get { return _mMainquestMission; } set { _mMainquestMission = value; } }
    public bool IsNew { get { return _isNew; } set { _isNew = value; } }
    public bool IsClear { get { return _isClear; } set { _isClear = value; } }
    public bool IsComplete { get { return _isComplete; } set { _isComplete = value; } }
    public bool[] Stars { get { return _stars; } set { _stars = value; } }
    public bool IsRelease { get { return _isRelease; } set { _isRelease = value; } }
    public bool IsView { get { return _isView; } set { _isView = value; } }
    public string UnreleasedReason { get { return _unreleasedReason; } set { _unreleasedReason = value; } }
	public string StoryTitle { get { return mMainquestMission.title; } }
}
}
