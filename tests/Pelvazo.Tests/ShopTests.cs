using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pelvazo.Common.Ui;
using Pelvazo.Shop.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// The coin shop: ShopAgeConfirmDialog → CoinListDialog → confirm → OpenIABManager → the store
/// stand-in (unpaid unless the test says paid) → ChargeCoinRequest against the server stand-in.
/// </summary>
public class ShopTests : IDisposable
{
	readonly UserInfo user;

	public ShopTests()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pelvazo-shop-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.StandInServer.Start(0));
		var app = AppManager.Instance;
		EngineLoop.RunFrame();
		user = Send(new LoginRequest());
	}

	public void Dispose()
	{
		GameServer.StandInServer.Stop();
		EngineLoop.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	static T Send<T>(DefaultRequest<T> request)
	{
		bool done = false;
		T result = default(T);
		request.OnResult = r => { result = r; done = true; };
		request.Send();
		RunUntil(() => done);
		return result;
	}

	/// <summary>Opens the shop as the map's heart icon does and returns the listed pack of that item.</summary>
	static UiCoin OpenShopAt(string itemId)
	{
		ShopAgeConfirmDialog.Create().Show();
		UiCoin pack = null;
		RunUntil(() => (pack = UnityEngine.Object.FindObjectsOfType<UiCoin>().FirstOrDefault(c => c.GetPurchaseCoin() != null && c.GetPurchaseCoin().itemId == itemId)) != null);
		return pack;
	}

	/// <summary>Picks the pack, confirms, and runs past the list's one-second wait for the store.</summary>
	static void Buy(string itemId)
	{
		var pack = OpenShopAt(itemId);
		var list = UnityEngine.Object.FindObjectOfType<CoinListDialog>();
		list.OnCoinSelected(pack);
		EngineLoop.RunFrame();
		UnityEngine.Object.FindObjectOfType<ShopBuyCoinConfirmDialog>().OnYes();
		RunUntil(() => list == null);
		for (int i = 0; i < 60; i++) EngineLoop.RunFrame();
	}

	[Fact]
	public void UnpaidPurchaseLeavesCoinsAndTotalPay()
	{
		int coins = user.totalCoins;
		Buy("100100");

		Assert.Equal(0, UserInfo.GetTotalPay());
		Assert.Equal(coins, Send(new GetStatusRequest()).totalCoins);
		Assert.False(LoadingView.Instance.transform.Find("nowLoading").gameObject.activeSelf);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CoinListDialog>());
	}

	[Fact]
	public void PaidPurchaseIsChargedAndCounted()
	{
		PurchaseCoin purchased = null;
		Messenger<PurchaseCoin>.AddListener("onCoinPurchased", c => purchased = c);
		OnePF.OpenIAB.AnswerPaidForTests(true);
		int payCoins = user.payCoins;

		Buy("100100");
		RunUntil(() => purchased != null);

		Assert.False(string.IsNullOrEmpty(purchased.orgData));
		Assert.Equal(payCoins + 100, user.payCoins);
		Assert.Equal(960, UserInfo.GetTotalPay());
	}

	[Fact]
	public void CoinCapRefusesPack()
	{
		var pack = OpenShopAt("100100");
		user.freeCoins = 99999 - user.payCoins - 50;
		UnityEngine.Object.FindObjectOfType<CoinListDialog>().OnCoinSelected(pack);
		EngineLoop.RunFrame();

		Assert.Null(UnityEngine.Object.FindObjectOfType<ShopBuyCoinConfirmDialog>());
		var alert = UnityEngine.Object.FindObjectOfType<UiAlertDialog>();
		Assert.Contains("99999", string.Join("|", alert.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(t => t.text)));
	}
}
