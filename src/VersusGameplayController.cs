/*
 * Runs a versus duel between a player side and an enemy side, each driven by its own set of button
 * methods, as a state machine held in gameState. A round flows Starting (countdown), then Running
 * (times tick and taps are checked), then Ending (totals are fixed and the UI is hidden). Next
 * comes Shoting (camera zoom-back, shot animations, wins awarded), then NextRound or GameOver.
 * Each step is called directly or fired by a callback or coroutine. Every tap is ignored unless
 * the state is Running. The MatchGame built in Setup is shared with GameController so the
 * game-over scene can read it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class VersusGameplayController : MonoBehaviour {
    
    Camera mainCamera;
    public PlaceController placeController;
    public AudioSource audioSource;
    public VersusGameplayCanvasController canvasController;
    public DuelOverCanvasController canvasEndController;

    public enum GameState {
        Idle,
        Pause,
        Starting,
        Running,
        Ending,
        Shoting,
        ShotingFinished,
        NextRound,
        GameOver
    }
    public GameState gameState;

    public MatchGame matchGame;
    public StartMatchManager startMatchManager;

    public GameObject playerGO;
    public GameObject enemyGO;

    public PlayerStateManager playerStateManager;
    public PlayerStateManager enemyStateManager;


    float timer;

    float cameraDefaultSize = 5;
    float cameraLargeSize = 6;
    /// <summary>
    /// cameraSize is the zoom the shot phase returns to; cameraValueUpSize, 80/1024 = 0.078125, is
    /// added on each correct tap.
    /// </summary>
    float cameraSize = 5f;
    public float cameraValueUpSize = 80f / 1024f;
    public float cameraValueDownSize = 10f;



    void Start () {
        // Screens narrower than the design aspect get the larger size: 1080×1920 gives 0.5625 and
        // keeps 5, while 1080×2340 gives about 0.46 and uses 6.
        float designRatio = 0.5525f;
        float ratio = (float)Screen.width / (float)Screen.height;
        bool isLarge = ratio < designRatio;
        cameraSize = isLarge ? cameraLargeSize : cameraDefaultSize;

        mainCamera = Camera.main;
        Setup();
        // The start banner appears after a 0.5 s delay; the match itself waits for
        // SelectStartButton.
        StartCoroutine(ShowStartMatch());
	}

    IEnumerator ShowStartMatch() {
        yield return new WaitForSeconds(0.5f);
        startMatchManager.Show();
    }

    /// <summary>
    /// Order matters: matchGame must exist with both PlayerInfos before the place, the players and
    /// the banner read names, characters and the current round.
    /// </summary>
    void Setup() {
        PlayerInfo playerInfo = PlayerInfoController.Controller.GetPlayerInfo();
        int matchRounds = MatchGame.MultiMatchRounds ();
        matchGame = new MatchGame(playerInfo, matchRounds);
        matchGame.playerInfo = playerInfo;
        // SetMatchGame runs here, again before the shot and again at game over, keeping
        // GameController pointing at this match.
        GameController.Controller.SetMatchGame(matchGame);
        matchGame.enemyInfo = CreateEnemyInfo();
        SetupInfoAndPlace(matchGame.playerInfo.character);
        SetupPlayers();

        startMatchManager.Setup(matchGame.playerInfo.displayName, matchGame.enemyInfo.displayName, GameController.playerColor, GameController.enemyColor);
        canvasController.ShowInfo();

    }

    void StartMatch() {
        canvasController.HideInfo();
        ChangeToState(GameState.Starting);
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so indexes cover the whole list and
    /// randomLevel falls in 0..level inclusive; an empty list makes index 0 out of range and
    /// throws.
    /// </summary>
    PlayerInfo CreateEnemyInfo() {
        List<int> unlockedCharacters = PlayerInfoController.Controller.GetUnlockedCharacters();
        // This character only sets the level ceiling; the enemy's own character is drawn
        // separately below.
        int levelCharacter = unlockedCharacters[UnityEngine.Random.Range(0, unlockedCharacters.Count)];
        int levelScore = PlayerInfoController.Controller.GetLevelScore(levelCharacter);
        int level = GameController.Controller.LevelForLevelScore(levelScore);
        int randomLevel = UnityEngine.Random.Range(0, level+1);
        int randomCharacter = unlockedCharacters[UnityEngine.Random.Range(0, unlockedCharacters.Count)];
        return new PlayerInfo("Guest", "Guest", randomCharacter, randomLevel,0,0,0);
    }

    void SetupInfoAndPlace(int index) {
        Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor(index);
        Color secondColor = PlayerInfoController.Controller.GetCharacterSecondColor(index);
        Color textColor = PlayerInfoController.Controller.GetCharacterTextColor(index);
        placeController.RandomPlace();
        placeController.Setup(baseColor, secondColor, textColor);
    }

    void SetupPlayers() {
        Color playerColor = GameController.playerColor;
        Color enemyColor = GameController.enemyColor;
        canvasController.Setup(playerColor, enemyColor, matchGame.playerInfo.displayName, matchGame.enemyInfo.displayName, matchGame.CurrentMatchRound().roundType);
        SetupPlayer(matchGame.playerInfo, playerColor);
        SetupEnemy(matchGame.enemyInfo, enemyColor);
    }

    void SetupPlayer(PlayerInfo playerInfo, Color color) {
        playerGO.GetComponent<Player>().ManageAppearance(playerInfo.character, playerInfo.item, color);
    }

    void SetupEnemy(PlayerInfo enemyInfo, Color color) {
        enemyGO.GetComponent<Player>().ManageAppearance(enemyInfo.character, enemyInfo.item, color);
    }






    /// <summary>
    /// Clears round data, moves MatchGame to the next round and re-runs canvas Setup so colors and
    /// names are reapplied before the Starting state begins the countdown.
    /// </summary>
    void ResetGameToNextRound() {
        timer = 0;
        matchGame.ResetData();
        matchGame.MoveToNextRound();
        canvasController.Setup(GameController.playerColor, GameController.enemyColor, matchGame.playerInfo.displayName, matchGame.enemyInfo.displayName, matchGame.CurrentMatchRound().roundType);
        playerStateManager.DestroyDummy();
        enemyStateManager.DestroyDummy();
        playerStateManager.StartIdleAnim();
        enemyStateManager.StartIdleAnim();
        // Leaving NextRound for Starting is a real change, so ChangeToState runs the countdown.
        ChangeToState(GameState.Starting);
    }


    void ResetGame() {
        timer = 0;
        matchGame.ResetData();
        playerStateManager.DestroyDummy();
        enemyStateManager.DestroyDummy();
        playerStateManager.StartIdleAnim();
        enemyStateManager.StartIdleAnim();
        ChangeToState(GameState.Starting);
    }



    // Run Game

    void Update () {
        if (gameState == GameState.Running) {
            RunningGame();
        }
    }


    /// <summary>
    /// Each side's time grows only until that side finishes, while timer counts the whole round for
    /// the on-screen clock and the DuelTime limit; once timer reaches that limit the round moves to
    /// Ending.
    /// </summary>
    void RunningGame() {
        float time = Time.deltaTime;
        timer += time;
        if (!matchGame.IsPlayerFinish(Player.Type.Player)) {
            matchGame.IncreasePlayerTime(time, Player.Type.Player);
        }
        if (!matchGame.IsPlayerFinish(Player.Type.Enemy)) {
            matchGame.IncreasePlayerTime(time, Player.Type.Enemy);
        }

        canvasController.UpdateTimeScoreText(timer, matchGame.CurrentMatchRound().roundType);
        if (timer >= matchGame.DuelTime()) {
            ChangeToState(GameState.Ending);
        }
    }


    // Shoting State

    public void ManageShotingTime() {
        StartCoroutine(StartShotingTime());
    }
    /// <summary>
    /// Shrinks orthographicSize at 40 units per second until it reaches cameraSize, then snaps to
    /// it exactly: after 10 right taps from 5 the size is 5.78 and takes about 0.02 s to return. A
    /// size already at or below cameraSize skips the loop.
    /// </summary>
    IEnumerator StartShotingTime() {
        while (mainCamera.orthographicSize > cameraSize) {
            mainCamera.orthographicSize -= 40f * Time.deltaTime;
            yield return null;
        }
        mainCamera.orthographicSize = cameraSize;
        GameController.Controller.SetMatchGame(matchGame);
        canvasEndController.ShowShot();
        StartShotAnim();
        canvasController.StartShotAnim();
        // Wins are added in StartShotAnim first, so the check made here already includes this
        // round's wins.
        ManageGameState();
    }

    void StartShotAnim() {
        // A draw plays both shots with no death and counts a win for each side.
        switch (matchGame.MatchRoundResult()) {
            case MatchGame.Result.Win:
                PlayerShot();
                matchGame.AddPlayerWin(Player.Type.Player);
                break;
            case MatchGame.Result.Lose:
                EnemyShot();
                matchGame.AddPlayerWin(Player.Type.Enemy);
                break;
            case MatchGame.Result.Draw:
                PlayerFailShot();
                EnemyFailShot();
                matchGame.AddPlayerWin(Player.Type.Player);
                matchGame.AddPlayerWin(Player.Type.Enemy);
                break;
        }
        canvasController.UpdateInfo(matchGame.playerInfo.data.numWins, matchGame.enemyInfo.data.numWins);
    }

    void ManageGameState() {
        if (matchGame.IsGameFinished()) {
            ChangeToState(GameState.GameOver);
        } else {
            ChangeToState(GameState.NextRound);
        }
    }

    /// <summary>
    /// Vibrates only when the player setting allows it; then the shooter plays its shot and the
    /// other side starts dying in its own color.
    /// </summary>
    void PlayerShot() {
        if (PlayerInfoController.Controller.HasVibration()) {
            Handheld.Vibrate();
        }
        playerStateManager.PlayShot();
        enemyStateManager.StartDead(GameController.enemyColor, matchGame.enemyInfo.character);
    }

    void EnemyShot() {
        if (PlayerInfoController.Controller.HasVibration()) {
            Handheld.Vibrate();
        }
        enemyStateManager.PlayShot();
        playerStateManager.StartDead(GameController.playerColor, matchGame.playerInfo.character);
    }

    void PlayerFailShot() {
        playerStateManager.PlayShot();
    }

    void EnemyFailShot() {
        enemyStateManager.PlayShot();
    }


    // Utils

    void StartCountdown(List<CircleBoxType> circleBoxTypes) {
        canvasController.StartCountdownAnimation(circleBoxTypes, matchGame.CurrentMatchRound().actionTime, StartPlay, matchGame.CurrentMatchRound().roundType);
    }

    public void StartPlay() {
        ChangeToState(GameState.Running);
    }

    void ShowDuelEnd() {
        canvasEndController.SetupVersus(matchGame.playerInfo.data.totalTime, matchGame.enemyInfo.data.totalTime, matchGame, GameController.playerColor, GameController.enemyColor);
        canvasEndController.ShowEndDuel();
        canvasController.ShowInfo();
    }

    void SetupGameOver() {
        GameController.Controller.SetMatchGame(matchGame);
        GameController.Controller.numGames += 1;
        canvasEndController.SetupVersus(matchGame.playerInfo.data.totalTime, matchGame.enemyInfo.data.totalTime, matchGame, GameController.playerColor, GameController.enemyColor);
        canvasController.ShowInfo();
    }


    //Methods

    void ChangeToState(GameState state) {
        if (gameState != state) {
            gameState = state;
            switch(state) {
                case GameState.Starting:
                    StartCountdown(matchGame.CurrentMatchRound().circles);
                    break;
                case GameState.Running:
                    break;
                case GameState.Ending:
                    // Totals are fixed before HideGameUI, whose callback leads to Shoting, where
                    // the result is read.
                    ManageTotalTime();
                    HideGameUI();
                    break;
                case GameState.Shoting:
                    ManageShotingTime();
                    break;
                case GameState.NextRound:
                    StartCoroutine(StartNextRound());
                    break;
                case GameState.GameOver:
                    canvasEndController.ShowGameOver();
                    StartCoroutine(ShowGameOver());
                    break;
                default:
                    break;
            }

        }
    }


    /// <summary>
    /// A side that has not finished records 9999 s instead of its partial time, so it compares as
    /// slower than any finished time below that.
    /// </summary>
    void ManageTotalTime() {
        float playerTime = matchGame.TotalTimePlayer(Player.Type.Player);
        float enemyTime = matchGame.TotalTimePlayer(Player.Type.Enemy);
        if (!matchGame.IsPlayerFinish(Player.Type.Player)) {
            playerTime = 9999f;
        }
        if (!matchGame.IsPlayerFinish(Player.Type.Enemy)) {
            enemyTime = 9999f;
        }
        matchGame.playerInfo.data.SetTotalTime(playerTime);
        matchGame.enemyInfo.data.SetTotalTime(enemyTime);
    }


    void HideGameUI() {
        // DidFinishHideUI is the callback that moves the match on to Shoting once the hide wait
        // ends.
        canvasController.StartHideUI(DidFinishHideUI, matchGame.CurrentMatchRound().roundType);
    }

    void DidFinishHideUI() {
        ChangeToState(GameState.Shoting);
    }


    /// <summary>
    /// Game over holds for 3 s, then replaces this scene with VersusGameOver, whose controller
    /// reads the MatchGame stored by SetupGameOver.
    /// </summary>
    IEnumerator ShowGameOver() {
        SetupGameOver();
        yield return new WaitForSeconds(3);
        canvasEndController.HideGameOver();
        ShowGameOverScene();
    }

    /// <summary>
    /// Shows the duel summary for 3 s before resetting for the next round.
    /// </summary>
    IEnumerator StartNextRound() {
        ShowDuelEnd();
        yield return new WaitForSeconds(3);
        canvasEndController.HideEndDuel();
        ResetGameToNextRound();
    }


    void ShowGameOverScene() {
        canvasController.HideInfo();
        SceneController.Controller.ReplaceScene(SceneType.VersusGameOver, gameObject.scene);
    }


    public void SelectAButton() {
        PlayerSelectButton(CircleBoxType.A, Player.Type.Player);
    }
    public void SelectBButton() {
        PlayerSelectButton(CircleBoxType.B, Player.Type.Player);
    }
    public void SelectXButton() {
        PlayerSelectButton(CircleBoxType.X, Player.Type.Player);
    }
    public void SelectYButton() {
        PlayerSelectButton(CircleBoxType.Y, Player.Type.Player);
    }


    public void SelectEnemyAButton() {
        PlayerSelectButton(CircleBoxType.A, Player.Type.Enemy);
    }
    public void SelectEnemyBButton() {
        PlayerSelectButton(CircleBoxType.B, Player.Type.Enemy);
    }
    public void SelectEnemyXButton() {
        PlayerSelectButton(CircleBoxType.X, Player.Type.Enemy);
    }
    public void SelectEnemyYButton() {
        PlayerSelectButton(CircleBoxType.Y, Player.Type.Enemy);
    }


    /// <summary>
    /// Taps are dropped when the round is not Running or when that side has already finished.
    /// </summary>
    void PlayerSelectButton(CircleBoxType circleType, Player.Type playerType) {
        if (matchGame.IsPlayerFinish(playerType) || gameState != GameState.Running) return;
        ManagePlayerTapButton(matchGame.IsRightCircleForPlayer(circleType, playerType), circleType, playerType);
    }

    /// <summary>
    /// Any tap shakes the camera. A right tap adds time, widens the camera, and explodes the circle
    /// at the current index before incrementing it. The arrow then moves to the new index, or hides
    /// when the side is done. A wrong tap adds a fail and flags the current circle with the round's
    /// penalty time.
    /// </summary>
    void ManagePlayerTapButton(bool isRightButton, CircleBoxType circleType, Player.Type playerType) {
        GetComponent<ShakeCamera>().startShotShake();
        PlayerInfo playerInfo = matchGame.pInfo(playerType);
        if (isRightButton) {
            playerInfo.data.AddTime();
            ChangeCameraSize();
            canvasController.PlayerTapRightButton(playerInfo.data.index, circleType, matchGame.CurrentMatchRound().roundType, playerType);
            playerInfo.data.IncreaseIndex();
            if (matchGame.IsPlayerFinish(playerType)) {
                canvasController.PlayerFinish(matchGame.CurrentMatchRound().roundType, playerType);
            } else {
                canvasController.PlayerAdvance(playerInfo.data.index, matchGame.CurrentMatchRound().roundType, playerType);
            }
        } else {
            playerInfo.data.AddFail();
            canvasController.PlayerFail(playerInfo.data.index, matchGame.PenaltyTime(), circleType, matchGame.CurrentMatchRound().roundType, playerType);
        }
    }

    void ChangeCameraSize() {
        mainCamera.orthographicSize += cameraValueUpSize;
    }


    /// <summary>
    /// Hiding the banner and starting the match both happen on the same tap; StartMatch hides the
    /// info panels and enters Starting.
    /// </summary>
    public void SelectStartButton() {
        startMatchManager.Hide();
        StartMatch();
    }

    /// <summary>
    /// Leaves without playing: hides the banner and panels and asks SceneController to unload this
    /// scene.
    /// </summary>
    public void SelectCloseButton() {
        startMatchManager.Hide();
        canvasController.HideInfo();
        SceneController.Controller.UnloadScene(gameObject.scene, 0.5f);
    }


}
