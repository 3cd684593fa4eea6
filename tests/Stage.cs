/*
 * Builds the game objects a duel scene needs and fills each component's fields by hand with the
 * references that game code reads. The builders return their main component. Where the game spawns
 * copies, they register prefabs through Host.Prefab, with a callback that wires each copy.
 * Controller creates the camera shake and a main camera before adding the gameplay controller.
 * Panel finds the circle panels inside their containers, so it works only after the game has
 * spawned them from the registered prefab.
 */
using System.Collections.Generic;
using Jacovone;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene pieces of a duel, shared by the versus and tutorial builders.</summary>
public static class Stage
{
    /// <summary>
    /// One static instance, so tests can compare sprites by reference and by the name "Filled".
    /// </summary>
    public static readonly Sprite Filled = new Sprite { name = "Filled" };

    /// <summary>
    /// Creates a child object under parent carrying a SpriteRenderer.
    /// </summary>
    static SpriteRenderer Sr(string name, Transform parent) => World.Add<SpriteRenderer>(name, parent);

    public static Camera Camera()
    {
        Camera cam = World.Add<Camera>("Main Camera");
        // Tagged so that Unity's Camera.main finds it, as the tutorial tests do when they read its
        // orthographic size.
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    /// <summary>The gameplay object: the controller T and the camera shake it reads.</summary>
    public static T Controller<T>() where T : Component
    {
        // Named after the controller type; the shake is added first, so it already exists when T
        // is added. Each call also creates another main camera.
        GameObject go = World.Object(typeof(T).Name);
        go.AddComponent<ShakeCamera>().mainCamera = Camera();
        return go.AddComponent<T>();
    }

    public static PlaceController Place()
    {
        PlaceController place = World.Add<PlaceController>("Place");
        // Two places, Desert and Town, parented under the controller; place groups are an empty
        // array, not null.
        place.places = new[] { World.Object("Desert", place.transform), World.Object("Town", place.transform) };
        place.placeGroups = new PlaceGroupController[0];
        place.borderRender = Sr("Border", place.transform);
        place.bkgBorderRender = Sr("BkgBorder", place.transform);
        place.bkgTopBorderRender = Sr("TopBorder", place.transform);
        place.weatherManager = World.Add<WeatherManager>("Weather", place.transform);
        // Each cloud copy gets a path manager with its own PathMagic, and its cloud field points
        // back to that copy.
        place.weatherManager.cloudPrefab = Host.Prefab("Cloud", g =>
        {
            CloudPathManager m = g.AddComponent<CloudPathManager>();
            m.pathMagic = g.AddComponent<PathMagic>();
            m.cloud = g;
        });
        // A single wind prefab, each copy with a path manager, PathMagic and TrailRenderer.
        place.weatherManager.windPrefabs = new[] { Host.Prefab("Wind", g =>
        {
            WindPathManager m = g.AddComponent<WindPathManager>();
            m.pathMagic = g.AddComponent<PathMagic>();
            m.trailRenderer = g.AddComponent<TrailRenderer>();
        }) };
        return place;
    }

    /// <summary>A character on the ground with its state manager (shot, death by pieces).</summary>
    public static PlayerStateManager Fighter(string name, out GameObject go)
    {
        // The root object goes back through the out parameter because callers store it apart from
        // the state manager, as playerGO and enemyGO.
        go = World.Object(name);
        Player p = go.AddComponent<Player>();
        p.bodySprite = Sr("Body", go.transform);
        p.headSprite = Sr("Head", go.transform);
        p.faceSprite = Sr("Face", go.transform);
        // faceGO is the face renderer's own object, the same renderer PlayerFaceManager draws on.
        p.faceGO = p.faceSprite.gameObject;
        p.itemGO = Sr("Item", go.transform).gameObject;
        go.AddComponent<PlayerFaceManager>().faceSpriteRenderer = p.faceSprite;
        go.AddComponent<Animator>();
        PlayerStateManager s = go.AddComponent<PlayerStateManager>();
        // The state manager's player field points at its own root object.
        s.player = go;
        s.audioSource = go.AddComponent<AudioSource>();
        s.gunSmoke = World.Animator("Smoke", go.transform).gameObject;
        s.smokeTrailAnimator = World.Animator("Trail", go.transform);
        // The dummy prefab is named after the fighter; each copy has a head and two pieces, each
        // with a Rigidbody2D, plus face and item renderers.
        s.playerDummyPrefab = Host.Prefab(name + "Dummy", d =>
        {
            PlayerDeathManager m = d.AddComponent<PlayerDeathManager>();
            m.head = Sr("Head", d.transform).gameObject;
            m.head.AddComponent<Rigidbody2D>();
            m.pieces = new[] { Sr("Piece", d.transform).gameObject, Sr("Piece", d.transform).gameObject };
            foreach (GameObject piece in m.pieces) piece.AddComponent<Rigidbody2D>();
            m.faceSpriteRenderer = Sr("Face", d.transform);
            m.itemSpriteRenderer = Sr("Item", d.transform);
        });
        return s;
    }

    public static VerticalCirclesCanvas Circles(Transform canvas)
    {
        VerticalCirclesCanvas v = World.Add<VerticalCirclesCanvas>("Circles", canvas);
        v.gameObject.AddComponent<AudioSource>();
        v.animator = v.gameObject.AddComponent<Animator>();
        // The countdown animator gets a Text as well, and its object is what countdownText refers
        // to.
        Animator countdown = World.Animator("Countdown", v.transform, 0.25f, "CountdownText_Anim");
        countdown.gameObject.AddComponent<Text>();
        v.countdownText = countdown.gameObject;
        v.timeScoreText = World.Text("Time", v.transform).gameObject;
        // The two containers that Panel searches for the spawned player and enemy panels.
        v.circlesContainerPanel = World.Object("Mine", v.transform);
        v.circlesContainerPanelEnemy = World.Object("Theirs", v.transform);
        // Three countdown clips plus a separate clip for the go.
        v.countdownClips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        v.countdownClipGo = new AudioClip();
        v.circlesPanelPrefab = Host.Prefab("CirclePanel", CirclePanel);
        return v;
    }

    /// <summary>
    /// Wires one spawned circle panel: eight boxes in order, each with an Image and an AudioSource,
    /// a button image with a CanvasGroup, a letter text and an error image.
    /// </summary>
    static void CirclePanel(GameObject g)
    {
        CirclePanelController c = g.AddComponent<CirclePanelController>();
        c.panelAnimator = g.AddComponent<Animator>();
        c.arrowImage = World.Image("Arrow", g.transform);
        c.circleBoxesGO = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            CircleBox box = World.Add<CircleBox>("Box" + i, g.transform);
            box.gameObject.AddComponent<Image>();
            box.gameObject.AddComponent<AudioSource>();
            box.buttonGO = World.Image("Button", box.transform).gameObject;
            box.buttonGO.AddComponent<CanvasGroup>();
            box.buttonTextGO = World.Text("Letter", box.transform).gameObject;
            box.errorGO = World.Image("Error", box.transform).gameObject;
            c.circleBoxesGO.Add(box.gameObject);
        }
        // Hit, burst and fail-score prefabs nested in the panel prefab; the burst's only piece
        // carries a Rigidbody2D and is its ButtonExplodeManager's only particle.
        c.hitFXUIPrefab = Host.Prefab("Hit", h => h.AddComponent<Image>());
        c.particlesUIPrefab = Host.Prefab("Burst", b =>
        {
            GameObject piece = World.Image("Piece", b.transform).gameObject;
            piece.AddComponent<Rigidbody2D>();
            b.AddComponent<ButtonExplodeManager>().particles = new[] { piece };
        });
        c.failScoreTextPrefab = Host.Prefab("FailScore", f =>
        {
            // The fail-score manager keeps both the text and that text's object.
            FailScoreManager m = f.AddComponent<FailScoreManager>();
            m.failScoreText = World.Text("Value", f.transform);
            m.failScoreTextGO = m.failScoreText.gameObject;
        });
    }

    public static DuelOverCanvasController DuelOver(Transform canvas)
    {
        // The duel-over screen: its animator plus time and fail texts for each side.
        DuelOverCanvasController d = World.Add<DuelOverCanvasController>("DuelOver", canvas);
        d.dueloverAnimator = d.gameObject.AddComponent<Animator>();
        d.playerTimeText = World.Text("PlayerTime", d.transform);
        d.enemyTimeText = World.Text("EnemyTime", d.transform);
        d.playerFailsText = World.Text("PlayerFails", d.transform);
        d.enemyFailsText = World.Text("EnemyFails", d.transform);
        return d;
    }

    /// <summary>The live copies of the prefab panels: the player's (false) or the enemy's (true).</summary>
    public static CirclePanelController Panel(VerticalCirclesCanvas v, bool enemy) =>
        (enemy ? v.circlesContainerPanelEnemy : v.circlesContainerPanel).GetComponentInChildren<CirclePanelController>();
}
