/*
 * Switches between the play and game-over views, and forwards shop, upgrade and menu requests to
 * the MainViewManager on its parent.
 */
using UnityEngine;

public class GameViewManager : BaseViewManager
{
    public GameObject gameView;
    public GameObject gameOverView;

    public void OnGameViewEvent()
    {
        ShowView(gameView);
    }

    public void OnGameOverViewEvent()
    {
        ShowView(gameOverView);
    }

    protected override void DisableViews()
    {
        base.DisableViews();

        // This runs from the base enable and disable, so a "GameOver" message shows the game-over
        // view.
        Messenger.AddListener("GameOver", GameOver);
    }

    void GameOver()
    {
        OnGameOverViewEvent();
    }

    public void OnShopViewEvent()
    {
        transform.parent.GetComponent<MainViewManager>().OnShopView();
    }

    public void OnUpgradeViewEvent()
    {
        transform.parent.GetComponent<MainViewManager>().OnUpgradeView();
    }

    public void OnMenuViewEvent()
    {
        transform.parent.GetComponent<MainViewManager>().OnMenuViewEvent();
    }
}
