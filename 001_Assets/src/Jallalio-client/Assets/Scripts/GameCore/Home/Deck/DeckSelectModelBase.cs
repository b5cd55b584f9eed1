/*
 * Shared deck selection model. A static simulated DeckModel, copied from the saved deck, is the
 * working copy edited by swaps and is shared by every instance until it is set to null. Update
 * copies its members into TeamMemberDetails and reads the totals, name and spy list. UpdateTeam
 * moves around the five decks, saves the choice to PlayerPrefs and drops the simulated deck.
 * Change swaps two areas, refreshes and signals onUpdate.
 */
using Jallalio.Model;
using System;
using System.Collections.Generic;
using UniRx;

namespace Jallalio.Home.Deck
{
    /// <summary>
    /// 編成のModel
    /// </summary>
    public class DeckSelectModelBase : IDisposable
    {
        /// <summary>
        /// モデルに保存されているチームの最大数
        /// </summary>
        public const int TEAM_MAX_COUNT = 5;
        /// <summary>
        /// 各編成メンバーの編成詳細
        /// </summary>
        public DeckMemberModel[] TeamMemberDetails { get; private set; } = new DeckMemberModel[3];

        /// <summary>
        /// Emits after each Change; Dispose disposes it.
        /// </summary>
        public Subject<Unit> onUpdate;

        /// <summary>
        /// デッキのセーブデータ
        /// </summary>
        private static DeckModel simulateDeck;
        /// <summary>
        /// Being static, edits survive page changes; setting it to null makes the next Update copy
        /// the saved deck again.
        /// </summary>
        public static DeckModel SimulateDeck { get { return simulateDeck; } set { simulateDeck = value; } }
        /// <summary>
        /// サブユニット交換候補選択時の選択中のオーダー
        /// </summary>
        public static int TargetOrder { get; set; }
        /// <summary>
        /// サブユニット交換候補選択時の選択中のタイプ
        /// </summary>
        public static int TargetType { get; set; }
        /// <summary>
        /// 表示している編成の番号
        /// </summary>
        public int CurrentDeckNo { get; set; }
        /// <summary>
        /// 総戦力
        /// </summary>
        public int TotalBattlePower { get; private set; }
        /// <summary>
        /// 総探知
        /// </summary>
        public int TotalSearch { get; private set; }
        /// <summary>
        /// 編成名
        /// </summary>
        public string TeamName { get; private set; }

        /// <summary>
        /// 探知中のユニットID
        /// </summary>
        public IEnumerable<int> SpyUnitIdList { get; private set; }

        /// <summary>
        /// 編成の入替が行われているかどうか
        /// </summary>
        public bool IsEditting
        {
            get
            {
                // Compares the first three members of the simulated deck with the saved deck;
                // simulateDeck must be non-null here.
                var current = LocalUser.Instance.UserDeckList[CurrentDeckNo];
                //only unit area id
                for (int i = 0; i < 3; i++)
                {
                    var isDifferentMainUnit = simulateDeck.members[i].MainUnitID != current.members[i].MainUnitID;
                    var isDifferentSubUnit = simulateDeck.members[i].SubUnitID != current.members[i].SubUnitID;
                    if (isDifferentMainUnit || isDifferentSubUnit)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        CompositeDisposable disposable = new CompositeDisposable();

        public DeckSelectModelBase(int deckNo)
        {
            onUpdate = new Subject<Unit>();
            Update(deckNo);
        }

        public virtual void Update(int deckNo)
        {
            CurrentDeckNo = deckNo;
            var local = LocalUser.Instance.UserDeckList[deckNo];
            // An existing simulated deck is kept whatever deckNo is; only UpdateTeam and the quest
            // page's Close clear it.
            if (simulateDeck == null)
            {
                simulateDeck = new DeckModel(local);
            }

            // Each entry is assigned from the simulated deck's members, so Change results appear
            // here after Update.
            for (int i = 0; i < simulateDeck.members.Length; i++)
            {
                TeamMemberDetails[i] = simulateDeck.members[i];
            }

            // The name comes from the saved deck, while the power and search totals come from the
            // simulated deck.
            TeamName = local.name;
            TotalBattlePower = simulateDeck.TotalBattlePower;
            TotalSearch = simulateDeck.TotalSearchPower;

            SpyUnitIdList = LocalUser.Instance.UserExpedition.SpyUnitIdList;
        }
        /// <summary>
        /// チームを移動する
        /// </summary>
        /// <param name="i">移動する位置</param>
        public void UpdateTeam(int i)
        {
            CurrentDeckNo += i;
            // The number wraps once: deck 5 + 1 = 6 becomes 1, and deck 1 − 1 = 0 becomes 5.
            if (CurrentDeckNo > TEAM_MAX_COUNT) CurrentDeckNo -= TEAM_MAX_COUNT;
            else if (CurrentDeckNo < 1) CurrentDeckNo += TEAM_MAX_COUNT;

            UnityEngine.Debug.LogFormat("currentTeamID = {0}", CurrentDeckNo);
            //ホーム画面とクエスト部屋選択時のチームのメンバーを同期
            UnityEngine.PlayerPrefs.SetInt("Jallalio_CurrentTeamID", CurrentDeckNo);
            //めんどうなので、ここでまとめて保存
            UnityEngine.PlayerPrefs.Save();
            // Cleared before Update so the new deck's saved data becomes the simulated deck.
            simulateDeck = null;
            Update(CurrentDeckNo);
        }
        /// <summary>
        /// 編成の中身を交換する
        /// </summary>
        public void Change(int areaId1, int areaId2)
        {
            // The swap is followed by Update to refresh members and totals, then subscribers are
            // notified.
            simulateDeck.ChangeUnitIdByAreaId(areaId1, areaId2);
            Update(CurrentDeckNo);
            onUpdate.OnNext(Unit.Default);
        }

        public void Dispose()
        {
            disposable?.Dispose();
            onUpdate?.Dispose();
        }
    }
}
