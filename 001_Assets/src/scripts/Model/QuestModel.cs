/*
 * Holds the state of one quest run: the master quest row, token, deck, friend, carried items, drop
 * tracking, warning level, texts, result, and the sub-models for battle, sneaking, branching and
 * wave flow. Initialize reads the launch dictionary, with each key guarded by ContainsKey, sets
 * Quest and seeds the sub-models from it. CreateStage, CreateResult and TransitionState are then
 * called as the quest advances. The auto and rapid flags start from values saved in PlayerPrefs.
 * Dispose releases several of the reactive members.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Spy.Quest;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Quest.Pause;
using Jallalio.Tutorial;
using Jallalio.UI;
using UniRx;
using UnityEngine;


namespace Jallalio.Quest.Model
{
    /// <summary>クエストのモデル</summary>
    public class QuestModel : IDisposable
    {
        /// <summary>オート</summary>
        public BoolReactiveProperty IsAuto { get; } = new BoolReactiveProperty(PlayerPrefs.GetInt(Constants.KEY_IS_AUTO, 0) == 1);

        /// <summary>倍速</summary>
        public BoolReactiveProperty IsRapid { get; } = new BoolReactiveProperty(PlayerPrefs.GetInt(Constants.KEY_GAME_SPEED, 0) == 1);

        /// <summary>
        /// Obscured reactive float; Initialize resets it to 0.
        /// </summary>
        public ObscuredFloatReactiveProperty ElapsedTime { get; private set; } = new ObscuredFloatReactiveProperty();


        /// <summary>
        /// クエストマスタ
        /// </summary>
        public Master.Quest Quest { get; private set; }

        /// <summary>
        /// クエストIDのラッパー
        /// </summary>
        public int QuestId => Quest.quest_id;

        /// <summary>
        /// トークン
        /// </summary>
        public ObscuredString Token { get; private set; }

        /// <summary>
        /// デッキ
        /// </summary>
        public DeckModel Deck { get; private set; } = null;

        /// <summary>
        /// フレンド
        /// </summary>
        public QuestFriendModel FriendModel { get; private set; } = null;

        /// <summary>
        /// クエストステート
        /// </summary>
        public QuestState CurrentState { get; private set; }

        /// <summary>
        /// ステージ
        /// </summary>
        public Stage CurrentStage { get; private set; }

        /// <summary>危険度モデル</summary>
        public WarningModel WarningModel { get; } = new WarningModel();

        /// <summary>クエスト終了時のドロップモデル</summary>
        public QuestItemDropModel ItemDropModel { get; } = new QuestItemDropModel();

        /// <summary>
        /// クエスト中テキスト
        /// </summary>
        public List<QuestAdvModel> QuestAdvModels { get; private set; } = new List<QuestAdvModel>();

        /// <summary>ポーズプレゼンター</summary>
        private QuestPausePresenter PausePresenter { get; set; }

        /// <summary>
        /// クエストリザルト
        /// </summary>
        public QuestResultModel ResultModel { get; private set; }

        /// <summary>
        /// クエスト失敗済みフラグ
        /// </summary>
        public ReactiveProperty<bool> IsFailed { get; private set; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// クエストごとにリセットされるデータ
        /// </summary>
        public BattleModel BattleModel { get; } = new BattleModel();

        /// <summary>
        /// 戦闘中かどうか
        /// </summary>
        public BoolReactiveProperty InBattle = new BoolReactiveProperty();

        /// <summary>
        /// クエストごとにリセットされるデータ
        /// </summary>
        public SneakingModel SneakingModel { get; } = new SneakingModel();

        /// <summary>
        /// スニーキング中かどうか
        /// </summary>
        public BoolReactiveProperty InSneaking = new BoolReactiveProperty();

        /// <summary>
        /// チュートリアルデータ
        /// </summary>
        public TutorialQuestData TutorialData { get; private set; }

        /// <summary>
        /// チュートリアルフラグ
        /// </summary>
        public bool IsTutorial => TutorialData != null;
        
        /// <summary>
        /// 分岐情報
        /// </summary>
        public BranchModel BranchModel { get; } = new BranchModel();
        
        /// <summary>
        /// クエストの流れ情報
        /// </summary>
        public WaveModel Wave { get; } = new WaveModel();

        /// <summary>
        /// ホームへの戻り先情報.
        /// </summary>
        public BackToHomeModel BackToHome { get; private set; }
        
        /// <summary>
        /// 持ち込んだアイテム
        /// </summary>
        public List<QuestItemModel> ItemModelList = new List<QuestItemModel>();
        
        /// <summary>
        /// 持ち込んだブーストアイテム
        /// </summary>
        public QuestItemModel BoostItem { get; private set; }

        /// <summary>
        /// Empty; all setup happens in Initialize.
        /// </summary>
        public QuestModel()
        {
        }

        /// <summary>
        /// 初期化（Params)
        /// </summary>
        /// <param name="data"></param>
        public void Initialize(IReadOnlyDictionary<string, object> data)
        {
            // Tutorial launch data takes precedence: the quest and deck come from
            // TutorialQuestData, and any quest-id or deck-number keys are ignored.
            if (data.ContainsKey(Constants.DATA_KEY_TUTORIAL_DATA))
            {
                TutorialData = (TutorialQuestData) data[Constants.DATA_KEY_TUTORIAL_DATA];
                Quest = Master.Quest.Get(TutorialData.QuestId);
                Deck = new DeckModel(TutorialData);
            }
            else
            {
                if (data.ContainsKey(Constants.DATA_KEY_QUEST_ID))
                {
                    // If this key is absent, Quest keeps its previous value (null on a fresh
                    // model). QuestId, the warning setup and the text loading below all read
                    // Quest.
                    Quest = Master.Quest.Get((int) data[Constants.DATA_KEY_QUEST_ID]);
                }

                if (data.ContainsKey(Constants.DATA_KEY_DECK_NO))
                {
                    var deckNo = (int) data[Constants.DATA_KEY_DECK_NO];
                    // Uses the deck stored at index deckNo in LocalUser's UserDeckList.
                    Deck = LocalUser.Instance.UserDeckList[deckNo];
                }
            }

            if (data.ContainsKey(Constants.DATA_KEY_TOKEN))
            {
                // The string is stored through ObscuredString's implicit conversion from string.
                Token = (string) data[Constants.DATA_KEY_TOKEN];
            }

            // EnemyItemDrop
            var enemyDropDictionary = new Dictionary<int, List<QuestEnemyItemDropModel>>();
            // Starts as an empty table, so ItemDropModel.Set receives a dictionary even when the
            // key is absent.
            if (data.ContainsKey(Constants.DATA_KEY_ENEMY_DROP))
            {
                enemyDropDictionary = (Dictionary<int, List<QuestEnemyItemDropModel>>) data[Constants.DATA_KEY_ENEMY_DROP];
            }

            // GimmickItemDrop
            var gimmicDropDictionary = new Dictionary<int, QuestGimmickItemDropModel>();
            // Same default as the enemy table: empty when the key is absent.
            if (data.ContainsKey(Constants.DATA_KEY_GIMMICK_DROP))
            {
                gimmicDropDictionary = (Dictionary<int, QuestGimmickItemDropModel>) data[Constants.DATA_KEY_GIMMICK_DROP];
            }
            
            // ItemDropModelをセットする
            ItemDropModel.Set(enemyDropDictionary, gimmicDropDictionary);

            if (data.ContainsKey(Constants.DATA_KEY_FRIEND))
            {
                var friendModel = (FriendUserUIModel) data[Constants.DATA_KEY_FRIEND];
                // A null value under the friend key leaves FriendModel unset, the same as a
                // missing key.
                if (friendModel != null)
                {
                    FriendModel = new QuestFriendModel(friendModel);
                }
            }
            
            // Defaults the return target to the quest-select page for this quest; a value under
            // the back-to-home key replaces it. QuestId reads Quest, so Quest has to be set by
            // this point.
            var backToHome = new BackToHomeModel(BackToPage.QuestSelect, QuestId);
            if (data.ContainsKey(Constants.DATA_KEY_BACK_TO_HOME))
            {
                backToHome = (BackToHomeModel)data[Constants.DATA_KEY_BACK_TO_HOME];
            }
            BackToHome = backToHome;

            // 持ち込んだアイテム
            if (data.ContainsKey(Constants.DATA_KEY_QUEST_ITEM))
            {
                var itemIdList = (IEnumerable<int>) data[Constants.DATA_KEY_QUEST_ITEM];
                if (!itemIdList.IsNullOrNotAny())
                {
                    foreach (var itemId in itemIdList)
                    {
                        // アイテムの持ち込み許可は1つに制限する.
                        int amount = LocalUser.Instance.FindItem(itemId).amount > 0 ? 1 : 0; 
                        // amount is 1 when FindItem reports any stock and 0 otherwise, so owning 5
                        // still carries 1 and owning none still creates an entry with 0.
                        var itemModel = new QuestItemModel(itemId, amount);
                        
                        // Non-boost items collect in ItemModelList. A boost item goes to
                        // BoostItem, so when several boost ids are passed the last one wins.
                        if (itemModel.ItemType != QuestItemType.Boost)
                        {
                            ItemModelList.Add(itemModel);
                        }
                        else
                        {
                            BoostItem = itemModel;
                        }
                    }
                }
            }


            // 経過時間
            ElapsedTime.Value = 0;

            // 危険度初期化
            WarningModel.Init(Quest.quest_warning_id, Quest.initial_warning_lv);

            // モデル初期化
            QuestAdvModels.Clear();
            // Rebuilt after the Clear above, with one wrapper per QuestAdv row for QuestId, so
            // re-initialising doesn't keep texts from an earlier quest.
            foreach (var adv in QuestAdv.Gets(QuestId))
            {
                var questAdvModel = new QuestAdvModel(adv);
                QuestAdvModels.Add(questAdvModel);
            }

            // リザルトモデル初期化
            ResultModel = new QuestResultModel();
        }

        /// <summary>
        /// ステート遷移をする
        /// </summary>
        /// <param name="nextState"></param>
        public void TransitionState(QuestState nextState)
        {
            // Only records the new state; the transition is not checked and nothing is notified.
            CurrentState = nextState;
        }

        /// <summary>
        /// ステージ生成
        /// 
        /// 戦闘終了、分岐時に呼ばれる
        /// </summary>
        public void CreateStage(Transform parent)
        {
            // 古いステージを削除
            if (CurrentStage != null)
            {
                // Destroys the previous stage's GameObject before building the new one, so each
                // call leaves one current stage. Unity defers the actual destruction to the end of
                // the frame.
                UnityEngine.Object.Destroy(CurrentStage.gameObject);
            }

            // ステージ生成;
            var questWave = Wave.Current;
            // Built from the current wave's background, action, floor, floor detail, wave type and
            // two value ids, so Wave must already point at a wave.
            CurrentStage = Stage.Create
                (
                    parent,
                    questWave.background_id,
                    questWave.action_id,
                    questWave.floor_id,
                    questWave.floor_detail_id,
                    questWave.wave_type,
                    questWave.value_id_1,
                    questWave.value_id_2
                );
        }

        /// <summary>
        /// リザルトモデル生成
        /// </summary>
        /// <param name="responseClear"></param>
        public void CreateResult(ResponseClear responseClear)
        {
            // Replaces the empty result made in Initialize with one built from this model and
            // responseClear.
            ResultModel = new QuestResultModel(this, responseClear);
        }

        /// <summary> PausePresenter </summary>
        public QuestPausePresenter GetPausePresenter()
        {
            // Created lazily on the first request and returned on every later call; Dispose does
            // not touch it.
            if (PausePresenter == null)
            {
                PausePresenter = new QuestPausePresenter();
            }

            return PausePresenter;
        }

        public void Dispose()
        {
            ElapsedTime.DisposeSafe();
            WarningModel.DisposeSafe();
            ItemDropModel.DisposeSafe();
            SneakingModel.DisposeSafe();
            BattleModel.DisposeSafe();
            IsAuto.DisposeSafe();
            IsRapid.DisposeSafe();
        }
    }
}
