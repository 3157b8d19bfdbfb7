/*
 * Lists what coins can be spent on. The arrays keyString, spritePrefab and title share one index,
 * and a row is shown for each key whose price is greater than zero. A separator line is added
 * between rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

public class HowToUseCoinDialog : UiDialog
{
    [SerializeField, Header("Prefab")]
    private GameObject elementPrefab;
    [SerializeField]
    private Sprite[] spritePrefab;
    [SerializeField]
    private GameObject linePrefab;

    [SerializeField, Header("Tranform")]
    private Transform elementParent;
    [SerializeField]
    private Transform lineParent;

    /// <summary>
    /// These keys are looked up in the prices dictionary; index i also picks spritePrefab[i] and
    /// title[i], so all three must stay in the same order.
    /// </summary>
    private readonly string[] keyString = { "consum_coin_stage_start", "consum_coin_puzzle_move_add"
        ,"consum_coin_puzzle_memento", "consum_coin_rhythm_release"};
    private readonly string[] title = new string[] {
        "パズル1回", "のこり1回追加", "もどり放題", "リズムアンロック" };

    
    public static HowToUseCoinDialog Create()
    {
        var prefab = Resources.Load<HowToUseCoinDialog>("HowToUseCoinDialog");
        return Instantiate(prefab);
    }

    /// <summary>
    /// Skips keys that are missing, null or not above zero. Convert.ToInt32 throws on a value that
    /// cannot become a number.
    /// </summary>
    public void Initialize(Dictionary<string, object> prices)
    {
        var count = 0;
        for (var i = 0; i < keyString.Count(); i++) {
            if (!prices.ContainsKey(keyString[i])) {
                continue;
            }
            var rawPrice = prices[keyString[i]];
            if (rawPrice == null) {
                continue;
            }
            var price = Convert.ToInt32(rawPrice);
            if (price > 0) {
                var element = Instantiate(elementPrefab);
                element.transform.SetParent(elementParent);
                element.transform.FindChild("Icon").GetComponent<Image>().sprite = spritePrefab[i];
                element.transform.FindChild("Title").GetComponent<Text>().text = title[i];
                element.transform.FindChild("Contents").GetComponent<Text>().text = price + "チャリン";
                element.SetActive(true);
                count++;
            }
        }

        // n shown rows get n-1 separators: with prices only for stage start and memento, there are
        // 2 rows and 1 line, and with 0 or 1 rows there are none.
        for (var i = 0; i < count -1; i++) {
            var line = Instantiate(linePrefab);
            line.transform.SetParent(lineParent);
            line.SetActive(true);
        }
    }
}
