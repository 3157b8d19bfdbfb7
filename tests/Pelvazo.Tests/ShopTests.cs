using System.Linq;
using Pelvazo.Common.Ui;
using Pelvazo.Shop.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// The coin shop: ShopAgeConfirmDialog → CoinListDialog → confirm → OpenIABManager → the store
/// stand-in (unpaid unless the test says paid) → ChargeCoinRequest against the server stand-in.
/// </summary>
public class ShopTests : GameWorld
{
	readonly UserInfo user;

	public ShopTests()
	{
		StartApp();
		user = Send(new LoginRequest());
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
