/// <summary>
/// A coin pack of the shop. orgData and encData are the store's receipt and its signature, filled
/// after a purchase for ChargeCoinRequest.
/// </summary>
public class PurchaseCoin
{
	/// <summary>Item ids from this one up are special offers (recommended, unlimited hearts, ...).</summary>
	const int SPECIAL_ITEM_ID = 900000;

	public string itemId;
	public string name;
	/// <summary>"@n" marks a line break.</summary>
	public string contents;
	public string state;
	public string productId;
	public string identity;
	public int amount;
	public int price;
	public string orgData;
	public string encData;

	/// <summary>True for the ordinary packs listed in the coin list.</summary>
	public bool isShowCoinList()
	{
		int id;
		return int.TryParse(itemId, out id) && id < SPECIAL_ITEM_ID;
	}
}
