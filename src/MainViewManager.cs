/*
 * Top-level switch between the menu and game views. Menu requests also choose the menu's subview,
 * and two textures are shown only during play.
 */
using UnityEngine;

public class MainViewManager : BaseViewManager
{
    public GameObject menuView; 
    public GameObject gameView;
    public UIToggle shopButton;
    public UIToggle upgradeButton;

    public UITexture textureX_1;
    public UITexture textureX_2;  

    protected void OnEnable()
    {
        // Registered before the base enable shows the default view, and removed on disable; a
        // "GameOver" message hides the textures.
        Messenger.AddListener("GameOver", AddishionalTexture);
        base.OnEnable();
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener("GameOver", AddishionalTexture);
        base.OnDisable();
    }

    public void OnMenuViewEvent()
    {
        AddishionalTexture(false);
        ShowView(menuView);
        // The menu's own subview is chosen after the menu is shown, even when the menu was already
        // the current view.
        menuView.GetComponent<MenuViewManager>().OnStartViewEvent();
    }

    public void OnGameViewEvent()
    {
        AddishionalTexture(true);
        ShowView(gameView);
    }

    public void OnShopView()
    {
        // Straight to the shop, as for the upgrades: a start view fading in would ignore it.
        AddishionalTexture(false);
        ShowView(menuView);
        menuView.GetComponent<MenuViewManager>().OnShopViewEvent();
        shopButton.value = false;
    }

    public void OnUpgradeView()
    {
        AddishionalTexture(false);
        ShowView(menuView);
        menuView.GetComponent<MenuViewManager>().OnUpgradeViewEvent();
        upgradeButton.value = false;
    }

    void AddishionalTexture()
    {
        AddishionalTexture(false);
    }

    /// <summary>
    /// Null textures are skipped, so either one can be left unset.
    /// </summary>
    void AddishionalTexture(bool isActivate)
    {
        if (textureX_1 != null)
        {
            textureX_1.gameObject.SetActive(isActivate);
        }

        if (textureX_2 != null)
        {
            textureX_2.gameObject.SetActive(isActivate);
        }
    }
}
