/*
 * Holds the signed-in player's state as a singleton that is created on first use. Reactive
 * properties carry profile values and currencies, dictionaries hold units, decks, boards, quests,
 * backgrounds and friendliness, and helper objects hold items, weapons, recipes, counts,
 * achievements and events. Load creates the helper models, then subscribes to a split network load
 * and passes each table of the response to the matching Update overload before marking the data
 * loaded. Later server responses go through the same Update overloads, row by row or in bulk
 * through UpdateResource, so each overload merges rows into existing state instead of replacing
 * it. Reset disposes the instance, so the next Instance access starts empty and must Load again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Spy.Common;
using Spy.Load;
using Spy.Weapon;
using Spy.Achievement;
using Jallalio.Model;
using Jallalio.Quest;

namespace Jallalio
{
    /// <summary>
    /// Most collections here follow an upsert rule keyed by id. An existing model is updated in
    /// place, so code holding a reference to it sees the change, and a new model is added only for
    /// an id not seen before.
    /// </summary>
    public class LocalUser : IDisposable
    {
        //★ 更新整合性を考慮する場合には、データを持つ場所は１箇所にした方がよいです。


        static LocalUser instance;
        /// <summary>
        /// The object is created on first access with its model fields unset apart from those that
        /// have initializers. Load must run before any member reads UserLv, userStamina,
        /// UserTutorial, UserRecipeList or the other models that Load builds.
        /// </summary>
        public static LocalUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalUser();
                }

                return instance;
            }

        }

        //LocalUser内でのリセット (ローカルユーザーデータをロードしなおす)
        public static void Reset()
        {
            // Disposing releases the reactive properties and helper models. Clearing the field
            // means the next Instance read builds a new object whose Loaded is false, so the data
            // is fetched again.
            if (instance != null)
            {
                instance.Dispose();
            }
            instance = null;
        }

        /// <summary>
        /// Private, so Instance is the only way to get the object.
        /// </summary>
        private LocalUser() { }

        /// <summary>
        /// Set to true only after every table in Load has been applied without throwing. While it
        /// is true, Load returns at once.
        /// </summary>
        public bool Loaded { get; private set; } = false;

        // CS: マスタークライアント処理でユーザを不正に使用して、後でUIのリソース文字列が書き換わらないように対策
        public bool IsMasterCheckUser { get; set; } = false;

        //起動時のDBバージョン
        public int SqliteVer { get; set; }

        //時間調査時のユーザーID, 0で自分自身
        public int ViewUserID { get; private set; }



        /// <summary>
        /// Backs every item lookup and the category dictionaries below. It is filled from item rows
        /// during Load and UpdateResource.
        /// </summary>
        private UserItem userItem = new UserItem();



        private ReactiveProperty<string> userName = new ReactiveProperty<string>();
        public IReadOnlyReactiveProperty<string> UserName { get { return userName; } }

        public int UserID { get; protected set; } = 0;

        public UserLv UserLv { get; private set; }



        /// <summary>
        /// Paid and free crystals are stored separately and are set together from one crystal row.
        /// </summary>
        private ReactiveProperty<int> crystalPay = new ReactiveProperty<int>(0);
        public IReadOnlyReactiveProperty<int> CrystalPay { get { return crystalPay; } }

        private ReactiveProperty<int> crystalFree = new ReactiveProperty<int>(0);
        public IReadOnlyReactiveProperty<int> CrystalFree { get { return crystalFree; } }

        public IReadOnlyReactiveProperty<int> CrystalTotal
        {
            get
            {
                // Each read builds a new combined property that sums the latest paid and free
                // amounts, for example 120 paid and 30 free give 150. Callers get a separate
                // object on every read.
                return Observable.CombineLatest(crystalPay, CrystalFree, (pay, free) => pay + free)
                            .ToReadOnlyReactiveProperty();
            }
        }

        private ReactiveProperty<int> gold = new ReactiveProperty<int>(0);
        public IReadOnlyReactiveProperty<int> Gold { get { return gold; } }

        /// <summary>
        /// Created in Load. The stamina properties below dereference it, so reading them before
        /// Load throws a null reference exception.
        /// </summary>
        Model.UserStamina userStamina;

        /// <summary>
        /// Created anew in each Load and released in Dispose.
        /// </summary>
        CompositeDisposable onResetDisposables;

        public IReadOnlyReactiveProperty<int> CurrentStamina { get { return userStamina.CurrentStamina; } }
        public IReadOnlyReactiveProperty<int> NextStaminaRecoveryTimeSec { get { return userStamina.NextRecoverTimeSec; } }

        public IReadOnlyReactiveProperty<int> TotalStaminaRecoveryTimeSec { get { return userStamina.TotalRecoverTimeSec; } }

        /// <summary>
        /// The stamina cap comes from the level model, not the stamina model, so it follows the
        /// level that the user row's Exp produces.
        /// </summary>
        public IReadOnlyReactiveProperty<int> MaxStamina { get { return UserLv.MaxStamina; } }

        ReactiveProperty<int> homeUnitIdOne = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> HomeUnitIdOne { get { return homeUnitIdOne; } }

        ReactiveProperty<int> homeUnitIdTwo = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> HomeUnitIdTwo { get { return homeUnitIdTwo; } }

        ReactiveProperty<int> homeBgId = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> HomeBgId { get { return homeBgId; } }

        ReactiveProperty<int> friendUnitId = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> FriendUnitId { get { return friendUnitId; } }

        ReactiveProperty<int> friendPoint = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> FriendPoint { get { return friendPoint; } }

        public IReadOnlyReactiveProperty<int> PresentCount { get { return presentCount; } }

        public IReadOnlyReactiveProperty<bool> ExistsFriendInvited { get { return existsFriendInvited; } }

        public string AccountRelationId { get; private set; }

        ReactiveProperty<string> userComment = new ReactiveProperty<string>();
        public IReadOnlyReactiveProperty<string> UserComment { get { return userComment; } }
        public IReadOnlyReactiveProperty<int> NewInfoCount { get { return newInfoCount; } }
        ReactiveProperty<int> newInfoCount = new ReactiveProperty<int>();

        ReactiveProperty<DateTime> lastLogin = new ReactiveProperty<DateTime>();
        public IReadOnlyReactiveProperty<DateTime> LastLogin { get { return lastLogin; } }

        ReactiveProperty<int> tutorialStatus = new ReactiveProperty<int>(0);

        public Model.UserTutorial UserTutorial { get; private set; }
        public Model.UserTutorialHowToPlay UserTutorialHowToPlay { get; private set; }

        ReactiveProperty<int> presentCount = new ReactiveProperty<int>(0);

        ReactiveProperty<bool> existsFriendInvited = new ReactiveProperty<bool>(false);

        /// <summary>
        /// Each of these properties passes the stored category dictionary through UserItem.InTerm
        /// on every read, so repeated reads repeat that work.
        /// </summary>
        public Dictionary<int, ItemModel> Item { get { return UserItem.InTerm(userItem.Item); } }
        public Dictionary<int, ItemModel> ItemExp { get { return UserItem.InTerm(userItem.ItemExp); } }
        public Dictionary<int, ItemModel> ItemRecipeMaterial { get { return UserItem.InTerm(userItem.ItemRecipeMaterial); } }
        public Dictionary<int, ItemModel> ItemGachaTicket { get { return UserItem.InTerm(userItem.ItemGachaTicket); } }
        public Dictionary<int, ItemModel> ItemQuest { get { return UserItem.InTerm(userItem.ItemQuest); } }
        public Dictionary<int, ItemModel> ItemBoostItem { get { return UserItem.InTerm(userItem.ItemBoostItem); } }
        public Dictionary<int, ItemModel> ItemBoostWeapon { get { return UserItem.InTerm(userItem.ItemBoostWeapon); } }
        public Dictionary<int, ItemModel> ItemEvolveMaterial { get { return UserItem.InTerm(userItem.ItemEvolveMaterial); } }
        public Dictionary<int, ItemModel> ItemRecoverStamina { get { return UserItem.InTerm(userItem.ItemRecoverStamina); } }
        public Dictionary<int, ItemModel> ItemBoardMaterial { get { return UserItem.InTerm(userItem.ItemBoardMaterial); } }
        public Model.UserRecipeList UserRecipeList { get; private set; }

        public ItemModel FindItem(int item_id)
        {
            // Looks the id up in userItem directly, without the InTerm pass that the category
            // dictionaries use.
            return userItem.FindItem(item_id);
        }

        //表示上は所持アイテムを0として表示するために、ignore term 呼び出し用のメソッドを用意する
        public ItemModel FindItemIgnoreTerm(int item_id)
        {
            // Makes exactly the same userItem.FindItem call as FindItem.
            return this.userItem.FindItem(item_id);
        }

        //見つからなければ新規で作成するので、なにかひとつは絶対に返ってくる
        public ItemModel FindOrCreateItem(int item_id) => userItem.FindOrCreate(item_id);

        //指定したレシピが存在するかを返す
        //UI表示などの場合には、term切れを考慮しなくて良いので、termを無視して探す
        public RecipeModel FindRecipe(int recipe_id) => UserRecipeList.FindRecipe(recipe_id);
        /// <summary>
        /// UserRecipeList stays null until the first recipe update, which Load performs. Both
        /// recipe lookups therefore need a completed Load.
        /// </summary>
        public RecipeModel FindRecipeIgnoreTerm(int recipe_id) => UserRecipeList.FindRecipeIgnoreTerm(recipe_id);

        public int PossessionItemAmount(int item_id) => userItem.PossessionItemAmount(item_id);


        /// <summary>
        /// Ids of tips already shown, kept in first-seen order without duplicates. It is filled
        /// only by the tips Update overload.
        /// </summary>
        List<int> alreadyShowTipsIdList = new List<int>();
        public IReadOnlyList<int> AlreadyShowTipsIdList => alreadyShowTipsIdList;


        /// <summary>
        /// Keyed by unit id and upserted by the unit-row Update. Nothing in this class removes
        /// entries.
        /// </summary>
        public Dictionary<int, Jallalio.Model.UserUnitModel> UserUnitList { get; private set; }
            = new Dictionary<int, Jallalio.Model.UserUnitModel>();


        //userUnitIdは武器自体を持っている人の値を取得する
        public Dictionary<int, int> UnitWeaponList { get { return userWeapon.UnitWeaponList; } }

        /// <summary>
        /// Holds the weapon, unit-weapon, skill and status data that the weapon lookups and the
        /// weapon Update and Remove overloads work through.
        /// </summary>
        private UserWeapon userWeapon = new UserWeapon();

        //DefaultIdじゃなくて、UserWeaponIdで指定してくるように
        public Dictionary<int, UserWeaponModel> UserWeaponList { get { return userWeapon.UserWeaponList; } }

        //UnitID
        public UserWeaponModel FindUnitWeapon(int unit_id, int default_weapon_id)
        {
            //1.武器自体を持っていない場合は、初期武器の情報を返す
            //2.初期武器と現在使用中の武器が異なる場合は、現在使用中の武器の情報を返す
            //3.初期武器と現在使用中の武器が同じ場合は、初期武器の情報を返す
            return userWeapon.FindUnitWeapon(unit_id, default_weapon_id);
        }

        //DefaultWeaponがもっているdefaultIdを畳み込む
        //DefaultIDでしか参照できないものはInventoryの表記のために存在する。
        //戦闘など、ユニットの武器の情報を取得するときは、UnitWeaponのDefaultIDで取得する必要がある。
        //DefaultWeaponId
        public UserWeaponModel FindDefaultWeapon(int weapon_id) => userWeapon.FindDefaultWeapon(weapon_id);

        //UserWeaponId user_weapon_id
        public UserWeaponModel FindWeapon(int user_weapon_id) => userWeapon.FindWeapon(user_weapon_id);

        public IEnumerable<UserWeaponStatusModel> FindWeaponStatus(int user_weapon_id) => userWeapon.FindWeaponStatus(user_weapon_id);

        public IEnumerable<UserWeaponSkillModel> FindWeaponSkill(int user_weapon_id) => userWeapon.FindWeaponSkill(user_weapon_id);

        /// <summary>
        /// True once the count reaches the cap, not only when it passes it. With the base cap of
        /// 100, exactly 100 counted weapons already counts as over.
        /// </summary>
        public bool IsWeaponOver => this.MaxWeaponCount <= WeaponCount;

        /// <summary>
        /// Subtracts the number of unit-weapon entries from the total number of weapons. For
        /// example, 120 weapons with 20 unit-weapon entries give 100.
        /// </summary>
        public int WeaponCount => UserWeaponList.Count - UnitWeaponList.Count;

        public int MaxWeaponCount
        {
            get
            {
                // Null or empty limit data yields the base cap of 100.
                if (userItem.ItemWeaponLimit.IsNullOrNotAny())
                {
                    return 100; // default
                }
                // Adds 10 per unit of weapon-limit item, summed over all entries. Amounts of 1 and
                // 2 give 100 + 10 * 3 = 130.
                return 100 + 10 * userItem.ItemWeaponLimit.Select(kvp => kvp.Value.amount).Sum();
            }
        }

        /// <summary>
        /// Keyed by QuestId and filled by the quest Update overloads. The read-only view keeps
        /// callers from adding entries.
        /// </summary>
        private Dictionary<int, UserQuestModel> userQuestList = new Dictionary<int, UserQuestModel>();
        public IReadOnlyDictionary<int, UserQuestModel> UserQuestList { get { return userQuestList; } }

        /// <summary>
        /// Created in Load. The count Update overloads dereference it, so they need Load to have
        /// run.
        /// </summary>
        public UserCountList UserCountList { get; private set; }

        public UserAchievementList UserAchievementList { get; private set; }



        private Dictionary<int, UserBoardModel> userBoardList = new Dictionary<int, UserBoardModel>();
        public Dictionary<int, UserBoardModel> UserBoardList { get { return userBoardList; } }

        public UserExpedition UserExpedition { get; private set; } = new UserExpedition();

        public UserEventList UserEventList { get; private set; }

        public UserArchive UserArchive { get; private set; } = new UserArchive();

        public UserSubscription UserSubscription { get; private set; } = new UserSubscription();

        public Model.UserUnitModel FindUnit(int unit_id)
        {
            // Id 0 returns null without a lookup. An unknown id also gives null, because
            // TryGetValue leaves ret null.
            if (unit_id == 0) return null;

            Model.UserUnitModel ret = null;
            UserUnitList.TryGetValue(unit_id, out ret);
            return ret;


        }

        public bool IsHaveUnit(int unit_id)
        {
            return UserUnitList.ContainsKey(unit_id);
        }

        public bool IsHaveCharacter(int character_id)
        {
            // Scans every owned unit and returns true as soon as one unit's character matches, so
            // the cost grows with the number of units.
            return Instance.UserUnitList.Values.Any(u => u.Character.character_id == character_id);
        }

        //ボードを取得する。
        public Model.UserBoardModel FindBoard(int board_id)
        {
            // An empty dictionary returns null early. A missing id returns null through
            // TryGetValue.
            if (userBoardList.IsNullOrNotAny())
            {
                return null;
            }

            Model.UserBoardModel ret = null;
            UserBoardList.TryGetValue(board_id, out ret);
            return ret;

        }

        //ボードの作成をおこなう
        public Model.UserBoardModel FindOrCreateBoard(int board_id)
        {
            Model.UserBoardModel ret = FindBoard(board_id);
            // A missing board is created with both progress values at 0 and stored, so later
            // lookups return that same object.
            if (ret == null)
            {
                ret = new Model.UserBoardModel(board_id, 0, 0);
                UserBoardList.Add(board_id, ret);
            }
            return ret;
        }

        public Model.UserCharacterFriendlyModel FindFriendly(int friendly_id)
        {
            Model.UserCharacterFriendlyModel ret = null;
            // Keyed by FriendlyId and filled by the friendliness Update overload. An unknown id
            // returns null.
            UserFriendlyList.TryGetValue(friendly_id, out ret);
            return ret;
        }

        public int ItemCount(int item_id)
        {
            // Goes through FindItem rather than the InTerm-based Item dictionary. An id with no
            // model returns 0.
            Model.ItemModel model = FindItem(item_id);
            if (model != null)
                return model.amount;

            return 0;
        }

        public Dictionary<int, Jallalio.Model.DeckModel> UserDeckList { get; private set; }
            = new Dictionary<int, Jallalio.Model.DeckModel>();


        public Dictionary<int, UserHomeBackgroundModel> HomeBGList { get; private set; }
            = new Dictionary<int, UserHomeBackgroundModel>();

        public bool HasHomeBackground(int backgroundId)
        {
            if (!HomeBGList.ContainsKey(backgroundId))
            {
                return false;
            }
            return true;
        }

        public Dictionary<int, UserCharacterFriendlyModel> UserFriendlyList { get; private set; }
            = new Dictionary<int, UserCharacterFriendlyModel>();




        /// <summary>
        /// リソースの種類ごとの所持数量を取得する
        /// </summary>
        public int GetResourceValue(ResourceType resourceType, int resourceId)
        {
            // Crystal reports paid plus free. Item reads the InTerm-based dictionary, and an id
            // missing from it counts as 0. Any other resource type falls through to 0.
            switch (resourceType)
            {
                case ResourceType.Crystal:
                    return CrystalTotal.Value;
                case ResourceType.Gold:
                    return Gold.Value;
                case ResourceType.FriendPoint:
                    return FriendPoint.Value;
                case ResourceType.Item:
                    if (!Item.ContainsKey(resourceId))
                    {
                        return 0;
                    }
                    return Item[resourceId].amount;
            }
            return 0;
        }

        /// <summary>
        /// ユーザーのデータをロードする
        /// </summary>
        public IObservable<Unit> Load()
        {
            // A call after a successful load completes immediately with one Unit and makes no
            // network request.
            if (Loaded == true)
            {
                return Observable.ReturnUnit();
            }

            // The helper models are replaced before the request starts because the Update
            // overloads below dereference UserLv, userStamina, UserTutorial, UserCountList,
            // UserAchievementList and UserTutorialHowToPlay.
            onResetDisposables = new CompositeDisposable();

            UserLv = new Model.UserLv();
            userStamina = new Model.UserStamina();
            UserTutorial = new Model.UserTutorial();
            UserTutorialHowToPlay = new Model.UserTutorialHowToPlay();
            UserCountList = new Jallalio.UserCountList();
            this.UserAchievementList = new UserAchievementList();
            UserEventList = new Model.UserEventList();

            // Observable.Create defers the work, so nothing is requested until something
            // subscribes, and each subscription starts its own split load. Disposing the outer
            // subscription disposes the inner one returned here.
            return Observable.Create<Unit>(observer =>
            {
                //初期化を行うスクリプト

                return Jallalio.Networking.LoadSplit.Load().Subscribe(res =>
                {
                    // Any exception from an Update, such as an unsupported worker type, ends the
                    // load through OnError. Tables applied before the failure stay applied, and
                    // Loaded stays false.
                    try
                    {
                        // TUser
                        Update(res.TUser);

                        // TUserBackground
                        Update(res.TUserBackgroundList);

                        // TUserWorker
                        Update(res.TUserWorkerList);

                        // TUserCrystal
                        Update(res.TUserCrystal);

                        // TUserItem
                        Update(res.TUserItemList);

                        // TUserUnitWeapon
                        Update(res.TUserUnitWeaponList);

                        // TUseruUnit
                        var t_user_unit_list = res.TUserUnitList;
                        Update(t_user_unit_list);

                        // TUserDeck
                        Update(res.TUserDeckList);

                        // TUserQuest
                        Update(res.TUserQuestList);

                        //TUserQuestStatusの更新
                        Update(res.TUserQuestStatus);

                        // TUserWeapon
                        Update(res.TUserWeaponList);

                        // TUserWeaponSkill
                        Update(res.TUserWeaponSkillList);

                        // TUserWeaponStatus
                        Update(res.TUserWeaponStatusList);

                        // TUserRecipe
                        Update(res.TUserRecipeList);

                        // TUserCount
                        Update(res.TUserCountList);



                        // TUserBoard
                        Update(res.TUserBoardList);

                        // TUserCharacterFriendly
                        Update(res.TUserCharacterFriendlyList);



                        // TUserSpy,TUserSpyPlaying
                        Update(res.TUserSpyList, res.TUserSpyPlayingList);

                        //TUserArchive
                        Update(res.TUserArchiveList);

                        //TUserTips
                        Update(res.TUserTipsList);

                        //サプスクリプション情報
                        Update(res.TUserSubscriptionList);

                        //TUserTutorialHowToPlay
                        Update(res.TUserTutorialHowToPlayList);
                    }
                    catch (Exception e)
                    {
                        observer.OnError(e);
                        return;
                    }

                    // Reached only after every table has been applied.
                    AppsflyerManager.Instance.TrackLoggin();

                    Loaded = true;//これが、ユーザーデータを読み込み終えた後にTrueにすることで、ユーザーデータを作成し終えたときに行いたい処理を、そのままつなげることができる
                    // Emits a single Unit and then completes, so subscribers can chain work that
                    // needs the loaded data.
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                },

                error =>
                {
                    // Network errors are passed through as they are and also leave Loaded false,
                    // so a later Load call tries again.
                    observer.OnError(error);
                });
            });
        }


        public void Update(TUser t_user)
        {
            // A null row is ignored, which lets UpdateResource pass results that carry no user
            // row.
            if (t_user == null) return;

            ViewUserID = t_user.ViewUserId;
            UserID = t_user.UserId;
            userName.Value = t_user.Name;
            gold.Value = t_user.Gold;
            friendPoint.Value = t_user.FriendPoint;
            homeUnitIdOne.Value = t_user.HomeUnitId1;
            homeUnitIdTwo.Value = t_user.HomeUnitId2;
            friendUnitId.Value = t_user.FriendUnitId;
            AccountRelationId = t_user.AcountRelationId;
            homeBgId.Value = t_user.HomeBackgroundId;
            userComment.Value = t_user.Comment;

            // UserLv must already exist, so this overload needs Load to have created it.
            UserLv.Update(t_user.Exp);

            //チュートリアルのステータス、終了時間更新
            UserTutorial.UpdateTutorialStatus(t_user.TutorialStatus);
            UserTutorial.UpdateTutorialEndedAt(t_user.TutorialEndAt);

            //最終ログイン時間の更新
            DateTime dateTime;
            // A last-login string that cannot be parsed leaves the previous value in place.
            if (DateTime.TryParse(t_user.LastLogin, out dateTime))
            {
                lastLogin.Value = dateTime;
            }

        }

        public void Update(TUserWorker t_user_worker)
        {
            if (t_user_worker == null) return;

            // Only worker type 1, stamina, is handled. Any other type throws, and during Load that
            // becomes OnError.
            if (t_user_worker.WorkerType == 1)
            {//スタミナ
                userStamina.Update(t_user_worker);
            }
            else
            {
                throw new NotImplementedException("対応していないworkerType " + t_user_worker.WorkerType);
            }
        }

        public void Update(IEnumerable<TUserWorker> t_user_worker_list)
        {
            // The list itself must not be null. Single null rows are skipped by the single-row
            // overload.
            foreach (var t_user_worker in t_user_worker_list)
            {
                Update(t_user_worker);
            }
        }

        //対応するプレイヤーのクエストのステータスをアップデートする
        //これを使ってクエストのノードを解放する
        //クエスト自体が他のクエストに影響を及ぼす
        // クエストリターン可能回数の上限値は`TUserCount`の`quest_return_max_count`から参照.
        // クエストリターンの移動後の現在地はUserCountから取る
        public void Update(TUserQuestStatus t_user_quest_status)
        {
            // Hands the status to QuestReturn only. Nothing is stored in this class.
            QuestReturn.Instance.Check(t_user_quest_status);
        }

        public void Update(IEnumerable<TUserQuest> t_user_quest_list)
        {
            // Upserts by QuestId. If one list repeats an id, the later row updates the model that
            // was created earlier in the same loop.
            foreach (var TUserQuest in t_user_quest_list)
            {
                if (userQuestList.ContainsKey(TUserQuest.QuestId))
                {
                    userQuestList[TUserQuest.QuestId].Update(TUserQuest);
                }
                else
                {
                    userQuestList.Add(TUserQuest.QuestId, new UserQuestModel(TUserQuest));
                }
            }
        }

        public void Update(TUserQuest t_user_quest)
        {
            // Same upsert for one row. The row is not null-checked, so a null row throws on
            // QuestId.
            if (userQuestList.ContainsKey(t_user_quest.QuestId))
            {
                userQuestList[t_user_quest.QuestId].Update(t_user_quest);
            }
            else
            {
                userQuestList.Add(t_user_quest.QuestId, new UserQuestModel(t_user_quest));
            }
        }


        public void Update(TUserCrystal t_user_crystal)
        {
            if (t_user_crystal == null) return;

            // Free is set before paid. Subscribers to CrystalTotal can see an intermediate sum
            // made of the new free amount and the old paid amount before the final total.
            crystalFree.Value = t_user_crystal.AmountFree;
            crystalPay.Value = t_user_crystal.AmountPayment;
        }

        /// <summary>
        /// Each row is passed to userItem.Update in list order.
        /// </summary>
        public void Update(IEnumerable<TUserItem> t_user_item_list) =>
            t_user_item_list.ForEach(t_user_item => userItem.Update(t_user_item));


        public void Update(IEnumerable<TUserCount> t_user_count_list)
        {
            this.UserCountList.Update(t_user_count_list);
        }

        public void Update(TUserCount t_user_count)
        {
            this.UserCountList.Update(t_user_count);
        }

        public void Update(IEnumerable<TUserUnit> t_user_unit_list)
        {
            t_user_unit_list.ForEach(user_unit =>
            {
                Model.UserUnitModel model = null;
                // The lookup uses the row's UnitId, while a new model is stored under its own
                // UnitID property.
                UserUnitList.TryGetValue(user_unit.UnitId, out model);

                if (model != null)
                {
                    model.Update(user_unit);
                }
                else
                {
                    model = new Model.UserUnitModel(user_unit);

                    UserUnitList.Add(model.UnitID, model);
                }
            });
        }

        public void Update(IEnumerable<ResponseEquip.Types.Deleted> deleted_list)
        {
            // A null or empty list returns early. For each deleted entry, the unit's entry is
            // removed through the UnitWeaponList property.
            if (deleted_list.IsNullOrNotAny()) return;
            deleted_list.ForEach(deleted =>
            {
                var key = deleted.UnitId;
                var value = -1;
                UnitWeaponList.TryGetValue(key, out value);
                if (value != -1)
                {
                    UnitWeaponList.Remove(key);
                }
            });
        }

        public void Update(IEnumerable<TUserDeck> t_user_deck_list)
        {
            // Upserts decks by DeckNo. The single-row overload below applies the same rule.
            t_user_deck_list.ForEach(user_deck =>
            {
                Model.DeckModel model = null;
                UserDeckList.TryGetValue(user_deck.DeckNo, out model);

                if (model != null)
                {
                    model.Update(user_deck);
                }
                else
                {
                    model = new Model.DeckModel(user_deck);

                    UserDeckList.Add(user_deck.DeckNo, model);
                }
            });
        }

        public void Update(TUserDeck t_user_deck)
        {
            Model.DeckModel deck = null;
            UserDeckList.TryGetValue(t_user_deck.DeckNo, out deck);

            if (deck != null)
            {
                deck.Update(t_user_deck);
            }
            else
            {
                deck = new Model.DeckModel(t_user_deck);

                UserDeckList.Add(t_user_deck.DeckNo, deck);
            }
        }

        public void Update(IEnumerable<TUserRecipe> t_user_recipe_list)
        {
            // The first call builds the list from these rows, and later calls merge into it.
            // FindRecipe depends on this first call.
            if (UserRecipeList == null)
            {
                UserRecipeList = new Model.UserRecipeList(t_user_recipe_list);
            }
            else
            {
                UserRecipeList.Update(t_user_recipe_list);
            }
        }

        public void Update(IEnumerable<TUserUnitWeapon> t_user_unit_weapon_list) =>
            t_user_unit_weapon_list.ForEach(t_user_unit_weapon => userWeapon.Update(t_user_unit_weapon));

        public void Update(IEnumerable<TUserWeapon> t_user_weapon_list) =>
            t_user_weapon_list.ForEach(t_user_weapon => userWeapon.Update(t_user_weapon));

        public void Remove(IEnumerable<TUserWeapon> t_user_weapon_list)
        {
            // A null or empty list is ignored. Otherwise each row is removed from userWeapon.
            if (t_user_weapon_list.IsNullOrNotAny()) return;
            t_user_weapon_list.ForEach(t_user_weapon => userWeapon.Remove(t_user_weapon));
        }

        public void Update(IEnumerable<TUserWeaponSkill> t_user_weapon_skill_list)
        {
            // The skill and status overloads skip a null or empty list and otherwise pass each row
            // to userWeapon.
            if (!t_user_weapon_skill_list.IsNullOrNotAny())
                t_user_weapon_skill_list.ForEach(elem => userWeapon.Update(elem));
        }

        public void Remove(IEnumerable<TUserWeaponSkill> t_user_weapon_skill_list)
        {
            if (!t_user_weapon_skill_list.IsNullOrNotAny())
                t_user_weapon_skill_list.ForEach(elem => userWeapon.Remove(elem));
        }

        public void Update(IEnumerable<TUserWeaponStatus> t_user_weapon_status_list)
        {
            if (!t_user_weapon_status_list.IsNullOrNotAny())
                t_user_weapon_status_list.ForEach(elem => userWeapon.Update(elem));
        }

        public void Remove(IEnumerable<TUserWeaponStatus> t_user_weapon_status_list)
        {
            if (!t_user_weapon_status_list.IsNullOrNotAny())
                t_user_weapon_status_list.ForEach(elem => userWeapon.Remove(elem));
        }

        public void Update(IEnumerable<TUserBoard> t_user_board_list)
        {
            t_user_board_list.ForEach(t_user_board =>
            {
                Model.UserBoardModel model = null;
                // Boards are keyed by the row's UnitId, the same key that FindBoard and
                // FindOrCreateBoard take as board_id.
                userBoardList.TryGetValue(t_user_board.UnitId, out model);

                if (model != null)
                {
                    model.Update(t_user_board.Progress1, t_user_board.Progress2);
                }
                else
                {
                    model = new Model.UserBoardModel(t_user_board.UnitId, t_user_board.Progress1, t_user_board.Progress2);

                    userBoardList.Add(t_user_board.UnitId, model);
                }
            });
        }

        public void Update(TUserBoard t_user_board)
        {
            Model.UserBoardModel model = null;
            userBoardList.TryGetValue(t_user_board.UnitId, out model);

            if (model != null)
            {
                model.Update(t_user_board.Progress1, t_user_board.Progress2);
            }
            else
            {
                model = new Model.UserBoardModel(t_user_board.UnitId, t_user_board.Progress1, t_user_board.Progress2);

                userBoardList.Add(t_user_board.UnitId, model);
            }
        }

        /// <summary>
        /// The achievement overloads hand their rows to UserAchievementList, which Load creates, so
        /// they need Load to have run.
        /// </summary>
        public void Update(IEnumerable<TUserAchievement> t_user_achievement_list) =>
            this.UserAchievementList.Update(t_user_achievement_list);

        public void Update(IEnumerable<TUserAchievementDaily> t_user_achievement_daily_list) =>
            this.UserAchievementList.Update(t_user_achievement_daily_list);

        public void Update(IEnumerable<TUserAchievementWeekly> t_user_achievement_weekly_list) =>
            this.UserAchievementList.Update(t_user_achievement_weekly_list);

        public void Update(IEnumerable<ResponseGetList.Types.UserConditionCount> user_condition_count_list) =>
            this.UserAchievementList.Update(user_condition_count_list);

        //プレイヤーの持っている好感度のリストを取得する。
        public void Update(IEnumerable<TUserCharacterFriendly> t_user_character_friendly_list)
        {
            // Upserts by FriendlyId. An existing model gets the new level, maximum level and
            // experience, and a new model is created with the same three values.
            t_user_character_friendly_list.ForEach(friendly =>
            {
                Model.UserCharacterFriendlyModel model = null;
                UserFriendlyList.TryGetValue(friendly.FriendlyId, out model);
                if (model != null)
                {
                    model.Update(friendly.Lv,
                                 friendly.MaxLv,
                                 friendly.Exp);
                }
                else
                {
                    model = new Model.UserCharacterFriendlyModel(
                            friendly.FriendlyId,
                            friendly.Lv,
                            friendly.MaxLv,
                            friendly.Exp);
                    UserFriendlyList.Add(friendly.FriendlyId, model);
                }
            });

        }

        /// <summary>
        /// The two spy overloads differ only in the isRemove flag. This one passes true and is the
        /// one Load uses, while UpdateTargetOnly passes false.
        /// </summary>
        public void Update(IEnumerable<TUserSpy> t_user_spy_list, IEnumerable<TUserSpyPlaying> t_user_spy_playing_list) =>
            this.UserExpedition.Update(t_user_spy_list, t_user_spy_playing_list, isRemove: true);

        public void UpdateTargetOnly(IEnumerable<TUserSpy> t_user_spy_list, IEnumerable<TUserSpyPlaying> t_user_spy_playing_list) =>
            this.UserExpedition.Update(t_user_spy_list, t_user_spy_playing_list, isRemove: false);

        /// <summary>
        /// Passes today's current and maximum spy counts to UserExpedition.
        /// </summary>
        public void UpdateSpyToday(int current_count, int max_count) =>
            this.UserExpedition.Update(current_count, max_count);

        /// <summary>
        /// UserEventList is created in Load, so both event overloads need Load to have run.
        /// </summary>
        public void Update(IEnumerable<TUserEvent> t_user_event_list) =>
            UserEventList.Update(t_user_event_list);

        public void Update(TUserEvent t_user_event) =>
            UserEventList.Update(t_user_event);

        public void Update(IEnumerable<TUserBackground> t_user_background_list)
            => t_user_background_list.ForEach(t => Update(t));

        public void Update(TUserBackground t_user_background)
        {
            // Upserts backgrounds by BackgroundId. HasHomeBackground checks the keys written here.
            if (!HomeBGList.ContainsKey(t_user_background.BackgroundId))
            {
                HomeBGList.Add(t_user_background.BackgroundId, new UserHomeBackgroundModel(t_user_background));
            }
            else
            {
                HomeBGList[t_user_background.BackgroundId].Update(t_user_background);
            }
        }

        /// <summary>
        /// 圖鑑情報を更新する(Dictionaryではなく、arrayのように操作)
        /// </summary>
        /// <param name="t_user_archive_list"></param>
        public void Update(IEnumerable<TUserArchive> t_user_archive_list)
        {
            // UserArchive is recreated if it is null before the empty check, so the property is
            // not null after any call. A null or empty list then changes nothing.
            if (UserArchive == null)
            {
                UserArchive = new UserArchive();
            }

            if (t_user_archive_list.IsNullOrNotAny())
            {
                return;
            }

            UserArchive.Update(t_user_archive_list);
        }

        public void Update(TUserArchive t_user_archive)
        {
            if (UserArchive == null)
            {
                UserArchive = new UserArchive();
            }
            // Same rule for one row: the archive exists afterwards, and a null row changes
            // nothing.
            if (t_user_archive == null)
            {
                return;
            }

            UserArchive.Update(t_user_archive);
        }

        public void Update(IEnumerable<TUserTips> t_user_tips_list)
        {
            // Adds each TipsId that is not yet present, so loading the same rows again adds no
            // duplicates.
            foreach (var res_tips in t_user_tips_list)
            {
                if (!alreadyShowTipsIdList.Contains(res_tips.TipsId))
                {
                    alreadyShowTipsIdList.Add(res_tips.TipsId);
                }
            }
        }

        public void Update(IEnumerable<TUserSubscription> t_user_subscription_list)
        {
            // Applies only the row with the latest ExpirationAt that parses. Rows expiring on day
            // 1 and day 5 leave the day 5 row, equal times keep the earlier row because the
            // comparison is strict, and rows that do not parse are skipped.
            Tuple<DateTime, TUserSubscription> latest_time_pair = null;

            foreach (var t_user_subscription in t_user_subscription_list)
            {
                DateTime expirationAt;
                // 最も遅いExpirationAtのTクラスを保持
                if (DateTime.TryParse(t_user_subscription.ExpirationAt, out expirationAt))
                {
                    if (latest_time_pair == null)
                    {
                        latest_time_pair = new Tuple<DateTime, TUserSubscription>(expirationAt, t_user_subscription);
                    }
                    else if (latest_time_pair.Item1 < expirationAt)
                    {
                        latest_time_pair = new Tuple<DateTime, TUserSubscription>(expirationAt, t_user_subscription);
                    }
                }
            }

            // If no row parses, or the list is empty, UserSubscription is left unchanged.
            if (latest_time_pair != null)
            {
                UserSubscription.Update(latest_time_pair.Item2);
            }
        }

        public void Update(IEnumerable<TUserTutorialHowToPlay> t_user_tutorial_how_to_play_list)
        {
            // UserTutorialHowToPlay is created in Load, so both overloads need Load to have run.
            UserTutorialHowToPlay.Update(t_user_tutorial_how_to_play_list);
        }


        public void Update(TUserTutorialHowToPlay t_user_tutorial_how_to_play)
        {
            UserTutorialHowToPlay.Update(t_user_tutorial_how_to_play);
        }


        /// <summary>
        /// かなり汎用的に使うことを期待しているupdateレスポンス情報から情報を更新する
        /// </summary>
        /// <param name="result"></param>
        public void UpdateResource(UpdateResourceResult result)
        {
            // A null result is ignored. Unlike Load, this path also applies event rows, and it
            // leaves decks, quests, boards, friendliness, spies, archive, tips, subscriptions and
            // unit weapons as they are.
            if (result == null) return;

            // TUser
            Update(result.TUser);

            // TUserBackground
            Update(result.TUserBackgroundList);

            // TUserCount
            Update(result.TUserCountList);

            // TUserCrystal
            Update(result.TUserCrystal);

            // TUserEvent
            Update(result.TUserEventList);

            // TUserItem
            Update(result.TUserItemList);

            // TUserRecipe
            Update(result.TUserRecipeList);

            // TUserUnit
            Update(result.TUserUnitList);

            // TUserWeapon
            Update(result.TUserWeaponList);

            // TUserWeaponStatus
            Update(result.TUserWeaponStatusList);

            // TUserWeaponSkill
            Update(result.TUserWeaponSkillList);

            // TUserWorker
            Update(result.TUserWorker);
        }

        /// <summary>
        /// None of these three values is set by Load. They change only through these setters.
        /// </summary>
        public void UpdateExistsFriendInvited(bool flag)
        {
            existsFriendInvited.Value = flag;
        }

        public void UpdatePresentCount(int count)
        {
            presentCount.Value = count;
        }

        public void UpdateExistNewInfo(int count)
        {
            newInfoCount.Value = count;
        }

        //================================================================

        public void Dispose()
        {
            // The null checks cover disposing an instance that never loaded, because these models
            // are created in Load.
            if (UserLv != null)
            {
                UserLv.Dispose();
            }

            if (userStamina != null)
            {
                userStamina.Dispose();
            }

            UserTutorial?.DisposeSafe();
            // The reactive properties are set up by field initializers, so they exist even if Load
            // never ran.
            userName.Dispose();
            crystalPay.Dispose();
            crystalFree.Dispose();
            gold.Dispose();
            homeUnitIdOne.Dispose();
            homeUnitIdTwo.Dispose();
            homeBgId.Dispose();
            userComment.Dispose();
            friendUnitId.Dispose();
            friendPoint.Dispose();
            lastLogin.Dispose();
            tutorialStatus.Dispose();
            presentCount.Dispose();
            existsFriendInvited.Dispose();
            UserEventList.DisposeSafe();
            newInfoCount.DisposeSafe();

            // Present only after Load has run at least once.
            if (onResetDisposables != null)
            {
                onResetDisposables.Dispose();
            }
        }
    }
}
