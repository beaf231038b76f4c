/*
 * Runs one round of the sorting game: it takes Messenger events for item drops, score and coin
 * gains and bin recycles, turns them into score, coins, lives and analytics counters, and
 * refreshes the HUD after each change. Score and coin totals sit in packed backing fields and are
 * read and written only through Utils.Unpack and Utils.Pack. Every HUD refresh checks lives, and
 * at zero the game-over path first tries to offer the SaveMe popup when the score is just short of
 * the best; otherwise it saves, freezes time and ends the round in a real-time coroutine. Catch
 * counts drive level progress, toxic and heap spawn flags and speed broadcasts. OnEnable and
 * OnDisable pair the listener registrations and both reset the round values.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour {
    public UILabel labelScore;
    public UILabel labelLives;
    public UILabel labelCoins;
    public Transform spriteCoins;
    public UILabel addedScore;
    public UISprite trashFail;
    public BoxCollider2D boxColliderGameOver;
    public GameObject FX_heap;
    public GameObject FX_Toxic;

    //---------------------Synhro------------------
    public GameState _currentStateGame;

    /// <summary>
    /// Setting the state always broadcasts StateGameChange, even when the value is unchanged;
    /// writing _currentStateGame directly skips that broadcast.
    /// </summary>
    public GameState currentStateGame
    {
        get
        {
            return _currentStateGame;
        }
        set
        {
            _currentStateGame = value;
            Messenger.Broadcast("StateGameChange");
        }
    }
    private int _score;
    /// <summary>
    /// Compound updates such as Score += n unpack, add and pack again, so _score never holds the
    /// plain number.
    /// </summary>
    private int Score
    {
        get
        {
            return Utils.Unpack(_score);
        }
        set
        {
            _score = Utils.Pack(value);
        }
    }
    private int _coins;
    /// <summary>
    /// Coins is the player's whole balance, seeded from PlayerInfo.Balance at each reset, while
    /// GameCoins counts only what this round earned; both use the same packed storage as Score.
    /// </summary>
    private int Coins
    {
        get
        {
            return Utils.Unpack(_coins);
        }
        set
        {
            _coins = Utils.Pack(value);
        }
    }
    private int _gameCoins;
    private int GameCoins
    {
        get
        {
            return Utils.Unpack(_gameCoins);
        }
        set
        {
            _gameCoins = Utils.Pack(value);
        }
    }
    //-------------------------------------------------



    #region Singltone Instance

    private static GameController instance = null;
    public static GameController Instance {
        get {
            if (instance == null) {
                instance = new GameController();
            }

            return instance;
        }
    }
    /// <summary>
    /// Makes this component the shared instance and keeps its GameObject across scene loads;
    /// OnDestroy clears the reference again.
    /// </summary>
    private void Awake()
    {
        instance = this;
        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);
    }

    #endregion

    #region Life Cycle
        
    /// <summary>
    /// Zeroes only the stored PlayerInfo score for the new round; balance and best score stay as
    /// saved.
    /// </summary>
    private void LoadUserData()
    {
        PlayerInfo.Instance.Score = 0;
    }

    /// <summary>
    /// The order matters: listeners go in first, then values are reset from hearts, balance and
    /// level config, the HUD is drawn, PlayerInfo.Score is zeroed, and only then is Play set and
    /// StartGame broadcast. If HeartsManager reports zero lives, the HUD refresh here already runs
    /// the game-over path.
    /// </summary>
    private void OnEnable() {
        Messenger.AddListener<GameObject, GameObject, bool>("VerifyTypes", VerifyTypes);
        Messenger.AddListener<int>("AddScore", AddScore);
        Messenger.AddListener<int>("AddCoins", AddCoins);
        Messenger.AddListener("BinRecycle", BinRecycle);

        ResetValues();

        ShowHUDScore();

        LoadUserData();

        currentStateGame = GameState.Play;

        Messenger.Broadcast("StartGame");

        startTimeGame = DateTime.Now;

        // The stored default "1" means no cooldown start was saved and maps to DateTime.MinValue;
        // any other string is parsed with Convert.ToDateTime, the reverse of the Convert.ToString
        // write in OnDisable.
        timeStartForRestoreSaveMe = PlayerPrefsExt.GetString("RealTimeCouldown", "1") == "1" ? DateTime.MinValue : Convert.ToDateTime(PlayerPrefsExt.GetString("RealTimeCouldown"));
    }

    private DateTime DateTimefromSec(int sec)
    {
        return DateTime.MinValue;
    }

    /// <summary>
    /// Removes the four listeners added in OnEnable and resets round values; the SaveMe cooldown
    /// start is written only when one was recorded, so MinValue is never stored.
    /// </summary>
    private void OnDisable() {
        Messenger.RemoveListener<GameObject, GameObject, bool>("VerifyTypes", VerifyTypes);
        Messenger.RemoveListener<int>("AddScore", AddScore);
        Messenger.RemoveListener<int>("AddCoins", AddCoins);
        Messenger.RemoveListener("BinRecycle", BinRecycle);

        ResetValues();
        
        Collider2DActive(true);

        if (timeStartForRestoreSaveMe != DateTime.MinValue)
        {
            PlayerPrefsExt.SetString("RealTimeCouldown", Convert.ToString(timeStartForRestoreSaveMe));
            PlayerPrefsExt.Save();
        }
    }

    /// <summary>
    /// Puts time back to normal, since game over and the SaveMe popup leave Time.timeScale at 0.
    /// </summary>
    private void OnDestroy() {
        instance = null;

        Time.timeScale = 1;
    }

    #endregion

    #region Events

    /// <summary>
    /// Handler for the AddCoins message, which TrashItem sends when a toxic coin lands: the amount
    /// goes to both the balance and the round's earnings and to achievements, then the HUD is
    /// redrawn.
    /// </summary>
    private void AddCoins(int coins)
    {
        Coins += coins;
        GameCoins += coins;
        AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COINS, coins);
        ShowHUDScore();
    }

    /// <summary>
    /// Adds score and shows the floating +N label; unlike VerifyTypes it counts no catch and
    /// advances no level.
    /// </summary>
    private void AddScore(int score)
    {
        Score += score;
        ShowAddedScore(score);
        ShowHUDScore();
    }

    /// <summary>
    /// Only reported to analytics as BinSentToReload.
    /// </summary>
    private void BinRecycle()
    {
        binReloaded++;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Set from HeartsManager at each reset; VerifyTypes lowers it by one for a wrong drop and
    /// zeroes it for a toxic drop, and ShowHUDScore treats any value at or below zero as game over.
    /// </summary>
    private int lives = 5;                                    //если 0 то конец игры
    public int speedUpEvery = 30;                             //усокорение падения предметов каждое кол во собраных предметов
    public float speedUp = 2;                                 //увеличения падения предметов по времени НЕ ИСПОЛЬЗУЕТСЯ

    /// <summary>
    /// Restores all per-round counters. The spawn marks restart one period ahead, so the first
    /// toxic and heap flags fire after that many catches, and countOfLevev caches the size of the
    /// level table that ScenarioGame checks against. Setting Play here also broadcasts
    /// StateGameChange.
    /// </summary>
    private void ResetValues()
    {
        lives = HeartsManager.Instance.GetLives();

        boxColliderGameOver.enabled = false;

        Coins = PlayerInfo.Instance.Balance;
        GameCoins = 0;
        // Zeroed together with GameCoins, so the round's first SaveData adds the full round
        // earnings to BalanceInGames without counting any of them twice.
        savedGameCoins = 0;
        Score = 0;

        cathTrash = 0;
        level = 0;

        currentStateGame = GameState.Play;

        nextEveryHeap = GameSettings.Instance.heapSpawnFrequency;
        nextEveryToxic = GameSettings.Instance.toxicItemSpawnFrequency;

        count = 0;
        countOfLevev = GameSettings.Instance.levelConfig.Count;

        Time.timeScale = 1;

        failCatch = 0;
        binReloaded = 0;
        itemToFullBin = 0;
        batteryTaps = 0;
        gameEndWithToxic = false;
        heapTaps = 0;

        // Allows one SaveMe offer per round; CheckBestScore clears this flag when it opens the
        // popup.
        showSaveMePopup = true;
    }
   
    /// <summary>
    /// Saves the finished round before resetting so its coins and score are kept, counts a played
    /// game and then broadcasts ReloadScene so other objects restart.
    /// </summary>
    public void OnReloadScene()
    {
        Time.timeScale = 1;
        SaveData();
        ResetValues();
        ShowHUDScore();

        PlayerInfo.Instance.GamesPlayed++;

        Messenger.Broadcast("ReloadScene");
    }

    private void Collider2DActive(bool isActive)
    {
        boxColliderGameOver.enabled = true;
    }

    /// <summary>
    /// Public game-over path that skips the SaveMe check and takes the delay before the GameOver
    /// broadcast from the caller; nothing happens when isGameOver is false. timeScale is set to 0
    /// after the coroutine starts, which still finishes because it waits on real time.
    /// </summary>
    public void GameOver(bool isGameOver, float timeGameOver)
    {
        if (isGameOver)
        {
            Messenger.Broadcast("UnderGameOver");
            SaveData();
            currentStateGame = GameState.GameOver;
            GameSoundManager.Instance.PlaySound("Game_complete");
            Collider2DActive(false);

            SetAnaliticsParametrs();

            StartCoroutine(WaitAndGameOver(timeGameOver));

            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Reached from ShowHUDScore whenever lives are at or below zero. If CheckBestScore opens or is
    /// already showing SaveMe, the round is paused instead of ended; otherwise it ends after a
    /// fixed 1.5 seconds of real time.
    /// </summary>
    private void GameOver()
    {
        if (CheckBestScore())
        {
            return;
        }

        Messenger.Broadcast("UnderGameOver");
        SaveData();
        currentStateGame = GameState.GameOver;
        GameSoundManager.Instance.PlaySound("Game_complete");
        Collider2DActive(false);

        SetAnaliticsParametrs();

        StartCoroutine(WaitAndGameOver(1.5f));

        Time.timeScale = 0;
    }

    /// <summary>
    /// Copies the round's counters into ParametrProcessor and so must run before ResetValues zeroes
    /// them. The duration is wall-clock seconds since startTimeGame, rounded to a whole number,
    /// e.g. 83.6 s gives 84.
    /// </summary>
    private void SetAnaliticsParametrs()
    {
        ParametrProcessor.GameDurationSec = Math.Round((DateTime.Now - startTimeGame).TotalSeconds);
        ParametrProcessor.UserScore = Score;
        ParametrProcessor.UserCoinsPerSession = GameCoins;
        ParametrProcessor.ItemsCatch = cathTrash;
        ParametrProcessor.BinSentToReload = binReloaded;
        ParametrProcessor.ItemsMissed = failCatch;
        ParametrProcessor.ItemsToFullBin = itemToFullBin;
        ParametrProcessor.BatteryTaps = batteryTaps;
        ParametrProcessor.GameEndWithBattery = gameEndWithToxic;
        ParametrProcessor.HeapTaps = heapTaps;
    }

    /// <summary>
    /// Saves whenever the app is paused, so the round's coins and score reach PlayerInfo even if it
    /// is never resumed.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveData();
        }
    }

    /// <summary>
    /// Can run several times in a round (pause, game over, reload). savedGameCoins lets
    /// BalanceInGames grow only by the coins earned since the last save, e.g. a save at GameCoins
    /// 30 adds 30 and a later one at 45 adds 15. The fourth argument is the score when it beats the
    /// stored best and -1 otherwise, and the leaderboard post uses the same test.
    /// </summary>
    public void SaveData()
    {
        if (Score > PlayerInfo.Instance.BestScore)
        {
            LeaderBoardsManager.Instance.OnAddScoreToLeaderBoard(Score);
        }

        PlayerInfo.Instance.SetData(Coins, PlayerInfo.Instance.BalanceInGames + GameCoins - savedGameCoins, Score, Score > PlayerInfo.Instance.BestScore ? Score : -1, GameCoins);
        savedGameCoins = GameCoins;
    }

    /// <summary>
    /// Runs once per caught item, after cathTrash has been raised. It updates the spawn flags,
    /// refreshes the catch target while a next level exists and levels up when the count equals it
    /// exactly, e.g. level 0 with levelConfig[1].catchCount 10 moves to level 1 on the tenth catch.
    /// At the last level catchNeed keeps the target the count has already passed, so no further
    /// level-up happens and the index stays in range.
    /// </summary>
    private void ScenarioGame()
    {
        EveryCautch();

        if (level + 1 < countOfLevev)
        {
            catchNeed = GameSettings.Instance.levelConfig[level + 1].catchCount;
        }

        if (cathTrash == catchNeed)
        {
            SetNewSpeedAndQuantity(++level);
        }
    }

    /// <summary>
    /// Runs the per-catch steps once for each item of a stacked drop, so a threshold crossed inside
    /// the batch is still hit exactly, e.g. cathTrash 8 and target 10 with three items goes 9, 10
    /// (level up), 11.
    /// </summary>
    private void ScenarioGame(int count)
    {
        for (int i = count; i > 0; i--)
        {
            cathTrash++;
            ScenarioGame();
        }
    }

    /// <summary>
    /// index must be a valid levelConfig position; ScenarioGame advances level only while level + 1
    /// &lt; countOfLevev.
    /// </summary>
    private void SetNewSpeedAndQuantity(int index)
    {
        Messenger.Broadcast("SpeedUp", GameSettings.Instance.levelConfig[index].speed);
        Messenger.Broadcast("RandomChange", GameSettings.Instance.levelConfig[index].quantity);
    }

    /// <summary>
    /// Does nothing at level 0, so a wrong drop only slows items after the first level-up.
    /// </summary>
    private void SlowlyForError(float change)
    {
        if (level != 0)
        {
            Messenger.Broadcast("ErrorSpeed", change);
        }
    }

    /// <summary>
    /// count rises by one per catch, so testing for equality is enough: when it reaches a mark, the
    /// mark moves one period on and TrashItemManager is flagged, e.g. period 15 fires at 15, 30 and
    /// 45.
    /// </summary>
    private void EveryCautch()
    {
        count++;

        if (count == nextEveryToxic)
        {
            nextEveryToxic += GameSettings.Instance.toxicItemSpawnFrequency;

            TrashItemManager.Instance.isMakeToxic = true;
        }

        if (count == nextEveryHeap)
        {
            nextEveryHeap += GameSettings.Instance.heapSpawnFrequency;

            TrashItemManager.Instance.isMakeHeap = true;
        }
    }

    //++++++++++++++++++++++++++++++++++++++ ANALYTICS_PARAMETRS ++++++++++++++++++++++++++++++++
    private int cathTrash;                                   //синхронихирвоаь

    /// <summary>
    /// Catch total that triggers the next level, taken from levelConfig[level + 1].catchCount.
    /// </summary>
    private int catchNeed;                                   //не синхронизировать
    private int level;                                       //не синхронизировать
    /// <summary>
    /// Running total shown in the floating +N label while it animates.
    /// </summary>
    private int oldScore;                                    //не синхронизировать
    /// <summary>
    /// Catches since the last reset, used for spawn timing; it rises together with cathTrash.
    /// </summary>
    private int count;                                       //не синхронизировать
    private int nextEveryToxic;
    private int nextEveryHeap;

    private int failCatch;
    private int itemToFullBin;
    private int batteryTaps;
    private bool gameEndWithToxic;
    private int heapTaps;
    private int savedGameCoins;                               //GameCoins already added to BalanceInGames

    /// <summary>
    /// Number of configured levels, cached at reset to keep level advances inside the table.
    /// </summary>
    private int countOfLevev;                               //синхрониировать всегода начинать с одно поолжения нулябрь

    private DateTime startTimeGame;
    private int binReloaded;

    //----------------------------------------------------- SaveMe popup ------------------------------------------------

    public GameObject save_MePopup;
    private bool showSaveMePopup = true; //не синхронизировать
    /// <summary>
    /// Set once the popup has opened; together with the Pause state it makes CheckBestScore keep
    /// returning true, so repeated game-over checks don't end the round while the popup is open.
    /// </summary>
    private bool showPopupSaveMe; //не синхронизировать

    /// <summary>
    /// Start of the free-restore cooldown, saved in OnDisable and loaded in OnEnable;
    /// DateTime.MinValue means none.
    /// </summary>
    public DateTime timeStartForRestoreSaveMe = DateTime.MinValue;
    /// <summary>
    /// Decides whether to offer SaveMe instead of ending the round. It needs a first offer this
    /// round, a best score above zero (which also keeps the division safe), a gap within the refill
    /// min and max, and a percent shortfall above zero and at most scorePercentToNewRecord. Integer
    /// division truncates, e.g. best 1000 and score 900 give a gap of 100 and a shortfall of 10,
    /// while score 999 gives 99900 / 1000 = 99 and a shortfall of 1.
    /// </summary>
    private bool CheckBestScore()
    {
        int bestScore = PlayerInfo.Instance.BestScore;

        if (showPopupSaveMe && currentStateGame == GameState.Pause)
        {
            return true;
        }

        if (showSaveMePopup && bestScore > 0 && 
            (bestScore - Score) >= GameSettings.Instance.minLifeRefillScore &&
            (bestScore - Score) <= GameSettings.Instance.maxLifeRefillScore &&
            (100 - Score * 100 / bestScore) <= GameSettings.Instance.scorePercentToNewRecord &&
            (100 - Score * 100 / bestScore) > 0)
        {
            currentStateGame = GameState.Pause;
            showPopupSaveMe = true;
            Time.timeScale = 0;

            // A stored -1 means the count was never set, so it is seeded from settings. When it
            // has run out (0) and a cooldown start exists, one free restore is granted after
            // restoreLivesFreeTimer seconds of wall-clock time, e.g. a timer of 3600 with a start
            // two hours back sets it to 1.
            if (PlayerPrefsExt.GetInt("RestoreLivesFreeTimesAtStart", -1) == -1)
            {
                PlayerPrefsExt.SetInt("RestoreLivesFreeTimesAtStart", GameSettings.Instance.restoreLivesFreeTimesAtStart);
                PlayerPrefsExt.Save();
            }
            else if (PlayerPrefsExt.GetInt("RestoreLivesFreeTimesAtStart", -1) == 0 && timeStartForRestoreSaveMe != DateTime.MinValue)
            {
                TimeSpan dif = DateTime.Now - timeStartForRestoreSaveMe;

                if (dif.TotalSeconds >= GameSettings.Instance.restoreLivesFreeTimer)
                {
                    PlayerPrefsExt.SetInt("RestoreLivesFreeTimesAtStart", 1);
                    PlayerPrefsExt.Save();
                }
            }

            // The popup is added under the UI root and pushed on PopupStack, and the offer is used
            // up for this round.
            PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(gameObject), save_MePopup));

            showSaveMePopup = false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the restored lives and redraws the HUD, which no longer ends the round once lives are
    /// positive, then resumes after 0.4 s of real time.
    /// </summary>
    public void RestoreLives(int live)
    {
        lives += live;
        ShowHUDScore();
        Instance.ResumeGame(0.4f);
    }

    #endregion

    #region ShowHUD
    
    /// <summary>
    /// When hidden, the label starts deltaDown below endPositionForAddScore, rises there over
    /// showTimeAddedScore seconds while fading to alphaDown, and a one-shot callback hides it when
    /// the move ends.
    /// </summary>
    private void ShowAddedScore(int score)
    {
        if (!addedScore.gameObject.activeSelf)
        {
            addedScore.gameObject.SetActive(true);
            addedScore.alpha = 1;
            addedScore.enabled = true;
            addedScore.text = "+" + score;
            addedScore.transform.localPosition = new Vector3(endPositionForAddScore.x, endPositionForAddScore.y - deltaDown);
            oldScore = score;

            TweenPosition tween = TweenPosition.Begin(addedScore.gameObject, showTimeAddedScore, endPositionForAddScore, false);
            EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(DisableAddedScore), true);

            TweenAlpha tweenAlpha = TweenAlpha.Begin(addedScore.gameObject, showTimeAddedScore, alphaDown);
            // Runs on scaled time, so the fade stops while timeScale is 0.
            tweenAlpha.ignoreTimeScale = false;
        }
        else 
        {
            // While the label is still animating, each gain adds to the total shown, e.g. +10, +5
            // then +5 reads "+20".
            addedScore.text = "+" + (oldScore += score);
        }
    }

    private void DisableAddedScore()
    {
        addedScore.gameObject.SetActive(false);
    }

    private float showTimeAddedScore = 1;
    private Vector3 endPositionForAddScore = new Vector3(70, 1175);
    private float deltaDown = 100;
    private float alphaDown = 0.3f;

    /// <summary>
    /// Handles trashObject dropped on binObject. A toxic item zeroes lives. A matching type on a
    /// bin that isn't full scores and pays for every TrashItem in the dropped object and counts
    /// each one as a catch. Anything else costs a life, and a right type on a full bin also counts
    /// as itemToFullBin. The closing HUD refresh is what starts game over.
    /// </summary>
    private void VerifyTypes(GameObject binObject, GameObject trashObject, bool isFull)
    {
        Bin bin = binObject.GetComponent<Bin>();
        TrashItem trashItem = trashObject.GetComponent<TrashItem>();
        // GetComponentsInChildren includes trashObject's own TrashItem, so a single item gives
        // length 1 and a stack of three gives 3.
        TrashItem[] items = trashObject.GetComponentsInChildren<TrashItem>();

        if (binObject != null && trashObject != null && trashItem != null)
        {
            if (trashItem.configurate.typeOfTrash == TrashType.Toxic)
            {
                gameEndWithToxic = true;
                lives = 0;
            }
            else if(bin.trashType == trashItem.configurate.typeOfTrash && !isFull)
            {
                Score += SumaScore(items);
                Coins += SumaCoins(items);
                GameCoins += SumaCoins(items);
                AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.COINS, SumaCoins(items));

                // A stack counts each item through the batch overload, so level thresholds inside
                // it still fire.
                if (items.Length > 1)
                {
                    ScenarioGame(items.Length);
                }
                else
                {
                    cathTrash++;
                    ScenarioGame();
                }
            }
            else
            {
                lives--;
                ShowTrashAlert();
                failCatch++;

                if (bin.trashType == trashItem.configurate.typeOfTrash)
                {
                    itemToFullBin++;
                }
            }
        }
        ShowHUDScore();
    }

    /// <summary>
    /// Adds the configured score of every item, e.g. three items worth 10 give 30; an empty array
    /// gives 0.
    /// </summary>
    private int SumaScore(TrashItem[] trashItems)
    {
        int sum = 0;

        for (int i = 0; i < trashItems.Length; i++)
        {
            sum += trashItems[i].configurate.score;
        }

        return sum;
    }

    /// <summary>
    /// Same sum over configured coins; VerifyTypes uses it for the balance, the round's earnings
    /// and achievements.
    /// </summary>
    private int SumaCoins(TrashItem[] trashItems)
    {
        int sum = 0;

        for (int i = 0; i < trashItems.Length; i++)
        {
            sum += trashItems[i].configurate.coins;
        }

        return sum;
    }

    /// <summary>
    /// Called from TrashItem when a toxic item is tapped; counts it for analytics and the batteries
    /// achievement.
    /// </summary>
    public void TapOnToxicItem()
    {
        batteryTaps++;
        AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.BATTERIES, 1);
    }

    public void TapOnHeapItem()
    {
        heapTaps++;
    }

    /// <summary>
    /// Called after every change to lives, score or coins, and it is where game over is detected:
    /// at zero or fewer lives it shows 0 and runs the private GameOver, which may open SaveMe
    /// instead.
    /// </summary>
    private void ShowHUDScore()
    {
        if (lives <= 0)
        {
            labelLives.text = 0 + "";
            GameOver();
        }
        else
        {
            labelLives.text = lives.ToString();
        }

        labelScore.text = Score.ToString();
        labelCoins.text = Coins.ToString();
    }

    /// <summary>
    /// Fades trashFail to 0.35 over 0.3 s, and a one-shot callback fades it back to 0; it also asks
    /// for the error slowdown.
    /// </summary>
    private void ShowTrashAlert()
    {
        TweenAlpha tween = TweenAlpha.Begin(trashFail.gameObject, 0.3f, 0.35f);
        EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(ResetTrashAlert), true);
        SlowlyForError(7);
    }

    private void ResetTrashAlert()
    {
        TweenAlpha.Begin(trashFail.gameObject, 0.3f, 0);
    }

    #endregion

    #region ResumeGame

    /// <summary>
    /// The delay is kept in a field that the coroutine reads on every frame, so a second call
    /// before the first one ends changes the wait for both.
    /// </summary>
    public void ResumeGame(float sec)
    {
        second = sec;
        StartCoroutine(WaitAfterResume());
    }

    float second = 1;

    /// <summary>
    /// Waits on realtimeSinceStartup because scaled time is frozen during a pause, then restores
    /// timeScale 1 and Play.
    /// </summary>
    private IEnumerator WaitAfterResume()
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + second)
        {
            yield return null;
        }

        Time.timeScale = 1;
        currentStateGame = GameState.Play;
    }

    /// <summary>
    /// Counts a played game, waits sec seconds of real time with time frozen, then broadcasts
    /// GameOver. GameOverEvent fires only while GAME_OVER_TRACKED is unset and PlayerInfo's score
    /// reaches gamePlayedMinScore; the flag is then stored so it doesn't fire again.
    /// </summary>
    private IEnumerator WaitAndGameOver(float sec)
    {
        PlayerInfo.Instance.GamesPlayed++;

        float start = Time.realtimeSinceStartup;
        Time.timeScale = 0;

        while (Time.realtimeSinceStartup < start + sec)
        {
            yield return null;
        }

        Messenger.Broadcast("GameOver");
        if (PlayerPrefsExt.GetInt("GAME_OVER_TRACKED", -1) == -1 && PlayerInfo.Instance.Score >= GameSettings.Instance.gamePlayedMinScore)
        {
            Messenger.Broadcast("GameOverEvent");
            PlayerPrefsExt.SetInt("GAME_OVER_TRACKED", 1);
            PlayerPrefsExt.Save();
        }
    }
    #endregion
}
