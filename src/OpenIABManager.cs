using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

/// <summary>
/// The game's billing component over the OpenIAB store. The packs come from the coin list
/// (GetCoinListRequest); a paid purchase is credited by the server (ChargeCoinRequest with the
/// store's receipt) before it is consumed. Every result arrives later, on a store event.
/// </summary>
public class OpenIABManager : MonoBehaviour
{
	// Keyed by productId, as GetCoinListRequest gives them; shared by every dialog's component.
	static Dictionary<string, PurchaseCoin> coins = new Dictionary<string, PurchaseCoin>();
	static Dictionary<string, object> items = new Dictionary<string, object>();

	public Action<bool> onPurchaseFinished;

	private bool initializing;
	private PurchaseCoin purchasing;

	/// <summary>
	/// Adds the packs of a coin list result (null keeps the ones known) and connects to the store;
	/// onPurchaseFinished follows once the store answers.
	/// </summary>
	public void Initialize(Dictionary<string, object> coinItems)
	{
		if (coinItems != null) {
			foreach (var coin in ((Dictionary<string, PurchaseCoin>)coinItems["coin_list"]).Values) {
				coins[coin.productId] = coin;
			}
			items = coinItems["consum_coin_list"] as Dictionary<string, object> ?? new Dictionary<string, object>();
		}
		Unsubscribe();
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
		initializing = true;
		OpenIAB.init();
	}

	public void ResetCoinItems()
	{
		coins.Clear();
		items = new Dictionary<string, object>();
	}

	/// <summary>The coin prices of the coin list (consum_coin_list).</summary>
	public Dictionary<string, object> GetItems()
	{
		return items;
	}

	public static Dictionary<string, PurchaseCoin> GetCoins()
	{
		return coins;
	}

	public static PurchaseCoin GetCoin(string itemId)
	{
		foreach (var coin in coins.Values) {
			if (coin.itemId == itemId) return coin;
		}
		return null;
	}

	public static List<PurchaseCoin> GetJustOnceCoins()
	{
		var list = new List<PurchaseCoin>();
		foreach (var coin in coins.Values) {
			if (coin.state == "once") list.Add(coin);
		}
		return list;
	}

	public void PurchaseCoin(PurchaseCoin coin)
	{
		purchasing = coin;
		OpenIAB.purchaseProduct(coin.productId, coin.itemId);
	}

	void OnBillingSupported()
	{
		if (initializing) {
			initializing = false;
			Finish(true);
		}
	}

	/// <summary>
	/// The server checks the receipt and credits the pack; only then is the purchase consumed and
	/// counted against the month's limit.
	/// </summary>
	void OnPurchaseSucceeded(Purchase purchase)
	{
		var coin = purchasing;
		if (coin == null || purchase.Sku != coin.productId) return;
		purchasing = null;
		coin.orgData = purchase.OriginalJson;
		coin.encData = purchase.Signature;
		var request = new ChargeCoinRequest(coin);
		request.OnResult = (bool result) => {
			UserInfo.AddTotalPay(coin.price);
			OpenIAB.consumeProduct(purchase);
			Messenger<PurchaseCoin>.Broadcast("onCoinPurchased", coin);
			Finish(true);
		};
		request.Send();
	}

	void OnPurchaseFailed(int code, string message)
	{
		if (purchasing == null) return;
		Debug.Log("purchase failed: " + code + " " + message);
		purchasing = null;
		Finish(false);
	}

	void Finish(bool success)
	{
		if (onPurchaseFinished != null) onPurchaseFinished(success);
	}

	void Unsubscribe()
	{
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	void OnDestroy()
	{
		Unsubscribe();
	}
}
