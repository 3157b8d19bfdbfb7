/*
 * Fetches the purchasable coin packs and returns a dictionary with two keys. coin_list maps
 * product ids to PurchaseCoin objects built from each response entry. consum_coin_list is passed
 * through from the response unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetCoinListRequest : LoadingRequest<Dictionary<string, object>>
{
    public GetCoinListRequest()
    {
    }

    public override string path
    {
        get { return "/apiShop/getCoinList"; }
    }

    protected override Dictionary<string, object> parseContents(System.Object content)
    {
        // Content that is not a Dictionary<string, object> leaves dic null.
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        List<IDictionary> coin_list = dic.GetDictionaryList("coin_list");

        Dictionary<string, object> ret = new Dictionary<string, object>();
        Dictionary<string, PurchaseCoin> _coin_list = new Dictionary<string, PurchaseCoin>();
        foreach (IDictionary d in coin_list)
        {
            PurchaseCoin pCoin = new PurchaseCoin();
            pCoin.itemId = d.GetString("coin_id");
            pCoin.name = d.GetString("coin_label");
            pCoin.contents = d.GetString("contents");
            pCoin.amount = d.GetInt("cnt");
            pCoin.price = d.GetInt("price");
            pCoin.state = d.GetString("state");
            pCoin.productId = d.GetString("product_id");
            pCoin.identity = d.GetString("identity");
            // Keyed by productId, so when two entries share a product id only the later one is
            // kept.
            _coin_list[pCoin.productId] = pCoin;
        }
        ret["coin_list"] = _coin_list;
        ret["consum_coin_list"] = dic.GetDictionary("consum_coin_list");
        return ret;
    }
}
