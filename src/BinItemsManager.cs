/*
 * Lazily builds one shared manager that loads every bin config from a resource JSON file and then
 * keeps the configs whose sku matches an item among the shop's bought products. Capacity queries
 * group these owned bins by trash type: the first owned bin of a type supplies the main capacity
 * and the later ones add their plus capacity.
 */
using UnityEngine;
using System.Collections.Generic;

public class BinItemsManager
{
	static BinItemsManager _instance;
	List<BinItemConfig> _binItems = new List<BinItemConfig>();
	readonly List<BinItemConfig> availableBinItems = new List<BinItemConfig>();

	public static BinItemsManager Instance
	{
		get
		{
			if(_instance == null) Instantiate();
			return _instance;
		}
	}

	/// <summary>
	/// Replaces any existing instance with a freshly loaded one, so calling it again rebuilds both
	/// lists.
	/// </summary>
	public static void Instantiate()
	{
		_instance = new BinItemsManager();
		_instance.Load();
	}

	void Load()
	{
		_binItems.Clear();
		TextAsset jsonItems = Resources.Load("ItemsCash/BinItems", typeof(TextAsset)) as TextAsset;
		_binItems = MiniJsonExtensions.toList<BinItemConfig>(MiniJsonExtensions.arrayListFromJson (jsonItems.text));

		var binItemsContainer = ShopManager.Instance.GetBougtProducts ();
		BinItemConfig binConfig = null;
		foreach (var item in binItemsContainer) {
			if (item.items != null) {
				foreach (var bi in item.items) {
					// Each bought item is matched by sku; a bought item with no config is skipped,
					// and a sku bought twice is added twice.
					binConfig = _binItems.Find(t => t.sku ==  bi.sku); 
					if (binConfig != null)
					{
						availableBinItems.Add(binConfig); 
					}
				}
			}
		}
	}

	public void SetItem(string sku)
	{
		availableBinItems.Add(_binItems.Find(i => i.sku == sku));
	}

	/// <summary>
	/// The first owned bin of this type is the main one and gives the main capacity; with none owned
	/// this throws.
	/// </summary>
	public int GetMainBinCapacity(TrashType typeOfTrash)
	{
		var res = availableBinItems.FindAll(i => i.typeOfTrash == typeOfTrash);
		return res[0].capacity;
	}

	/// <summary>
	/// Sums plusCapacity from the second owned bin of the type onward, so the main bin's own
	/// plusCapacity is ignored: plus values 5, 3, 4 give 3 + 4 = 7; with zero or one bin the result
	/// is 0.
	/// </summary>
	public int GetPlusBinCapacity(TrashType typeOfTrash)
	{
		var res = availableBinItems.FindAll(i => i.typeOfTrash == typeOfTrash);
		int capacity = 0;
		for(int i = 1; i < res.Count; i++)
			capacity += res[i].plusCapacity;

		return capacity;
	}
}
