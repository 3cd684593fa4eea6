using System.Collections.Generic;
using System.Linq;
using Jacovone;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J21 gameplay scenery, J24 swipes, J26 twist.</summary>
public class SceneryTests
{
    static readonly Color Red = new Color(1f, 0f, 0f), Blue = new Color(0f, 0f, 1f), Green = new Color(0f, 1f, 0f);

    static SpriteRenderer Sprite(string name, Transform parent = null) => World.Add<SpriteRenderer>(name, parent);
    static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray();
    static float Close(float value) => Mathf.Abs(value) < 1e-3f ? 0f : value;

    static FacesManager Faces()
    {
        FacesManager faces = World.Add<FacesManager>("Faces");
        faces.faces = Sprites("Face", 3);
        faces.facesBlink = Sprites("Blink", 3);
        faces.items = Sprites("Item", 3);
        faces.facesChangeColor = new[] { false, true, false };
        return faces;
    }

    [Fact]
    public void PlaceIsColouredAndWeatherSpawnsTravelsAndGoes()
    {
        World.Fresh();
        PlaceController place = World.Add<PlaceController>("Place");
        place.places = new[] { World.Object("A"), World.Object("B"), World.Object("C") };
        place.RandomPlace();
        Assert.Equal(1, place.places.Count(p => p.activeSelf));

        PlaceGroupController group = World.Add<PlaceGroupController>("Group");
        group.bkgRenderer = Sprite("Bkg");
        group.contentRenderers = new[] { Sprite("C1"), Sprite("C2") };
        place.placeGroups = new[] { group };
        place.borderRender = Sprite("Border");
        place.bkgBorderRender = Sprite("BkgBorder");
        place.bkgTopBorderRender = Sprite("Top");
        GameObject cloudPrefab = Host.Prefab("Cloud", go =>
        {
            CloudPathManager cloud = go.AddComponent<CloudPathManager>();
            cloud.pathMagic = go.AddComponent<PathMagic>();
            cloud.cloud = World.Object("Sprite", go.transform);
        });
        GameObject windPrefab = Host.Prefab("Wind", go =>
        {
            WindPathManager wind = go.AddComponent<WindPathManager>();
            wind.pathMagic = go.AddComponent<PathMagic>();
            wind.trailRenderer = go.AddComponent<TrailRenderer>();
        });
        WeatherManager Weather(string name)
        {
            WeatherManager w = World.Add<WeatherManager>(name);
            w.cloudPrefab = cloudPrefab;
            w.windPrefabs = new[] { windPrefab };
            return w;
        }
        place.weatherManager = Weather("PlaceWeather");
        place.Setup(Red, Blue, Green);
        Assert.Equal(Blue, place.bkgTopBorderRender.color);
        Assert.Equal(Red, group.bkgRenderer.color);
        Assert.All(group.contentRenderers, r => Assert.Equal(Green, r.color));
        // Both effects on: each spawns now and again at its own pace; each object travels its path and goes.
        WeatherManager weather = Weather("Weather");
        weather.Setup(true, true, Green);
        var spawns = new Dictionary<string, List<float>> { ["Cloud"] = new List<float>(), ["Wind"] = new List<float>() };
        var seen = new HashSet<Transform>();
        var alive = new List<GameObject>();
        int windCallbacks = 0;
        for (int f = 0; f < 60 * 100; f++)
        {
            for (int i = 0; i < weather.transform.childCount; i++)
            {
                Transform t = weather.transform.GetChild(i);
                if (!seen.Add(t)) continue;
                spawns[t.gameObject.name].Add(Time.time);
                alive.Add(t.gameObject);
                Assert.InRange(t.localPosition.y, -2.7f, 2.7f);
                if (t.GetComponent<WindPathManager>() is WindPathManager wind)
                {
                    Assert.InRange(t.localPosition.x, -0.9f, 0.9f);
                    Assert.Equal(new Color(0f, 1f, 0f, 0.3f), wind.trailRenderer.colorGradient.colorKeys[1].color);
                    wind.WindDidFinish += () => { Assert.True(wind != null); windCallbacks++; };
                }
                else Assert.InRange(t.Find("Sprite").localScale.x, 0.7f, 1f);
            }
            Host.Frame(1f / 60f);
        }
        AssertGaps(spawns["Cloud"], 12f, 48f);
        AssertGaps(spawns["Wind"], 3f, 21f);
        Assert.True(spawns["Cloud"].Count >= 3 && spawns["Wind"].Count >= 6);
        // A wind plays its path in 1 s, a cloud in 25 to 50 s: early ones are gone, winds call back first.
        Assert.True(alive[0] == null && alive[1] == null);
        Assert.Equal(spawns["Wind"].Count - alive.Count(g => g != null && g.name == "Wind"), windCallbacks);
    }

    static void AssertGaps(List<float> times, float min, float max)
    {
        for (int i = 1; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], min - 0.02f, max + 0.02f);
    }

    [Fact]
    public void CrowdTakesColoursAndMoods()
    {
        World.Fresh(3);
        CrowdStateManager states = World.Add<CrowdStateManager>("States");
        states.bodySprites = Sprites("Body", 2);
        states.happyFaceSprites = Sprites("Happy", 2);
        states.sadFaceSprites = Sprites("Sad", 2);
        CrowdCelebration crowd = World.Add<CrowdCelebration>("Crowd");
        crowd.gameObject.AddComponent<AudioSource>();
        crowd.gameObject.AddComponent<Animator>();
        crowd.celebrationClips = new[] { new AudioClip { name = "Cheer" } };
        crowd.negativeClips = new[] { new AudioClip { name = "Boo" } };
        crowd.crowCharacters = Enumerable.Range(0, 8).Select(i =>
        {
            CrowdCharacter c = World.Add<CrowdCharacter>("Fan" + i, crowd.transform);
            c.bodyImage = World.Image("Body", c.transform);
            c.faceImage = World.Image("Face", c.transform);
            c.headImage = World.Image("Head", c.transform);
            c.crowdCelebration = states;
            return c;
        }).ToArray();
        Host.Frame(1f / 60f);

        // Player lost: player-coloured fans are sad, enemy-coloured ones happy; the crowd boos.
        crowd.Setup(false, Red, Blue);
        foreach (CrowdCharacter c in crowd.crowCharacters)
        {
            Assert.Contains(c.bodyImage.sprite, states.bodySprites);
            Assert.Equal(c.bodyImage.color, c.headImage.color);
            Assert.Contains(c.faceImage.sprite, c.faceImage.color == Red ? states.sadFaceSprites : states.happyFaceSprites);
        }
        Assert.Contains(crowd.crowCharacters, c => c.headImage.color == Red);
        Assert.Contains(crowd.crowCharacters, c => c.headImage.color == Blue);
        crowd.Show();
        Assert.Equal("Boo", crowd.GetComponent<AudioSource>().clip.name);
        Assert.Equal("Crowd_Show_UI", crowd.GetComponent<Animator>().currentState);

        crowd.SetupHappy(Green);
        Assert.All(crowd.crowCharacters, c => Assert.Contains(c.faceImage.sprite, states.happyFaceSprites));
        Assert.All(crowd.crowCharacters, c => Assert.Equal(Green, c.faceImage.color));
        crowd.Show();
        Assert.Equal("Cheer", crowd.GetComponent<AudioSource>().clip.name);
        crowd.Hide();
        Assert.Equal("Crowd_Hide", crowd.GetComponent<Animator>().currentState);
    }

    [Fact]
    public void FacesAndItemsShowAndBlinkInPairs()
    {
        World.Fresh();
        FacesManager faces = Faces();
        GameObject second = World.Add<FacesManager>("Faces2").gameObject;
        Assert.True(second == null);
        Assert.Same(faces, FacesManager.Manager);

        Player player = World.Add<Player>("Player");
        PlayerFaceManager faceManager = player.gameObject.AddComponent<PlayerFaceManager>();
        player.bodySprite = Sprite("Body", player.transform);
        player.headSprite = Sprite("Head", player.transform);
        player.faceSprite = faceManager.faceSpriteRenderer = Sprite("Face", player.transform);
        player.itemGO = Sprite("Item", player.transform).gameObject;
        player.ManageAppearance(1, 2, Red);
        Assert.Equal(faces.faces[1], player.faceSprite.sprite);
        Assert.Equal(faces.items[2], player.itemGO.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Red, player.faceSprite.color);
        Assert.Equal(Red, player.GetColor());
        player.ManageAppearance(0, 0, Blue);
        Assert.Equal(Blue, player.headSprite.color);
        Assert.Equal(Color.white, player.faceSprite.color);

        PlayerUIBlink uiBlink = World.Add<PlayerUIBlink>("UIBlink");
        uiBlink.faceImage = World.Image("UIFace", uiBlink.transform);
        uiBlink.SetupFaces(2);
        var onsets = new List<float>();
        var uiOnsets = new List<float>();
        for (int f = 0; f < 60 * 10; f++)
        {
            if (f == 60) uiBlink.StartBlink();
            Sprite shown = player.faceSprite.sprite, uiShown = uiBlink.faceImage.sprite;
            Host.Frame(1f / 60f);
            if (shown != faces.facesBlink[0] && player.faceSprite.sprite == faces.facesBlink[0]) onsets.Add(Time.time);
            if (uiShown != faces.facesBlink[2] && uiBlink.faceImage.sprite == faces.facesBlink[2]) uiOnsets.Add(Time.time);
            if (f == 100) faceManager.DisableBlink();
            if (f == 300) faceManager.EnableBlink();
        }
        AssertPairs(uiOnsets);
        Assert.Equal(faces.faces[2], uiBlink.faceImage.sprite);
        // Disabled from 1.7 s to 5 s: the pair due at 3.4 s is skipped, blinking resumes at once.
        Assert.InRange(onsets[2], 5f, 5.1f);
        AssertPairs(onsets.Skip(2).ToList());
        Assert.InRange(onsets[1] - onsets[0], 0.15f, 0.25f);
    }

    static void AssertPairs(List<float> onsets)
    {
        Assert.True(onsets.Count >= 4);
        for (int i = 1; i < onsets.Count; i++)
            Assert.InRange(onsets[i] - onsets[i - 1], i % 2 == 1 ? 0.15f : 3.1f, i % 2 == 1 ? 0.25f : 3.3f);
    }

    [Fact]
    public void ShotPlaysOnceAndDeathThrowsPiecesMirroredWhenFlipped()
    {
        World.Fresh();
        FacesManager faces = Faces();
        GameObject dummy = Host.Prefab("Dummy", go =>
        {
            go.SetActive(false);
            PlayerDeathManager death = go.AddComponent<PlayerDeathManager>();
            death.pieces = new[] { Sprite("P1", go.transform).gameObject, Sprite("P2", go.transform).gameObject };
            death.head = Sprite("Head", go.transform).gameObject;
            foreach (GameObject p in death.pieces.Append(death.head)) p.AddComponent<Rigidbody2D>();
            death.faceSpriteRenderer = Sprite("Face", death.head.transform);
            death.itemSpriteRenderer = Sprite("Item", death.head.transform);
        });
        GameObject stage = World.Object("Stage");
        PlayerStateManager state = World.Add<PlayerStateManager>("Duelist", stage.transform);
        state.gameObject.AddComponent<Animator>();
        state.audioSource = state.gameObject.AddComponent<AudioSource>();
        state.audioShotClip = new AudioClip { name = "Shot" };
        state.gunSmoke = World.Animator("Smoke", state.transform).gameObject;
        state.smokeTrailAnimator = World.Animator("Trail", state.transform);
        state.playerDummyPrefab = dummy;
        Player player = World.Add<Player>("Body", stage.transform);
        player.faceGO = Sprite("Face", player.transform).gameObject;
        player.itemGO = Sprite("Item", player.transform).gameObject;
        player.faceGO.GetComponent<SpriteRenderer>().sprite = faces.faces[1];
        player.transform.position = new Vector3(2f, -1f, 0f);
        state.player = player.gameObject;
        Host.Frame(1f / 60f);

        state.PlayShot();
        state.PlayShot();
        Assert.Equal(new[] { "Player_Shot_Anim" }, state.GetComponent<Animator>().played);
        Assert.Equal(1, state.audioSource.playCount);
        Assert.Equal("Shot", state.audioSource.clip.name);
        Assert.True(state.gunSmoke.activeSelf);
        Assert.Equal("Floor_Shot_Animation", state.gunSmoke.GetComponent<Animator>().currentState);
        Assert.Equal("SmokeTrailAnim", state.smokeTrailAnimator.currentState);
        state.StartIdleAnim();
        Assert.False(state.gunSmoke.activeSelf);
        Assert.Equal(PlayerStateManager.PlayerState.Idle, state.state);

        foreach (bool flipped in new[] { false, true })
        {
            player.transform.localScale = new Vector3(flipped ? -1f : 1f, 1f, 1f);
            state.StartDead(Red, 1);
            Assert.False(player.gameObject.activeSelf);
            PlayerDeathManager death = stage.Only<PlayerDeathManager>();
            Assert.True(death.gameObject.activeSelf);
            Assert.Equal(new Vector3(2f, -1f, 0f), death.transform.position);
            Assert.Equal(flipped ? -1f : 1f, death.transform.localScale.x);
            float sign = flipped ? -1f : 1f;
            foreach (GameObject piece in death.pieces)
            {
                Rigidbody2D rb = piece.GetComponent<Rigidbody2D>();
                Assert.Equal(Red, piece.GetComponent<SpriteRenderer>().color);
                Assert.InRange(rb.force.x, -400f, 400f);
                Assert.InRange(rb.force.y * sign, 175f, 225f);
                Assert.Equal(sign, rb.gravityScale);
            }
            Rigidbody2D head = death.head.GetComponent<Rigidbody2D>();
            Assert.InRange(head.force.y * sign, 350f, 500f);
            Assert.Equal(sign, head.gravityScale);
            Assert.Equal(faces.faces[1], death.faceSpriteRenderer.sprite);
            Assert.Equal(Red, death.faceSpriteRenderer.color);
            state.DestroyDummy();
            Assert.True(player.gameObject.activeSelf);
            Assert.True(death == null);
        }
    }

    [Fact]
    public void CameraShakeReturnsAndTablesFadeToColour()
    {
        World.Fresh();
        GameObject cam = World.Object("Camera");
        cam.AddComponent<Camera>();
        cam.transform.localPosition = new Vector3(0f, 1f, -10f);
        ShakeCamera shake = World.Add<ShakeCamera>("Shake");
        shake.mainCamera = cam.GetComponent<Camera>();
        Host.Frame(1f / 60f);
        shake.startHitShake();
        Host.Frame(1f / 60f);
        Assert.NotEqual(new Vector3(0f, 1f, -10f), cam.transform.localPosition);
        Assert.Equal(-10f, cam.transform.localPosition.z);
        Host.Run(0.15f);
        Assert.Equal(new Vector3(0f, 1f, -10f), cam.transform.localPosition);

        BackgroundTablesManager tables = World.Add<BackgroundTablesManager>("Tables");
        tables.cellImages = new[] { World.Image("A"), World.Image("B") };
        tables.FillColor(new Color(0f, 0f, 1f, 0.2f));
        Assert.All(tables.cellImages, i => Assert.Equal(Blue, i.color));
        tables.SetupColor(Red);
        Host.Run(0.1f);
        Assert.InRange(tables.cellImages[1].color.r, 0.3f, 0.7f);
        Host.Run(0.12f);
        Assert.All(tables.cellImages, i => Assert.Equal(Red, i.color));
        // A fill stops a fade under way.
        tables.SetupColor(Green);
        Host.Frame(1f / 60f);
        tables.FillColor(Blue);
        Host.Run(0.3f);
        Assert.All(tables.cellImages, i => Assert.Equal(Blue, i.color));
    }

    [Fact]
    public void SwipesFollowMousePressAndRelease()
    {
        World.Fresh();
        World.Add<MiniGestureRecognizer>("Gestures");
        var swipes = new List<MiniGestureRecognizer.SwipeDirection>();
        System.Action<MiniGestureRecognizer.SwipeDirection> record = swipes.Add;
        MiniGestureRecognizer.Swipe += record;
        try
        {
            var from = new Vector3(500f, 500f, 0f);
            foreach (Vector3 to in new[] { new Vector3(520f, 900f), new Vector3(480f, 100f), new Vector3(100f, 450f), new Vector3(900f, 560f), from, new Vector3(800f, 800f) })
            {
                Input.PressMouse(from);
                Host.Frame(1f / 60f);
                Input.ReleaseMouse(to);
                Host.Frame(1f / 60f);
            }
        }
        finally { MiniGestureRecognizer.Swipe -= record; }
        // Up, down, left, right; a tap and a diagonal raise nothing.
        Assert.Equal(new[] { MiniGestureRecognizer.SwipeDirection.Up, MiniGestureRecognizer.SwipeDirection.Down,
            MiniGestureRecognizer.SwipeDirection.Left, MiniGestureRecognizer.SwipeDirection.Right }, swipes);
    }

    [Fact]
    public void TwistTurnsAboutUpByDegreesPerSecond()
    {
        World.Fresh();
        Twist twist = World.Add<Twist>("Twist");
        Host.Run(1f);
        Assert.Equal(10f, twist.transform.eulerAngles.y, 2);
        twist.twist = 90f;
        Host.Run(2f);
        Assert.Equal(190f, twist.transform.eulerAngles.y, 2);
        Assert.Equal(0f, Close(twist.transform.eulerAngles.x));
    }
}

static class SceneryFind
{
    /// <summary>The one component of type T among the object's children.</summary>
    public static T Only<T>(this GameObject go) where T : Component =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).GetComponent<T>()).Single(c => c != null);
}
