using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UniRx;
using Jallalio.Networking;
using SydaBex;
using Spy.Billing;
using Jallalio.UI;
using Spy.Common;
using System.Security.Permissions;
using ModestTree;
using System.Text.RegularExpressions;

namespace Jallalio.ItemPurchase
{
	public class JallalioBillingManager : MonoBehaviour
	{
		#region Singleton
		public static JallalioBillingManager Instance
		{
			get
			{
				if (instance == null)
					instance = Create();

				return instance;
			}
		}

		public static JallalioBillingManager Create()
		{
			if (instance != null)
				return instance;

			instance = new GameObject("JallalioBillingManager").AddComponent<JallalioBillingManager>();
			return instance;
		}

		static JallalioBillingManager instance = null;
		#endregion

		public event Action OnCancel;
		public event Action<ResStatusCode> OnError;
		public event Action OnComplete;

		public static void Log(string log)
		{
#if LOG_BILLING
			DebugConsole.Log("Billing", log);
#endif
		}

		public static bool IsRetry
		{
			get
			{
				return LevelManager.Instance.CurrentScene == LevelManager.SceneType.Title;
			}
		}

		static bool isTitleWait = false;

		public static bool IsTitleWait
		{
			get { return isTitleWait; }
		}

		private CompositeDisposable disposable = null;

		public void Restore()
		{
			Log("Restore");

			if (BillingHelper.Instance.CheckTransaction())
			{
				isTitleWait = true;
				Log("CheckTransaction is True.");

				BillingHelper.Instance.RestoreTransaction();
			}
			else
			{
				isTitleWait = false;
			}
		}

		protected void InitBiling()
		{
			Log("InitBiling");
			BillingHelper.Instance.SetOnCompleteIOS(
				(history_id, product_id, transaction_id, receipt) =>
				{
					Loading.Instance.Hide();

					Log(string.Format("SetOnCompleteIOS\nhistory_id = {0}\nproduct_id = {1}\ntransaction_id = {2}\nreceipt = {3}", history_id, product_id, transaction_id, receipt));

					try
					{
						completedQueueIOS.Add(new PurchaseCompleteInfoIOS()
						{
							receiptId = history_id,
							productId = product_id,
							receipt = receipt,
							transactionId = long.Parse(transaction_id)
						});
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogException(e);
					}
				});

			BillingHelper.Instance.SetOnCompleteAndroid(
				(receipt_id, signedData, signeture) =>
				{
					Loading.Instance.Hide();

					Log(string.Format("SetOnCompleteAndroid\nreceipt_id = {0}\n\nsignedData = {1}\n\nsigneture = {2}", receipt_id, signedData, signeture));

					try
					{
						Debug.Log(string.Format("<color=red>signedData  = {0}</color>", signedData));
						Debug.Log(string.Format("CompleteAndroid"));
						GooglePlaySignedData signed_data = JsonUtility.FromJson<GooglePlaySignedData>(signedData);
						completedQueueAndroid.Add(new PurchaseCompleteInfoAndroid()
						{
							receiptId = receipt_id,
							signedData = signedData,
							signeture = signeture,
							googlePlaySignedData = signed_data
						});
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogException(e);
					}
				});

			BillingHelper.Instance.SetOnError(
				(error) =>
				{
					Loading.Instance.Hide();

					Log(string.Format("SetOnError\n\n{0}", error));

					if (!string.IsNullOrEmpty(error))
					{
						string[] vars = Regex.Split(error, "##TF##");
						if (!string.IsNullOrEmpty(vars[0]) && vars[0] == "1002")
						{
							Log("Googleとの課金処理失敗");
							OnError?.Invoke(ResStatusCode.Error);
						}
						// IOSだったら現状これ
						else
						{
							Log("Appleとの課金処理失敗");
							Log("vars = " + vars);

							OnError?.Invoke(ResStatusCode.Error);
						}
					}
				});

			BillingHelper.Instance.SetOnCancel(
				(history_id) =>
				{
					Log("SetOnCancel");

					Loading.Instance.Show(LoadingType.Mini);
					API.BillingRequestCancelAndroid(int.Parse(history_id))
						.Subscribe((res) =>
						{
							BillingHelper.Instance.ClearTransaction(res.Response.Id.ToString());
							Loading.Instance.Hide();

							if (OnCancel != null)
								OnCancel();
						}).AddTo(disposable);
				});

			Observable.FromCoroutine<Unit>((observer, token) => ProcessCompletedQueue(observer, token))
				.Subscribe().AddTo(disposable);
		}

		protected class PurchaseCompleteInfoIOS
		{
			public string receiptId;
			public string receipt;
			public string productId;
			public long transactionId;
		}

		protected class PurchaseCompleteInfoAndroid
		{
			public string receiptId;
			public string signedData;
			public string signeture;

			public GooglePlaySignedData googlePlaySignedData;
		}

		protected List<PurchaseCompleteInfoIOS> completedQueueIOS = new List<PurchaseCompleteInfoIOS>();
		protected List<PurchaseCompleteInfoAndroid> completedQueueAndroid = new List<PurchaseCompleteInfoAndroid>();

		protected IEnumerator ProcessCompletedQueue(IObserver<Unit> observer, System.Threading.CancellationToken token)
		{
			while (!token.IsCancellationRequested)
			{
				if (0 < completedQueueIOS.Count)
				{
					Log("ProcessCompletedQueue - iOS");

					var queue = completedQueueIOS.First();
					completedQueueIOS.Remove(queue);

					yield return SendPurchaseIOS(queue.receiptId, queue.receipt, queue.productId, queue.transactionId).StartAsCoroutine(token);
				}

				if (0 < completedQueueAndroid.Count)
				{
					Log("ProcessCompletedQueue - Android");

					var queue = completedQueueAndroid.First();
					completedQueueAndroid.Remove(queue);

					yield return SendPurchaseAndroid(queue.receiptId, queue.signedData, queue.signeture, queue.googlePlaySignedData).StartAsCoroutine(token);
				}

				yield return null;
			}
		}

		private IObservable<Unit> SendPurchaseIOS(string receipt_id, string receipt_data, string productId, long transaction_id)
		{
			Log(string.Format("SendPurchaseIOS\nreceipt_id = {0}\nproductId = {1}\ntransaction_id = {2}\nreceipt_data = {3}\nIsRetry = {4}\n", receipt_id, productId, transaction_id, receipt_data, IsRetry));

			return Observable.Create<Unit>(observer =>
			{
				Loading.Instance.Show(LoadingType.Mini);

				return API.BillingRequestChargeIOS(int.Parse(receipt_id), receipt_data, productId, transaction_id, JallalioBillingManager.IsRetry)
					.Subscribe(res =>
					{
						Loading.Instance.Hide();

						if (res.ResponseStatusCode == ResStatusCode.BillingError)
						{
							observer.OnNext(Unit.Default);
							observer.OnCompleted();

							if (OnError != null)
								OnError(ResStatusCode.BillingError);

							return;
						}

						Log("BillingRequestChargeIOS " + res.ResponseStatusCode);

						LocalUser.Instance.Update(res.Response.TUserCrystal);
						LocalUser.Instance.Update(res.Response.TUserSubscriptionList);

						if (res.ResponseStatusCode == ResStatusCode.Success)
						{
							BillingHelper.Instance.ClearTransaction(res.Response.Id.ToString());

							if (OnComplete != null)
								OnComplete();
						}

						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					}).AddTo(disposable);
			});
		}

		private IObservable<Unit> SendPurchaseAndroid(string receipt_id, string signedData, string signeture, GooglePlaySignedData googlePlaySignedData)
		{
			return Observable.Create<Unit>(observer =>
			{
				Log(string.Format("SendPurchaseAndroid\nsigneture = {0}\nsignedData = {1}\nreceipt_id = {2}\nIsRetry = {3}", signeture, signedData, receipt_id, IsRetry));

				Loading.Instance.Show(LoadingType.Mini);

				return API.BillingRequestChargeAndroid(int.Parse(receipt_id),
						googlePlaySignedData.productId,
						signedData,
						signeture,
						JallalioBillingManager.IsRetry
					)
					.Subscribe(res =>
					{
						Loading.Instance.Hide();

						if (res.ResponseStatusCode == ResStatusCode.BillingError)
						{
							observer.OnNext(Unit.Default);
							observer.OnCompleted();

							if (OnError != null)
								OnError(ResStatusCode.BillingError);

							return;
						}

						Log("BillingRequestChargeAndroid " + ResStatusCode.Success);
						LocalUser.Instance.Update(res.Response.TUserCrystal);
						LocalUser.Instance.Update(res.Response.TUserSubscriptionList);

						if (res.ResponseStatusCode == ResStatusCode.Success)
						{
							BillingHelper.Instance.ClearTransaction(res.Response.Id.ToString());

							if (OnComplete != null)
								OnComplete();
						}

						observer.OnNext(Unit.Default);
						observer.OnCompleted();
					}).AddTo(disposable);
			});
		}

		[Serializable]
		public class GooglePlaySignedData
		{
			public string orderId;
			public string packageName;
			public string productId;
			public long purchaseTime;
			public int purchaseState;
		}

		public void StartBilling(ItemPurchaseItemModel model)
		{
			Log(string.Format("StartBilling\nProductId = {0}\nPricingCode = {1}", model.Item.ProductId, model.Item.PricingCode));
			Loading.Instance.Show(LoadingType.Mini);

			API.BillingConfirmAndroid(model.Item.PricingCode)
				.Subscribe((res) =>
				{
					switch (res.ResponseStatusCode)
					{
						case ResStatusCode.Success:
							{
								string id = res.Response.Id.ToString();
								Log(string.Format("StartBuy ProductId = {0} id = {1}", model.Item.ProductId, id));
								BillingHelper.Instance.StartBuy(model.Item.ProductId, id);
								break;
							}
						default:
							Loading.Instance.Hide();
							OnError(res.ResponseStatusCode);
							break;
					}
				}).AddTo(disposable);
		}

		void Awake()
		{
			DontDestroyOnLoad(gameObject);

			disposable = new CompositeDisposable();

			BillingHelper.Instance.Init();

			InitBiling();
		}

		void OnDestroy()
		{
			if (disposable != null)
			{
				disposable.Dispose();
				disposable = null;
			}
		}
	}
}
