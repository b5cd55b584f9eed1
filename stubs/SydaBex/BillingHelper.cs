// Stands in for the SydaBex billing plug-in's BillingHelper (the store on iOS and Android). It answers unpaid: a purchase that
// the game starts is cancelled at once, as by a user who closed the payment sheet, unless a test's own call asked to hold it
// pending; a held purchase stays pending until the test's call completes, cancels or fails it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SydaBex
{
	public class BillingHelper
	{
		public static BillingHelper Instance { get; } = new BillingHelper();

		public bool Initialized { get; private set; }
		// history id -> product id of each purchase started and neither completed nor cancelled
		public Dictionary<string, string> Pending { get; } = new Dictionary<string, string>();
		// history id -> the completion of each purchase completed and not yet cleared (restore hands it on again)
		readonly Dictionary<string, Action> unfinished = new Dictionary<string, Action>();

		Action<string, string, string, string> onCompleteIOS;
		Action<string, string, string> onCompleteAndroid;
		Action<string> onError;
		Action<string> onCancel;
		bool holdNext;

		public void Init() => Initialized = true;
		public void SetOnCompleteIOS(Action<string, string, string, string> action) => onCompleteIOS = action;
		public void SetOnCompleteAndroid(Action<string, string, string> action) => onCompleteAndroid = action;
		public void SetOnError(Action<string> action) => onError = action;
		public void SetOnCancel(Action<string> action) => onCancel = action;

		public void StartBuy(string productId, string historyId)
		{
			if (!holdNext)
			{
				onCancel(historyId);
				return;
			}
			holdNext = false;
			Pending[historyId] = productId;
		}

		// A test's call: the next purchase started stays pending, as a payment sheet left open, until the test ends it.
		public void HoldNextPurchase() => holdNext = true;
		public bool CheckTransaction() => unfinished.Count > 0;
		public void ClearTransaction(string historyId) => unfinished.Remove(historyId);

		public void RestoreTransaction()
		{
			foreach (var complete in unfinished.Values.ToList())
				complete();
		}

		// A test's call: the store completed the purchase on iOS.
		public void CompleteIOS(string historyId, string transactionId, string receipt)
		{
			var productId = Pending[historyId];
			Pending.Remove(historyId);
			unfinished[historyId] = () => onCompleteIOS(historyId, productId, transactionId, receipt);
			unfinished[historyId]();
		}

		// A test's call: the store completed the purchase on Android.
		public void CompleteAndroid(string historyId, string signedData, string signature)
		{
			Pending.Remove(historyId);
			unfinished[historyId] = () => onCompleteAndroid(historyId, signedData, signature);
			unfinished[historyId]();
		}

		// A test's call: the user cancelled the purchase.
		public void Cancel(string historyId)
		{
			Pending.Remove(historyId);
			onCancel(historyId);
		}

		// A test's call: the store reported an error ("code##TF##message").
		public void Fail(string error) => onError(error);
	}
}
