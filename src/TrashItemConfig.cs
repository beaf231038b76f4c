/*
 * Holds one trash item's settings and fills them from a Hashtable with short keys, leaving a field
 * unchanged when its key is absent; the type is parsed from its name, and the in value counts as
 * in-shop only when it equals 1.
 */
using System;
using System.Collections;
using UnityEngine;

public class TrashItemConfig : JsonInterface
{
    public int score;
    public int coins;

    public TrashType typeOfTrash;

    public string spriteName;

    public string sku;

    public bool isInShop = true;

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("s"))
        {
            score = (int)json["s"];
        }

        if (json.Contains("c"))
        {
            coins = (int)json["c"];
        }

        if (json.Contains("sp"))
        {
            spriteName = (string)json["sp"];
        }

        if (json.Contains("k"))
        {
            sku = (string)json["k"];
        }

        if (json.Contains("in"))
        {
            isInShop = (int)json["in"] == 1;
        }

        if (json.Contains("t"))
        {
            typeOfTrash = (TrashType)Enum.Parse(typeof(TrashType), (string)json["t"]);
        }
    }

    /// <summary>
    /// Writes score, coins, sprite and the shop flag back under the same keys, with the flag as 1
    /// or 0.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        json["s"] = score;
        json["c"] = coins;
        json["sp"] = spriteName;
        json["in"] = isInShop ? 1 : 0;
    }
}
