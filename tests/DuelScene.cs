/*
 * Assembles the duel scene by hand for the tests. Open boots the world and maps "GameplayScreen"
 * in Host.Scenes to Build, so the scene's contents are made when SceneController swaps the
 * tutorial scene for it. Build creates the camera and a GameplayController with its place and two
 * fighters. It then builds a canvas whose panels are wired into the controller's fields and into
 * each other's. It keeps the key pieces in the public fields so tests can reach them. The small
 * helpers each make one named object carrying the components a panel needs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the solo duel scene "GameplayScreen" with what GameplayController's job touches, and opens
/// it over the boot scene as the game does (SceneController.ReplaceScene).
/// </summary>
public class DuelScene
{
    public GameplayController game;
    public GameplayCanvasController canvas;
    public VerticalCirclesCanvas circles;
    public InfoGameplayCanvas info;
    public ContinuePanel continuePanel;
    public ScoreResultPanel result;
    public DuelOverCanvasController end;
    public Camera camera;
    public Animator poster;

    /// <summary>Boots a signed-in player holding the given coins and opens the duel.</summary>
    public static DuelScene Open(int seed = 1, int coins = 0)
    {
        // Tests pick fixed seeds because their exact bot names, awards and times assume the
        // sequence a seed gives.
        World.Boot(seed);
        // This sign-in is needed because the stub's ReportScoreWithID refuses scores from an
        // unauthenticated user, so without it the leaderboard checks would find nothing.
        GameController.Controller.ManageGameServices();
        PlayerInfoController.Controller.SetCoins(coins);
        DuelScene scene = new DuelScene();
        // Registered before the replace so the load finds Build for this scene name.
        Host.Scenes["GameplayScreen"] = scene.Build;
        // World.Boot leaves a new player on TutorialScreen (see BootTests), so that is the scene
        // replaced.
        SceneController.Controller.ReplaceScene(SceneType.Gameplay, SceneManager.GetSceneByName("TutorialScreen"));
        // After these two frames the tests find the duel in its Starting state with the enemy
        // poster showing.
        Host.Frame(1f / 60f);
        Host.Frame(1f / 60f);
        return scene;
    }

    static T On<T>(string name, Transform parent) where T : Component => World.Add<T>(name, parent);

    /// <summary>
    /// Puts the outline on the text's own object, so callers can fetch it with GetComponent, as the
    /// multiplier label does below.
    /// </summary>
    static Text Outlined(string name, Transform parent)
    {
        Text text = World.Text(name, parent);
        text.gameObject.AddComponent<CustomOutline>();
        return text;
    }

    /// <summary>
    /// An image with a Rigidbody2D; each coin of the burst is built from one.
    /// </summary>
    static GameObject Body(string name, Transform parent)
    {
        GameObject go = World.Image(name, parent).gameObject;
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    /// <summary>
    /// A PlayerUI with a child face image, used for the enemy poster and the continue panel.
    /// </summary>
    static PlayerUI Portrait(string name, Transform parent)
    {
        PlayerUI ui = On<PlayerUI>(name, parent);
        ui.faceImage = World.Image("Face", ui.transform);
        return ui;
    }

    /// <summary>
    /// A Button on an image object, so tests can read both the button's interactable flag and the
    /// image's colour.
    /// </summary>
    static GameObject Button(string name, Transform parent)
    {
        GameObject go = World.Image(name, parent).gameObject;
        go.AddComponent<Button>();
        return go;
    }

    /// <summary>
    /// A "CoinsExplode" prefab whose manager holds 16 coin particles; each coin starts inactive and
    /// has its own audio source with a short clip.
    /// </summary>
    static GameObject CoinsBurst() => Host.Prefab("CoinsExplode", e =>
        e.AddComponent<CoinsExplodeManager>().particles = Enumerable.Range(0, 16).Select(i =>
        {
            GameObject coin = Body("Coin" + i, e.transform);
            coin.AddComponent<AudioSource>().clip = new AudioClip { length = 0.2f };
            coin.SetActive(false);
            return coin.AddComponent<CoinParticle>();
        }).ToArray());

    void Build()
    {
        camera = On<Camera>("Main Camera", null);
        // Tagged so that lookups of the main camera by tag find this one.
        camera.gameObject.tag = "MainCamera";

        GameObject root = World.Object("Canvas");
        root.AddComponent<Canvas>();
        Transform ui = root.transform;

        game = On<GameplayController>("Gameplay", null);
        game.gameObject.AddComponent<ShakeCamera>().mainCamera = camera;
        game.placeController = Stage.Place();
        // Each fighter comes back as its state manager, and its GameObject is written into the
        // controller's field through out.
        game.playerStateManager = Stage.Fighter("Player", out game.playerGO);
        game.enemyStateManager = Stage.Fighter("Enemy", out game.enemyGO);

        // The canvas and the controller point at each other: the controller gets the canvas, and
        // the canvas gets the controller back.
        canvas = game.canvasController = root.AddComponent<GameplayCanvasController>();
        canvas.gameplayController = game;
        canvas.gameplayAnimator = root.AddComponent<Animator>();
        // Gives the hide-buttons clip a length of 0.5 s in the Animator's clip table, as is done
        // for the countdown clip below.
        canvas.gameplayAnimator.clipLengths["SoloGameplayCanvas_HideButtons"] = 0.5f;
        poster = canvas.showEnemyAnimator = World.Animator("Poster", ui);
        canvas.enemyUI = Portrait("EnemyUI", poster.transform);
        canvas.enemyValue = World.Text("EnemyDeaths", poster.transform);
        canvas.coinsIcon = World.Object("CoinsIcon", ui);
        canvas.coinsContainer = World.Object("CoinsContainer", ui);
        canvas.coinsExplodeUI = CoinsBurst();
        canvas.pauseAnimator = World.Animator("PauseButton", ui);
        canvas.pausePanelManager = On<PausePanelManager>("PausePanel", ui);
        canvas.pausePanelManager.pauseLabel = World.Text("Label", canvas.pausePanelManager.transform);
        canvas.pausePanelManager.pauseBkg = World.Image("Bkg", canvas.pausePanelManager.transform);
        // Starts hidden; the pause test checks that it only appears once a pause really happens.
        canvas.pausePanelManager.gameObject.SetActive(false);

        circles = canvas.verticalCirclesCanvas = Stage.Circles(ui);
        circles.countdownText.GetComponent<Animator>().clipLengths["CountdownText_Anim"] = 0.5f;
        // Named so DuelTests can tell from the audio source's clip name that the last countdown
        // sound played was this one.
        circles.countdownClipGo.name = "Go";

        info = canvas.infoCanvasController = On<InfoGameplayCanvas>("Info", ui);
        info.animator = info.gameObject.AddComponent<Animator>();
        info.coinsLabel = On<ValueAnimLabel>("Coins", info.transform);
        info.scoreLabel = On<ValueAnimLabel>("Score", info.transform);
        // DuelTests reads the shown coins and score from these Text components.
        info.coinsLabel.gameObject.AddComponent<Text>();
        info.scoreLabel.gameObject.AddComponent<Text>();
        info.highscoreLabel = World.Text("Best", info.transform);
        info.scoreLabelOutline = info.scoreLabel.gameObject.AddComponent<CustomOutline>();
        info.multiplierLabel = Outlined("Multiplier", info.transform);
        info.multiplierLabelOutline = info.multiplierLabel.GetComponent<CustomOutline>();

        continuePanel = canvas.continuePanel = World.Image("Continue", ui).gameObject.AddComponent<ContinuePanel>();
        continuePanel.bkgAudioSource = continuePanel.gameObject.AddComponent<AudioSource>();
        continuePanel.circleImage = World.Image("Ring", continuePanel.transform);
        continuePanel.highscoreLabel = World.Text("Best", continuePanel.transform);
        continuePanel.continueOutline = On<CustomOutline>("Title", continuePanel.transform);
        continuePanel.playerUI = Portrait("Face", continuePanel.transform);
        // The coins and video buttons are read by the continue tests for interactable state and
        // image alpha.
        continuePanel.coinsButton = Button("CoinsButton", continuePanel.transform);
        continuePanel.videoButton = Button("VideoButton", continuePanel.transform);

        // The game-over panel and its score panel, which the first duel test reads for the final
        // score and "New Highscore".
        end = game.canvasEndController = Stage.DuelOver(ui);
        end.scorePanel = On<ScoreSoloPanel>("Score", end.transform);
        end.scorePanel.animator = end.scorePanel.gameObject.AddComponent<Animator>();
        end.scorePanel.scoreLabel = World.Text("Value", end.scorePanel.transform);
        end.scorePanel.scoreTitleLabel = World.Text("Title", end.scorePanel.transform);
        end.scorePanel.starIcon = World.Object("Star", end.scorePanel.transform);

        result = game.scoreResultPanel = On<ScoreResultPanel>("ScoreResult", ui);
        result.animator = result.gameObject.AddComponent<Animator>();
        result.resultLabel = Outlined("Result", result.transform);
        result.multiplierLabel = Outlined("Multiplier", result.transform);
        result.strikeLabel = Outlined("Strike", result.transform);
        // Death panels that ScoreResultPanel shows for PERFECT streaks, as the rating test checks.
        result.oneDeathPanel = World.Object("OneDeath", result.transform);
        result.twoDeathsPanel = World.Object("TwoDeaths", result.transform);
    }
}
