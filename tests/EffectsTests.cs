using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J22: self-cleaning effects.</summary>
public class EffectsTests
{
    static readonly Color Red = new Color(1f, 0f, 0f), Blue = new Color(0f, 0f, 1f);

    static Animator Playing(GameObject go, float length)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.clipLengths["Effect"] = length;
        animator.Play("Effect");
        return animator;
    }

    static ParticleSystem Particles(GameObject go, float duration, float lifetime)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.main.duration = duration;
        ps.main.startLifetime = lifetime;
        return ps;
    }

    static AudioSource Audio(GameObject go, float length) =>
        (go.GetComponent<AudioSource>() ?? go.AddComponent<AudioSource>()).WithClip(length);

    [Fact]
    public void AutoDestroyEffectsGoWhenDue()
    {
        World.Fresh();
        GameObject own = World.Object("Own");
        Playing(own, 0.5f);
        own.AddComponent<AnimationAutoDestroy>().delay = 0.2f;
        GameObject parent = World.Object("Parent");
        Playing(World.Object("Child", parent.transform), 0.3f);
        parent.AddComponent<AnimationAutoDestroyChildren>();
        GameObject custom = World.Object("Custom");
        Playing(World.Object("Anim", custom.transform), 0.4f);
        GameObject first = World.Object("First", custom.transform);
        AnimationAutoDestroyCustomChildren c = custom.AddComponent<AnimationAutoDestroyCustomChildren>();
        c.delayForFirst = 0.1f;
        c.delay = 1f;
        c.firstGOToDestroy = new[] { first };
        c.particleSystems = new[] { Particles(World.Object("Sparks", custom.transform), 1f, 1f) };
        GameObject explode = World.Object("Explode");
        Particles(explode, 1f, 0.5f);
        ButtonExplodeParticleSystemController e = explode.AddComponent<ButtonExplodeParticleSystemController>();
        e.delay = 0.2f;
        e.SetupParticles(Red, new Vector3(1f, 2f, 0f));
        ButtonParticleSystemController b = World.Add<ButtonParticleSystemController>("Button");
        b.particlesSystem = Particles(World.Object("Remote"), 0.5f, 0.5f);
        b.SetupParticles(Blue, new Vector3(3f, 0f, 0f));
        Assert.Equal(new Vector3(1f, 2f, 0f), explode.transform.position);
        Assert.Equal(Red, explode.GetComponent<ParticleSystem>().main.startColorValue);
        Assert.Equal(new Vector3(3f, 0f, 0f), b.particlesSystem.transform.position);
        Assert.Equal(Blue, b.particlesSystem.main.startColorValue);

        // Times from start: children 0.3, first 0.5, own 0.7, button 1.0, custom 1.4, explode 1.7.
        Host.Run(0.25f);
        Assert.True(parent != null && first != null);
        Host.Run(0.1f);
        Assert.True(parent == null);
        Host.Run(0.2f);
        Assert.True(first == null && own != null && custom != null);
        Assert.Equal(0f, c.particleSystems[0].emission.rateValue.constant);
        Host.Run(0.2f);
        Assert.True(own == null);
        Host.Run(0.55f);
        Assert.True(b == null && custom != null);
        Assert.True(b.particlesSystem != null);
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
            ButtonExplodeManager m = World.Add<ButtonExplodeManager>("Explode");
            m.particles = Enumerable.Range(0, 6).Select(i => World.Image("Piece", m.transform).gameObject).ToArray();
            foreach (GameObject p in m.particles) p.AddComponent<Rigidbody2D>();
            if (invert) m.StartExplodeInvert(Red); else m.StartExplode(Red);
            foreach (GameObject p in m.particles)
            {
                Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
                Assert.Equal(Red, p.GetComponent<Image>().color);
                Assert.InRange(rb.force.x, -4000f, 4000f);
                Assert.InRange(rb.force.y, invert ? -5000f : -1000f, invert ? 1000f : 5000f);
                Assert.InRange(rb.torque, 20f, 360f);
                Assert.Equal(invert ? -1f : 1f, rb.gravityScale);
            }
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
        FailScoreManager fail = World.Add<FailScoreManager>("Fail");
        fail.failScoreText = World.Text("Text", fail.transform);
        fail.failScoreTextGO = fail.failScoreText.gameObject;
        fail.FillValue(0.25f, true);
        Assert.Equal("+0.25", fail.failScoreText.text);
        Assert.Equal(new Vector3(-1f, 1f, 0f), fail.transform.localScale);
        Assert.Equal(new Vector3(1f, -1f, 0f), fail.failScoreTextGO.transform.localScale);

        PenalScoreController penal = null, plain = null;
        foreach (bool flip in new[] { false, true })
        {
            PenalScoreController p = World.Add<PenalScoreController>("Penal");
            Text label = World.Text("Text", p.transform);
            label.gameObject.AddComponent<CanvasRenderer>();
            p.penalScoreTextGO = label.gameObject;
            p.ManagePenalScoreText(flip, 0.5f);
            Assert.Equal("+0.5", label.text);
            if (flip) penal = p; else plain = p;
        }
        Assert.Equal(TextAnchor.MiddleRight, penal.penalScoreTextGO.GetComponent<Text>().alignment);
        Assert.Equal(new Vector3(-1f, -1f, 0f), penal.transform.localScale);
        Assert.Equal(330f, penal.penalScoreTextGO.transform.eulerAngles.z, 3);
        PenalScoreText text = World.Add<PenalScoreText>("PenalText");
        text.gameObject.AddComponent<CanvasRenderer>();

        Host.Run(0.5f);
        Assert.Equal(75f, text.transform.position.x, 2);
        Assert.Equal(125f, text.transform.position.y, 2);
        Assert.Equal(0.25f, text.GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Assert.Equal(75f, plain.penalScoreTextGO.transform.position.x, 2);
        Assert.Equal(-250f, penal.penalScoreTextGO.transform.position.x, 2);
        Assert.Equal(0.25f, penal.penalScoreTextGO.GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Host.Run(0.2f);
        Assert.True(text == null && penal == null && plain == null);
        Assert.True(fail != null);
        Host.Run(2.35f);
        Assert.True(fail == null);
    }

    [Fact]
    public void ValueNotificationShowsSignedValueInItsColours()
    {
        World.Fresh();
        AddSubstractValueNotification n = World.Add<AddSubstractValueNotification>("Notification");
        n.animator = n.gameObject.AddComponent<Animator>();
        n.valueLabel = World.Text("Value", n.transform);
        CustomOutline outline = n.valueLabel.gameObject.AddComponent<CustomOutline>();
        n.positiveColor = Blue;
        n.positiveColorBorder = Color.white;
        n.negativeColor = Red;
        n.negativeColorBorder = Color.black;
        foreach (var (value, label, color, border) in new[] { (5, "+5", Blue, Color.white), (-200, "-200", Red, Color.black), (0, "0", Blue, Color.white) })
        {
            n.StartAnim(value);
            Assert.Equal(label, n.valueLabel.text);
            Assert.Equal(color, n.valueLabel.color);
            Assert.Equal(border, outline.effectColor);
        }
        Assert.Equal(Enumerable.Repeat("ValueNotification_Anim", 3), n.animator.played);
    }

    [Fact]
    public void ValueLabelRollsToItsValue()
    {
        World.Fresh();
        Text text = World.Text("Coins");
        ValueAnimLabel label = text.gameObject.AddComponent<ValueAnimLabel>();
        label.SetValue(10);
        Assert.Equal("10", text.text);
        label.AddValue(40);
        Host.Frame(1f / 60f);
        int shown = int.Parse(text.text);
        Assert.InRange(shown, 11, 49);
        Host.Run(0.6f);
        Assert.Equal("50", text.text);
        // A second roll while one runs starts from the first one's target.
        label.AddValue(100);
        Host.Frame(1f / 60f);
        label.AddValue(10);
        Assert.Equal("150", text.text);
        Host.Run(0.6f);
        Assert.Equal("160", text.text);
        label.SubtractValue(60);
        Host.Frame(1f / 60f);
        Assert.InRange(int.Parse(text.text), 101, 159);
        Host.Run(0.6f);
        Assert.Equal("100", text.text);
    }

    [Fact]
    public void FillerBarFillsAndReportsOnce()
    {
        World.Fresh();
        FillerBar bar = World.Add<FillerBar>("Bar");
        Audio(bar.gameObject, 0.1f);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(400f, 10f);
        bar.containerImage = World.Image("Container", bar.transform);
        bar.fillImage = World.Image("Fill", bar.transform);
        bar.valueLabel = World.Text("Label", bar.transform);
        Host.Frame(1f / 60f);
        Assert.Equal(52f, ((RectTransform)bar.transform).sizeDelta.y, 3);

        bar.Setup(3, 10, "{0} / {1} to Unlock", Red);
        Assert.Equal("3 / 10 to Unlock", bar.valueLabel.text);
        Assert.Equal(0.3f, bar.fillImage.fillAmount, 3);
        Assert.Equal(Red, bar.containerImage.color);
        Assert.Equal(Red, bar.fillImage.color);
        var results = new System.Collections.Generic.List<bool>();
        bar.AddValue(9, results.Add);
        Host.Run(0.1f);
        Assert.InRange(bar.fillImage.fillAmount, 0.31f, 0.99f);
        Host.Run(1.5f);
        Assert.Equal(new[] { true }, results);
        Assert.Equal("12 / 10 to Unlock", bar.valueLabel.text);
        Assert.Equal(1f, bar.fillImage.fillAmount);
        Assert.True(bar.GetComponent<AudioSource>().playCount > 1);

        FillerBar other = World.Add<FillerBar>("Other");
        Audio(other.gameObject, 0.1f);
        other.containerImage = other.fillImage = World.Image("Fill", other.transform);
        other.valueLabel = World.Text("Label", other.transform);
        Host.Frame(1f / 60f);
        other.Setup(0, 10, "{0}/{1}", Blue);
        other.AddValue(4, results.Add);
        Host.Run(1.5f);
        Assert.Equal(new[] { true, false }, results);
        Assert.Equal("4/10", other.valueLabel.text);
        other.ShowComplete("Done");
        Assert.Equal("Done", other.valueLabel.text);
    }

    static void RunUntil(System.Func<bool> done)
    {
        for (int f = 0; f < 600 && !done(); f++) Host.Frame(1f / 60f);
        Assert.True(done());
    }

    [Fact]
    public void CoinBurstsCallBackOnceAndGoAfterTheLastCoin()
    {
        World.Fresh();
        var destiny = new Vector3(300f, 800f, 0f);
        int calls = 0;
        CoinsExplodeManager explode = World.Add<CoinsExplodeManager>("Explode");
        explode.particles = Enumerable.Range(0, 4).Select(i =>
        {
            CoinParticle coin = World.Add<CoinParticle>("Coin", explode.transform);
            coin.gameObject.AddComponent<Image>();
            coin.gameObject.AddComponent<Rigidbody2D>();
            Audio(coin.gameObject, 0.3f);
            coin.gameObject.SetActive(false);
            return coin;
        }).ToArray();
        explode.StartExplode(destiny, 4, () => calls++);
        Assert.All(explode.particles, p => Assert.True(p.gameObject.activeSelf));
        Assert.All(explode.particles, p => Assert.NotEqual(0f, p.GetComponent<Rigidbody2D>().torque));
        Host.Run(0.45f);
        Assert.Equal(0, calls);
        RunUntil(() => calls == 1);
        Assert.True(explode != null);
        Assert.Contains(explode.particles, p => !p.GetComponent<Image>().enabled && p.transform.position == destiny);
        Host.Run(0.6f);
        Assert.Equal(1, calls);
        Assert.True(explode == null);

        CoinsNotification note = World.Add<CoinsNotification>("Notification");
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
        Host.Frame(1f / 60f);
        calls = 0;
        note.Setup(5, destiny, () => calls++);
        Assert.Equal("+5", note.valueLabel.text);
        Assert.Equal("CoinsNotification_Show", note.animator.currentState);
        Host.Run(0.1f);
        Assert.Equal(0, note.coinsContainer.transform.childCount);
        Host.Run(0.1f);
        Transform[] coins = Enumerable.Range(0, 5).Select(note.coinsContainer.transform.GetChild).ToArray();
        Assert.All(coins, c => Assert.InRange(c.localPosition.x, -540f, 540f));
        Assert.Equal("CoinParticle2_Scale", coins[0].GetComponent<CoinParticle2>().animator.currentState);
        Assert.Equal(1, note.GetComponent<AudioSource>().playCount);
        Host.Run(0.35f);
        Assert.Equal(0, calls);
        RunUntil(() => calls == 1);
        Assert.Contains(coins, c => c.position == destiny);
        Assert.True(note != null);
        Host.Run(0.6f);
        Assert.Equal(1, calls);
        Assert.True(note == null);
        Assert.All(coins, c => Assert.True(c == null));
    }
}

static class EffectsFactory
{
    public static AudioSource WithClip(this AudioSource source, float length)
    {
        source.clip = new AudioClip { name = "Clip", length = length };
        return source;
    }
}
