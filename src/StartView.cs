/*
 * Start screen: shows the best score from PlayerInfo whenever the view refreshes.
 */
using UnityEngine;

public class StartView : BaseView
{
    public UILabel bestScore;

    protected override void PrefillView()
    {
        base.PrefillView();
        ShowBestScore();
    }

    void ShowBestScore()
    {
        bestScore.text = PlayerInfo.Instance.BestScore.ToString();
    }
}
