// Stand-in for the OpenIAB billing plug-in (OnePF.OpenIAB, OnePF.Purchase, OpenIABEventManager and its events).
// The store answers unpaid: every purchase is cancelled. Only a test's own call to OpenIAB.AnswerPaidForTests(true)
// makes it answer paid; nothing in the game or the player calls it. Every answer arrives later on the frame loop.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace OnePF
{
	public class Purchase
	{
		public string Sku, OrderId, DeveloperPayload, OriginalJson, Signature;
	}

	public static class OpenIAB
	{
		/// <summary>The store's answer when the user cancels, as the device's billing reports it.</summary>
		public const int UserCancelled = -1005;

		static bool answerPaid;
		static int orders;

		static OpenIAB() { EngineLoop.Resetting += () => answerPaid = false; }

		/// <summary>For tests only: true makes purchases succeed, false (the default) cancels them.</summary>
		public static void AnswerPaidForTests(bool paid) { answerPaid = paid; }

		/// <summary>Connects to the store: billingSupportedEvent follows.</summary>
		public static void init()
		{
			EngineLoop.Post(() => OpenIABEventManager.BillingSupported());
		}

		/// <summary>purchaseFailedEvent(UserCancelled, ...) follows, or, paid, purchaseSucceededEvent with a receipt.</summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Console.WriteLine("[Store] purchase " + sku + (answerPaid ? ": paid" : ": cancelled"));
			if (!answerPaid)
			{
				EngineLoop.Post(() => OpenIABEventManager.PurchaseFailed(UserCancelled, "User canceled."));
				return;
			}
			var p = new Purchase { Sku = sku, DeveloperPayload = developerPayload, OrderId = "GPA.STANDIN-" + DateTime.UtcNow.Ticks + "-" + ++orders };
			p.OriginalJson = MiniJSON.Json.Serialize(new System.Collections.Generic.Dictionary<string, object> {
				{ "orderId", p.OrderId }, { "productId", sku }, { "developerPayload", developerPayload }, { "purchaseState", 0 } });
			using (var sha = SHA256.Create())
				p.Signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(p.OrderId + ":" + sku)));
			EngineLoop.Post(() => OpenIABEventManager.PurchaseSucceeded(p));
		}

		/// <summary>consumePurchaseSucceededEvent follows.</summary>
		public static void consumeProduct(Purchase purchase)
		{
			EngineLoop.Post(() => OpenIABEventManager.ConsumeSucceeded(purchase));
		}
	}
}

public class OpenIABEventManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<OnePF.Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;

	static OpenIABEventManager() { EngineLoop.Resetting += () => { billingSupportedEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; }; }

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void PurchaseSucceeded(OnePF.Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
	internal static void ConsumeSucceeded(OnePF.Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
}
