/*
 * Manages the menu's subviews and the shared header of title, coin label, back button and
 * background. Each event shows one subview and tells ToggleDeActivate which tab button to mark.
 * The header contents come from "ShowTittle" messages, and the coin count comes from "OnBalance"
 * messages. The manager also opens the platform achievement and leaderboard screens, asks for
 * confirmation before exiting on Escape, and acts as a singleton reached through Instance.
 */
using System.Collections;
using UnityEngine;

public class MenuViewManager : BaseViewManager
{
    public GameObject startView;
    public GameObject optionsView;
    public GameObject achievementsView;
    public GameObject leaderBoardsView;
    public GameObject shopView;
    public GameObject upgradeView;
    public GameObject settingsView;
    public GameObject infoView;
    public UILabel titleLabel;
    public UILabel coinsLabel;
    public GameObject backButton;
    public GameObject background;
    public GameObject notEnoughCoinsPopup;
    public GameObject trasherTexture;

    private static MenuViewManager instance = null;

    /// <summary>
    /// Returns the registered instance; if none exists yet, it creates a new GameObject carrying a
    /// manager with no fields assigned.
    /// </summary>
    public static MenuViewManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("MenuViewManager").AddComponent<MenuViewManager>();
            }
            return instance;
        }
    }

    bool isExitPopup;
    bool firstStart = true;
    float timeClosePopup = 2.0f;

    void Awake()
    {
        // The first manager to awake keeps the role; any later one destroys its whole GameObject
        // at once.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    public void OnStartViewEvent()
    {
        ShowView(startView);
    }

    public void OnOptionsViewEvent()
    {
        ShowView(optionsView);
        ToggleDeActivate.Instance.ActivateToggle("OptionsButton");
    }

    public void OnAchievementsViewEvent()
    {
        ShowView(achievementsView);
        ToggleDeActivate.Instance.ActivateToggle("AchievementsButton");
    }

    public void OnLeaderBoardsViewEvent()
    {
        ShowView(leaderBoardsView);
        ToggleDeActivate.Instance.ActivateToggle("LeaderboardsButton");
    }

    public void OnShopViewEvent()
    {
        ShowView(shopView);
        ToggleDeActivate.Instance.ActivateToggle("ShopButton");
    }

    public void OnShopEvent()
    {
        ShowView(shopView);
        ToggleDeActivate.Instance.ActivateToggle("ShopButton", true);
    }

    public void OnShopEventWithPopup()
    {
        OnShopEvent();

        if (notEnoughCoinsPopup != null)
        {
            PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), notEnoughCoinsPopup));
            // The popup closes through PopupStack after timeClosePopup (2) seconds.
            Invoke("IM_CloseNotEnoughCoinsPopup", timeClosePopup);
        }
    }

    void IM_CloseNotEnoughCoinsPopup()
    {
        PopupStack.Instance.ClosePopup();
    }

    public void OnUpgradeViewEvent()
    {
        ShowView(upgradeView);
        ToggleDeActivate.Instance.ActivateToggle("UpgradeButton");
    }

    public void OnSettingsViewEvent()
    {
        ShowView(settingsView);
        ToggleDeActivate.Instance.ActivateToggle(string.Empty);
    }

    public void OnInfoViewEvent()
    {
        ShowView(infoView);
        ToggleDeActivate.Instance.ActivateToggle(string.Empty);
    }
    public void OnBackEvent()
    {
        // Going back from a shop opened out of the upgrade view returns to upgrades with the
        // upgrade tab marked. Any other back goes to the start view and clears all tabs.
        if(previousView == upgradeView && currentView == shopView)
        {
            ShowView(upgradeView);
            ToggleDeActivate.Instance.ActivateToggle("UpgradeButton", true);
        }
        else
        {
            ShowView(startView);
            ToggleDeActivate.Instance.OnDeActivateAllToggle();
        }     
    }

    protected void OnEnable()
    {
        Messenger.AddListener<ViewStuff>("ShowTittle", ShowTitle);      
        Messenger.AddListener<int, bool>("OnBalance", OnBalance);
      
        // Only the first enable runs the base enable, which resets and shows the default view;
        // later enables only re-register listeners. The base disable still hides and clears the
        // current view, so after a re-enable nothing is shown until an event picks a subview. A
        // default stored through SetSubviews is also not read then.
        if (firstStart)
        {          
            base.OnEnable();
            firstStart = false;
        }
    }

    protected void OnDisable()
    {
        base.OnDisable();

        Messenger.RemoveListener<ViewStuff>("ShowTittle", ShowTitle);       
        Messenger.RemoveListener<int, bool>("OnBalance", OnBalance);
    }

    void ShowTitle(ViewStuff titleProp)
    {
        // isTitle controls the title, back button and background together; isCoins controls the
        // coin label; trasherOn controls the texture. The title text is a localization key.
        titleLabel.gameObject.SetActive(titleProp.isTitle);
        coinsLabel.gameObject.SetActive(titleProp.isCoins);
        backButton.SetActive(titleProp.isTitle);
        background.SetActive(titleProp.isTitle);
        trasherTexture.SetActive(titleProp.trasherOn);

        if(titleProp.isTitle)
        {
            titleLabel.text = Localization.Get(titleProp.title);
        }

        if (titleProp.isCoins)
        {
            coinsLabel.text = PlayerInfo.Instance.Balance.ToString();
        }
    }

    /// <summary>
    /// Only the new total is shown; the flag is not read.
    /// </summary>
    void OnBalance(int coins, bool ignored)
    {
        coinsLabel.text = coins.ToString();
    }

    #region Achevements and leaderBoard events

    public void OnShowAnchivements()
    {
        // The menu returns to the start view and marks the tab first; the platform screen opens
        // 0.5 seconds later.
        OnStartViewEvent();
        ToggleDeActivate.Instance.ActivateToggle("AchievementsButton");
        StartCoroutine(WaitAndShowAnchivements(0.5f));
    }

    public void OnShowLeaderBord()
    {
        OnStartViewEvent();
        ToggleDeActivate.Instance.ActivateToggle("LeaderboardsButton");
        StartCoroutine(WaitAndShowLeaderBord(0.5f));
    }
    
    IEnumerator WaitAndShowAnchivements(float timeWait)
    {
        yield return new WaitForSeconds(timeWait);
        Social.Active.ShowAchievementsUI();
    }

    IEnumerator WaitAndShowLeaderBord(float timeWait)
    {
        yield return new WaitForSeconds(timeWait);
        LeaderBoardsManager.Instance.OnShowLeaderBoard();   
    }

    #endregion

    #region Exit popup

    void Update()
    {
        // isExitPopup stops repeated Escape presses from opening more confirmations until one of
        // the popup's buttons clears the flag.
        if (Input.GetKeyDown(KeyCode.Escape) && !isExitPopup)
        {
            PopupStack.Instance.ShowConfirm(Localization.Get("constExitApplication"), string.Empty, Localization.Get("constNo"),
                Localization.Get("constYes"),
                new Callback(NoButton), new Callback(YesButton), false);
            isExitPopup = true;
        }
    }

    void NoButton()
    {
        isExitPopup = false;
    }

    void YesButton()
    {
        isExitPopup = false;
        Application.Quit();
    }

    #endregion
}
