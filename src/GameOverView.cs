/*
 * Fills the game-over screen from PlayerInfo each time it is enabled: the coin totals first, then
 * the score and best score, each with a sound. When the score equals the best score, a chain of
 * tweens follows, each started from the previous one's one-shot onFinished: two downward moves of
 * the best-score group, then the new-record badge with its rays scaling in, and the best-score
 * label growing and shrinking back. Disabling returns the group to the origin and hides the badge,
 * so the next showing starts fresh.
 */
using UnityEngine;

public class GameOverView : BaseView
{
    public GameObject newRecord;
    public UILabel bestScore, score, coins, oldCoins;
    public GameObject rayPrefab;
    public GameObject trasherGuy;
    
    private float durDownMove = 0.2f;
    private float durScaleIn = 0.3f;
    private float durScaleBeastLabel = 0.4f;
    private Vector3 scaleBestScoreUp = new Vector3(1.4f, 1.4f, 1.4f);

    void OnEnable()
    {
        // This method hides BaseView's enable, so that enable is called explicitly to keep the
        // data-changed listener registered.
        base.OnEnable();
        UpdateLabel();
    }

    void OnDisable()
    {
        base.OnDisable();
        ResetElementPosition();
    }

    void UpdateLabel()
    {
        ShowCoins();
        ShowScoreAndBest();
        ShowNewRekord();
    }

    void ShowScoreAndBest()
    {
        score.text = PlayerInfo.Instance.Score.ToString();
        bestScore.text = PlayerInfo.Instance.BestScore.ToString();
        GameSoundManager.Instance.PlaySound("Add_Score");
    }

    void ShowCoins()
    {
        oldCoins.text = PlayerInfo.Instance.Balance.ToString();
        coins.text = PlayerInfo.Instance.GameCoins.ToString();
        GameSoundManager.Instance.PlaySound("Add_Coins");
    }

    void ShowNewRekord()
    {
        if(PlayerInfo.Instance.Score == PlayerInfo.Instance.BestScore)
        {
            // The target y is read at call time and is 380 below the current y; x and z are set to
            // 0.
            TweenPosition pos = TweenPosition.Begin(bestScore.transform.parent.gameObject, durDownMove, new Vector3(0, bestScore.parent.transform.localPosition.y - 380));              
            EventDelegate.Add(pos.onFinished, ReturnToendPoint, true);
        }
        else
        {
            trasherGuy.gameObject.SetActive(false);
        }
    }

    void ResetElementPosition()
    {
        bestScore.transform.parent.localPosition = Vector3.zero;
        newRecord.SetActive(false);
    }
       
    void ReturnToendPoint()
    {
        TweenPosition pos = TweenPosition.Begin(bestScore.transform.parent.gameObject, durDownMove, new Vector3(0, bestScore.parent.transform.localPosition.y - 280));       
        EventDelegate.Add(pos.onFinished, EndMoveBestScore, true);
    }

    void EndMoveBestScore()
    {
        trasherGuy.gameObject.SetActive(true);
        GameSoundManager.Instance.PlaySound("High_Score");
        
        newRecord.SetActive(true);
        newRecord.transform.localScale = Vector3.zero;

        if(newRecord != null)
        {
            newRecord.SetActive(true);
        }
       
        // The loop adds rays at 0, 24, ..., 336 degrees, 15 in all, so the badge gets them on the
        // first run and later runs reuse them.
        if (newRecord.transform.GetChild(0).childCount < 15)
        {
            for (int i = 0; i < 360; i += 24)
            {
                GameObject go = Instantiate(rayPrefab) as GameObject;
                go.transform.parent = newRecord.transform.GetChild(0);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.transform.Rotate(0, 0, i);
            }
        }    
        
        TweenScale.Begin(newRecord, durScaleIn, Vector3.one);
        TweenScale scale = TweenScale.Begin(bestScore.gameObject, durScaleBeastLabel, scaleBestScoreUp);
        EventDelegate.Add(scale.onFinished, BestScoreScaleDown, true);
    }

    void BestScoreScaleDown()
    {
        ShowScoreAndBest();
        // UITweener.current is the tween whose onFinished is running, which is the best-score
        // label's scale-up, so the label shrinks back to normal size. ShowScoreAndBest also
        // replays the score sound.
        TweenScale.Begin(UITweener.current.gameObject, durScaleBeastLabel, Vector3.one);
    }

    void ScaleUp()
    {
    }
}
