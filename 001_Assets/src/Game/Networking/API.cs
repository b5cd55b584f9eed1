using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Google.Protobuf;
using Jallalio;
using Jallalio.Master;

namespace Jallalio.Networking
{
    public class API : MonoBehaviour
    {
        /// <summary>
        /// レスポンスで受け取ったトークン（次回のリクエストで送信するため格納しておく）
        /// </summary>
        public static string LatestResponseToken;

        /// <summary>
        /// 最近レスポンスで受け取ったSQLiteバージョン
        /// </summary>
        public static int LatestSQLiteVersion = 0;

        /// <summary>
        /// リクエスト実行用のキュー
        /// </summary>
        private static readonly Queue<IRequestObject> queue = new Queue<IRequestObject>();

        /// <summary>
        /// 解析中フラグ 処理が完了したらセットし直す
        /// </summary>
        private static bool sharedRunning = false;


        /// <summary>
        /// インスタンス作成
        /// </summary>
        static API()
        {
            GameObject obj = new GameObject();
            obj.name = "API";
            obj.AddComponent<API>();
            GameObject.DontDestroyOnLoad(obj);
        }

        /// <summary>
        /// ショップで商品を購入する
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Shop.ResponseBuy> ShopBuy(int shop_id, int item_index, int count, bool isExchangeCrystal)
        {
            var url = Environment.GameServerURLRoot + "shop/buy";

            var rawRequest = new Spy.Shop.RequestBuy()
            {
                ShopId = shop_id,
                ItemIndex = item_index,
                Count = count,
                IsExchangeCrystal = isExchangeCrystal
            };

            var request = new RequestObject<Spy.Shop.ResponseBuy>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Shop.ResponseBuy.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ショップ商品リストを返す
        /// </summary>
        public static RequestObject<Spy.Shop.ResponseItemList> ShopItems(int shop_id)
        {
            var url = Environment.GameServerURLRoot + "shop/item_list";

            var rawRequest = new Spy.Shop.RequestItemList()
            {
                ShopId = shop_id
            };

            var request = new RequestObject<Spy.Shop.ResponseItemList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Shop.ResponseItemList.Parser.ParseFrom(data); });

            return request;
        }
        
        /// <summary>
        /// ショップのリストを返す
        /// </summary>
        public static RequestObject<Spy.Shop.ResponseList> ShopList()
        {
            var url = Environment.GameServerURLRoot + "shop/list";

            var rawRequest = new Spy.Shop.RequestList()
            {
            };

            var request = new RequestObject<Spy.Shop.ResponseList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Shop.ResponseList.Parser.ParseFrom(data); });

            return request;
        }
        
        /// <summary>
        /// [Android]購入キャンセル申請
        /// </summary>
        /// <returns></returns>
        public static RequestObject<Spy.Billing.ResponseCancelAndroid> BillingRequestCancelAndroid(int id)
        {
            var url = Environment.GameServerURLRoot + "billing/cancel_android";

            var rawRequest = new Spy.Billing.RequestCancelAndroid()
            {
                Id = id
            };

            var request = new RequestObject<Spy.Billing.ResponseCancelAndroid>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseCancelAndroid.Parser.ParseFrom(data); });

            return request;
        }
            
        /// <summary>
        /// [iOS]購入キャンセル申請
        /// </summary>
        /// <returns></returns>
        public static RequestObject<Spy.Billing.ResponseCancelAndroid> BillingRequestCancelIOS(int id)
        {
            var url = Environment.GameServerURLRoot + "billing/cancel_ios";

            var rawRequest = new Spy.Billing.RequestCancelIos()
            {
                Id = id
            };

            var request = new RequestObject<Spy.Billing.ResponseCancelAndroid>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseCancelAndroid.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// [Android]課金リクエスト申請
        /// </summary>
        public static RequestObject<Spy.Billing.ResponseChargeAndroid> BillingRequestChargeAndroid(int id, string procut_id, string signed_data, string signature, bool retryFlag)
        {
            var url = Environment.GameServerURLRoot + "billing/charge_android";

            var rawRequest = new Spy.Billing.RequestChargeAndroid()
            {
                Id = id,
                ProductId = procut_id,
                SignedData = signed_data,
                Signature = signature,
                RetryFlag = retryFlag ? 1 : 0, // リトライフラグ
            };

            var request = new RequestObject<Spy.Billing.ResponseChargeAndroid>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseChargeAndroid.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// [iOS]課金リクエスト申請
        /// </summary>
        public static RequestObject<Spy.Billing.ResponseChargeIos> BillingRequestChargeIOS(int id, string receipt, string product_id, long transaction_id, bool retryFlag)
        {
            var url = Environment.GameServerURLRoot + "billing/charge_ios";

            var rawRequest = new Spy.Billing.RequestChargeIos()
            {
                Id = id,
                Receipt = receipt,
                ProductId = product_id,
                TransactionId = transaction_id,
                RetryFlag = retryFlag ? 1 : 0, // リトライフラグ
            };

            var request = new RequestObject<Spy.Billing.ResponseChargeIos>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseChargeIos.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// [Android]課金確定申請
        /// </summary>
        public static RequestObject<Spy.Billing.ResponseConfirmAndroid> BillingConfirmAndroid(string pricing_code)
        {
            var url = Environment.GameServerURLRoot + "billing/confirm_android";

            var rawRequest = new Spy.Billing.RequestConfirmAndroid()
            {
                PricingCode = pricing_code
            };

            var request = new RequestObject<Spy.Billing.ResponseConfirmAndroid>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseConfirmAndroid.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// [iOS]課金確定申請
        /// </summary>
        public static RequestObject<Spy.Billing.ResponseConfirmIos> BillingConfirmIOS(string pricing_code)
        {
            var url = Environment.GameServerURLRoot + "billing/confirm_ios";

            var rawRequest = new Spy.Billing.RequestConfirmIos()
            {
                PricingCode = pricing_code
            };

            var request = new RequestObject<Spy.Billing.ResponseConfirmIos>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseConfirmIos.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 生年月日の登録※初回のみ
        /// </summary>
        public static RequestObject<Spy.Billing.ResponseRegistBirthday> BillingRegisterBirthday(int birthday)
        {
            var url = Environment.GameServerURLRoot + "billing/regist_birthday";

            var rawRequest = new Spy.Billing.RequestRegistBirthday()
            {
                Birthday = birthday
            };

            var request = new RequestObject<Spy.Billing.ResponseRegistBirthday>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseRegistBirthday.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        ///  Billingに必要な情報を返す
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Billing.ResponseTop> BillingTop()
        {
            var url = Environment.GameServerURLRoot + "billing/top";

            var rawRequest = new Spy.Billing.RequestTop()
            {

            };

            var request = new RequestObject<Spy.Billing.ResponseTop>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Billing.ResponseTop.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドリクエストを送る
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseInvite> FriendListInvite(int targetUserId)
        {
            var url = Environment.GameServerURLRoot + "friend/invite";

            var rawRequest = new Spy.Friend.RequestInvite()
            {
                TargetUserId = targetUserId,
            };

            var request = new RequestObject<Spy.Friend.ResponseInvite>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseInvite.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 指定したユーザを検索し、詳細情報を返す
        /// </summary>
        public static RequestObject<Spy.Friend.ResponseSearch> FriendSearch(int targetViewUserId)
        {
            var url = Environment.GameServerURLRoot + "friend/search";

            var rawRequest = new Spy.Friend.RequestSearch()
            {
                ViewUserId = targetViewUserId,
            };

            var request = new RequestObject<Spy.Friend.ResponseSearch>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseSearch.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドリクエストを承認する
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseOkInvite> FriendListOkInvite(int targetUserId)
        {
            var url = Environment.GameServerURLRoot + "friend/ok_invite";

            var rawRequest = new Spy.Friend.RequestOkInvite()
            {
                TargetUserId = targetUserId,
            };

            var request = new RequestObject<Spy.Friend.ResponseOkInvite>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseOkInvite.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドリクエストを拒否する
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseNgInvite> FriendListNgInvite(int targetUserId)
        {
            var url = Environment.GameServerURLRoot + "friend/ng_invite";

            var rawRequest = new Spy.Friend.RequestNgInvite()
            {
                TargetUserId = targetUserId,
            };

            var request = new RequestObject<Spy.Friend.ResponseNgInvite>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseNgInvite.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドを解除する
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseDelete> FriendListDelete(int targetUserId)
        {
            var url = Environment.GameServerURLRoot + "friend/delete";

            var rawRequest = new Spy.Friend.RequestDelete()
            {
                TargetUserId = targetUserId,
            };

            var request = new RequestObject<Spy.Friend.ResponseDelete>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseDelete.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドリクエストを取り消す
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseCancelInvite> FriendListCancelInvite(int targetUserId)
        {
            var url = Environment.GameServerURLRoot + "friend/cancel_invite";

            var rawRequest = new Spy.Friend.RequestCancelInvite()
            {
                TargetUserId = targetUserId,
            };

            var request = new RequestObject<Spy.Friend.ResponseCancelInvite>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseCancelInvite.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドリストを取得する
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseGetList> FriendListGetList(FriendGetListListType listType, List<int> excludeUserIdList)
        {
            var url = Environment.GameServerURLRoot + "friend/get_list";

            var rawRequest = new Spy.Friend.RequestGetList()
            {
                ListType = (int)listType,
            };
            if (excludeUserIdList != null)
            {
                rawRequest.ExcludeUserIdList.AddRange(excludeUserIdList);
            }

            var request = new RequestObject<Spy.Friend.ResponseGetList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseGetList.Parser.ParseFrom(data); });

            return request;
        }
        /// <summary>
        /// フレンド画面のTop
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Friend.ResponseTop> FriendListTop()
        {
            var url = Environment.GameServerURLRoot + "friend/top";

            var rawRequest = new Spy.Friend.RequestTop()
            {
                
            };

            var request = new RequestObject<Spy.Friend.ResponseTop>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Friend.ResponseTop.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// チェック処理を行う。マスタの更新確認などを行い、続行か、リトライか、ストアでのアプリ更新
        /// </summary>
        public static RequestObject<Spy.Regist.ResponseCheck> RegistCheck()
        {
            var url = Environment.GameServerURLRoot + "regist/check";

            var rawRequest = new Spy.Regist.RequestCheck()
            {
            };

            var request = new RequestObject<Spy.Regist.ResponseCheck>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Regist.ResponseCheck.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// SmartPhoneでのユーザー登録
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Regist.ResponseSmartphone> RegistSmartPhone()
        {
            var url = Environment.GameServerURLRoot + "regist/smartphone";

            var rawRequest = new Spy.Regist.RequestSmartphone()
            {
            };

            var request = new RequestObject<Spy.Regist.ResponseSmartphone>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Regist.ResponseSmartphone.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// DMMでのユーザー登録
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Regist.ResponseDmm> RegistDMM()
        {
            var url = Environment.GameServerURLRoot + "regist/dmm";

            var rawRequest = new Spy.Regist.RequestDmm()
            {
            };

            var request = new RequestObject<Spy.Regist.ResponseDmm>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Regist.ResponseDmm.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// AccountRelationID/Passwordでのユーザー移行
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Regist.ResponseRelation> RegistRelation(string accountRelationId, string password)
        {
            var url = Environment.GameServerURLRoot + "regist/relation";

            var rawRequest = new Spy.Regist.RequestRelation()
            {
                AcountRelationId = accountRelationId,
                Password = password
            };

            var request = new RequestObject<Spy.Regist.ResponseRelation>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Regist.ResponseRelation.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// AccountRelationID/TransferPasswordでのユーザー移行
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Regist.ResponseTransfer> RegistTransfer(string accountRelationId, string password)
        {
            var url = Environment.GameServerURLRoot + "regist/transfer";

            var rawRequest = new Spy.Regist.RequestTransfer()
            {
                AcountRelationId = accountRelationId,
                Password = password
            };

            var request = new RequestObject<Spy.Regist.ResponseTransfer>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Regist.ResponseTransfer.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// RelationPasswordの設定
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.User.ResponseSetRelationPassword> UserSetRelationPassword(string password)
        {
            var url = Environment.GameServerURLRoot + "user/set_relation_password";

            var rawRequest = new Spy.User.RequestSetRelationPassword()
            {
                Password = password
            };

            var request = new RequestObject<Spy.User.ResponseSetRelationPassword>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseSetRelationPassword.Parser.ParseFrom(data); });

            return request;
        }


        /// <summary>
        /// TransferPasswordの設定
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.User.ResponseSetTransferPassword> UserSetTransferPassword(string password)
        {
            var url = Environment.GameServerURLRoot + "user/set_transfer_password";

            var rawRequest = new Spy.User.RequestSetTransferPassword()
            {
                Password = password
            };

            var request = new RequestObject<Spy.User.ResponseSetTransferPassword>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseSetTransferPassword.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// スプリットアセットバンドルのURLやバージョン情報の取得
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Load.ResponseSplit> LoadSplit(int section)
        {
            var url = Environment.GameServerURLRoot + "load/split";

            var rawRequest = new Spy.Load.RequestSplit()
            {
                Section = section,
            };

            var request = new RequestObject<Spy.Load.ResponseSplit>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Load.ResponseSplit.Parser.ParseFrom(data); });

            return request;
        }


        /// <summary>
        ///  マイページに必要な情報を返す
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Mypage.ResponseIndex> MypageIndex(IEnumerable<int> tipIdList)
        {
            var url = Environment.GameServerURLRoot + "mypage/index";

            var rawRequest = new Spy.Mypage.RequestIndex()
            {
                
            };
            rawRequest.TipsIdList.AddRange(tipIdList);

            var request = new RequestObject<Spy.Mypage.ResponseIndex>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Mypage.ResponseIndex.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// Infomation一覧を返す
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Information.ResponseIndex> InfomationIndex(DateTime? dateTime)
        {
            var url = Environment.GameServerURLRoot + "information/index";

            var rawRequest = new Spy.Information.RequestIndex();
            if (dateTime.HasValue)
            {
                rawRequest.UpdatedAt = dateTime.ToString();
            }

            var request = new RequestObject<Spy.Information.ResponseIndex>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Information.ResponseIndex.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// Infomationで記事を読む
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Information.ResponseRead> InfomationRead(int information_id)
        {
            var url = Environment.GameServerURLRoot + "information/read";

            var rawRequest = new Spy.Information.RequestRead()
            {
                InformationId = information_id
            };

            var request = new RequestObject<Spy.Information.ResponseRead>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Information.ResponseRead.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ヘルプのリストを返す
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Help.ResponseList> HelpList()
        {
            var url = Environment.GameServerURLRoot + "help/list";

            var rawRequest = new Spy.Help.RequestList()
            {
            };

            var request = new RequestObject<Spy.Help.ResponseList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Help.ResponseList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// コメント変更 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.User.ResponseChangeComment> UserChangeComment(string comment)
        {
            var url = Environment.GameServerURLRoot + "user/change_comment";

            var rawRequest = new Spy.User.RequestChangeComment()
            {
                Comment = comment
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.User.ResponseChangeComment>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseChangeComment.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// HOME背景変更 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.User.ResponseChangeHomeBg> UserChangeHomeBG(int backgroundId)
        {
            var url = Environment.GameServerURLRoot + "user/change_home_bg";

            var rawRequest = new Spy.User.RequestChangeHomeBg()
            {
                BackgroundId = backgroundId
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.User.ResponseChangeHomeBg>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseChangeHomeBg.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// HOMEキャラ変更 メイン API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.User.ResponseChangeHomeUnitMain> UserChangeHomeUnitMain(int unitId)
        {
            var url = Environment.GameServerURLRoot + "user/change_home_unit_main";

            var rawRequest = new Spy.User.RequestChangeHomeUnitMain()
            {
                UnitId = unitId
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.User.ResponseChangeHomeUnitMain>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseChangeHomeUnitMain.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// HOMEキャラ変更 サブ API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.User.ResponseChangeHomeUnitSub> UserChangeHomeUnitSub(int unitId)
        {
            var url = Environment.GameServerURLRoot + "user/change_home_unit_sub";

            var rawRequest = new Spy.User.RequestChangeHomeUnitSub()
            {
                UnitId = unitId
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.User.ResponseChangeHomeUnitSub>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseChangeHomeUnitSub.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ユーザー名変更 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.User.ResponseChangeName> UserChangeName(string inputName)
        {
            var url = Environment.GameServerURLRoot + "user/change_name";

            var rawRequest = new Spy.User.RequestChangeName()
            {
                Name = inputName
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.User.ResponseChangeName>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseChangeName.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// フレンドユニット変更 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.User.ResponseChangeFriendUnit> UserChangeFriendUnit(int unitId)
        {
            var url = Environment.GameServerURLRoot + "user/change_friend_unit";

            var rawRequest = new Spy.User.RequestChangeFriendUnit()
            {
                UnitId = unitId
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.User.ResponseChangeFriendUnit>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseChangeFriendUnit.Parser.ParseFrom(data); });

            return request;
        }

        public static RequestObject<Spy.User.ResponseGetStaminaRecover> GetStaminaRecover()
        {
            var url = Environment.GameServerURLRoot + "user/get_stamina_recover";

            var rawRequest = new Spy.User.RequestGetStaminaRecover()
            {
            };

            var request = new RequestObject<Spy.User.ResponseGetStaminaRecover>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseGetStaminaRecover.Parser.ParseFrom(data); });

            return request;
        }

        public static RequestObject<Spy.User.ResponseStaminaRecover> StaminaRecover()
        {
            var url = Environment.GameServerURLRoot + "user/stamina_recover";

            var rawRequest = new Spy.User.RequestStaminaRecover()
            {
            };

            var request = new RequestObject<Spy.User.ResponseStaminaRecover>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.User.ResponseStaminaRecover.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ガチャ一覧に必要な情報を返す
        /// </summary>
        public static RequestObject<Spy.Gacha.ResponseList> GachaList()
        {
            var url = Environment.GameServerURLRoot + "gacha/list";

            var rawRequest = new Spy.Gacha.RequestList()
            {
            };

            var request = new RequestObject<Spy.Gacha.ResponseList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Gacha.ResponseList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ガチャで引く
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Gacha.ResponseDraw> GachaDraw(int gachaId, int detailId, int step, bool isExchangeCrystal)
        {
            var url = Environment.GameServerURLRoot + "gacha/draw";

            var rawRequest = new Spy.Gacha.RequestDraw()
            {
                GachaId = gachaId,
                DetailId = detailId,
                Step = step,
                IsExchangeCrystal = isExchangeCrystal
            };

            var request = new RequestObject<Spy.Gacha.ResponseDraw>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Gacha.ResponseDraw.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ガチャ内容を返す
        /// </summary>
        public static RequestObject<Spy.Gacha.ResponseRateList> GachaRateList(int gachaId)
        {
            var url = Environment.GameServerURLRoot + "gacha/rate_list";

            var rawRequest = new Spy.Gacha.RequestRateList()
            {
                GachaId = gachaId,
            };

            var request = new RequestObject<Spy.Gacha.ResponseRateList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Gacha.ResponseRateList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 実績リストに必要な情報を返す
        /// </summary>
        public static RequestObject<Spy.Achievement.ResponseGetList> AchievementGetList(string lastUpdatedAt)
        {
            var url = Environment.GameServerURLRoot + "achievement/get_list";

            var rawRequest = new Spy.Achievement.RequestGetList()
            {
                LastUpdatedAt = lastUpdatedAt,
            };

            var request = new RequestObject<Spy.Achievement.ResponseGetList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Achievement.ResponseGetList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 実績獲得
        /// </summary>
        public static RequestObject<Spy.Achievement.ResponseReceive> AchievementReceive(int achievementId)
        {
            var url = Environment.GameServerURLRoot + "achievement/receive";

            var rawRequest = new Spy.Achievement.RequestReceive()
            {
                AchievementId = achievementId,
            };

            var request = new RequestObject<Spy.Achievement.ResponseReceive>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Achievement.ResponseReceive.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// クエスト情報を取得する
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseGetUserList> QuestGetUserList(QuestCategory questCategory)
        {
            var url = Environment.GameServerURLRoot + "quest/get_user_list";

            var rawRequest = new Spy.Quest.RequestGetUserList()
            {
                QuestCategory = (int)questCategory,
            };

            var request = new RequestObject<Spy.Quest.ResponseGetUserList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Quest.ResponseGetUserList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// クエスト情報を取得する
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseGetUserList> QuestGetUserListAll()
        {
            var url = Environment.GameServerURLRoot + "quest/get_user_list";

            var rawRequest = new Spy.Quest.RequestGetUserList()
            {
                QuestCategory = 0,
            };

            var request = new RequestObject<Spy.Quest.ResponseGetUserList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Quest.ResponseGetUserList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ADV開始
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseStartAdv> QuestStartADV(int questId)
        {
            var url = Environment.GameServerURLRoot + "quest/start_adv";
            var rawRequest = new Spy.Quest.RequestStartAdv()
            {
                QuestId = questId,
            };
            var eventId = TryGetEventID(questId);
            if (eventId.HasValue)
            {
                rawRequest.EventId = eventId.Value;
            }

            var request = new RequestObject<Spy.Quest.ResponseStartAdv>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Quest.ResponseStartAdv.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ADV終了
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseClearAdv> QuestClearADV(int questId, string token)
        {
            var url = Environment.GameServerURLRoot + "quest/clear_adv";
            var rawRequest = new Spy.Quest.RequestClearAdv()
            {
                QuestId = questId,
                Token = token
            };
            var eventId = TryGetEventID(questId);
            if (eventId.HasValue)
            {
                rawRequest.EventId = eventId.Value;
            }

            var request = new RequestObject<Spy.Quest.ResponseClearAdv>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Quest.ResponseClearAdv.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// バトル開始
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseStart> QuestStart(int questId, int deckNo, int friendUserId, IEnumerable<int> item_id_list)
        {
            var url = Environment.GameServerURLRoot + "quest/start";

            var request = new Spy.Quest.RequestStart()
            {
                QuestId = questId,
                DeckNo = deckNo,
                FriendUserId = friendUserId,
            };
            item_id_list.ForEach(id => request.ItemIdList.Add(id));

            var eventId = TryGetEventID(questId);
            if (eventId.HasValue)
            {
                request.EventId = eventId.Value;
            }

            var req = new RequestObject<Spy.Quest.ResponseStart>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseStart.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// バトル終了
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseClear> QuestClear(int questId,
                                                                        string token,
                                                                        int deckNo,
                                                                        Tuple<int, int>[] waveList,
                                                                        Tuple<int, int>[] useItemList,
                                                                        Tuple<bool, bool, bool> isClearMissions,
                                                                        int activeSkillCount,
                                                                        int jallalioBurstCount,
                                                                        int score)
        {
            var url = Environment.GameServerURLRoot + "quest/clear";

            var request = new Spy.Quest.RequestClear()
            {
                QuestId = questId,
                Token = token,
                DeckNo = deckNo,
                IsClearMission1 = isClearMissions.Item1,
                IsClearMission2 = isClearMissions.Item2,
                IsClearMission3 = isClearMissions.Item3,
                ActiveSkillCount = activeSkillCount,
                JallalioBurstCount = jallalioBurstCount,
                Score = score
            };

            var eventId = TryGetEventID(questId);
            if (eventId.HasValue)
            {
                request.EventId = eventId.Value;
            }

            waveList.ForEach(wave => {
                var target = new Spy.Quest.RequestClear.Types.Wave()
                {
                    WaveId = wave.Item1,
                    IsSuccess = wave.Item2
                };
                request.WaveList.Add(target);
            });

            useItemList.ForEach(item => {
                var target = new Spy.Quest.RequestClear.Types.QuestItem()
                {
                    ItemId = item.Item1,
                    Amount = item.Item2
                };
                request.QuestItemList.Add(target);
            });

            var req = new RequestObject<Spy.Quest.ResponseClear>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseClear.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// 失敗した
        /// </summary>
        public static RequestObject<Spy.Quest.ResponseFail> QuestFail(int questId,
                                                                      int deckNo,
                                                                      string token,
                                                                      Tuple<int, int>[] waveList,
                                                                      Tuple<int, int>[] useItemList)
        {
            var url = Environment.GameServerURLRoot + "quest/fail";
            var request = new Spy.Quest.RequestFail()
            {
                QuestId = questId,
                DeckNo = deckNo,
                Token = token
            };

            waveList.ForEach(wave =>
            {
                var target = new Spy.Quest.RequestFail.Types.Wave()
                {
                    WaveId = wave.Item1,
                    IsSuccess = wave.Item2
                };
                request.WaveList.Add(target);
            });

            useItemList.ForEach(item =>
            {
                var target = new Spy.Quest.RequestFail.Types.QuestItem()
                {
                    ItemId = item.Item1,
                    Amount = item.Item2
                };
                request.QuestItemList.Add(target);
            });

            var eventId = TryGetEventID(questId);
            if (eventId.HasValue)
            {
                request.EventId = eventId.Value;
            }

            var req = new RequestObject<Spy.Quest.ResponseFail>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseFail.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// コンティニュー時に必要なクリスタル数をサーバーから取得する
        /// </summary>
        /// <param name="questId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static RequestObject<Spy.Quest.ResponseGetContinueCrystal> GetContinueCrystal(int questId, string token)
        {
            var url = Environment.GameServerURLRoot + "quest/get_continue_crystal";

            var request = new Spy.Quest.RequestGetContinueCrystal()
            {
                QuestId = questId,
                Token = token
            };

            var req = new RequestObject<Spy.Quest.ResponseGetContinueCrystal>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseGetContinueCrystal.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// コンティニュー
        /// </summary>
        /// <param name="questId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static RequestObject<Spy.Quest.ResponseContinue> QuestContinue(int questId, string token)
        {
            var url = Environment.GameServerURLRoot + "quest/continue";
            var request = new Spy.Quest.RequestContinue()
            {
                QuestId = questId,
                Token = token
            };

            var req = new RequestObject<Spy.Quest.ResponseContinue>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseContinue.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// リタイア
        /// </summary>
        /// <param name="questId"></param>
        /// <param name="useItemList"></param>
        /// <returns></returns>
        public static RequestObject<Spy.Quest.ResponseRetire> QuestRetire(int questId, Tuple<int, int>[] useItemList)
        {
            var url = Environment.GameServerURLRoot + "quest/retire";
            var request = new Spy.Quest.RequestRetire()
            {
                QuestId = questId
            };

            useItemList.ForEach(item => {
                var target = new Spy.Quest.RequestRetire.Types.QuestItem()
                {
                    ItemId = item.Item1,
                    Amount = item.Item2
                };
                request.QuestItemList.Add(target);
            });

            var req = new RequestObject<Spy.Quest.ResponseRetire>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseRetire.Parser.ParseFrom(data); });

            return req;
        }

        static int? TryGetEventID(int questId)
        {
            var quest = Jallalio.Master.Quest.Get(questId);
            
            // 見つからなかったらクエストのキャラクタを取得しようとして落ちるので空のデータを返しておく
            if (quest == null) return null;

            if (quest.quest_category != 4)
            {
                return null;
            }

            var type = UserQuestProgressHelper.GetEventQuestTypeByQuestId(questId);
            if (type == EventQuestType.DayOfWeek)
            {
                var dailyMission = EventDailyMission.GetByQuestId(questId);
                var eventId = dailyMission.event_id;
                return eventId;
            }
            if (type == EventQuestType.Map)
            {
                var mapQuest = EventMapQuest.GetByQuestId(questId);
                if (mapQuest != null)
                {
                    return mapQuest.event_id;
                }

                var adv = EventAdv.GetByQuestId(questId);
                if (adv != null)
                {
                    return adv.event_id;
                }
            }

            if (type == EventQuestType.Mini)
            {
                var mini = EventMiniMission.GetByQuestId(questId);
                return mini.event_id;
            }

            throw new System.NullReferenceException($"イベントに属していないクエストID questId{questId}");
        }

        /// <summary>
        /// 戻る
        /// </summary>
        /// <param name="questId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static RequestObject<Spy.Quest.ResponseReturn> QuestReturn(int questId, string token)
        {
            var url = Environment.GameServerURLRoot + "quest/return";
            var request = new Spy.Quest.RequestReturn()
            {
                QuestId = questId,
                Token = token
            };

            var req = new RequestObject<Spy.Quest.ResponseReturn>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Quest.ResponseReturn.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// イベントマップ情報を返す
        /// </summary>
        public static RequestObject<Spy.Eventmap.ResponseGet> EventMapGet(int eventId)
        {
            var url = Environment.GameServerURLRoot + "eventmap/get";

            var rawRequest = new Spy.Eventmap.RequestGet()
            {
                EventId = eventId
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Eventmap.ResponseGet>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Eventmap.ResponseGet.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// イベントマップで回復アイテムを使い、派遣を回復する
        /// </summary>
        public static RequestObject<Spy.Eventmap.ResponseUseItem> EventMapUseItem(int eventId, int placeId, int itemId)
        {
            var url = Environment.GameServerURLRoot + "eventmap/use_item";

            var rawRequest = new Spy.Eventmap.RequestUseItem()
            {
                EventId = eventId,
                PlaceId = placeId,
                ItemId = itemId
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Eventmap.ResponseUseItem>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Eventmap.ResponseUseItem.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// デッキの名前を変更するAPI リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Deck.ResponseChangeName> DeckChangeName(int deckNo, string name)
        {
            var url = Environment.GameServerURLRoot + "deck/change_name";

            var rawRequest = new Spy.Deck.RequestChangeName()
            {
                DeckNo = deckNo,
                Name = name
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Deck.ResponseChangeName>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Deck.ResponseChangeName.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// デッキ情報を変更するAPI リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Deck.ResponseSave> DeckSave(Jallalio.Model.DeckModel deckModel)
        {
            var url = Environment.GameServerURLRoot + "deck/save";

            var deck = new Spy.Common.TUserDeck()
            {
                DeckNo = deckModel.id,
                Name = deckModel.name,
                UnitId1 = deckModel.members[(int) QuestPlayer.Leader].MainUnitID,
                UnitId2 = deckModel.members[(int) QuestPlayer.Support1].MainUnitID,
                UnitId3 = deckModel.members[(int) QuestPlayer.Support2].MainUnitID,
                SubUnitId1 = deckModel.members[(int)QuestPlayer.Leader].SubUnitID,
                SubUnitId2 = deckModel.members[(int)QuestPlayer.Support1].SubUnitID,
                SubUnitId3 = deckModel.members[(int)QuestPlayer.Support2].SubUnitID,
            };

            var rawRequest = new Spy.Deck.RequestSave()
            {
                TUserDeck = deck
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Deck.ResponseSave>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Deck.ResponseSave.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 進化API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Unit.ResponseEvolve> UnitEvolve(int unitID, bool isExchangeCrystal)
        {
            var url = Environment.GameServerURLRoot + "unit/evolve";

            var rawRequest = new Spy.Unit.RequestEvolve()
            {
                UnitId = unitID,
                IsExchangeCrystal = isExchangeCrystal
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Unit.ResponseEvolve>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Unit.ResponseEvolve.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// レベルアップAPI リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Unit.ResponseLevelup> UnitLevelup(int unitID, Jallalio.Model.ItemModel[] materials, bool isExchangeCrystal)
        {
            var url = Environment.GameServerURLRoot + "unit/levelup";

            var request = new Spy.Unit.RequestLevelup()
            {
                UnitId = unitID,
                IsExchangeCrystal = isExchangeCrystal
            };

            materials.ForEach(mat =>
            {
                var useItem = new Spy.Unit.RequestLevelup.Types.UseItem()
                {
                    ItemId = mat.id,
                    Amount = mat.amount
                };
                request.UseItemList.Add(useItem);
            });

            // API リクエスト生成
            var req = new RequestObject<Spy.Unit.ResponseLevelup>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Unit.ResponseLevelup.Parser.ParseFrom(data); });

            return req;
        }


        /// <summary>
        /// アバタランク変更API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Unit.ResponseChangeAvatar> UnitChangeAvatar(int unitID, int rarity)
        {
            var url = Environment.GameServerURLRoot + "unit/change_avatar";

            var rawRequest = new Spy.Unit.RequestChangeAvatar()
            {
                UnitId = unitID,
                Rarity = rarity
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Unit.ResponseChangeAvatar>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Unit.ResponseChangeAvatar.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// レシピ作成API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Recipe.ResponseCreate> RecipeCreate(int recipeID, int boostItemId, bool isExchangeCrystal)
        {
            var url = Environment.GameServerURLRoot + "recipe/create";

            var rawRequest = new Spy.Recipe.RequestCreate()
            {
                RecipeId = recipeID,
                BoostItemId = boostItemId,
                IsExchangeCrystal = isExchangeCrystal
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Recipe.ResponseCreate>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Recipe.ResponseCreate.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 武器装備API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Weapon.ResponseEquip> WeaponEquip(int unitID, int userWeaponID)
        {
            var url = Environment.GameServerURLRoot + "weapon/equip";

            var rawRequest = new Spy.Weapon.RequestEquip()
            {
                UnitId = unitID,
                UserWeaponId = userWeaponID
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Weapon.ResponseEquip>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Weapon.ResponseEquip.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// 武器ロックAPI リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Weapon.ResponseLock> WeaponLock(IEnumerable<int> userWeaponIds, int flag)
        {
            var url = Environment.GameServerURLRoot + "weapon/lock";

            var request = new Spy.Weapon.RequestLock();

            userWeaponIds.ForEach(id =>
            {
                var weapon = new Spy.Weapon.RequestLock.Types.Weapon()
                {
                    UserWeaponId = id
                };
                request.WeaponList.Add(weapon);
            });
            request.Flag = flag;

            // API リクエスト生成
            var req = new RequestObject<Spy.Weapon.ResponseLock>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Weapon.ResponseLock.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// 武器売却API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Weapon.ResponseSell> WeaponSell(IEnumerable<int> userWeaponIds)
        {
            var url = Environment.GameServerURLRoot + "weapon/sell";

            var request = new Spy.Weapon.RequestSell();

            userWeaponIds.ForEach(user_weapon_id =>
            {
                var weapon = new Spy.Weapon.RequestSell.Types.Weapon()
                {
                    UserWeaponId = user_weapon_id
                };
                request.WeaponList.Add(weapon);
            });

            // API リクエスト生成
            var req = new RequestObject<Spy.Weapon.ResponseSell>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Weapon.ResponseSell.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// ボードマス開放 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Board.ResponseRelease> ReleaseBoardSquare(int board_id, int square_id, int box_id)
        {
            var url = Environment.GameServerURLRoot + "board/release";

            var rawRequest = new Spy.Board.RequestRelease()
            {
                UnitId = board_id,
                SquareId = square_id,
                BoxId = box_id,
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Board.ResponseRelease>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Board.ResponseRelease.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// プレゼントの一覧取得API 未受け取りのものを返す
        /// </summary>
        public static RequestObject<Spy.Present.ResponseGetList> PresentGetList()
        {
            var url = Environment.GameServerURLRoot + "present/get_list";

            var rawRequest = new Spy.Present.RequestGetList()
            {
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Present.ResponseGetList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Present.ResponseGetList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// プレゼントの一覧取得API 受け取り済みのものを返す
        /// </summary>
        public static RequestObject<Spy.Present.ResponseGetReceivedList> PresentGetReceivedList()
        {
            var url = Environment.GameServerURLRoot + "present/get_received_list";

            var rawRequest = new Spy.Present.RequestGetReceivedList()
            {
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Present.ResponseGetReceivedList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Present.ResponseGetReceivedList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// プレゼントの受け取りAPI
        /// </summary>
        public static RequestObject<Spy.Present.ResponseReceive> PresentReceive(int present_box_id)
        {
            var url = Environment.GameServerURLRoot + "present/receive";

            var rawRequest = new Spy.Present.RequestReceive()
            {
                PresentBoxId = present_box_id
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Present.ResponseReceive>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Present.ResponseReceive.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// プレゼントの全て受け取りAPI
        /// パラメータにプレゼントの配列を指定する
        /// </summary>
        public static RequestObject<Spy.Present.ResponseReceiveAll> PresentReceiveAll(IEnumerable<int> present_box_id_list)
        {
            var url = Environment.GameServerURLRoot + "present/receive_all";

            var request = new Spy.Present.RequestReceiveAll();

            present_box_id_list.ForEach(id =>
                    {
                        request.PresentBoxIdList.Add(id);
                    });

            // API リクエスト生成
            var req = new RequestObject<Spy.Present.ResponseReceiveAll>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Present.ResponseReceiveAll.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// スパイ一覧取得API
        /// </summary>
        public static RequestObject<Spy.Spy.ResponseGetList> SpyGetList()
        {
            var url = Environment.GameServerURLRoot + "spy/get_list";

            var rawRequest = new Spy.Spy.RequestGetList()
            {
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Spy.ResponseGetList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Spy.ResponseGetList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// スパイ派遣開始API
        /// </summary>
        public static RequestObject<Spy.Spy.ResponseStart> SpyStart(int user_spy_id, int unit_id, int sub_unit_id)
        {
            var url = Environment.GameServerURLRoot + "spy/start";

            var rawRequest = new Spy.Spy.RequestStart()
            {
                UserSpyId = user_spy_id,
                UnitId = unit_id,
                SubUnitId = sub_unit_id
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Spy.ResponseStart>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Spy.ResponseStart.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// スパイ派遣終了API
        /// </summary>
        public static RequestObject<Spy.Spy.ResponseClear> SpyClear(int user_spy_id)
        {
            var url = Environment.GameServerURLRoot + "spy/clear";

            var rawRequest = new Spy.Spy.RequestClear()
            {
                UserSpyId = user_spy_id
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Spy.ResponseClear>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Spy.ResponseClear.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// スパイ派遣強制終了API
        /// </summary>
        public static RequestObject<Spy.Spy.ResponseForceClear> SpyForceClear(int user_spy_id)
        {
            var url = Environment.GameServerURLRoot + "spy/force_clear";

            var rawRequest = new Spy.Spy.RequestForceClear()
            {
                UserSpyId = user_spy_id
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Spy.ResponseForceClear>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Spy.ResponseForceClear.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// スパイ派遣停止API
        /// </summary>
        public static RequestObject<Spy.Spy.ResponseStop> SpyStop(int user_spy_id)
        {
            var url = Environment.GameServerURLRoot + "spy/stop";

            var rawRequest = new Spy.Spy.RequestStop()
            {
                UserSpyId = user_spy_id
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Spy.ResponseStop>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Spy.ResponseStop.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// アイテム売却API
        /// パラメータに商品の配列を指定する
        /// </summary>
        public static RequestObject<Spy.Item.ResponseSell> ItemSell(IEnumerable<Tuple<int,int>> id_and_amount_list)
        {
            var url = Environment.GameServerURLRoot + "item/sell";

            var request = new Spy.Item.RequestSell();

            id_and_amount_list.ForEach(elem => {
                var target = new Spy.Item.RequestSell.Types.SellItem()
                {
                    ItemId = elem.Item1,
                    Amount = elem.Item2,
                };
                request.SellItemList.Add(target);
            });

            // API リクエスト生成
            var req = new RequestObject<Spy.Item.ResponseSell>(
                url,
                SerializeRequest(request),
                (data) => { return Spy.Item.ResponseSell.Parser.ParseFrom(data); });

            return req;
        }

        /// <summary>
        /// アイテム使用API（スタミナ回復）
        /// </summary>
        public static RequestObject<Spy.Item.ResponseStaminaRecover> StaminaRecover(int item_id)
        {
            var url = Environment.GameServerURLRoot + "item/stamina_recover";

            var rawRequest = new Spy.Item.RequestStaminaRecover()
            {
                ItemId = item_id,
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Item.ResponseStaminaRecover>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Item.ResponseStaminaRecover.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// Tipsの新規クリア保存
        /// </summary>
        /// <returns>リクエスト</returns>
        public static RequestObject<Spy.Tips.ResponseSave> TipsSave(IEnumerable<int> tipsIdList)
        {
            var url = Environment.GameServerURLRoot + "tips/save";

            var rawRequest = new Spy.Tips.RequestSave();
            rawRequest.TipsIdList.AddRange(tipsIdList);

            var request = new RequestObject<Spy.Tips.ResponseSave>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Tips.ResponseSave.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ユーザー名変更 API リクエスト生成
        /// </summary>
        /// <returns></returns>
        public static RequestObject<Spy.Tutorial.ResponseRegisterName> TutorialRegisterName(string name)
        {
            var url = Environment.GameServerURLRoot + "tutorial/register_name";

            var rawRequest = new Spy.Tutorial.RequestRegisterName()
            {
                UserName = name
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorial.ResponseRegisterName>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Tutorial.ResponseRegisterName.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// ADV開始 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Tutorial.ResponseAdvStart> TutorialAdvStart()
        {
            var url = Environment.GameServerURLRoot + "tutorial/adv_start";

            var rawRequest = new Spy.Tutorial.RequestAdvStart()
            {

            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorial.ResponseAdvStart>(
                url,
                SerializeRequest(rawRequest),
                (data) => Spy.Tutorial.ResponseAdvStart.Parser.ParseFrom(data));

            return request;
        }

        /// <summary>
        /// ADV終了 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Tutorial.ResponseAdvClear> TutorialAdvClear()
        {
            var url = Environment.GameServerURLRoot + "tutorial/adv_clear";

            var rawRequest = new Spy.Tutorial.RequestAdvClear()
            {

            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorial.ResponseAdvClear>(
                url,
                SerializeRequest(rawRequest),
                (data) => Spy.Tutorial.ResponseAdvClear.Parser.ParseFrom(data));

            return request;
        }


        /// <summary>
        /// チュートリアルガチャ実行 API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Tutorial.ResponseDrawGacha> TutorialDrawGacha()
        {
            var url = Environment.GameServerURLRoot + "tutorial/draw_gacha";

            var rawRequest = new Spy.Tutorial.RequestDrawGacha()
            {

            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorial.ResponseDrawGacha>(
                url,
                SerializeRequest(rawRequest),
                (data) => Spy.Tutorial.ResponseDrawGacha.Parser.ParseFrom(data));

            return request;
        }

        /// <summary>
        /// チュートリアル進捗更新
        /// </summary>
        public static RequestObject<Spy.Tutorial.ResponseUpdateProgress> TutorialUpdateProgress(int tutorialStatus)
        {
            var url = Environment.GameServerURLRoot + "tutorial/update_progress";

            var rawRequest = new Spy.Tutorial.RequestUpdateProgress()
            {
                Status = tutorialStatus
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorial.ResponseUpdateProgress>(
                url,
                SerializeRequest(rawRequest),
                (data) => Spy.Tutorial.ResponseUpdateProgress.Parser.ParseFrom(data));

            return request;
        }
        /// <summary>
        /// GachaInfo取得
        /// </summary>
        public static RequestObject<Spy.Tutorial.ResponseGachaInfo> TutorialGachaInfo()
        {
            var url = Environment.GameServerURLRoot + "tutorial/gacha_info";

            var rawRequest = new Spy.Tutorial.RequestGachaInfo()
            {
                
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorial.ResponseGachaInfo>(
                url,
                SerializeRequest(rawRequest),
                (data) => Spy.Tutorial.ResponseGachaInfo.Parser.ParseFrom(data));

            return request;
        }

        /// <summary>
        /// チュートリアル使い方登録
        /// </summary>
        public static RequestObject<Spy.Tutorialhowtoplay.ResponseSave> TutorialHowToPlaySave(int tutorial_type)
        {
            var url = Environment.GameServerURLRoot + "tutorialhowtoplay/save";

            var rawRequest = new Spy.Tutorialhowtoplay.RequestSave()
            {
                TutorialType = tutorial_type
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Tutorialhowtoplay.ResponseSave>(
                url,
                SerializeRequest(rawRequest),
                (data) => Spy.Tutorialhowtoplay.ResponseSave.Parser.ParseFrom(data));

            return request;
        }

        /// <summary>
        /// アーカイブを開く
        /// </summary>
        public static RequestObject<Spy.Archive.ResponseRead> ReadArchive(int questId)
        {
            var url = Environment.GameServerURLRoot + "archive/read";

            var rawRequest = new Spy.Archive.RequestRead()
            {
                QuestId = questId,
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Archive.ResponseRead>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Archive.ResponseRead.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// アーカイブを公開する
        /// </summary>
        public static RequestObject<Spy.Archive.ResponseRelease> ReleaseArchive(int questId)
        {
            var url = Environment.GameServerURLRoot + "archive/release";

            var rawRequest = new Spy.Archive.RequestRelease()
            {
                QuestId = questId,
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Archive.ResponseRelease>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Archive.ResponseRelease.Parser.ParseFrom(data); });

            return request;
        }
        
        /// <summary>
        /// GameCenterの情報を取得する API リクエスト生成
        /// </summary>
        public static RequestObject<Spy.Gamecenter.ResponseGetList> GamecenterGet()
        {
            var url = Environment.GameServerURLRoot + "gamecenter/get_list";

            var rawRequest = new Spy.Gamecenter.RequestGetList()
            {
                
            };

            // API リクエスト生成
            var request = new RequestObject<Spy.Gamecenter.ResponseGetList>(
                url,
                SerializeRequest(rawRequest),
                (data) => { return Spy.Gamecenter.ResponseGetList.Parser.ParseFrom(data); });

            return request;
        }

        /// <summary>
        /// リクエストをシリアライズする
        /// </summary>
        private static byte[] SerializeRequest<T>(T obj) where T : Google.Protobuf.IMessage<T>
        {
            using (var ms = new MemoryStream())
            {
                obj.WriteTo(ms);

                if (Environment.UseAPIEncrypt)
                {
                    var encrypted = Encrypt(ms.ToArray());
                    return encrypted;
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// 暗号化処理
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static byte[] Encrypt(byte[] input)
        {

            if (input.Length <= 0)
            {
                return input;
            }

            var aes = new RijndaelManaged();
            aes.Padding = PaddingMode.Zeros;
            aes.Mode = CipherMode.CBC;
            aes.KeySize = 256;
            aes.BlockSize = 128;
            var key = System.Text.Encoding.UTF8.GetBytes(Keystore.GetEncryptionKey());
            var iv = System.Text.Encoding.UTF8.GetBytes(Keystore.GetEncryptionIV());

            var encryptor = aes.CreateEncryptor(key, iv);
            var retStream = new MemoryStream();

            var aesStream = new CryptoStream(retStream, encryptor, CryptoStreamMode.Write);
            aesStream.Write(input, 0, input.Length);
            aesStream.FlushFinalBlock();

            var ret = retStream.ToArray();

            var base64Ret = System.Text.Encoding.UTF8.GetBytes(System.Convert.ToBase64String(ret));
            return base64Ret;
        }

        /// <summary>
        /// 復号化
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] input)
        {
            if (input.Length <= 0)
            {
                return input;
            }

            var aes = new RijndaelManaged();
            aes.Padding = PaddingMode.PKCS7;
            aes.Mode = CipherMode.CBC;
            aes.KeySize = 256;
            aes.BlockSize = 128;
            var key = System.Text.Encoding.UTF8.GetBytes(Keystore.GetEncryptionKey());
            var iv = System.Text.Encoding.UTF8.GetBytes(Keystore.GetEncryptionIV());

            var decryptor = aes.CreateDecryptor(key, iv);
            var base64input = System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(input));


            byte[] buffer = new byte[base64input.Length];
            using (var inStream = new MemoryStream(base64input))
            {
                using (var outStream = new MemoryStream())
                {
                    using (var aesStream = new CryptoStream(inStream, decryptor, CryptoStreamMode.Read))
                    {
                        for (; ; )
                        {
                            int bytes = aesStream.Read(buffer, 0, buffer.Length);

                            if( !( 0 < bytes ) )
                            {
                                break;
                            }

                            outStream.Write(buffer, 0, bytes);
                        }

                        return outStream.ToArray();
                    }
                }
            }
        }


        /// <summary>
        /// リクエストを消す
        /// </summary>
        public static void ClearRequestQueue() {
            queue.Clear();
            sharedRunning = false;
            LatestResponseToken = "";
        }

        /// <summary>
        /// 現在稼働中かどうか
        /// </summary>
        public static bool IsRunning
        {
            get { return sharedRunning; }
        }

        /// <summary>
        /// 更新処理 queueのrequestオブジェクトを実行する
        /// </summary>
        private void Update()
        {
            if (!sharedRunning)
            {
                while (0 < queue.Count)
                {
                    var request = queue.Dequeue();
                    if (!request.IsCanceled)
                    {
                        request.Run();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 通信処理中かどうか他外部classからフラグを設定する
        /// </summary>
        /// <param name="yes">フラグ</param>
        public static void SetRunning( bool yes ) {
            sharedRunning = yes;
        }

        /// <summary>
        /// リクエストを登録し解析を開始する
        /// </summary>
        /// <param name="request">登録リクエスト</param>
        public static void Enqueue( IRequestObject request ) {
            queue.Enqueue( request );
        }

        // フレンドリスト取得API GetListのtypeに登録するもの
        public enum FriendGetListListType
        {
            FriendList = 1,     // フレンドリスト
            InviteList = 2,     // フレンド申請リスト
            ApprovalList = 3,   // フレンド承認リスト
            RecommendList = 4,  // おすすめリスト
            Quest = 5,          // クエスト
            FriendSearch = 6,   // フレンド検索からフレンド申請
        }

    }

}
