/*
 * Counts extra lives from bought shop products whose sku contains "heart", adding up their items'
 * quantities once on first access; SetItem adds more later, and GameController reads the total at
 * each round reset.
 */
using System;
using UnityEngine;


public class HeartsManager
{
    private static HeartsManager _instance;

    public static HeartsManager Instance
    {
        get
        {
            if (_instance == null)
                Instantiate();
            return _instance;
        }
    }

    public static void Instantiate()
    {
        _instance = new HeartsManager();
        _instance.Load();
    }

    private string sku = "heart";
    private int lives;

    private void Load()
    {
        lives = 0;

        // Contains is a substring match, so any bought sku with heart in it counts; products with
        // null items add nothing.
        Product[] heartProducts = Array.FindAll(ShopManager.Instance.GetBougtProducts(),p => p.sku.Contains(_instance.sku));

        foreach (Product product in heartProducts)
        {
            if (product.items != null)
            {
                for (int i = 0; i < product.items.Length; i++)
                {
                    lives += product.items[i].quantity;
                }
            }
        }
    }

    public void SetItem(Product product)
    {
        for (int i = 0; i < product.items.Length; i++)
        {
            lives += product.items[i].quantity;
        }
    }

    public int GetLives()
    {
        return lives;
    }
}
