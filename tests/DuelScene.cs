using System.Collections.Generic;
using System.Linq;
using Jacovone;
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
        World.Boot(seed);
        GameController.Controller.ManageGameServices();
        PlayerInfoController.Controller.SetCoins(coins);
        DuelScene scene = new DuelScene();
        Host.Scenes["GameplayScreen"] = scene.Build;
        SceneController.Controller.ReplaceScene(SceneType.Gameplay, SceneManager.GetSceneByName("TutorialScreen"));
        Host.Frame(1f / 60f);
        Host.Frame(1f / 60f);
        return scene;
    }

    static T On<T>(string name, Transform parent) where T : Component => World.Add<T>(name, parent);

    static Text Outlined(string name, Transform parent)
    {
        Text text = World.Text(name, parent);
        text.gameObject.AddComponent<CustomOutline>();
        return text;
    }

    static SpriteRenderer Sprite(string name, Transform parent) => On<SpriteRenderer>(name, parent);

    static GameObject Body(string name, Transform parent, bool ui)
    {
        GameObject go = World.Object(name, parent);
        if (ui) go.AddComponent<Image>(); else go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    static PlayerUI Portrait(string name, Transform parent)
    {
        PlayerUI ui = On<PlayerUI>(name, parent);
        ui.faceImage = World.Image("Face", ui.transform);
        return ui;
    }

    static GameObject Button(string name, Transform parent)
    {
        GameObject go = World.Image(name, parent).gameObject;
        go.AddComponent<Button>();
        return go;
    }

    GameObject Fighter(string name)
    {
        GameObject dummy = Host.Prefab(name + "Dummy", d =>
        {
            PlayerDeathManager death = d.AddComponent<PlayerDeathManager>();
            death.pieces = new[] { Body("Piece", d.transform, false), Body("Piece", d.transform, false) };
            death.head = Body("Head", d.transform, false);
            death.faceSpriteRenderer = Sprite("Face", d.transform);
            death.itemSpriteRenderer = Sprite("Item", d.transform);
        });
        GameObject go = World.Object(name);
        go.AddComponent<Animator>();
        Player player = go.AddComponent<Player>();
        player.bodySprite = Sprite("Body", go.transform);
        player.headSprite = Sprite("Head", go.transform);
        player.faceSprite = Sprite("Face", go.transform);
        player.faceGO = player.faceSprite.gameObject;
        player.itemGO = Sprite("Item", go.transform).gameObject;
        go.AddComponent<PlayerFaceManager>().faceSpriteRenderer = player.faceSprite;
        PlayerStateManager state = go.AddComponent<PlayerStateManager>();
        state.audioSource = go.AddComponent<AudioSource>();
        state.player = go;
        state.playerDummyPrefab = dummy;
        state.gunSmoke = World.Animator("Smoke", go.transform).gameObject;
        state.smokeTrailAnimator = World.Animator("Trail", go.transform);
        return go;
    }

    static PlaceController Place()
    {
        PlaceController place = On<PlaceController>("Place", null);
        place.places = new[] { World.Object("Desert", place.transform), World.Object("Town", place.transform) };
        place.placeGroups = new PlaceGroupController[0];
        place.borderRender = place.bkgBorderRender = place.bkgTopBorderRender = Sprite("Border", place.transform);
        WeatherManager weather = place.weatherManager = On<WeatherManager>("Weather", place.transform);
        weather.cloudPrefab = Host.Prefab("Cloud", c =>
        {
            CloudPathManager cloud = c.AddComponent<CloudPathManager>();
            cloud.pathMagic = c.AddComponent<PathMagic>();
            cloud.cloud = c;
        });
        weather.windPrefabs = new[] { Host.Prefab("Wind", w =>
        {
            WindPathManager wind = w.AddComponent<WindPathManager>();
            wind.pathMagic = w.AddComponent<PathMagic>();
            wind.trailRenderer = w.AddComponent<TrailRenderer>();
        }) };
        return place;
    }

    static GameObject CirclePanel() => Host.Prefab("CirclePanel", p =>
    {
        CirclePanelController panel = p.AddComponent<CirclePanelController>();
        panel.panelAnimator = p.AddComponent<Animator>();
        panel.arrowImage = World.Image("Arrow", p.transform);
        panel.circleBoxesGO = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            GameObject box = World.Image("Box" + i, p.transform).gameObject;
            box.AddComponent<AudioSource>();
            CircleBox circle = box.AddComponent<CircleBox>();
            circle.buttonGO = World.Image("Button", box.transform).gameObject;
            circle.buttonGO.AddComponent<CanvasGroup>();
            circle.buttonTextGO = World.Text("Letter", box.transform).gameObject;
            circle.errorGO = World.Image("Error", box.transform).gameObject;
            panel.circleBoxesGO.Add(box);
        }
        panel.failScoreTextPrefab = Host.Prefab("FailScore", f =>
        {
            FailScoreManager fail = f.AddComponent<FailScoreManager>();
            fail.failScoreText = World.Text("Value", f.transform);
            fail.failScoreTextGO = fail.failScoreText.gameObject;
        });
        panel.hitFXUIPrefab = Host.Prefab("HitFX", h => h.AddComponent<Image>());
        panel.particlesUIPrefab = Host.Prefab("Burst", b =>
            b.AddComponent<ButtonExplodeManager>().particles = new[] { Body("Bit", b.transform, true) });
    });

    static GameObject CoinsBurst() => Host.Prefab("CoinsExplode", e =>
        e.AddComponent<CoinsExplodeManager>().particles = Enumerable.Range(0, 16).Select(i =>
        {
            GameObject coin = Body("Coin" + i, e.transform, true);
            coin.AddComponent<AudioSource>().clip = new AudioClip { length = 0.2f };
            coin.SetActive(false);
            return coin.AddComponent<CoinParticle>();
        }).ToArray());

    void Build()
    {
        camera = On<Camera>("Main Camera", null);
        camera.gameObject.tag = "MainCamera";

        GameObject root = World.Object("Canvas");
        root.AddComponent<Canvas>();
        Transform ui = root.transform;

        game = On<GameplayController>("Gameplay", null);
        game.gameObject.AddComponent<ShakeCamera>().mainCamera = camera;
        game.placeController = Place();
        game.playerGO = Fighter("Player");
        game.enemyGO = Fighter("Enemy");
        game.playerStateManager = game.playerGO.GetComponent<PlayerStateManager>();
        game.enemyStateManager = game.enemyGO.GetComponent<PlayerStateManager>();

        canvas = game.canvasController = root.AddComponent<GameplayCanvasController>();
        canvas.gameplayController = game;
        canvas.gameplayAnimator = root.AddComponent<Animator>();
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
        canvas.pausePanelManager.gameObject.SetActive(false);

        circles = canvas.verticalCirclesCanvas = On<VerticalCirclesCanvas>("VerticalCircles", ui);
        circles.gameObject.AddComponent<AudioSource>();
        circles.animator = circles.gameObject.AddComponent<Animator>();
        circles.countdownText = World.Text("Countdown", circles.transform).gameObject;
        circles.countdownText.AddComponent<Animator>().clipLengths["CountdownText_Anim"] = 0.5f;
        circles.timeScoreText = World.Text("Time", circles.transform).gameObject;
        circles.circlesContainerPanel = World.Object("PlayerCircles", circles.transform);
        circles.circlesContainerPanelEnemy = World.Object("EnemyCircles", circles.transform);
        circles.circlesPanelPrefab = CirclePanel();
        circles.countdownClips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        circles.countdownClipGo = new AudioClip { name = "Go" };

        info = canvas.infoCanvasController = On<InfoGameplayCanvas>("Info", ui);
        info.animator = info.gameObject.AddComponent<Animator>();
        info.coinsLabel = On<ValueAnimLabel>("Coins", info.transform);
        info.scoreLabel = On<ValueAnimLabel>("Score", info.transform);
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
        continuePanel.coinsButton = Button("CoinsButton", continuePanel.transform);
        continuePanel.videoButton = Button("VideoButton", continuePanel.transform);

        end = game.canvasEndController = On<DuelOverCanvasController>("DuelOver", ui);
        end.dueloverAnimator = end.gameObject.AddComponent<Animator>();
        end.playerTimeText = World.Text("PlayerTime", end.transform);
        end.enemyTimeText = World.Text("EnemyTime", end.transform);
        end.playerFailsText = World.Text("PlayerFails", end.transform);
        end.enemyFailsText = World.Text("EnemyFails", end.transform);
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
        result.oneDeathPanel = World.Object("OneDeath", result.transform);
        result.twoDeathsPanel = World.Object("TwoDeaths", result.transform);
    }
}
