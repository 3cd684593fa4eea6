/*
 * Checks scenery and input components in isolation. Each test builds a fresh world with just the
 * objects it needs and steps frames of 1/60 s. The tests cover place and weather colouring and
 * spawning, crowd moods, faces and blinks, shot and death effects, camera shake and table fades,
 * mouse swipes and the twist rotation. Faces builds the FacesManager with three faces, blink faces
 * and items, and both the Player and the death dummy read sprites from it. Timing checks run long
 * frame loops and compare recorded times against ranges with about one frame of slack.
 */
using System.Collections.Generic;
using System.Linq;
using Jacovone;
using UnityEngine;
using Xunit;
using static World;
using Swipe = MiniGestureRecognizer.SwipeDirection;

/// <summary>Gameplay scenery, swipes, twist.</summary>
public class SceneryTests
{
    /// <summary>
    /// One frame at 60 frames per second, passed to each Host.Frame call here.
    /// </summary>
    const float T = 1f / 60f;
    static readonly Color Red = new Color(1f, 0f, 0f), Blue = new Color(0f, 0f, 1f), Green = new Color(0f, 1f, 0f);

    static SpriteRenderer Sprite(string name, Transform parent = null) => Add<SpriteRenderer>(name, parent);
    /// <summary>
    /// Builds n sprites named name0 to name(n-1), so checks can match them by name or by instance.
    /// </summary>
    static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray();

    static FacesManager Faces()
    {
        FacesManager faces = Add<FacesManager>("Faces");
        faces.faces = Sprites("Face", 3);
        faces.facesBlink = Sprites("Blink", 3);
        faces.items = Sprites("Item", 3);
        // Only face 1 takes the player colour; faces 0 and 2 stay white.
        faces.facesChangeColor = new[] { false, true, false };
        return faces;
    }

    [Fact]
    public void PlaceIsColouredAndWeatherSpawnsTravelsAndGoes()
    {
        World.Fresh();
        // Cloud and wind prefabs, each moving along a PathMagic path; the weather manager
        // instantiates them as its children.
        GameObject cloud = Host.Prefab("Cloud", go =>
        {
            CloudPathManager c = go.AddComponent<CloudPathManager>();
            c.pathMagic = go.AddComponent<PathMagic>();
            c.cloud = World.Object("Sprite", go.transform);
        });
        GameObject wind = Host.Prefab("Wind", go =>
        {
            WindPathManager w = go.AddComponent<WindPathManager>();
            w.pathMagic = go.AddComponent<PathMagic>();
            w.trailRenderer = go.AddComponent<TrailRenderer>();
        });
        WeatherManager Weather()
        {
            WeatherManager w = Add<WeatherManager>("Weather");
            w.cloudPrefab = cloud;
            w.windPrefabs = new[] { wind };
            return w;
        }
        PlaceController place = Add<PlaceController>("Place");
        PlaceGroupController group = place.gameObject.AddComponent<PlaceGroupController>();
        group.bkgRenderer = Sprite("Bkg");
        group.contentRenderers = new[] { Sprite("C1"), Sprite("C2") };
        place.placeGroups = new[] { group };
        place.borderRender = place.bkgBorderRender = Sprite("Border");
        place.bkgTopBorderRender = Sprite("Top");
        place.weatherManager = Weather();
        // Setup order: the top border and border take the second colour, the background the first,
        // and the content renderers the third.
        place.Setup(Red, Blue, Green);
        Assert.Equal(new[] { Blue, Blue, Red, Green, Green }, new[] { place.bkgTopBorderRender, place.borderRender, group.bkgRenderer }.Concat(group.contentRenderers).Select(r => r.color));

        // Both on: clouds every 12-48 s, winds every 3-21 s; each travels its path and goes, a wind calling back first.
        WeatherManager weather = Weather();
        // Clouds and winds are both on, and winds use the given colour for their trails.
        weather.Setup(true, true, Green);
        var spawns = new Dictionary<string, List<float>> { ["Cloud"] = new List<float>(), ["Wind"] = new List<float>() };
        var seen = new List<GameObject>();
        int callbacks = 0;
        // 6000 frames, or 100 s of play. Each new child is recorded once with its spawn time and
        // checked: height within ±2.7, winds near the centre with a trail key of the given colour
        // at alpha 0.3, clouds scaled 0.7 to 1.
        for (int f = 0; f < 60 * 100; f++)
        {
            foreach (Transform t in Enumerable.Range(0, weather.transform.childCount).Select(weather.transform.GetChild))
            {
                if (seen.Contains(t.gameObject)) continue;
                seen.Add(t.gameObject);
                spawns[t.gameObject.name].Add(Time.time);
                Assert.InRange(t.localPosition.y, -2.7f, 2.7f);
                if (t.GetComponent<WindPathManager>() is WindPathManager w)
                {
                    Assert.InRange(t.localPosition.x, -0.9f, 0.9f);
                    Assert.Equal(new Color(0f, 1f, 0f, 0.3f), w.trailRenderer.colorGradient.colorKeys[1].color);
                    // The callback also checks that the wind object still exists when it fires.
                    w.WindDidFinish += () => { Assert.True(w != null); callbacks++; };
                }
                else Assert.InRange(t.Find("Sprite").localScale.x, 0.7f, 1f);
            }
            Host.Frame(T);
        }
        // Over 100 s there must be at least 3 clouds and 6 winds.
        Gaps(spawns["Cloud"], 12f, 48f, 3);
        Gaps(spawns["Wind"], 3f, 21f, 6);
        // The first two spawns are gone by the end.
        Assert.True(seen[0] == null && seen[1] == null);
        // Each wind that has gone raised WindDidFinish once, so the callback count is the number
        // of spawned winds minus those still alive.
        Assert.Equal(spawns["Wind"].Count - seen.Count(g => g != null && g.name == "Wind"), callbacks);
    }

    /// <summary>
    /// Checks the spawn count, then that each gap between consecutive times lies in [min, max]
    /// widened by 0.02 s, just over one 1/60 s frame.
    /// </summary>
    static void Gaps(List<float> times, float min, float max, int atLeast)
    {
        Assert.True(times.Count >= atLeast);
        for (int i = 1; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], min - 0.02f, max + 0.02f);
    }

    [Fact]
    public void CrowdTakesColoursAndMoods()
    {
        World.Fresh(3);
        CrowdStateManager states = Add<CrowdStateManager>("States");
        states.bodySprites = Sprites("Body", 2);
        states.happyFaceSprites = Sprites("Happy", 2);
        states.sadFaceSprites = Sprites("Sad", 2);
        CrowdCelebration crowd = Add<CrowdCelebration>("Crowd");
        AudioSource audio = crowd.gameObject.AddComponent<AudioSource>();
        crowd.gameObject.AddComponent<Animator>();
        crowd.celebrationClips = new[] { new AudioClip { name = "Cheer" } };
        crowd.negativeClips = new[] { new AudioClip { name = "Boo" } };
        // Eight fans, each pointing back at the crowd state sprites.
        crowd.crowCharacters = Enumerable.Range(0, 8).Select(i =>
        {
            CrowdCharacter c = Add<CrowdCharacter>("Fan", crowd.transform);
            c.bodyImage = World.Image("Body", c.transform);
            c.faceImage = World.Image("Face", c.transform);
            c.headImage = World.Image("Head", c.transform);
            c.crowdCelebration = states;
            return c;
        }).ToArray();
        Host.Frame(T);

        // Player lost: player-coloured fans are sad, enemy-coloured ones happy; the crowd boos.
        crowd.Setup(false, Red, Blue);
        // Red is the player's colour and Blue the enemy's. Each fan's body and head share one
        // colour, and the face's own colour tells which side it belongs to.
        foreach (CrowdCharacter c in crowd.crowCharacters)
        {
            Assert.Equal(c.bodyImage.color, c.headImage.color);
            Assert.Contains(c.faceImage.sprite, c.faceImage.color == Red ? states.sadFaceSprites : states.happyFaceSprites);
        }
        // Sorting by red channel puts Blue first; both colours appear among the eight fans.
        Assert.Equal(new[] { Blue, Red }, crowd.crowCharacters.Select(c => c.headImage.color).Distinct().OrderBy(c => c.r));
        crowd.Show();
        // Show picks the negative clip because the player lost.
        Assert.Equal("Boo", audio.clip.name);
    }

    [Fact]
    public void FacesAndItemsShowAndBlinkInPairs()
    {
        World.Fresh();
        FacesManager faces = Faces();
        // A second FacesManager destroys its own object, and the first one stays as Manager.
        Assert.True(Add<FacesManager>("Faces2").gameObject == null && FacesManager.Manager == faces);
        Player player = Add<Player>("Player");
        PlayerFaceManager faceManager = player.gameObject.AddComponent<PlayerFaceManager>();
        player.bodySprite = Sprite("Body", player.transform);
        player.headSprite = Sprite("Head", player.transform);
        player.faceSprite = faceManager.faceSpriteRenderer = Sprite("Face", player.transform);
        player.itemGO = Sprite("Item", player.transform).gameObject;
        // Face 1 changes colour, so it takes Red. Face 0 does not, so it stays white while the
        // head turns Blue.
        player.ManageAppearance(1, 2, Red);
        Assert.Equal((faces.faces[1], faces.items[2], Red), (player.faceSprite.sprite, player.itemGO.GetComponent<SpriteRenderer>().sprite, player.faceSprite.color));
        player.ManageAppearance(0, 0, Blue);
        Assert.Equal((Blue, Color.white), (player.headSprite.color, player.faceSprite.color));

        // Blinks of 0.1 s in pairs every 3 s; disabled from 1.7 s to 5 s, the pair due at 3.4 s is skipped.
        var onsets = new List<float>();
        for (int f = 0; f < 60 * 10; f++)
        {
            if (f == 100) faceManager.DisableBlink();
            if (f == 300) faceManager.EnableBlink();
            // An onset is a frame where the face switches to blink face 0 from any other sprite.
            bool was = player.faceSprite.sprite == faces.facesBlink[0];
            Host.Frame(T);
            if (!was && player.faceSprite.sprite == faces.facesBlink[0]) onsets.Add(Time.time);
        }
        // Ten seconds give three pairs: one before the pause, one as blinking resumes at 5 s, and
        // one about 3 s later, measured from the second blink of the previous pair.
        Assert.Equal(6, onsets.Count);
        Assert.InRange(onsets[2], 5f, 5.1f);
        Assert.InRange(onsets[4] - onsets[3], 3.05f, 3.3f);
        // Within each pair, the second blink starts 0.15 s to 0.25 s after the first.
        for (int i = 1; i < onsets.Count; i += 2) Assert.InRange(onsets[i] - onsets[i - 1], 0.15f, 0.25f);
        // After the loop the plain face is back.
        Assert.Equal(faces.faces[0], player.faceSprite.sprite);
    }

    [Fact]
    public void ShotPlaysOnceAndDeathThrowsPiecesMirroredWhenFlipped()
    {
        World.Fresh();
        Faces();
        GameObject stage = World.Object("Stage");
        PlayerStateManager state = Add<PlayerStateManager>("Duelist", stage.transform);
        Animator animator = state.gameObject.AddComponent<Animator>();
        state.audioSource = state.gameObject.AddComponent<AudioSource>();
        state.gunSmoke = World.Animator("Smoke", state.transform).gameObject;
        state.smokeTrailAnimator = World.Animator("Trail", state.transform);
        // The dummy prefab starts inactive. Its pieces and head carry Rigidbody2D bodies, which
        // StartDead pushes.
        state.playerDummyPrefab = Host.Prefab("Dummy", go =>
        {
            go.SetActive(false);
            PlayerDeathManager death = go.AddComponent<PlayerDeathManager>();
            death.pieces = new[] { Sprite("P1", go.transform).gameObject, Sprite("P2", go.transform).gameObject };
            death.head = Sprite("Head", go.transform).gameObject;
            foreach (GameObject p in death.pieces.Append(death.head)) p.AddComponent<Rigidbody2D>();
            death.faceSpriteRenderer = Sprite("Face", death.head.transform);
            death.itemSpriteRenderer = Sprite("Item", death.head.transform);
        });
        Player player = Add<Player>("Body", stage.transform);
        player.faceGO = Sprite("Face", player.transform).gameObject;
        player.itemGO = Sprite("Item", player.transform).gameObject;
        player.transform.position = new Vector3(2f, -1f, 0f);
        state.player = player.gameObject;
        Host.Frame(T);

        // A second call in the same frame adds nothing: one animation, one sound, and the smoke
        // on.
        state.PlayShot();
        state.PlayShot();
        Assert.Equal((1, 1, true), (animator.played.Count, state.audioSource.playCount, state.gunSmoke.activeSelf));

        // Runs once facing right and once flipped. The dummy copies the player's position and x
        // scale, and the forces and gravity scale carry the same sign, so a flipped death is
        // mirrored.
        foreach (float sign in new[] { 1f, -1f })
        {
            player.transform.localScale = new Vector3(sign, 1f, 1f);
            state.StartDead(Red, 1);
            Assert.False(player.gameObject.activeSelf);
            PlayerDeathManager death = Enumerable.Range(0, stage.transform.childCount)
                .Select(i => stage.transform.GetChild(i).GetComponent<PlayerDeathManager>()).Single(d => d != null);
            Assert.True(death.gameObject.activeSelf && death.transform.position == player.transform.position);
            Assert.Equal(sign, death.transform.localScale.x);
            foreach (GameObject piece in death.pieces)
            {
                Rigidbody2D rb = piece.GetComponent<Rigidbody2D>();
                Assert.Equal(Red, piece.GetComponent<SpriteRenderer>().color);
                // Pieces are pushed 175 to 225 up, and the head 350 to 500, each times the sign.
                Assert.InRange(rb.force.y * sign, 175f, 225f);
                Assert.Equal(sign, rb.gravityScale);
            }
            Assert.InRange(death.head.GetComponent<Rigidbody2D>().force.y * sign, 350f, 500f);
            Assert.Equal((sign, Red), (death.head.GetComponent<Rigidbody2D>().gravityScale, death.faceSpriteRenderer.color));
            // DestroyDummy removes the dummy and shows the player again, so the next pass builds a
            // new dummy.
            state.DestroyDummy();
            Assert.True(player.gameObject.activeSelf && death == null);
        }
    }

    [Fact]
    public void CameraShakeReturnsAndTablesFadeToColour()
    {
        World.Fresh();
        ShakeCamera shake = Add<ShakeCamera>("Shake");
        shake.mainCamera = Add<Camera>("Camera");
        Transform cam = shake.mainCamera.transform;
        cam.localPosition = new Vector3(0f, 1f, -10f);
        Host.Frame(T);
        // The shake moves the camera on the next frame and returns it to its starting position
        // within a further 0.15 s.
        shake.startHitShake();
        Host.Frame(T);
        Assert.True(cam.localPosition != new Vector3(0f, 1f, -10f));
        Host.Run(0.15f);
        Assert.Equal(new Vector3(0f, 1f, -10f), cam.localPosition);

        BackgroundTablesManager tables = Add<BackgroundTablesManager>("Tables");
        tables.cellImages = new[] { World.Image("A"), World.Image("B") };
        // The fill drops the alpha: blue at 0.2 alpha is stored as opaque blue.
        tables.FillColor(new Color(0f, 0f, 1f, 0.2f));
        Assert.All(tables.cellImages, i => Assert.Equal(Blue, i.color));
        // The fade from blue to red is about halfway at 0.1 s and finished by 0.22 s.
        tables.SetupColor(Red);
        Host.Run(0.1f);
        Assert.InRange(tables.cellImages[1].color.r, 0.3f, 0.7f);
        Host.Run(0.12f);
        Assert.All(tables.cellImages, i => Assert.Equal(Red, i.color));
        // A fill stops a fade under way.
        tables.SetupColor(Green);
        Host.Frame(T);
        // A fill one frame into the fade to green stops that fade, and the cells stay blue.
        tables.FillColor(Blue);
        Host.Run(0.3f);
        Assert.All(tables.cellImages, i => Assert.Equal(Blue, i.color));
    }

    [Fact]
    public void SwipesFollowMousePressAndRelease()
    {
        World.Fresh();
        Add<MiniGestureRecognizer>("Gestures");
        var swipes = new List<Swipe>();
        System.Action<Swipe> record = swipes.Add;
        MiniGestureRecognizer.Swipe += record;
        var from = new Vector3(500f, 500f);
        // From (500, 500): up, down, left and right by 400 on the main axis, then a release at the
        // press point and a 300-by-300 diagonal.
        foreach (Vector3 to in new[] { new Vector3(520f, 900f), new Vector3(480f, 100f), new Vector3(100f, 450f), new Vector3(900f, 560f), from, new Vector3(800f, 800f) })
        {
            // Press and release fall on separate frames, so the recognizer sees each one.
            Input.PressMouse(from);
            Host.Frame(T);
            Input.ReleaseMouse(to);
            Host.Frame(T);
        }
        MiniGestureRecognizer.Swipe -= record;
        // A tap and a diagonal raise nothing.
        Assert.Equal(new[] { Swipe.Up, Swipe.Down, Swipe.Left, Swipe.Right }, swipes);
    }

    [Fact]
    public void TwistTurnsAboutUpByDegreesPerSecond()
    {
        World.Fresh();
        Twist twist = Add<Twist>("Twist");
        Host.Run(1f);
        // The default speed is 10 degrees per second, so one second gives 10.
        Assert.Equal(10f, twist.transform.eulerAngles.y, 2);
        twist.twist = 90f;
        Host.Run(2f);
        // Two seconds at 90 degrees per second add 180, giving 10 + 180 = 190, about the y axis
        // only.
        Assert.Equal(new Vector3(0f, 190f, 0f), twist.transform.eulerAngles);
    }
}
