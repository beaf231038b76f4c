/*
 * Records in-app purchases as achievement progress. While enabled, it listens for
 * "PurchaseCompleteProduct" messages and reads the product's sku by substring. A bin, heart or
 * item sku sets that category's level in AchievementsManager. Bin and item purchases also add one
 * to a per-level upgrade counter.
 */
using UnityEngine;
using System.Linq;
using System;
using GameMarketing;

public class AchievementsController : MonoBehaviour 
{
	
	void OnEnable()
	{
		// Paired with the removal in OnDisable, so purchases completed while this component is
		// disabled are not counted.
		Messenger.AddListener<Product>("PurchaseCompleteProduct", OnUpgradeDone);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<Product>("PurchaseCompleteProduct", OnUpgradeDone);
	}
	
	
	void OnUpgradeDone(Product item)
	{
		// Categories are tried in the order bin, heart, item, so a sku containing several of these
		// words only updates the first one. The level checks are separate ifs: "bin_03" matches
		// only "03", which sets BinLevel 3 and adds 1 to BinUpgrades03.
		if(item.sku.Contains("bin"))
		{
			if(item.sku.Contains("02"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 2);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.BinUpgrades, 1);
			}
			if(item.sku.Contains("03"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 3);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.BinUpgrades03, 1);
			}
			if(item.sku.Contains("04"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 4);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.BinUpgrades04, 1);
			}
			if(item.sku.Contains("05"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 5);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.BinUpgrades05, 1);
			}
			if(item.sku.Contains("06"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.BinLevel, 6);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.BinUpgrades06, 1);
			}
		}
		else if(item.sku.Contains("heart"))
		{
			// Heart levels are two above the sku number: "02" sets HeartLevel 4 and "05" sets 7.
			// No counter is incremented for hearts.
			if(item.sku.Contains("02")) AchievementsManager.Instance.SetParameterValue(AchievementParameters.HeartLevel, 4);
			if(item.sku.Contains("03")) AchievementsManager.Instance.SetParameterValue(AchievementParameters.HeartLevel, 5);
			if(item.sku.Contains("04")) AchievementsManager.Instance.SetParameterValue(AchievementParameters.HeartLevel, 6);
			if(item.sku.Contains("05")) AchievementsManager.Instance.SetParameterValue(AchievementParameters.HeartLevel, 7);

		}
		else if(item.sku.Contains("item"))
		{
			// Only 02 to 04 are checked for items, so other item skus change nothing.
			if(item.sku.Contains("02"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.ItemLevel, 2);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.ItemUpgrades, 1);
			}
			if(item.sku.Contains("03"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.ItemLevel, 3);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.ItemUpgrades03, 1);
			}
			if(item.sku.Contains("04"))
			{
				AchievementsManager.Instance.SetParameterValue(AchievementParameters.ItemLevel, 4);
				AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.ItemUpgrades04, 1);
			}
		}
	}
}
