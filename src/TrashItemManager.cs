using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton holding every trash item definition and the ones the player has unlocked
/// (the items of bought products). Hands out fresh copies for the columns.
/// </summary>
public class TrashItemManager
{
	static TrashItemManager _instance;
	List<TrashItemConfig> _trashItems = new List<TrashItemConfig>();
	readonly List<TrashItemConfig> availableTrashItems = new List<TrashItemConfig>();

	// Set by the round's schedule: the next item handed out is a toxic one / a heap.
	public bool isMakeToxic;
	public bool isMakeHeap;

	public static TrashItemManager Instance
	{
		get
		{
			if (_instance == null) Instantiate();
			return _instance;
		}
	}

	public static void Instantiate()
	{
		_instance = new TrashItemManager();
		_instance.Load();
	}

	void Load()
	{
		TextAsset jsonItems = Resources.Load("ItemsCash/TrashItems", typeof(TextAsset)) as TextAsset;
		_trashItems = MiniJsonExtensions.toList<TrashItemConfig>(MiniJsonExtensions.arrayListFromJson(jsonItems.text));

		foreach (Product product in ShopManager.Instance.GetBougtProducts())
		{
			if (product.items == null)
				continue;
			foreach (Item item in product.items)
				SetItem(item.sku);
		}
	}

	public void SetItem(string sku)
	{
		TrashItemConfig config = _trashItems.Find(i => i.sku == sku);
		if (config != null && !availableTrashItems.Contains(config))
			availableTrashItems.Add(config);
	}

	/// <summary>
	/// A copy of the toxic item or the heap when one is due (clearing that flag), else of a random
	/// unlocked item of a random type.
	/// </summary>
	public TrashItemConfig GetConfigTrashItem()
	{
		if (isMakeToxic)
		{
			isMakeToxic = false;
			return Copy(_trashItems.Find(i => i.typeOfTrash == TrashType.Toxic));
		}
		if (isMakeHeap)
		{
			isMakeHeap = false;
			return Copy(_trashItems.Find(i => i.typeOfTrash == TrashType.Heap));
		}
		List<TrashType> types = new List<TrashType>();
		foreach (TrashItemConfig config in availableTrashItems)
			if (!types.Contains(config.typeOfTrash))
				types.Add(config.typeOfTrash);
		TrashType type = types[Random.Range(0, types.Count)];
		List<TrashItemConfig> ofType = availableTrashItems.FindAll(i => i.typeOfTrash == type);
		return Copy(ofType[Random.Range(0, ofType.Count)]);
	}

	/// <summary>
	/// A copy of the newest unlocked item of the type (toxic and heap are always there).
	/// </summary>
	public TrashItemConfig GetConfigTrashItem(TrashType typeOfTrash)
	{
		TrashItemConfig config = availableTrashItems.FindLast(i => i.typeOfTrash == typeOfTrash);
		return Copy(config ?? _trashItems.Find(i => i.typeOfTrash == typeOfTrash));
	}

	static TrashItemConfig Copy(TrashItemConfig config)
	{
		TrashItemConfig copy = new TrashItemConfig();
		copy.score = config.score;
		copy.coins = config.coins;
		copy.typeOfTrash = config.typeOfTrash;
		copy.spriteName = config.spriteName;
		copy.sku = config.sku;
		copy.isInShop = config.isInShop;
		return copy;
	}
}
