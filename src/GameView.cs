/*
 * Runs the in-game screen: it reports games played to achievements on enable, opens the pause
 * popup, and keeps the bins' slot order across sessions. Awake gathers every Bin under binRows and
 * restores the order saved under "bin_position_cached". When the application pauses, the trash
 * type of each slot's bin is written back as a JSON array.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameView : BaseView
{
    public GameObject pausePopup;
    public GameObject binRows;
    public Transform[] slotsTransforms;

    private List<Bin> bins = new List<Bin>();

    void OnEnable()
    {
        base.OnEnable();
        AchievementsManager.Instance.SetParameterValue(AchievementParameters.GAMESPLAYED, PlayerInfo.Instance.GamesPlayed);
    }

    public void OnPauseEvent()
    {
        // A second pause request while already paused opens no second popup.
        if (GameController.Instance.currentStateGame != GameState.Pause)
        {
            GameController.Instance.currentStateGame = GameState.Pause;
            PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), pausePopup));
            // A time scale of 0 freezes time-based play.
            Time.timeScale = 0.0f;
        }       
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
        }
    }

    void Save()
    {
        string[] trashTypeStringArr = new string[slotsTransforms.Length];

        for(int i = 0; i < slotsTransforms.Length; i++)
        {
            trashTypeStringArr[i] = slotsTransforms[i].GetComponentInChildren<Bin>().trashType.ToString();
        }

        PlayerPrefsExt.SetString("bin_position_cached", MiniJSON.jsonEncode(trashTypeStringArr));
        PlayerPrefsExt.Save();
    }

    void Awake()
    {
        bins.AddRange(binRows.GetComponentsInChildren<Bin>());     
        Load();
    }

    void Load()
    {          
        string savedValue = PlayerPrefsExt.GetString("bin_position_cached");

        if (!string.IsNullOrEmpty(savedValue))
        {
            List<string> sortedBins = MiniJsonExtensions.asList<string>(MiniJsonExtensions.arrayListFromJson(savedValue));

            for (int i = 0; i < slotsTransforms.Length; i++)
            {
                // Slot i gets the bin whose trash type name equals entry i. The saved list needs
                // at least one entry per slot, and each name must match a bin, because Find
                // returns null when none does.
                Bin savedBin = bins.Find(b => {
                    return b.trashType.ToString() == sortedBins[i];
                });
                
                savedBin.transform.parent = slotsTransforms[i];
                savedBin.transform.localPosition = Vector3.zero;
            }
        }
    }
}
