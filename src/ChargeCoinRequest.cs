/// <summary>
/// Sends a coin purchase to /apiPayment/chargeCoin with the store's org_data and enc_data, the item
/// id, coin count, price, a fixed market value "A", and a payment_id made from the current local
/// time as text, and asks for user status through requestUserStatus. Any parsed response counts as
/// success. On error code 9004 only a plain alert is shown. On any other code a confirm dialog lets
/// the user resend this same request or open a ContactPanel bound to it, which after closing either
/// resends the request or reports false through OnResult.
/// </summary>
public class ChargeCoinRequest : LoadingRequest<bool>
{
    public System.Action<int, string> OnChargeCoinError;
    public System.Action<int, string> OnPermissionError;

    public ChargeCoinRequest(PurchaseCoin coin)
    {
        AddParam("org_data", coin.orgData);
        AddParam("enc_data", coin.encData);

        string paymentId = System.DateTime.Now.ToString(); // API通信ログの参照用にクライアント側で付与するユニークなID
        AddParam("payment_id", paymentId);

        AddParam("item_id", coin.itemId);
        AddParam("coin", coin.amount);
        AddParam("price", coin.price);
        AddParam("market", "A");
    }

    public override string path
    {
        get { return "/apiPayment/chargeCoin"; }
    }

    public override bool requestUserStatus
    {
        get { return true; }
    }

    protected override bool parseContents(System.Object content)
    {
        return true;
    }

    protected override void onError(int code, string message)
    {
        if (code == /*ERR_CODE_PURCHASED_COIN_IS_ALREADY_USED*/ 9004)
        {
            Pelvazo.Common.Ui.UiAlertDialog.Create("エラー:" + code, message, "確認", -1).Show();
        }
        else
        {
            Pelvazo.Common.Ui.UiConfirmDialog dialog = Pelvazo.Common.Ui.UiConfirmDialog.Create("エラー:" + code, message, "もういちど", "お問い合わせ");
            dialog.OnPositive += () =>
            {
                this.Send();
            };

            dialog.OnNegative += () =>
            {
                Pelvazo.Common.Ui.ContactPanel contact = Pelvazo.Common.Ui.ContactPanel.Create(this);
                contact.Show();
            };

            dialog.Show();
        }
    }
}
