/*
 * Checks effect and label components that destroy themselves or animate over time. Each test
 * builds bare objects with World, steps the frame loop through Host, and asserts on state at
 * chosen moments. The small builders give objects an Animator clip length, a particle system's
 * duration and lifetime, or an audio clip length, and the components under test derive their
 * timings from these. Destruction is read through Unity's null comparison: a destroyed object
 * compares equal to null while the C# reference still exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>Self-cleaning effects.</summary>
public class EffectsTests
{
    /// <summary>
    /// One frame at 60 frames per second, the step used by Host.Frame and RunUntil.
    /// </summary>
    const float T = 1f / 60f;
    static readonly Color Red = new Color(1f, 0f, 0f), Blue = new Color(0f, 0f, 1f);

    /// <summary>
    /// Registers a length for the "Effect" clip before playing it, so a component reading the
    /// current clip length sees this value; the first test's schedule adds delays to these lengths.
    /// </summary>
    static void Playing(GameObject go, float length)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.clipLengths["Effect"] = length;
        animator.Play("Effect");
    }

    /// <summary>
    /// The first test treats duration plus start lifetime as when a system is spent, e.g. 1 s + 0.5
    /// s plus a 0.2 s delay gives 1.7 s for the exploding object.
    /// </summary>
    static ParticleSystem Particles(GameObject go, float duration, float lifetime)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.main.duration = duration;
        ps.main.startLifetime = lifetime;
        return ps;
    }

    static AudioSource Audio(GameObject go, float length)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip { length = length };
        return source;
    }

    /// <summary>
    /// Gives up after 600 frames, 10 s of game time, and then fails through the final assert
    /// instead of looping forever.
    /// </summary>
    static void RunUntil(System.Func<bool> done)
    {
        for (int f = 0; f < 600 && !done(); f++) Host.Frame(T);
        Assert.True(done());
    }

    [Fact]
    public void AutoDestroyEffectsGoWhenDue()
    {
        World.Fresh();
        GameObject own = World.Object("Own"), parent = World.Object("Parent"), custom = World.Object("Custom");
        Playing(own, 0.5f);
        // Due at clip 0.5 s plus delay 0.2 s = 0.7 s.
        own.AddComponent<AnimationAutoDestroy>().delay = 0.2f;
        Playing(World.Object("Child", parent.transform), 0.3f);
        parent.AddComponent<AnimationAutoDestroyChildren>();
        Playing(World.Object("Anim", custom.transform), 0.4f);
        GameObject first = World.Object("First", custom.transform);
        AnimationAutoDestroyCustomChildren c = custom.AddComponent<AnimationAutoDestroyCustomChildren>();
        (c.delayForFirst, c.delay) = (0.1f, 1f);
        c.firstGOToDestroy = new[] { first };
        c.particleSystems = new[] { Particles(World.Object("Sparks", custom.transform), 1f, 1f) };
        GameObject explode = World.Object("Explode");
        Particles(explode, 1f, 0.5f);
        ButtonExplodeParticleSystemController e = explode.AddComponent<ButtonExplodeParticleSystemController>();
        e.delay = 0.2f;
        e.SetupParticles(Red, new Vector3(1f, 2f, 0f));
        // The button's particle system sits on a separate object, so the button goes at 0.5 + 0.5
        // = 1.0 s while that object stays.
        ButtonParticleSystemController b = Add<ButtonParticleSystemController>("Button");
        b.particlesSystem = Particles(World.Object("Remote"), 0.5f, 0.5f);
        b.SetupParticles(Blue, new Vector3(3f, 0f, 0f));
        // SetupParticles moves the system to the given point and sets its start color; the explode
        // controller uses the system on its own object, the button uses its referenced one.
        Assert.Equal((new Vector3(1f, 2f, 0f), Red), (explode.transform.position, explode.GetComponent<ParticleSystem>().main.startColorValue));
        Assert.Equal((new Vector3(3f, 0f, 0f), Blue), (b.particlesSystem.transform.position, b.particlesSystem.main.startColorValue));

        // Due from start: children 0.3, first and emission 0.5, own 0.7, button 1.0, custom 1.4, explode 1.7 s.
        Host.Run(0.25f);
        // Times add up to 0.25, 0.35, 0.55, 0.75, 1.3, 1.45 and 1.75 s, each falling between two
        // due times of the schedule above.
        Assert.True(parent != null && first != null);
        Host.Run(0.1f);
        Assert.True(parent == null);
        Host.Run(0.2f);
        Assert.True(first == null && own != null && custom != null);
        Assert.Equal(0f, c.particleSystems[0].emission.rateValue.constant);
        Host.Run(0.2f);
        Assert.True(own == null);
        Host.Run(0.55f);
        // The destroyed button equals null, but its field can still be read, which shows the
        // remote system outlived it.
        Assert.True(b == null && b.particlesSystem != null && custom != null);
        Host.Run(0.15f);
        Assert.True(custom == null && explode != null);
        Host.Run(0.3f);
        Assert.True(explode == null);
    }

    [Fact]
    public void ExplodePiecesArePushedUpOrDownThenGo()
    {
        World.Fresh();
        foreach (bool invert in new[] { false, true })
        {
            // World.Fresh runs once before the loop, so the second pass adds a new manager only
            // after the first has been asserted destroyed.
            ButtonExplodeManager m = Add<ButtonExplodeManager>("Explode");
            m.particles = Enumerable.Range(0, 6).Select(i => World.Image("Piece", m.transform).gameObject).ToArray();
            foreach (GameObject p in m.particles) p.AddComponent<Rigidbody2D>();
            if (invert) m.StartExplodeInvert(Red); else m.StartExplode(Red);
            foreach (GameObject p in m.particles)
            {
                Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
                Assert.Equal(Red, p.GetComponent<Image>().color);
                // An upward launch expects vertical force in -1000..5000 and the inverted one the
                // mirrored -5000..1000, with gravity scale flipped from 1 to -1.
                Assert.InRange(rb.force.y, invert ? -5000f : -1000f, invert ? 1000f : 5000f);
                Assert.InRange(rb.torque, 20f, 360f);
                Assert.Equal(invert ? -1f : 1f, rb.gravityScale);
            }
            // The manager must be gone between 2.9 and 3.1 s after starting.
            Host.Run(2.9f);
            Assert.True(m != null);
            Host.Run(0.2f);
            Assert.True(m == null);
        }
    }

    [Fact]
    public void ScoreLabelsShowDriftFadeAndGo()
    {
        World.Fresh();
        FailScoreManager fail = Add<FailScoreManager>("Fail");
        fail.failScoreText = World.Text("Text", fail.transform);
        fail.failScoreTextGO = fail.failScoreText.gameObject;
        // Expects a "+" prefix and, with the flag true, the manager mirrored on x and its text
        // mirrored on y.
        fail.FillValue(0.25f, true);
        Assert.Equal("+0.25", fail.failScoreText.text);
        Assert.Equal(new Vector3(-1f, 1f, 0f), fail.transform.localScale);
        Assert.Equal(new Vector3(1f, -1f, 0f), fail.failScoreTextGO.transform.localScale);

        var penal = new[] { false, true }.Select(flip =>
        {
            PenalScoreController p = Add<PenalScoreController>("Penal");
            p.penalScoreTextGO = World.Text("Text", p.transform).gameObject;
            p.penalScoreTextGO.AddComponent<CanvasRenderer>();
            p.ManagePenalScoreText(flip, 0.5f);
            Assert.Equal("+0.5", p.penalScoreTextGO.GetComponent<Text>().text);
            return p.penalScoreTextGO.transform;
        }).ToArray();
        // Only the flipped label gets right alignment, a (-1, -1) parent scale and a 330 degree z
        // rotation.
        Assert.Equal(TextAnchor.MiddleRight, penal[1].GetComponent<Text>().alignment);
        Assert.Equal(new Vector3(-1f, -1f, 0f), penal[1].parent.localScale);
        Assert.Equal(330f, penal[1].eulerAngles.z, 3);
        // After 0.5 s this standalone label should sit at y 125 with alpha 0.25, and the unflipped
        // penal label should share its x.
        Transform text = Add<PenalScoreText>("PenalText").transform;
        text.gameObject.AddComponent<CanvasRenderer>();

        Host.Run(0.5f);
        Assert.Equal(125f, text.position.y, 2);
        Assert.Equal(0.25f, text.GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Assert.Equal(text.position.x, penal[0].position.x, 2);
        Assert.Equal(-250f, penal[1].position.x, 2);
        Assert.Equal(0.25f, penal[1].GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Host.Run(0.2f);
        // All three labels are gone by 0.7 s, while the fail label lasts until some time before
        // 3.05 s.
        Assert.True(text == null && penal[0] == null && penal[1] == null && fail != null);
        Host.Run(2.35f);
        Assert.True(fail == null);
    }

    [Fact]
    public void ValueLabelsShowSignsAndRollToTheirValue()
    {
        World.Fresh();
        AddSubstractValueNotification n = Add<AddSubstractValueNotification>("Notification");
        n.animator = n.gameObject.AddComponent<Animator>();
        n.valueLabel = World.Text("Value", n.transform);
        CustomOutline outline = n.valueLabel.gameObject.AddComponent<CustomOutline>();
        (n.positiveColor, n.positiveColorBorder, n.negativeColor, n.negativeColorBorder) = (Blue, Color.white, Red, Color.black);
        // 5 shows "+5" in the positive colors and -200 shows "-200" in the negative ones; 0 shows
        // "0" with no sign but in the positive colors.
        foreach (var (value, label, color, border) in new[] { (5, "+5", Blue, Color.white), (-200, "-200", Red, Color.black), (0, "0", Blue, Color.white) })
        {
            n.StartAnim(value);
            Assert.Equal((label, color, border), (n.valueLabel.text, n.valueLabel.color, outline.effectColor));
        }
        Assert.Equal(Enumerable.Repeat("ValueNotification_Anim", 3), n.animator.played);

        Text text = World.Text("Coins");
        ValueAnimLabel roll = text.gameObject.AddComponent<ValueAnimLabel>();
        // Starts a roll from 10 toward 50; after one frame the label shows a value strictly
        // between the two ends.
        roll.SetValue(10);
        roll.AddValue(40);
        Host.Frame(T);
        Assert.InRange(int.Parse(text.text), 11, 49);
        // A second roll while one runs starts from the first one's target.
        roll.AddValue(10);
        Assert.Equal("50", text.text);
        Host.Run(0.6f);
        Assert.Equal("60", text.text);
        // A finished roll down leaves a later SetValue alone.
        roll.SubtractValue(20);
        Host.Run(0.6f);
        roll.SetValue(5);
        Host.Frame(T);
        Assert.Equal("5", text.text);
    }

    [Fact]
    public void FillerBarFillsAndReportsOnce()
    {
        World.Fresh();
        // Both bars append to this list, so its order and length show that each reports once and
        // which reports first.
        var results = new List<bool>();
        FillerBar[] bars = new[] { 400f, 100f }.Select(width =>
        {
            FillerBar bar = Add<FillerBar>("Bar");
            Audio(bar.gameObject, 0.1f);
            ((RectTransform)bar.transform).sizeDelta = new Vector2(width, 10f);
            // Container and fill are the same image here.
            bar.containerImage = bar.fillImage = World.Image("Fill", bar.transform);
            bar.valueLabel = World.Text("Label", bar.transform);
            return bar;
        }).ToArray();
        Host.Frame(T);
        // After one frame the first bar's height is expected to be 52, not the 10 given above.
        Assert.Equal(52f, ((RectTransform)bars[0].transform).sizeDelta.y, 3);
        bars[0].Setup(3, 10, "{0} / {1}", Red);
        Assert.Equal(("3 / 10", 0.3f, Red), (bars[0].valueLabel.text, bars[0].fillImage.fillAmount, bars[0].fillImage.color));
        // Adding 9 to 3 goes past the total of 10; the second bar adds 4 to 0 and stays short.
        bars[0].AddValue(9, results.Add);
        bars[1].Setup(0, 10, "{0}/{1}", Blue);
        bars[1].AddValue(4, results.Add);
        Host.Run(0.1f);
        Assert.InRange(bars[0].fillImage.fillAmount, 0.31f, 0.99f);
        Host.Run(1.5f);
        // Past the total the bar stays full; each reports once whether it reached the total.
        Assert.Equal(new[] { true, false }, results);
        Assert.Equal(("12 / 10", 1f, "4/10"), (bars[0].valueLabel.text, bars[0].fillImage.fillAmount, bars[1].valueLabel.text));
        // The clip lasts 0.1 s, so more than one play shows the sound repeating during the fill.
        Assert.True(bars[0].GetComponent<AudioSource>().playCount > 1);
    }

    [Fact]
    public void CoinsNotificationCallsBackOnceAndGoesAfterTheLastCoin()
    {
        World.Fresh();
        var destiny = new Vector3(300f, 800f, 0f);
        int calls = 0;
        CoinsNotification note = Add<CoinsNotification>("Notification");
        Audio(note.gameObject, 0.5f);
        note.animator = note.gameObject.AddComponent<Animator>();
        note.valueLabel = World.Text("Value", note.transform);
        note.coinsContainer = World.Object("Container", note.transform);
        note.coinParticle = Host.Prefab("Coin2", go =>
        {
            go.AddComponent<Image>();
            CoinParticle2 coin = go.AddComponent<CoinParticle2>();
            coin.animator = go.AddComponent<Animator>();
            coin.animator.clipLengths["CoinParticle2_Scale"] = 0.5f;
            coin.audioSource = Audio(go, 0.2f);
            coin.disappearClip = coin.audioSource.clip;
        });
        Host.Frame(T);
        note.Setup(5, destiny, () => calls++);
        Assert.Equal(("+5", "CoinsNotification_Show"), (note.valueLabel.text, note.animator.currentState));
        Host.Run(0.1f);
        // No coins exist at 0.1 s and five do by 0.2 s; GetChild throws for a missing index, so
        // fewer than five would fail the test.
        Assert.Equal(0, note.coinsContainer.transform.childCount);
        Host.Run(0.1f);
        Transform[] coins = Enumerable.Range(0, 5).Select(note.coinsContainer.transform.GetChild).ToArray();
        Assert.All(coins, c => Assert.InRange(c.localPosition.x, -540f, 540f));
        Assert.Equal(1, note.GetComponent<AudioSource>().playCount);
        Host.Run(0.35f);
        // Nothing is reported at 0.55 s, and RunUntil then waits for exactly the first report.
        Assert.Equal(0, calls);
        RunUntil(() => calls == 1);
        Assert.Contains(coins, c => c.position == destiny);
        Assert.True(note != null);
        Host.Run(0.6f);
        // The callback stays at one, and within 0.6 s more the notification and every coin under
        // its container are destroyed.
        Assert.True(calls == 1 && note == null);
        Assert.All(coins, c => Assert.True(c == null));
    }
}
