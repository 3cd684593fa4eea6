/*
 * Exercises the screen-size layout managers, icon-and-text centring, scroll-content paging,
 * pressed-button content, several drawing helpers, the example scroll views and a cooldown-driven
 * soft mask. Each test starts from World.Fresh() and builds its objects with Add and World.Object,
 * either directly or inside Host.BuildScene. It then advances time with Host.Frame or Host.Run
 * before reading positions, sizes, colours or pixels. Rect gives an object a sized RectTransform,
 * and Pointer sends a single pointer-down or pointer-up event; tests use both to set up their
 * checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Examples;
using Xunit;
using static World;

/// <summary>Layout and drawing helpers, UI-extension examples.</summary>
public class LayoutTests
{
    /// <summary>
    /// Time step for a single frame, one sixtieth of a second.
    /// </summary>
    const float T = 1f / 60f;
    /// <summary>
    /// Creates a named object under parent, or at the root when parent is null, and sets its size;
    /// height defaults to 10, so one-dimensional layouts only need a width.
    /// </summary>
    static RectTransform Rect(string name, float width, float height = 10f, Transform parent = null)
    {
        RectTransform rt = (RectTransform)World.Object(name, parent).transform;
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    [Fact]
    public void TallScreensPickTheirLayoutAndFullScreenCoversTheLongSide()
    {
        // Only the 1080×2340 portrait (ratio about 2.17) counts as tall; 1080×1920 (1.78),
        // 1105×2000 (1.81) and the 1920×1080 landscape do not.
        foreach (var (w, h, tall) in new[] { (1080, 2340, true), (1080, 1920, false), (1105, 2000, false), (1920, 1080, false) })
        {
            // Each size gets a fresh world, so no manager state from the previous size carries
            // over.
            World.Fresh();
            // The screen size is set before the scene is built, so the managers already see it on
            // their first frame.
            Host.ScreenWidth = w;
            Host.ScreenHeight = h;
            Camera cam = null; CanvasScaler scaler = null; ButtonPanelManager buttons = null; TitleLargeScreenManager title = null;
            Transform full = null;
            Host.BuildScene("Layout", () =>
            {
                cam = Add<Camera>("Camera");
                cam.gameObject.tag = "MainCamera";
                cam.gameObject.AddComponent<LargeScreenCameraManager>();
                scaler = Add<CanvasScaler>("Canvas");
                scaler.gameObject.AddComponent<LargeScreenCanvasManager>();
                buttons = Add<ButtonPanelManager>("Buttons");
                buttons.defaultButtonsPanel = World.Object("Default");
                buttons.largeScreenButtonsPanel = World.Object("Large");
                title = Add<TitleLargeScreenManager>("Title");
                title.gameObjectToManage = World.Object("Logo");
                GameObjectFullScreen backdrop = Add<GameObjectFullScreen>("Backdrop");
                backdrop.xtraScale = 0.5f;
                full = backdrop.transform;
            });
            // A single frame is enough for every manager to apply its layout.
            Host.Frame(T);
            Assert.Equal(tall ? 6f : 5f, cam.orthographicSize);
            Assert.Equal(tall ? 0.5f : 0f, scaler.matchWidthOrHeight);
            // The large panel shows only on tall screens; the default panel and the managed logo
            // show only on the others.
            Assert.Equal((tall, !tall, !tall), (buttons.largeScreenButtonsPanel.activeSelf, buttons.defaultButtonsPanel.activeSelf, title.gameObjectToManage.activeSelf));
            // The full-screen scale is ten times the long side over the short side, plus
            // xtraScale. For example, 1080×1920 gives 10 × 1920 / 1080 ≈ 17.78, plus 0.5 ≈ 18.28;
            // z stays 1.
            float side = 10f * Mathf.Max(w, h) / Mathf.Min(w, h) + 0.5f;
            Assert.Equal(new Vector3(side, side, 1f), full.localScale);
        }
    }

    [Fact]
    public void IconAndTextAreCentredByGlyphWidths()
    {
        World.Fresh();
        Canvas canvas = Add<Canvas>("Canvas");
        (canvas.gameObject.tag, canvas.scaleFactor) = ("Canvas", 2f);
        Font font = new Font { dynamic = true };
        // Only 'W' gets an advance of 20; the eight 'x' glyphs count 10 each in the widths checked
        // below.
        font.advances['W'] = 20;
        ImageAndTextCenter center = Add<ImageAndTextCenter>("Center");
        center.imageGO = Rect("Icon", 40f, 40f, center.transform).gameObject;
        Text text = World.Text("Label", center.transform);
        (text.font, text.text) = (font, "W\nxxxxxxxx");
        // The y of 7 has to survive layout, because only x is rewritten.
        text.transform.localPosition = new Vector3(0f, 7f, 0f);
        center.textGO = text.gameObject;
        Host.Frame(T);
        // Text 20 + 8 x 10 + 3 = 103, icon 40, gap 5: 148 in all, icon on the right.
        Assert.Equal((103f, 54f), (((RectTransform)text.transform).sizeDelta.x, center.imageGO.transform.localPosition.x));
        // The row spans 148, so its left edge is at -74: the text centre is -74 + 103 / 2 = -22.5,
        // and the icon centre is -74 + 103 + 5 + 20 = 54.
        Assert.Equal(new Vector3(-22.5f, 7f, 0f), text.transform.localPosition);

        // With the icon on the left and text "xx" (2 × 10 + 3 = 23), the row is 40 + 5 + 23 = 68
        // wide from -34. That puts the icon centre at -34 + 20 = -14 and the text centre at -34 +
        // 45 + 11.5 = 22.5.
        center.iconRight = false;
        text.text = "xx";
        Host.Frame(T);
        Assert.Equal((-14f, 22.5f), (center.imageGO.transform.localPosition.x, text.transform.localPosition.x));
    }

    [Fact]
    public void ScrollContentLaysOutItemsAndFindsThePage()
    {
        World.Fresh();
        ScrollContentManager scroll = Add<ScrollContentManager>("Scroll");
        scroll.scrollViewFrame = Rect("Frame", 600f);
        scroll.referenceDistanceGO = Rect("Reference", 200f).gameObject;
        RectTransform content = Rect("Content", 600f, 10f, scroll.transform);
        scroll.contentGO = content.gameObject;
        // The five children of the content are the pages to lay out.
        scroll.items = Enumerable.Range(0, 5).Select(i => World.Object("Item" + i, content)).ToArray();
        Host.Frame(T);
        // With a 600-wide frame and a 200-wide reference, items start at 300 and step by 100.
        Assert.Equal(new[] { 300f, 400f, 500f, 600f, 700f }, scroll.items.Select(i => i.transform.localPosition.x));
        // After layout, the content's right-edge offset is 400, the offset at which page 0 is
        // current.
        Assert.Equal(new Vector2(400f, 0f), content.offsetMax);
        // The content's right edge moves as the user drags it: the nearest item is the page.
        foreach (var (offset, page) in new[] { (400f, 0), (360f, 0), (340f, 1), (130f, 3), (0f, 4) })
        {
            // Page n sits at offset 400 − 100n. So 360 is 40 from page 0 and gives page 0, 340 is
            // 40 from page 1 and gives page 1, and 130 is 30 from page 3 and 70 from page 2.
            content.offsetMax = new Vector2(offset, 0f);
            Assert.Equal(page, scroll.CurrentPage());
        }
    }

    /// <summary>
    /// Sends one pointer-down or pointer-up event to target through the event system, with new
    /// event data on each call.
    /// </summary>
    static void Pointer(GameObject target, bool down)
    {
        var data = new PointerEventData(EventSystem.current);
        if (down) ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
        else ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
    }

    [Fact]
    public void ButtonContentSinksWhilePressed()
    {
        World.Fresh();
        Button button = Add<Button>("Button");
        button.gameObject.AddComponent<EventTrigger>();
        button.gameObject.AddComponent<ButtonContentManager>();
        GameObject content = World.Object("Content", button.transform);
        // Content rests at y 20; the checks below show a default sink of 10, down to y 10.
        content.transform.localPosition = new Vector3(5f, 20f, 0f);
        Text label = World.Text("Text", content.transform);
        // Without a Content child the Text itself sinks.
        Button plain = Add<Button>("Plain");
        plain.gameObject.AddComponent<EventTrigger>();
        // This manager sinks by diffYPos = 4, so its text drops from y 0 to -4 when pressed.
        plain.gameObject.AddComponent<ButtonContentManager>().diffYPos = 4f;
        Text plainText = World.Text("Text", plain.transform);
        Host.Frame(T);

        Pointer(button.gameObject, true);
        Assert.Equal(new Vector3(5f, 10f, 0f), content.transform.localPosition);
        // A finger sliding off the pressed button lets the content rise, and back on sinks it again.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        Assert.Equal(new Vector3(5f, 20f, 0f), content.transform.localPosition);
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Assert.Equal(new Vector3(5f, 10f, 0f), content.transform.localPosition);
        Pointer(button.gameObject, false);
        Assert.Equal(new Vector3(5f, 20f, 0f), content.transform.localPosition);
        // A non-interactable button keeps its content in place when pressed.
        button.interactable = false;
        Pointer(button.gameObject, true);
        Assert.Equal(new Vector3(5f, 20f, 0f), content.transform.localPosition);
        // SetText writes the Text found under Content; on the plain button it writes the direct
        // Text child instead.
        button.GetComponent<ButtonContentManager>().SetText("Play");
        Assert.Equal("Play", label.text);

        Pointer(plain.gameObject, true);
        Assert.Equal(-4f, plainText.transform.localPosition.y);
        plain.GetComponent<ButtonContentManager>().SetText("Go");
        Assert.Equal("Go", plainText.text);
    }

    [Fact]
    public void DrawingHelpersScrollColourRoundAndShowParticles()
    {
        World.Fresh();
        ScrollableHorizontally strip = Add<ScrollableHorizontally>("Strip");
        strip.speed = 0.1f;
        Renderer stripRenderer = strip.gameObject.AddComponent<Renderer>();

        QuadGradient quad = Add<QuadGradient>("Quad");
        quad.gameObject.AddComponent<MeshFilter>().mesh.vertices = new Vector3[4];
        quad.topColor = Color.gray;

        RawImage map = Add<RawImage>("Map");
        Texture2D source = new Texture2D(10, 10);
        for (int y = 0; y < 10; y++) for (int x = 0; x < 10; x++) source.SetPixel(x, y, Color.white);
        map.texture = source;
        ImageCornerRadius corner = map.gameObject.AddComponent<ImageCornerRadius>();
        RawImage wide = Add<RawImage>("Wide");
        Texture2D wideSource = new Texture2D(16, 8);
        for (int y = 0; y < 8; y++) for (int x = 0; x < 16; x++) wideSource.SetPixel(x, y, Color.white);
        wide.texture = wideSource;
        wide.gameObject.AddComponent<ImageCornerRadius>().cornerRadius = 4f;

        // Twelve seconds at speed 0.1 make an offset of 1.2; the expected 0.2 shows that the whole
        // turn is dropped.
        Host.Run(12f);
        Assert.Equal(0.2f, stripRenderer.material.mainTextureOffset.x, 3);
        // Vertex colours alternate: vertices 0 and 2 take topColor, while 1 and 3 stay white.
        Assert.Equal(new[] { Color.gray, Color.white, Color.gray, Color.white }, quad.GetComponent<MeshFilter>().mesh.colors);

        // No radius: a circle of half the width; pixels outside it are cleared, again when the radius changes.
        Texture2D round = (Texture2D)map.texture;
        // The default radius is 5 about (5, 5). (0, 0) and (1, 1) lie outside it, while (5, 1) at
        // distance 4 and the centre lie inside.
        Assert.Equal(new[] { Color.clear, Color.clear, Color.white, Color.white }, new[] { round.GetPixel(0, 0), round.GetPixel(1, 1), round.GetPixel(5, 1), round.GetPixel(5, 5) });
        corner.cornerRadius = 3f;
        Host.Frame(T);
        round = (Texture2D)map.texture;
        // With radius 3 about (5, 5), (5, 1) is 4 away and cleared, and (5, 3) is 2 away and kept.
        Assert.Equal(new[] { Color.clear, Color.white }, new[] { round.GetPixel(5, 1), round.GetPixel(5, 3) });
        corner.cornerRadius = 5f; // growing again brings back the source pixels, and the last mask is freed
        Host.Frame(T);
        // Unity's overloaded == reports the destroyed previous mask as null.
        Assert.Equal((Color.white, true), (((Texture2D)map.texture).GetPixel(5, 1), round == null));
        // A wide texture keeps its size and is masked about its own centre (8, 4).
        round = (Texture2D)wide.texture;
        Assert.Equal((16, 8), (round.width, round.height));
        // With radius 4 about (8, 4), (12, 4) and (8, 0) lie exactly 4 away and are kept, so the
        // edge is inclusive; (13, 4) and (3, 4) are 5 away and cleared.
        Assert.Equal(new[] { Color.white, Color.white, Color.clear, Color.clear }, new[] { round.GetPixel(12, 4), round.GetPixel(8, 0), round.GetPixel(13, 4), round.GetPixel(3, 4) });

        ParticlesPlayer player = Add<ParticlesPlayer>("Particles");
        player.particles = player.gameObject.AddComponent<ParticleSystem>();
        player.particlesRenderer = player.gameObject.AddComponent<Renderer>();
        ParticlesDisplayer displayer = Add<ParticlesDisplayer>("Displayer");
        displayer.player = player;
        displayer.imageTransform = Rect("Image", 10f, 10f, displayer.transform);
        Material material = new Material();
        // ShowParticles moves the image to the given position and sets both the particle count and
        // the renderer's material; the next line checks all three together.
        displayer.ShowParticles(12, new Vector3(3f, 4f, 0f), material);
        Assert.Equal((new Vector3(3f, 4f, 0f), 12, material), (displayer.imageTransform.position, player.particles.particleCount, player.particlesRenderer.material));
    }

    /// <summary>
    /// Builds one example scene named after TScene and wires its view and controller. It then
    /// checks the twenty cell messages and that the view follows its controller.
    /// </summary>
    static void CheckExample<TScene, TView, TCell>() where TScene : MonoBehaviour where TView : FancyScrollView<TCell>
    {
        World.Fresh();
        TView view = null; ScrollPositionController controller = null;
        Host.BuildScene(typeof(TScene).Name, () =>
        {
            controller = Add<ScrollPositionController>("Controller");
            view = Add<TView>("ScrollView");
            // These fields are addressed by name through World.Set, so the strings must match the
            // example classes' field names.
            World.Set(view, "scrollPositionController", controller);
            World.Set(Add<TScene>("Scene"), "scrollView", view);
        });
        Host.Frame(T);
        // Each cell's public Message field is read by reflection, because TCell is known only as a
        // type parameter; the messages must run from "Cell 0" to "Cell 19".
        Assert.Equal(Enumerable.Range(0, 20).Select(i => "Cell " + i),
            view.Contents.Select(c => (string)typeof(TCell).GetField("Message").GetValue(c)));
        // ScrollTo has to move the view at once, because no frame runs before the check.
        controller.ScrollTo(7.5f);
        Assert.Equal(7.5f, view.CurrentPosition);
    }

    [Fact]
    public void ExampleScrollViewsHoldTwentyCellsAndFollowTheirController()
    {
        CheckExample<Example01Scene, Example01ScrollView, Example01CellDto>();
        CheckExample<Example02Scene, Example02ScrollView, Example02CellDto>();
        CheckExample<Example03Scene, Example03ScrollView, Example03CellDto>();
    }

    [Fact]
    public void MaskCutOffFollowsTheCooldown()
    {
        World.Fresh();
        CooldownButton button = Add<CooldownButton>("Button");
        // A 4-second cooldown makes CutOff the elapsed fraction, so 2 s in gives 2 / 4 = 0.5.
        button.CooldownTimeout = 4f;
        CooldownEffect_SAUIM effect = Add<CooldownEffect_SAUIM>("Effect");
        effect.cooldown = button;
        // The mask is read from the effect's own object right after the effect is added.
        SoftMaskScript mask = effect.GetComponent<SoftMaskScript>();
        // Half a second without a press leaves CutOff at 0.
        Host.Run(0.5f);
        Assert.Equal(0f, mask.CutOff);
        button.Press();
        Host.Run(2f);
        Assert.Equal(0.5f, mask.CutOff, 2);
        // Three more seconds make 5 s in all, past the 4-second timeout, so CutOff reaches 1.
        Host.Run(3f);
        Assert.Equal(1f, mask.CutOff);
    }
}
