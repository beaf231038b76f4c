/*
 * Holds one bin's settings (sprite, sku, shop visibility, trash type and two capacities) read from
 * a JSON hashtable with short keys; FromJson changes only the fields whose key is present, so
 * absent keys keep their defaults.
 */
using System;
using UnityEngine;
using System.Collections;

public class BinItemConfig : JsonInterface
{
	public TrashType typeOfTrash;
	public string spriteName;
	public string sku;
	public bool isInShop = true;
    public int capacity;
    public int plusCapacity;

    public override void FromJson(Hashtable json)
    {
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
            // Only the integer 1 means in the shop; any other number sets it false.
            isInShop = ((int)json["in"]) == 1;
        }

        if (json.Contains("t"))
        {
            // The value is parsed by enum member name, so a name TrashType lacks makes Enum.Parse
            // throw.
            typeOfTrash = (TrashType)Enum.Parse(typeof(TrashType), (string)json["t"]);
        }

        if (json.Contains("c"))
        {
            capacity = (int)json["c"];
        }

		if (json.Contains("pc"))
		{
            plusCapacity = (int)json["pc"];
		}
    }

    // Create object from FromJson back into Hashtable
    public override void ToJsonObject(Hashtable json)
    {
        // Only these two keys are written back.
        json["sp"] = spriteName;
		json["in"] = isInShop ? 1 : 0;
    }
}
