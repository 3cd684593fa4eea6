/*
 * Runs a solo duel against a generated bot. It builds a match and counts down, then times both
 * sides while the player taps circle buttons and the bot taps on its own schedule. After that it
 * plays the shot outcome and decides whether to start the next duel, offer a continue or end the
 * game. ChangeToState does each state's one-time entry work, while Update only works during
 * Running and Shoting; animation callbacks (StartPlay, DidFinishHideUI, the coin animation) move
 * the flow on. The player's tap timings from one duel are averaged in CreateBot to set up the next
 * bot, and score, coins, deaths and level build up across duels until game over copies them to
 * GameController and replaces the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Only Running and Shoting get per-frame work in Update; the other states act once on entry in
    /// ChangeToState or do nothing there. The usual path is Starting, Running, Ending, Shoting,
    /// ShotingFinished, then NextRound, NextGame, Continue or GameOver.
    /// </summary>
    public enum GameState
    {
        Idle,
        Pause,
        Starting,
        Running,
        Ending,
        Shoting,
        ShotingFinished,
        NextRound,
        NextGame,
        Continue,
        GameOver
    }

    public GameObject aButton, bButton, xButton, yButton;
    Camera mainCamera;
    public PlaceController placeController;
    public AudioSource audioSource;
    public GameplayCanvasController canvasController;
    public DuelOverCanvasController canvasEndController;
    public ScoreResultPanel scoreResultPanel;
    public GameState gameState = GameState.Idle;

    public MatchGame matchGame;

    public GameObject playerGO;
    public GameObject enemyGO;

    /// <summary>
    /// Start copies either cameraDefaultSize or cameraLargeSize into cameraSize, which is the size
    /// the camera settles back to after each duel's shot zoom.
    /// </summary>
    float cameraDefaultSize = 5f;
    float cameraLargeSize = 6f;
    float cameraSize = 5f;

    /// <summary>
    /// Run totals kept across duels until SetupGameOver publishes them. deaths goes up once per
    /// round the player wins, and level rises on every third NextGame and feeds CreateBot.
    /// </summary>
    int deaths = 0;
    int coins = 0;
    int score = 0;
    int level = 0;
    int killCounter = 0;
    /// <summary>
    /// Each right tap grows the camera by cameraValueUpSize, and during Shoting it shrinks by 4 ×
    /// cameraValueDownSize per second. With these defaults, 10 right taps add 0.78125, which
    /// shrinks back in about 0.02 seconds at 40 units per second.
    /// </summary>
    public float cameraValueUpSize = 0.078125f;
    public float cameraValueDownSize = 10f;

    public PlayerStateManager playerStateManager;
    public PlayerStateManager enemyStateManager;
    /// <summary>
    /// Last multiplier shown in the UI, kept so ShowDuelEnd can animate from it to the score
    /// panel's new value.
    /// </summary>
    float multiplier = 1f;

    EnemyBot enemyBot;

    /// <summary>
    /// Seconds elapsed in the current duel's Running state; ResetGame and ResetToContinue set it
    /// back to zero.
    /// </summary>
    float timer;

    /// <summary>
    /// ContinueGame clears this, so after one accepted continue any later loss goes straight to
    /// GameOver.
    /// </summary>
    bool shouldShowContinue = true;


    /// <summary>
    /// Player tap statistics gathered during a duel by ManageTapTime and the fail handlers.
    /// CreateBot averages them to set up the next bot, and ResetTapAverages then clears them.
    /// </summary>
    List<double> baseTapTimes = new List<double> { };
    List<double> baseRepeatTapTimes = new List<double> { };
    double baseTap, baseRepeatTap, baseFirstTap;
    int baseFails, baseFailsFirst;



    /// <summary>
    /// Order matters here. matchGame must exist before CreateBot, which reads its current round,
    /// and the match must be set up before SetupPlayers reads playerInfo and enemyInfo from it. For
    /// the height check, 1080×1920 gives 0.5625, which is not below 0.5525, so the size is 5;
    /// 1080×2340 gives about 0.4615, so the size is 6. The enemy stays hidden until ShowEnemy,
    /// started on entering Starting, activates it.
    /// </summary>
    private void Start()
    {
        float aspect = 0.5525f; //This is 1:1.81, a very taller screen
        float screenAspect = (float)Screen.width / (float)Screen.height;
        bool shouldBeBig = screenAspect < aspect;
        cameraSize = shouldBeBig ? cameraLargeSize : cameraDefaultSize;
        enemyGO.SetActive(false);
        mainCamera = Camera.main;

        var playerInfo = PlayerInfoController.Controller.GetPlayerInfo();
        matchGame = new MatchGame(playerInfo, MatchGame.SoloMatchRounds());
        var enemyInfo = CreateBot();
        SetupMatch(playerInfo, enemyInfo);

        SetupInfoAndPlace(playerInfo.character);
        SetupPlayers();

        canvasController.ShowInfo();
        canvasController.ShowPauseButton();

        ChangeToState(GameState.Starting);
    }

    /// <summary>
    /// Adds the bot to the match as a joiner and stores both infos, which SetupPlayers, the tap
    /// handlers and the result code read later.
    /// </summary>
    void SetupMatch(PlayerInfo playerInfo, PlayerInfo enemyInfo)
    {
        matchGame.AddJoiner(enemyInfo);
        matchGame.playerInfo = playerInfo;
        matchGame.enemyInfo = enemyInfo;
    }

    /// <summary>
    /// Themes the scene from the player's character index: the character's three colors tint the
    /// place, the pause panel and the score panel. Stored coins seed the local coins total and,
    /// with the best score, fill the info bar.
    /// </summary>
    void SetupInfoAndPlace(int index)
    {
        Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor(index);
        Color secondColor = PlayerInfoController.Controller.GetCharacterSecondColor(index);
        Color textColor = PlayerInfoController.Controller.GetCharacterTextColor(index);
        coins = PlayerInfoController.Controller.GetCoins();
        canvasController.SetupInfo(textColor, coins, PlayerInfoController.Controller.GetBestScore());
        placeController.RandomPlace();
        placeController.Setup(baseColor, secondColor, textColor);
        scoreResultPanel.SetupAppearance(Color.white, secondColor);
        canvasController.SetupPause(textColor, baseColor);
    }

    /// <summary>
    /// Uses the fixed player and enemy colors from GameController, not the character colors, and
    /// passes the current round type to the canvas.
    /// </summary>
    void SetupPlayers()
    {
        Color colorPlayer = GameController.playerColor;
        Color colorEnemy = GameController.enemyColor;
        canvasController.Setup(colorPlayer, colorEnemy, matchGame.CurrentMatchRound().roundType);
        SetupPlayer(matchGame.playerInfo, colorPlayer);
        SetupEnemy(matchGame.enemyInfo, colorEnemy);
    }

    void SetupPlayer(PlayerInfo playerInfo, Color color)
    {
        playerGO.GetComponent<Player>().ManageAppearance(playerInfo.character, playerInfo.item, color);
    }

    void SetupEnemy(PlayerInfo enemyInfo, Color color)
    {
        enemyGO.GetComponent<Player>().ManageAppearance(enemyInfo.character, enemyInfo.item, color);
        canvasController.SetupEnemyPoster(enemyInfo, color);
    }

    /// <summary>
    /// Turns the player's previous duel into bot settings. The saved averages, fail counts and
    /// first tap time go into EnemyBot.CreateBot along with the current round's circles and the
    /// level, and only then are the statistics cleared. On the first call, from Start, nothing has
    /// been recorded yet. Integer Random.Range excludes its maximum, so the name generator gets 4
    /// to 8 and the sixth PlayerInfo argument spans 10 to 49 at level 0.
    /// </summary>
    PlayerInfo CreateBot()
    {
        SaveBaseTapTime();
        SaveBaseRepeatTapTime();
        enemyBot = EnemyBot.CreateBot(baseFirstTap, baseTap, baseRepeatTap, baseFails, baseFailsFirst, matchGame.CurrentMatchRound().circles, level, matchGame.CurrentMatchRound().roundType);
        ResetTapAverages();
        string botName = EnemyBot.GenerateBotName(UnityEngine.Random.Range(4, 9));
        return new PlayerInfo(botName, "00000", UnityEngine.Random.Range(0, PlayerInfoController.Controller.GetTotalCharacters()), UnityEngine.Random.Range(0, 5), 0, UnityEngine.Random.Range(10 * (level + 1), 50 * (level + 1)), 0);
    }

    /// <summary>
    /// Rebuilds for the next duel after NextGame. It clears the match, makes a fresh bot from the
    /// duel just played, restores idle animations and re-enters Starting, which runs the poster and
    /// countdown again. Because it runs from NextGame, the state differs, so ChangeToState does not
    /// skip Starting.
    /// </summary>
    void ResetGame()
    {
        timer = 0f;
        matchGame.Reset();
        var playerInfo = PlayerInfoController.Controller.GetPlayerInfo();
        var enemyInfo = CreateBot();
        SetupMatch(playerInfo, enemyInfo);

        SetupEnemy(matchGame.enemyInfo, GameController.enemyColor);
        SetupPlayers();

        playerStateManager.StartIdleAnim();
        enemyStateManager.StartIdleAnim();

        ChangeToState(GameState.Starting);

    }

    void Update()
    {
        if (gameState == GameState.Running)
        {
            RunningGame();
        }
        else if (gameState == GameState.Shoting)
        {
            StartShotting();
        }
    }


    /// <summary>
    /// Simulates a tap on a UI button. It sends pointer down and shows the pressed sprite for 0.1
    /// seconds, then sends pointer up and restores the sprite it read before pressing.
    /// </summary>
    System.Collections.IEnumerator StartPressKey(GameObject button)
    {
        var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        var pressedSprite = button.GetComponent<Button>().spriteState.pressedSprite;
        var defaultSprite = button.GetComponent<Image>().sprite;

        ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerDownHandler);
        button.GetComponent<Image>().sprite = pressedSprite;

        yield return new WaitForSeconds(0.1f);

        ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerUpHandler);
        button.GetComponent<Image>().sprite = defaultSprite;
    }

    /// <summary>
    /// Advances the duel clock once per frame. The bot gets the timer before it moves. Each side's
    /// own time grows only until that side has finished its circles, so an early finisher keeps its
    /// finishing time. When the shared timer reaches DuelTime, the duel ends whether or not anyone
    /// finished.
    /// </summary>
    void RunningGame()
    {
        enemyBot.SetupTimer(timer);
        float time = Time.deltaTime;
        timer += time;
        if (!matchGame.IsPlayerFinish(Player.Type.Player))
        {
            matchGame.IncreasePlayerTime(time, Player.Type.Player);
        }
        if (!matchGame.IsPlayerFinish(Player.Type.Enemy))
        {
            matchGame.IncreasePlayerTime(time, Player.Type.Enemy);
        }

        ManageEnemyBot();

        canvasController.UpdateTimeScoreText(timer, matchGame.CurrentMatchRound().roundType);

        if (timer >= matchGame.DuelTime())
        {
            ChangeToState(GameState.Ending);
        }
    }

    /// <summary>
    /// The bot taps at most once per frame, when the timer reaches the time EnemyBot gives for its
    /// current circle index. ShouldFail receives the bot's fail count so far, and ResetTimer
    /// follows each tap, whether right or wrong.
    /// </summary>
    private void ManageEnemyBot()
    {
        if (!matchGame.IsPlayerFinish(Player.Type.Enemy) && timer >= enemyBot.GetButtonTime(matchGame.enemyInfo.data.index))
        {
            ManageEnemyTapButton(!enemyBot.ShouldFail(matchGame.enemyInfo.data.fails));
            enemyBot.ResetTimer();
        }

    }

    /// <summary>
    /// Runs each frame in Shoting and shrinks the camera toward cameraSize. On the first frame at
    /// or below that size, it sets the size exactly, hands the match to GameController, plays the
    /// shot and picks the next state.
    /// </summary>
    void StartShotting()
    {
        if (mainCamera.orthographicSize > cameraSize)
        {
            mainCamera.orthographicSize -= 4f * cameraValueDownSize * Time.deltaTime;
        }
        else
        {
            // Leaving Shoting first stops Update from running this branch again on later frames.
            ChangeToState(GameState.ShotingFinished);
            mainCamera.orthographicSize = cameraSize;
            GameController.Controller.SetMatchGame(matchGame);
            canvasEndController.ShowShot();
            StartShotAnim();
            canvasController.StartShotAnim();

            // Runs after StartShotAnim, so the round win just recorded counts toward
            // IsGameFinished and GameResult.
            ManageGameState();
        }
    }

    /// <summary>
    /// A win shoots the enemy, records the player's win and awards score and coins. A loss shoots
    /// the player and records the enemy's win. A draw plays both shots with no death and no
    /// recorded win.
    /// </summary>
    void StartShotAnim()
    {
        switch (matchGame.MatchRoundResult())
        {
            case MatchGame.Result.Win:
                PlayerShot();
                matchGame.AddPlayerWin(Player.Type.Player);
                ManagePlayerWin();
                break;
            case MatchGame.Result.Lose:
                EnemyShot();
                matchGame.AddPlayerWin(Player.Type.Enemy);
                break;
            case MatchGame.Result.Draw:
                PlayerFailShot();
                EnemyFailShot();
                break;
        }
    }

    private void ManageGameState()
    {
        if (matchGame.IsGameFinished())
        {
            switch (matchGame.GameResult())
            {
                case MatchGame.Result.Win:
                    ChangeToState(GameState.NextGame);
                    break;
                case MatchGame.Result.Lose:
                    int bestScore = PlayerInfoController.Controller.GetBestScore();
                    bool hasAdAvailable = AdsController.Controller.HasVideoAd();
                    bool isEvenGameCount = (Int32)(GameController.Controller.numGames % 2) == 0;
                    // On a loss, a continue is considered when score is at least half the best
                    // score (truncated) or the finished-game count is even. For example, best 30
                    // gives a threshold of 15, so score 12 after 3 games goes to GameOver, while
                    // after 4 games it may continue. It also needs the flag still set, a video ad
                    // ready and a nonzero score.
                    if ((score >= (int)(bestScore * 0.5f)) || isEvenGameCount)
                    {
                        if (shouldShowContinue && hasAdAvailable && score != 0)
                            ChangeToState(GameState.Continue);
                        else
                        ChangeToState(GameState.GameOver);
                    }
                    else
                    ChangeToState(GameState.GameOver);
                    break;
                case MatchGame.Result.Draw:
                    ChangeToState(GameState.NextGame);
                    break;
            }
        }
        else
        {
            ChangeToState(GameState.NextRound);
        }
        // An endDuel analytics event is sent after every shot phase, whichever state was chosen,
        // with both sides' total times and fail counts.
        string customEvent = "endDuel";
        Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "playerTime", matchGame.TotalMatchTime(Player.Type.Player) },
                { "playerFails", matchGame.pInfo(Player.Type.Player).data.fails },
                { "enemyTime", matchGame.TotalMatchTime(Player.Type.Enemy) },
                { "enemyFails", matchGame.pInfo(Player.Type.Enemy).data.fails }
            };
        UnityEngine.Analytics.Analytics.CustomEvent(customEvent, parameters);
    }

    /// <summary>
    /// Draw shot: the player's shot animation plays but nobody dies; it vibrates only when the
    /// player's setting allows.
    /// </summary>
    void PlayerFailShot()
    {
        if (PlayerInfoController.Controller.HasVibration())
        {
            Handheld.Vibrate();
        }

        playerStateManager.PlayShot();
    }

    void EnemyFailShot()
    {
        if (PlayerInfoController.Controller.HasVibration())
        {
            Handheld.Vibrate();
        }

        enemyStateManager.PlayShot();
    }

    /// <summary>
    /// The player wins the round: the player fires, and the enemy plays its death with the enemy
    /// color and character.
    /// </summary>
    void PlayerShot()
    {
        if (PlayerInfoController.Controller.HasVibration())
        {
            Handheld.Vibrate();
        }
        playerStateManager.PlayShot();
        enemyStateManager.StartDead(GameController.enemyColor, matchGame.enemyInfo.character);
    }

    /// <summary>
    /// Awards a won round. The score panel is set up with fails, total time including penalties and
    /// duel time, and its multiplier then scales ScoreAward. Convert.ToInt32 rounds to nearest with
    /// ties to even, so 10 × 1.25 = 12.5 gives 12. The local coins total grows at once, but the
    /// stored coins and the coin label change only when the coin explosion animation calls back.
    /// </summary>
    void ManagePlayerWin()
    {
        scoreResultPanel.Setup(matchGame.playerInfo.data.fails, matchGame.playerInfo.data.TotalTime(matchGame.PenaltyTime()), matchGame.DuelTime());
        deaths++;
        PlayerInfoController.Controller.AddDeath();
        int finalScore = Convert.ToInt32(matchGame.ScoreAward() * scoreResultPanel.GetMultiplier());
        score += finalScore;
        canvasController.AddScore(finalScore);

        int coinsToAdd = matchGame.CoinsAward();
        coins += coinsToAdd;
        UnityEngine.Events.UnityAction updateCoinsAction = () =>
        {
            UpdateCoins(coinsToAdd);
        };
        canvasController.StartCoinsExplodeAnim(coinsToAdd, updateCoinsAction);

    }

    private void UpdateCoins(int coinsToAdd)
    {
        PlayerInfoController.Controller.AddCoins(coinsToAdd);
        canvasController.AddCoins(coinsToAdd);
    }

    /// <summary>
    /// The player loses the round: the enemy fires, and the player plays its death.
    /// </summary>
    void EnemyShot()
    {
        if (PlayerInfoController.Controller.HasVibration())
        {
            Handheld.Vibrate();
        }

        enemyStateManager.PlayShot();
        playerStateManager.StartDead(GameController.playerColor, matchGame.playerInfo.character);
    }


    /// <summary>
    /// Starts the countdown for the current round; when it ends, the canvas calls StartPlay, which
    /// enters Running.
    /// </summary>
    void StartCountdown(List<CircleBoxType> circleBoxTypes)
    {
        canvasController.StartCountdownAnimation(circleBoxTypes, matchGame.CurrentMatchRound().actionTime, StartPlay, matchGame.CurrentMatchRound().roundType);
    }

    public void StartPlay()
    {
        ChangeToState(GameState.Running);
    }

    /// <summary>
    /// Shows the end-of-duel panel. On a won game, the score panel appears and the multiplier label
    /// animates from the previous multiplier to the panel's current one, which is then kept for the
    /// next comparison.
    /// </summary>
    void ShowDuelEnd()
    {
        canvasEndController.Setup(matchGame, GameController.playerColor, GameController.enemyColor);
        canvasEndController.ShowEndDuel();
        switch (matchGame.GameResult())
        {
            case MatchGame.Result.Win:
                scoreResultPanel.Show();
                var newMultiplier = scoreResultPanel.GetMultiplier();
                canvasController.SetupMultiplier(multiplier, newMultiplier);
                multiplier = newMultiplier;
                break;
        }

    }

    /// <summary>
    /// Commits the run at game over. The best score is replaced only when strictly beaten, the
    /// total is added and reported, and score, deaths and the match are copied into GameController.
    /// numGames is increased here, which changes the parity test used in the next continue
    /// decision.
    /// </summary>
    void SetupGameOver()
    {
        bool hasHighScore = PlayerInfoController.Controller.GetBestScore() < score;
        if (hasHighScore)
        {
            canvasController.SetHighscore(score);
            PlayerInfoController.Controller.SetBestScore(score);
        }

        PlayerInfoController.Controller.AddScore(score);
        ReportScore(score);
        ReportDeaths(deaths);

        GameController.Controller.score = (ObscuredInt)score;
        GameController.Controller.deaths = (ObscuredInt)deaths;
        GameController.Controller.SetMatchGame(matchGame);
        GameController.Controller.numGames++;

        canvasEndController.Setup(matchGame, GameController.playerColor, GameController.enemyColor, score, hasHighScore);
    }

    /// <summary>
    /// Entering the current state again is ignored, so entry actions never run twice in a row.
    /// </summary>
    void ChangeToState(GameState state)
    {
        if (gameState == state)
            return;

        gameState = state;

        switch (state)
        {
            case GameState.Idle:
                break;
            case GameState.Starting:
                // The enemy poster coroutine and the countdown run at the same time.
                StartCoroutine(ShowEnemy());
                StartCountdown(matchGame.CurrentMatchRound().circles);
                break;
            case GameState.Running:
                break;
            case GameState.Ending:
                HideGameUI();
                break;
            case GameState.Shoting:
                break;
            case GameState.ShotingFinished:
                break;
            case GameState.NextRound:
                break;
            case GameState.NextGame:
                // Level is counted before the next game is built, so the CreateBot call in
                // ResetGame already sees the new level.
                ManageLevel();
                StartCoroutine(StartNextGame());
                break;
            case GameState.Continue:
                canvasEndController.ShowGameOver();
                StartCoroutine(ShowContinue());
                break;
            case GameState.GameOver:
                canvasEndController.ShowGameOver();
                StartCoroutine(ShowGameOver());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Raises level on every third NextGame: killCounter values 3, 6 and 9 each add one.
    /// </summary>
    void ManageLevel()
    {
        killCounter++;
        if (killCounter % 3 == 0)
        {
            level++;
        }
    }

    /// <summary>
    /// Hides the gameplay UI; when the animation reports back, DidFinishHideUI moves on to Shoting.
    /// </summary>
    void HideGameUI()
    {
        canvasController.StartHideUI(DidFinishHideUI, matchGame.CurrentMatchRound().roundType);
    }

    void DidFinishHideUI()
    {
        ChangeToState(GameState.Shoting);
    }

    /// <summary>
    /// Commits the run, hides pause, waits 1.5 seconds, shows the final score for 3 seconds, then
    /// hides the panels and swaps to the game over scene.
    /// </summary>
    System.Collections.IEnumerator ShowGameOver()
    {
        SetupGameOver();

        canvasController.HidePauseButton();

        yield return new WaitForSeconds(1.5f);

        canvasEndController.ShowFinalScore();

        yield return new WaitForSeconds(3f);

        canvasController.HideBestScore();
        canvasEndController.HideGameOver();
        canvasEndController.HideFinalScore();
        ShowGameOverScene();
    }

    /// <summary>
    /// Shows the loss for 2.5 seconds and hides it. Half a second later it shows the continue offer
    /// with the current character's colors, best score and coins. The game then waits in Continue
    /// until ContinueGame or CancelContinueGame is called.
    /// </summary>
    System.Collections.IEnumerator ShowContinue()
    {
        canvasEndController.Setup(matchGame, GameController.playerColor, GameController.enemyColor, score, false);
        yield return new WaitForSeconds(2.5f);

        canvasEndController.HideGameOver();

        yield return new WaitForSeconds(0.5f);

        int faceIndex = PlayerInfoController.Controller.GetCurrentCharacter();
        canvasController.ShowContinue(PlayerInfoController.Controller.GetCharacterSecondColor(faceIndex), GameController.playerColor, PlayerInfoController.Controller.GetCharacterTextColor(faceIndex), faceIndex, PlayerInfoController.Controller.GetBestScore(), PlayerInfoController.Controller.GetCoins());
    }

    /// <summary>
    /// Shows the enemy poster for 2 seconds, then activates the enemy, starts its idle animation
    /// and removes its dummy before hiding the poster.
    /// </summary>
    System.Collections.IEnumerator ShowEnemy()
    {
        canvasController.ShowEnemyPoster();
        yield return new WaitForSeconds(2);
        enemyGO.SetActive(true);
        enemyStateManager.StartIdleAnim();
        enemyStateManager.DestroyDummy();
        canvasController.HideEnemyPoster();
    }

    /// <summary>
    /// Shows the duel result for 2 seconds, hides it (and the score panel on a win), then builds
    /// the next duel.
    /// </summary>
    System.Collections.IEnumerator StartNextGame()
    {
        ShowDuelEnd();
        yield return new WaitForSeconds(2f);
        canvasEndController.HideEndDuel();
        switch (matchGame.GameResult())
        {
            case MatchGame.Result.Win:
                scoreResultPanel.Hide();
                break;
        }
        ResetGame();
    }

    void ShowGameOverScene()
    {
        SceneController.Controller.ReplaceScene(SceneType.GameOver, gameObject.scene);
    }

    /// <summary>
    /// Zero values are not reported, here and in ReportDeaths.
    /// </summary>
    void ReportScore(int score)
    {
        if (score == 0)
            return;
        ScoreController.Controller.ReportScore(score);
    }

    void ReportDeaths(int deaths)
    {
        if (deaths == 0)
            return;
        ScoreController.Controller.ReportDeaths(deaths);
    }

    /// <summary>
    /// Handlers for the four circle buttons; each one routes to PlayerSelectButton as the human
    /// player.
    /// </summary>
    public void SelectAButton()
    {
        PlayerSelectButton(CircleBoxType.A, Player.Type.Player);
    }

    public void SelectBButton()
    {
        PlayerSelectButton(CircleBoxType.B, Player.Type.Player);
    }

    public void SelectXButton()
    {
        PlayerSelectButton(CircleBoxType.X, Player.Type.Player);
    }

    public void SelectYButton()
    {
        PlayerSelectButton(CircleBoxType.Y, Player.Type.Player);
    }

    /// <summary>
    /// Taps are ignored once the player has finished the round's circles, and outside Running, for
    /// example during the countdown or the shot.
    /// </summary>
    void PlayerSelectButton(CircleBoxType circleType, Player.Type playerType)
    {
        if (matchGame.IsPlayerFinish(playerType) || gameState != GameState.Running)
        {
            return;
        }
        ManagePlayerTapButton(matchGame.IsRightCircleForPlayer(circleType, playerType), circleType, playerType);
    }

    /// <summary>
    /// The bot's tap always names the circle at its current index, so only the ShouldFail roll
    /// decides whether it is right.
    /// </summary>
    void ManageEnemyTapButton(bool isRightButton)
    {
        var currentCircle = matchGame.CurrentMatchRound().circles[matchGame.enemyInfo.data.index];
        ManagePlayerTapButton(isRightButton, currentCircle, Player.Type.Enemy);
    }

    /// <summary>
    /// Handles one tap for either side, and every tap shakes the camera. A right tap records its
    /// time through AddTime, feeds the player's time into the bot statistics, grows the camera and
    /// notifies the canvas with the index before IncreaseIndex moves on. The new index then chooses
    /// between PlayerFinish and PlayerAdvance. A wrong tap counts as a first-circle fail at index 0
    /// or a later fail otherwise, adds a fail and shows the penalty; the index does not advance.
    /// </summary>
    void ManagePlayerTapButton(bool isRightButton, CircleBoxType circleType, Player.Type playerType)
    {
        GetComponent<ShakeCamera>().startShotShake();
        var info = matchGame.pInfo(playerType);
        if (isRightButton)
        {
            var time = info.data.AddTime();
            if (playerType == Player.Type.Player)
            {
                ManageTapTime(time, matchGame.CurrentMatchRound().circles, info.data.index, matchGame.CurrentMatchRound().roundType);
            }
            ChangeCameraSize();
            canvasController.PlayerTapRightButton(info.data.index, circleType, matchGame.CurrentMatchRound().roundType, playerType);
            info.data.IncreaseIndex();
            if (matchGame.IsPlayerFinish(playerType))
            {
                canvasController.PlayerFinish(matchGame.CurrentMatchRound().roundType, playerType);
            }
            else
            {
                canvasController.PlayerAdvance(info.data.index, matchGame.CurrentMatchRound().roundType, playerType);
            }
        }
        else
        {
            if (playerType == Player.Type.Player)
            {
                if (info.data.index == 0)
                {
                    ManageFailFirstTapTime();
                }
                else
                {
                    ManageFailTapTime();
                }
            }
            info.data.AddFail();
            canvasController.PlayerFail(info.data.index, matchGame.PenaltyTime(), circleType, matchGame.CurrentMatchRound().roundType, playerType);
        }
    }

    void ChangeCameraSize()
    {
        mainCamera.orthographicSize += cameraValueUpSize;
    }

    public void ContinueGame()
    {
        shouldShowContinue = false;
        ResetToContinue();
    }

    /// <summary>
    /// Does the same rebuild as ResetGame, plus DestroyDummy on the player before its idle
    /// animation. Score, coins, level and multiplier are left untouched, so the run carries on.
    /// </summary>
    void ResetToContinue()
    {
        timer = 0f;
        matchGame.Reset();
        var playerInfo = PlayerInfoController.Controller.GetPlayerInfo();
        var enemyInfo = CreateBot();
        SetupMatch(playerInfo, enemyInfo);

        SetupEnemy(matchGame.enemyInfo, GameController.enemyColor);
        SetupPlayers();

        playerStateManager.DestroyDummy();
        playerStateManager.StartIdleAnim();
        enemyStateManager.StartIdleAnim();

        ChangeToState(GameState.Starting);
    }

    /// <summary>
    /// Declining runs the normal game over sequence; the state changes from Continue, so the entry
    /// actions do run.
    /// </summary>
    public void CancelContinueGame()
    {
        ChangeToState(GameState.GameOver);
    }

    /// <summary>
    /// Sorts a right tap's time by position. Index 0 sets the first tap time, a circle equal to the
    /// previous one goes to the repeat list, and any other goes to the regular list. For circles A,
    /// A, B, the taps go to first, repeat and regular.
    /// </summary>
    void ManageTapTime(double time, List<CircleBoxType> circles, int index, MatchRound.Type roundType)
    {
        if (index == 0)
        {
            ManageBaseFirstTapTime(time);
        }
        else if (circles[index] == circles[index - 1])
        {
            ManageBaseRepeatTapTime(time);
        }
        else
        {
            ManageBaseTapTime(time);
        }
    }

    void ManageBaseTapTime(double time)
    {
        baseTapTimes.Add(time);
    }

    /// <summary>
    /// Averages the regular tap times into baseTap, with the sum kept in a float; for times 0.4 and
    /// 0.6 the result is 0.5.
    /// </summary>
    void SaveBaseTapTime()
    {
        float totalTime = 0;
        foreach (float t in baseTapTimes)
        {
            totalTime += t;
        }
        baseTap = totalTime / baseTapTimes.Count;
    }

    void ManageBaseRepeatTapTime(double time)
    {
        baseRepeatTapTimes.Add(time);
    }

    /// <summary>
    /// Averages, in the same way, the taps that repeat the previous circle, into baseRepeatTap.
    /// </summary>
    void SaveBaseRepeatTapTime()
    {
        float totalTime = 0;
        foreach (float t in baseRepeatTapTimes)
        {
            totalTime += t;
        }
        baseRepeatTap = totalTime / baseRepeatTapTimes.Count;
    }
    /// <summary>
    /// Only one first-tap time is kept; each new value replaces the previous one.
    /// </summary>
    void ManageBaseFirstTapTime(double time)
    {
        baseFirstTap = time;
    }


    void ManageFailTapTime()
    {
        baseFails++;
    }

    void ManageFailFirstTapTime()
    {
        baseFailsFirst++;
    }

    /// <summary>
    /// Clears all statistics so the next bot reflects only the duel that follows.
    /// </summary>
    void ResetTapAverages()
    {
        baseTapTimes.Clear();
        baseRepeatTapTimes.Clear();
        baseTap = 0;
        baseRepeatTap = 0;
        baseFirstTap = 0;
        baseFails = 0;
        baseFailsFirst = 0;
    }
}
