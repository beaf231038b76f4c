/*
 * Fills the unlock popup for a purchased product, choosing a bin, heart or trash-item layout from
 * the product's sku. The shared labels and icons are reused differently per layout: the score row
 * shows item score, maximum lives or bin capacity, and the coins row is hidden for hearts and
 * bins. ClosePopup only pops the popup stack.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnlockItemPopup : Popup
{
    public UISprite itemIcon;
    public UILabel typeDescr;
    public UILabel typeItem;
    public UISprite typeItemIcon;

    public UILabel scoreItemDescr;
    public UILabel scoreItem;
    public UISprite scoreIcon;

    public UILabel coinsDescr;
    public UILabel coinsItem;

    public UILabel plusCapacityLabel;
    public UISprite typeOfBin;
    public UILabel capacityBin;

    public UISprite capacityBackround;
    public UILabel titleDescription;

    /// <summary>
    /// Background tint of the capacity box per bin type, used only when the bin's capacity is
    /// finite.
    /// </summary>
    Dictionary<TrashType, Color32> colorCapacityBackground = new Dictionary<TrashType, Color32>(); 

    private void InitializeColor ()
    {
        colorCapacityBackground.Add(TrashType.Food, new Color32(71, 134, 24, 255));
        colorCapacityBackground.Add(TrashType.Glass, new Color32(24, 114, 141, 255));
        colorCapacityBackground.Add(TrashType.Metal, new Color32(54, 52, 80, 255));
        colorCapacityBackground.Add(TrashType.Paper, new Color32(119, 107, 24, 255));
        colorCapacityBackground.Add(TrashType.Plastic, new Color32(140, 47, 134, 255));
    }

    public void ShowUnlockedItem(Product productItem)
    {
        // Order matters: an sku containing both "bin" and "item" is shown as a bin. An sku
        // matching none of the three leaves the popup as it is.
        if (productItem.sku.Contains("bin"))
        {
            InitializeColor();
            // subType must be the name of a TrashType member; Enum.Parse throws otherwise.
            ShowBinItem((TrashType)Enum.Parse(typeof(TrashType), productItem.subType));
        }
        else if (productItem.sku.Contains("heart"))
        {
            ShowHeart();
        }
        else if (productItem.sku.Contains("item"))
        {
            ShowTrashItem((TrashType)Enum.Parse(typeof(TrashType), productItem.subType));
        }
    }

  
    private void ShowTrashItem(TrashType typeOfTrash)
    {
        TrashItemConfig itemConfig = TrashItemManager.Instance.GetConfigTrashItem(typeOfTrash);
        titleDescription.text = Localization.Get("lblTrashItemUnlock");
        typeItem.text = Localization.Get(typeOfTrash.ToString().ToUpper());
        typeItemIcon.spriteName = "iconUpgrade_" + typeOfTrash.ToString();
        scoreItemDescr.text = Localization.Get("lbScore") + ":";
		typeDescr.text = Localization.Get("lbType") + ":";
        coinsDescr.text = Localization.Get("lbCoins") + ":";
        // Toxic and Heap items get no score or coins values here, so those labels keep whatever
        // text they had.
        if (typeOfTrash != TrashType.Toxic && typeOfTrash != TrashType.Heap)
        {
            // Both values derive from the config's coins figure through GameSettings.
            scoreItem.text = GameSettings.Instance.GetItemScore(itemConfig.coins).ToString();
            coinsItem.text = GameSettings.Instance.GetItemCoins(itemConfig.coins).ToString();
        }
        itemIcon.spriteName = itemConfig.spriteName;
  
    }

    private void ShowHeart()
    {
        typeItem.text = Localization.Get("lbLife");
        typeItemIcon.spriteName = "heart_item01";
        titleDescription.text = Localization.Get("lblHeartItemUnlock");
        // The score icon takes the type icon's size, so the heart shows at the same size in both
        // places.
        scoreIcon.height = typeItemIcon.height;
        scoreIcon.width = typeItemIcon.width;
        scoreIcon.spriteName = "heart_item01";
		typeDescr.text = Localization.Get("lbType") + ":";
		scoreItemDescr.text = Localization.Get("lbMax") + ":";
        // The score row shows the life count from HeartsManager under a "max" caption.
        scoreItem.text = HeartsManager.Instance.GetLives().ToString();
        itemIcon.spriteName = "heart_item01";
        coinsItem.gameObject.SetActive(false);
    }

    private void ShowBinItem(TrashType binType)
    {
      int  mainBinCapacity = BinItemsManager.Instance.GetMainBinCapacity(binType);
      int  plusBinCapacity = BinItemsManager.Instance.GetPlusBinCapacity(binType);
        typeItem.text = Localization.Get(binType.ToString().ToUpper());
        typeItemIcon.spriteName = "iconUpgrade_" + binType.ToString();
        titleDescription.text = Localization.Get("lblBinItemUnlock");
        scoreIcon.height = 150;
        scoreIcon.width = 150;
        scoreIcon.spriteName = binType.ToString().ToLower() +"_bin_01";
		scoreItemDescr.text = Localization.Get("lbCapacity") + ":";
		typeDescr.text = Localization.Get("lbType") + ":";
        typeOfBin.spriteName = "iconUpgrade_" + binType.ToString();
        typeOfBin.gameObject.SetActive(true);
        plusCapacityLabel.gameObject.SetActive(true);
        // At or above Bin.unlimitedPlusCapacity, the capacity shows the localized unlimited text
        // and the plus label shows "8" turned 90 degrees at font size 120; the capacity counter is
        // not switched on.
        if (plusBinCapacity >= Bin.unlimitedPlusCapacity)
        {
            scoreItem.text = Localization.Get("lbUnlim");
            plusCapacityLabel.transform.rotation = Quaternion.Euler(0, 0, 90);
            plusCapacityLabel.fontSize = 120;
            plusCapacityLabel.text = "8";
        }
        else
        {
            capacityBin.gameObject.SetActive(true);
            // binType must be one of the five keys InitializeColor adds, or this lookup throws
            // KeyNotFoundException.
            capacityBackround.color = colorCapacityBackground[binType];
            // Example: main capacity 10 and plus 5 give "15", "+5" and "0/15".
            scoreItem.text = (mainBinCapacity + plusBinCapacity).ToString();
            plusCapacityLabel.text = "+" + plusBinCapacity.ToString();
            capacityBin.text = "0/" + (mainBinCapacity + plusBinCapacity).ToString();
        }
        // The item icon uses the bin's back sprite, widened to 391.
        itemIcon.spriteName = "Bin" + binType.ToString() + "_1_Back";
        itemIcon.width = 391;
        coinsItem.gameObject.SetActive(false);
    }

    public void ClosePopup()
    {
            PopupStack.Instance.ClosePopup();
    }
}
