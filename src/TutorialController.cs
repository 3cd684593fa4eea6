/*
 * Drives the tutorial scene: a welcome panel hands over to a TutorialPanel, whose steps call back
 * into this controller to reveal the buttons, the circle list and then a one-player practice
 * round. Progress moves through GameState values via ChangeToState, while Update does timing only
 * in Running and the camera zoom only in Shoting. Correct taps advance the player's index and
 * widen the camera, and at the halfway point and at the end they advance the tutorial text.
 * Finishing leads, after a delay, to hiding the gameplay UI, the shot and the duel result, then
 * the closing steps. The last step waits and replaces this scene with the main one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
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
        FinishTuto,
        GameOver
    }

    public GameObject aButton;
    public GameObject bButton;
    public GameObject xButton;
    public GameObject yButton;

    private Camera mainCamera;

    public PlaceController placeController;
    public AudioSource audioSource;
    public GameplayCanvasController canvasController;
    public DuelOverCanvasController canvasEndController;
    public WelcomePanel welcomePanel;
    public TutorialPanel tutorialDefaultPanel;
    public TutorialPanel tutorialLargeScreenPanel;
    private TutorialPanel tutorialPanel;
    public GameObject continueDefaultButton;
    public GameObject continueLargeScreenButton;
    private GameObject continueButton;

    /// <summary>
    /// Read by Update and by tap handling; this class changes it only through ChangeToState, so
    /// entry actions run once per transition.
    /// </summary>
    public GameState gameState;
    public MatchGame matchGame;

    public GameObject playerGO;
    public GameObject enemyGO;
    public PlayerStateManager playerStateManager;
    public PlayerStateManager enemyStateManager;

    private EnemyBot enemyBot;
    private float timer;

    private float cameraDefaultSize = 5f;
    private float cameraLargeSize = 6f;
    /// <summary>
    /// Resting orthographic size chosen in Start, and the target that the Shoting zoom returns to.
    /// </summary>
    private float cameraSize = 5f;
    /// <summary>
    /// Added to the orthographic size on each correct tap, so the view widens as the player
    /// progresses; for example, six taps starting from 5 give 5.46875.
    /// </summary>
    public float cameraValueUpSize = 0.078125f;
    public float cameraValueDownSize = 10f;

    void Start()
    {
        // Width over height below 0.5525 counts as a tall screen: 1080×2340 gives about 0.46
        // (large layout, camera 6), while 1080×1920 gives 0.5625 (default layout, camera 5).
        float largeScreenRatio = 0.5525f;
        float screenRatio = (float)Screen.width / (float)Screen.height;
        bool isLargeScreen = screenRatio < largeScreenRatio;

        cameraSize = isLargeScreen ? cameraLargeSize : cameraDefaultSize;
        mainCamera = Camera.main;

        tutorialPanel = isLargeScreen ? tutorialLargeScreenPanel : tutorialDefaultPanel;
        // Only the chosen panel and continue button stay active, so later calls through
        // tutorialPanel and continueButton reach the visible ones.
        tutorialLargeScreenPanel.gameObject.SetActive(isLargeScreen);
        tutorialDefaultPanel.gameObject.SetActive(!isLargeScreen);

        continueButton = isLargeScreen ? continueLargeScreenButton : continueDefaultButton;
        continueLargeScreenButton.gameObject.SetActive(isLargeScreen);
        continueDefaultButton.gameObject.SetActive(!isLargeScreen);

        PlayerInfo playerInfo = PlayerInfoController.Controller.GetPlayerInfo();
        SceneController.Controller.SetupBackground(PlayerInfoController.Controller.GetCharacterBaseColor(playerInfo.character));

        matchGame = new MatchGame(playerInfo, new MatchRound.Type[] { MatchRound.Type.RandomCircles, MatchRound.Type.OneCircle });
        enemyBot = EnemyBot.ObjectBot();

        // The enemy is a bot whose name length is 4 to 8, because the integer Random.Range
        // excludes its upper bound of 9.
        PlayerInfo enemyInfo = new PlayerInfo(EnemyBot.GenerateBotName(Random.Range(4, 9)), "00000", 0, 0, 0, 0, 0);

        // Order matters: SetupMatch assigns playerInfo and enemyInfo, which SetupPlayers reads,
        // and the welcome panel is shown last, after its finish handler is attached.
        SetupMatch(playerInfo, enemyInfo);
        SetupInfoAndPlace(playerInfo.character);
        SetupPlayers();

        welcomePanel.WelcomeDidFinish += WelcomePanel_WelcomeDidFinish;
        welcomePanel.ShowUI();
    }

    void StartGameplay()
    {
        ChangeToState(GameState.Starting);
    }

    void SetupMatch(PlayerInfo playerInfo, PlayerInfo enemyInfo)
    {
        matchGame.AddJoiner(enemyInfo);
        matchGame.playerInfo = playerInfo;
        matchGame.enemyInfo = enemyInfo;
    }

    void SetupInfoAndPlace(int index)
    {
        Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor(index);
        Color secondColor = PlayerInfoController.Controller.GetCharacterSecondColor(index);
        Color textColor = PlayerInfoController.Controller.GetCharacterTextColor(index);

        placeController.RandomPlace();
        placeController.Setup(baseColor, secondColor, textColor);
    }

    void SetupPlayers()
    {
        Color playerColor = GameController.playerColor;
        Color enemyColor = GameController.enemyColor;

        canvasController.Setup(playerColor, enemyColor, matchGame.CurrentMatchRound().roundType);

        SetupPlayer(matchGame.playerInfo, playerColor);
        SetupEnemy(matchGame.enemyInfo, enemyColor);
    }

    void SetupPlayer(PlayerInfo playerInfo, Color color)
    {
        playerGO.GetComponent<Player>().ManageAppearance(playerInfo.character, playerInfo.item, color);
    }

    void SetupEnemy(PlayerInfo enemyInfo, Color color)
    {
        enemyGO.GetComponent<Player>().ManageAppearance(enemyInfo.character, enemyInfo.item, color);
    }

    /// <summary>
    /// Per-frame work depends on state: Running accumulates the player's time, Shoting animates the
    /// camera back, and other states do nothing here.
    /// </summary>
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
    /// Simulates a short press on a UI button: sends pointer down, shows the pressed sprite for 0.1
    /// seconds, then sends pointer up and restores the original sprite.
    /// </summary>
    IEnumerator StartPressKey(GameObject button)
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        Sprite pressedSprite = button.GetComponent<Button>().spriteState.pressedSprite;
        Sprite defaultSprite = button.GetComponent<Image>().sprite;

        ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerDownHandler);
        button.GetComponent<Image>().sprite = pressedSprite;

        yield return new WaitForSeconds(.1f);

        ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerUpHandler);
        button.GetComponent<Image>().sprite = defaultSprite;
    }

    void RunningGame()
    {
        float deltaTime = Time.deltaTime;
        timer += deltaTime;

        // Time stops being added to the player once they have finished, while timer keeps
        // counting.
        if (!matchGame.IsPlayerFinish(Player.Type.Player))
        {
            matchGame.IncreasePlayerTime(deltaTime, Player.Type.Player);
        }
    }

    void StartShotting()
    {
        // Shrinks the view at 40 units per second until it reaches cameraSize; six taps' worth of
        // growth (about 0.47) closes in about 0.012 seconds.
        if (mainCamera.orthographicSize > cameraSize)
        {
            mainCamera.orthographicSize -= 40f * Time.deltaTime;
        }
        else
        {
            // Leaving Shoting here means Update stops calling this method; the size is then
            // snapped to remove any overshoot below cameraSize.
            ChangeToState(GameState.ShotingFinished);
            mainCamera.orthographicSize = cameraSize;

            // The match is handed to GameController before the end canvas and the shot animations
            // run; moving to FinishTuto then schedules the duel result and the next tutorial step.
            GameController.Controller.SetMatchGame(matchGame);
            canvasEndController.ShowShot();
            StartShotAnim();
            canvasController.StartShotAnim();

            ChangeToState(GameState.FinishTuto);
        }
    }

    void StartShotAnim()
    {
        // Only a win plays the shot; lose and draw leave both characters as they are.
        switch (matchGame.MatchRoundResult())
        {
            case MatchGame.Result.Win:
                PlayerShot();
                break;
            case MatchGame.Result.Lose:
            case MatchGame.Result.Draw:
                break;
        }
    }

    void PlayerShot()
    {
        // Vibration follows the player's setting, and happens before the player's shot and the
        // enemy's death animation play.
        if (PlayerInfoController.Controller.HasVibration())
        {
            Handheld.Vibrate();
        }

        playerStateManager.PlayShot();
        enemyStateManager.StartDead(GameController.enemyColor, matchGame.enemyInfo.character);
    }

    public void StartPlay()
    {
        ChangeToState(GameState.Running);
    }

    void ShowDuelEnd()
    {
        canvasEndController.Setup(matchGame, GameController.playerColor, GameController.enemyColor);
        canvasEndController.ShowEndDuel();
    }

    /// <summary>
    /// Returns early on the same state, so entry actions never repeat; gameState is set before the
    /// switch, so Starting can chain straight into Running through StartPlay.
    /// </summary>
    void ChangeToState(GameState state)
    {
        if (gameState == state) { return; }

        gameState = state;

        switch (state)
        {
            case GameState.Starting:
                StartPlay();
                break;
            case GameState.Running:
                break;
            case GameState.Ending:
                HideGameUI();
                break;
            case GameState.Shoting:
                break;
            case GameState.FinishTuto:
                StartCoroutine(StartTutoEnd());
                break;
            default:
                break;
        }
    }

    void HideGameUI()
    {
        // Hiding is asynchronous: the canvas calls DidFinishHideUI when done, which moves on to
        // Shoting and so starts the camera zoom in Update.
        canvasController.StartHideUI(new GameplayCanvasCallback(DidFinishHideUI), matchGame.CurrentMatchRound().roundType);
    }

    void DidFinishHideUI()
    {
        ChangeToState(GameState.Shoting);
    }

    void ShowEnemy()
    {
        enemyGO.SetActive(true);
        enemyStateManager.StartIdleAnim();
        enemyStateManager.DestroyDummy();
        canvasController.HideEnemyPoster();
    }

    /// <summary>
    /// Shows the duel result, then after 2 seconds advances the tutorial to its ShotTime text.
    /// </summary>
    IEnumerator StartTutoEnd()
    {
        ShowDuelEnd();
        yield return new WaitForSeconds(2f);
        StartCoroutine(StartNextTutoStep(0f));
    }

    void ShowGameOverScene()
    {
        SceneController.Controller.ReplaceScene(SceneType.GameOver, gameObject.scene);
    }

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

    void PlayerSelectButton(CircleBoxType circleType, Player.Type playerType)
    {
        // Taps are ignored outside Running or after the player has finished, which also blocks
        // input during the text steps before the match starts.
        if (matchGame.IsPlayerFinish(playerType) || gameState != GameState.Running) { return; }

        ManagePlayerTapButton(matchGame.IsRightCircleForPlayer(circleType, playerType), circleType, playerType);
    }

    void ManagePlayerTapButton(bool isRightButton, CircleBoxType circleType, Player.Type playerType)
    {
        // Every tap, right or wrong, shakes the camera.
        GetComponent<ShakeCamera>().startShotShake();

        PlayerInfo playerInfo = matchGame.pInfo(playerType);

        if (isRightButton)
        {
            playerInfo.data.AddTime();
            ChangeCameraSize();

            // The canvas gets the index from before IncreaseIndex, and PlayerAdvance below gets
            // the new one.
            canvasController.PlayerTapRightButton(playerInfo.data.index, circleType, matchGame.CurrentMatchRound().roundType, playerType);
            playerInfo.data.IncreaseIndex();

            // On finishing, the tutorial text advances at once to GreatDone, while the switch to
            // Ending waits 1.5 seconds.
            if (matchGame.IsPlayerFinish(playerType))
            {
                canvasController.PlayerFinish(matchGame.CurrentMatchRound().roundType, playerType);
                StartCoroutine(StartEnding());
                StartCoroutine(StartNextTutoStep(0f));
            }
            else
            {
                canvasController.PlayerAdvance(playerInfo.data.index, matchGame.CurrentMatchRound().roundType, playerType);

                // Halfway through the list the tutorial shows its NiceDone text: with 6 circles
                // this fires after the third correct tap, and with 5 after the second, since the
                // division truncates.
                if (playerInfo.data.index == matchGame.CurrentMatchRound().circles.Count / 2)
                {
                    StartCoroutine(StartNextTutoStep(0f));
                }
            }
        }
        else
        {
            // A wrong tap records a fail and shows the penalty time without moving the index.
            playerInfo.data.AddFail();
            canvasController.PlayerFail(playerInfo.data.index, matchGame.PenaltyTime(), circleType, matchGame.CurrentMatchRound().roundType, playerType);
        }
    }

    IEnumerator StartEnding()
    {
        yield return new WaitForSeconds(1.5f);
        ChangeToState(GameState.Ending);
    }

    void ChangeCameraSize()
    {
        mainCamera.orthographicSize += cameraValueUpSize;
    }

    void WelcomePanel_WelcomeDidFinish()
    {
        StartTutorial();
    }

    /// <summary>
    /// Entered when the welcome panel finishes; the continue button appears after 2 seconds, and
    /// each press of it calls NextTutoStep.
    /// </summary>
    public void StartTutorial()
    {
        SceneController.Controller.HideBackgroundUI();
        tutorialPanel.ShowUI();
        tutorialPanel.StartTuto();
        StartCoroutine(ShowContinueButton(2f));
    }

    /// <summary>
    /// Show* methods are called by TutorialPanel when it reaches the matching step. Those where the
    /// player must read before going on schedule the continue button, while ShowStartMatch starts
    /// play instead.
    /// </summary>
    public void ShowTutoButtons()
    {
        canvasController.ShowButtons();
        StartCoroutine(ShowContinueButton(2f));
    }

    public void ShowTutoVerticalCircles()
    {
        canvasController.ShowPlayerCircles(matchGame.CurrentMatchRound().circles);
        StartCoroutine(ShowContinueButton(2f));
    }

    public void ShowStartMatch()
    {
        StartGameplay();
    }

    public void ShowShotTime()
    {
        StartCoroutine(ShowContinueButton(2f));
    }

    public void ShowFailAdvice()
    {
        StartCoroutine(ShowContinueButton(2f));
    }

    /// <summary>
    /// Last step: after 5 seconds the end canvas and the panel hide, and 0.5 seconds later the
    /// tutorial is marked done and the main scene replaces this one.
    /// </summary>
    public void ShowTutoEnd()
    {
        StartCoroutine(GoToMain(5f, .5f));
    }

    IEnumerator StartNextTutoStep(float delay)
    {
        yield return new WaitForSeconds(delay);
        tutorialPanel.NextTutoStep();
    }

    IEnumerator GoToMain(float delayToBkg, float delayToMain)
    {
        yield return new WaitForSeconds(delayToBkg);

        canvasEndController.HideEndDuel();
        tutorialPanel.HideUI();
        SceneController.Controller.ShowBackgroundUI();

        yield return new WaitForSeconds(delayToMain);

        GameController.Controller.UserFinishTutorial();
        SceneController.Controller.ReplaceScene(SceneType.Main, gameObject.scene);
    }

    IEnumerator ShowContinueButton(float delay)
    {
        yield return new WaitForSeconds(delay);
        continueButton.GetComponent<ButtonShowHideManager>().Show();
    }

    /// <summary>
    /// Advances the tutorial and hides the button; steps that need another press show it again.
    /// </summary>
    public void SelectContinueButton()
    {
        tutorialPanel.NextTutoStep();
        continueButton.GetComponent<ButtonShowHideManager>().Hide();
    }
}
