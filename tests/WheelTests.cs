/*
 * Plays the prize wheel screen. BuildPrizeScreen assembles the canvas, a wheel with six pieces and
 * six prize sections, the arrow, the won panel and two crowds, and stores the canvas controller
 * and the wheel in static fields. Open boots a returning player, seeds the random state, adds
 * coins and unlocks characters, then loads the screen over MainScreen, so the wheel is filled from
 * that profile. Time moves only through Host.Frame, Host.Run and PrizeParts.RunUntil. The slot
 * under the arrow is found from the wheel's z angle in 60-degree steps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The wheel of prizes.</summary>
public class WheelTests
{
    static WheelSpinCanvasController canvas;
    static WheelSpinManager wheel;
    /// <summary>
    /// Shortcuts into the static canvas and wheel, usable once Open has loaded the screen.
    /// </summary>
    static PlayerInfoController Profile => PlayerInfoController.Controller;
    static PrizeSectionManager[] Slots => wheel.prizesManager.prizeSectionManagers;
    static WonPrizePanel Won => canvas.wonPrizePanel;

    static void BuildPrizeScreen()
    {
        Transform t = World.Object("PrizesCanvas").transform;
        WheelSpinCanvasController c = t.gameObject.AddComponent<WheelSpinCanvasController>();
        c.animator = World.Animator("Anim", t);
        c.spinButton = World.Object("Spin", t);
        c.stopButton = World.Object("Stop", t);
        c.okButton = World.Object("Ok", t);
        c.infoLabel = World.Add<CustomOutline>("Info", t).gameObject;
        c.infoLabel.SetActive(false);
        c.backButton = World.Add<Button>("Back", t);
        c.coinsLabel = World.Text("Coins", t).gameObject.AddComponent<ValueAnimLabel>();
        AddSubstractValueNotification note = World.Add<AddSubstractValueNotification>("Note", t);
        note.animator = World.Animator("Anim", note.transform);
        note.valueLabel = World.Text("Value", note.transform);
        note.valueLabel.gameObject.AddComponent<CustomOutline>();
        c.valueNotification = note;
        c.crowdLeft = Crowd("Left", t);
        c.crowdRight = Crowd("Right", t);

        WheelSpinPanel panel = World.Add<WheelSpinPanel>("WheelPanel", t);
        panel.animator = World.Animator("Anim", panel.transform);
        panel.canvasController = c;
        c.wheelSpinPanel = panel;
        WheelSpinManager w = World.Add<WheelSpinManager>("Wheel", panel.transform);
        w.canvasController = c;
        w.spinCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, -0.1f));
        // One piece per 60-degree slot. Each piece has an Animator so the winning piece's
        // animation can be read.
        w.pieces = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            w.pieces[i] = World.Image("Piece" + i, w.transform).gameObject;
            w.pieces[i].AddComponent<Animator>();
        }
        w.wheelWodden = World.Image("Wood", w.transform).gameObject;
        GameObject arrow = World.Image("Arrow", panel.transform).gameObject;
        // The hinge limits bound the arrow's swing to between -20 and 0 degrees.
        arrow.AddComponent<HingeJoint2D>().limits = new JointAngleLimits2D { min = -20f, max = 0f };
        arrow.AddComponent<AudioSource>();
        w.arrowManager = arrow.AddComponent<WheelSpinArrowManager>();
        w.prizesManager = World.Add<PrizesManager>("Prizes", panel.transform);
        // Sections are built in the same order as the pieces, so index p in Slots and in pieces
        // refers to the same slot.
        w.prizesManager.prizeSectionManagers = Enumerable.Range(0, 6).Select(i => Section("Prize" + i, w.prizesManager.transform)).ToArray();
        panel.wheelSpinManager = w;

        WonPrizePanel won = World.Add<WonPrizePanel>("Won", t);
        // The won panel has its own section, whose prize value must equal the won slot's.
        won.wonPrize = Section("WonPrize", won.transform).gameObject;
        won.characterWonText = World.Object("CharacterWon", won.transform);
        won.coinsWonText = World.Text("CoinsWon", won.transform).gameObject;
        won.animator = World.Animator("Anim", won.transform, 0.6f, "WonPrizePanel_Show");
        won.coinsIcon = World.Object("CoinsIcon", t);
        won.coinsNotification = PrizeParts.CoinsNotification();
        c.wonPrizePanel = won;
        canvas = c;
        wheel = w;
    }

    static PrizeSectionManager Section(string name, Transform parent)
    {
        PrizeSectionManager s = World.Add<PrizeSectionManager>(name, parent);
        s.characterGO = World.Object("Character", s.transform);
        s.faceImage = World.Image("Face", s.characterGO.transform);
        s.coinsGO = World.Object("Coins", s.transform);
        s.spinGO = World.Object("Spin", s.transform);
        s.skullGO = World.Object("Skull", s.transform);
        return s;
    }

    static CrowdCelebration Crowd(string name, Transform parent)
    {
        CrowdCelebration crowd = World.Add<CrowdCelebration>(name, parent);
        crowd.gameObject.AddComponent<AudioSource>();
        crowd.gameObject.AddComponent<Animator>();
        // Clips and sprites are named so a cheer can be told from a boo by clip name.
        crowd.celebrationClips = new[] { new AudioClip { name = "Cheer" } };
        crowd.negativeClips = new[] { new AudioClip { name = "Boo" } };
        CrowdStateManager states = World.Add<CrowdStateManager>("States", crowd.transform);
        states.bodySprites = new[] { new Sprite { name = "Body" } };
        states.happyFaceSprites = new[] { new Sprite { name = "Happy" } };
        states.sadFaceSprites = new[] { new Sprite { name = "Sad" } };
        CrowdCharacter fan = World.Add<CrowdCharacter>("Fan", crowd.transform);
        fan.bodyImage = World.Image("Body", fan.transform);
        fan.faceImage = World.Image("Face", fan.transform);
        fan.headImage = World.Image("Head", fan.transform);
        fan.crowdCelebration = states;
        crowd.crowCharacters = new[] { fan };
        return crowd;
    }

    /// <summary>A returning player with these coins opens the prize screen over the main screen.</summary>
    static void Open(int coins, int seed = 1, int unlocked = 0)
    {
        World.BootReturning(seed);
        // Seeding just before the screen loads makes the prize fill and the spin repeat between
        // runs.
        UnityEngine.Random.InitState(seed);
        Profile.AddCoins(coins);
        // Unlocking characters 1 to unlocked shrinks the locked pool that character prizes are
        // drawn from.
        for (int i = 1; i <= unlocked; i++) Profile.UnlockCharacter(i);
        Host.Scenes["PrizeScreen"] = BuildPrizeScreen;
        SceneController.Controller.LoadScene(SceneType.GetPrize, SceneManager.GetSceneByName("MainScreen"));
        Host.Frame(1f / 60f);
        Assert.True(SceneManager.GetSceneByName("PrizeScreen").isLoaded);
    }

    static float Angle => wheel.transform.eulerAngles.z;

    /// <summary>Spins (by itself after 0.5 s), presses stop and runs until the won panel shows.</summary>
    static PrizeSectionManager SpinAndStop()
    {
        // One second covers the automatic spin, which begins after 0.5 s.
        Host.Run(1f);
        canvas.SelectStopButton();
        PrizeParts.RunUntil(() => Won.animator.currentState == "WonPrizePanel_Show", 5f);
        // An angle of 150 gives (151 / 60) = 2. An angle of 359.5 gives 6, which % 6 wraps to slot
        // 0.
        return Slots[(int)((Angle + 1f) / 60f) % 6];
    }

    [Fact]
    public void SeededSpinFrom250StopsAndPaysTheSlotUnderTheArrow()
    {
        Open(250);
        // The wheel starts centred on a slot, so the angle is 30 modulo 60 to 3 places.
        Assert.Equal(30f, Angle % 60f, 3);
        Assert.Equal("250", canvas.coinsLabel.GetComponent<Text>().text);
        // After 0.5 s the spin starts by itself and charges 200 coins, leaving 50. Back is
        // disabled and stop replaces spin.
        Host.Run(0.5f);
        Assert.Equal(50, Profile.GetCoins());
        Assert.Equal("-200", canvas.valueNotification.valueLabel.text);
        Assert.False(canvas.backButton.enabled);
        Assert.True(canvas.stopButton.activeSelf && !canvas.spinButton.activeSelf);
        float before = Angle;
        Host.Frame(1f / 60f);
        // At full speed the wheel turns 500 degrees a second, or 500/60 per frame. Adding 360
        // before % 360 keeps the step positive across the 0/360 wrap.
        Assert.Equal(500f / 60f, (Angle - before + 360f) % 360f, 2);

        Host.Run(1f);
        canvas.SelectStopButton();
        Host.Run(1.2f);
        before = Angle;
        Host.Frame(1f / 60f);
        // 1.2 s after stop the wheel is slowing, so one frame moves it between 0.5 and 8 degrees.
        Assert.InRange((Angle - before + 360f) % 360f, 0.5f, 8f);
        PrizeParts.RunUntil(() => Won.animator.currentState == "WonPrizePanel_Show", 3f);
        before = Angle;
        Host.Frame(1f / 60f);
        // Once the won panel shows, the wheel no longer moves between frames.
        Assert.Equal(before, Angle);
        // The prize paid is the slot under the angle, and that slot's piece plays its section
        // animation. With seed 1 the prize is coins.
        PrizeSectionManager slot = Slots[(int)((Angle + 1f) / 60f) % 6];
        Assert.Equal("WheelSection_Anim", wheel.pieces[(int)((Angle + 1f) / 60f) % 6].GetComponent<Animator>().currentState);
        PrizeSectionManager shown = Won.wonPrize.GetComponent<PrizeSectionManager>();
        Assert.Equal(PrizeType.Coins, slot.GetPrizeType());
        Assert.Equal(slot.PrizeValue(), shown.PrizeValue());
        Assert.Equal("+" + slot.PrizeValue(), Won.coinsWonText.GetComponent<Text>().text);
        Assert.True(canvas.backButton.enabled && canvas.okButton.activeSelf);
        Assert.Equal("Cheer", canvas.crowdLeft.GetComponent<AudioSource>().clip.name);
        // Coins are still 50 when the panel appears and rise by the prize value only afterwards.
        Assert.Equal(50, Profile.GetCoins());
        PrizeParts.RunUntil(() => Profile.GetCoins() != 50, 3f);
        Assert.Equal(50 + slot.PrizeValue(), Profile.GetCoins());
    }

    [Fact]
    public void SpinRefusedBelowSpinCost()
    {
        // 199 is one coin short of the 200 cost. There is no automatic spin, the info label shows,
        // and pressing spin anyway leaves both the angle and the coins unchanged.
        Open(199);
        float start = Angle;
        Host.Run(1f);
        Assert.Equal(199, Profile.GetCoins());
        Assert.True(canvas.infoLabel.activeSelf);
        Assert.False(canvas.spinButton.activeSelf);
        canvas.SelectSpinButton();
        Host.Run(0.5f);
        Assert.Equal(start, Angle);
        Assert.Equal(199, Profile.GetCoins());
        Assert.True(canvas.backButton.enabled);
    }

    [Fact]
    public void WheelIsFilledWithThreeLockedCharactersOneSkullAndTwoCoinPrizes()
    {
        Open(0);
        var characters = Slots.Where(s => s.GetPrizeType() == PrizeType.Character).Select(s => s.PrizeValue()).ToList();
        var coins = Slots.Where(s => s.GetPrizeType() == PrizeType.Coins).ToList();
        // With nothing unlocked, the six slots hold three different locked characters, one skull
        // and two coin prizes worth 50 to 99.
        Assert.Equal(3, characters.Distinct().Count());
        Assert.All(characters, c => Assert.Contains(c, Profile.GetLockedCharacters()));
        Assert.Single(Slots, s => s.GetPrizeType() == PrizeType.Skull);
        Assert.Equal(2, coins.Count);
        Assert.All(coins, s => Assert.InRange(s.PrizeValue(), 50, 99));
        for (int p = 0; p < 6; p++)
        {
            // Each piece takes its slot's prize colour, except coin slots at odd indices, which
            // are darkened by 0.04: slot 3 is darkened and slot 2 is not.
            Color expected = Slots[p].GetColorPrize();
            if (Slots[p].GetPrizeType() == PrizeType.Coins && p % 2 != 0) expected = GARTEVO_Utils.ChangeColorBrightness(expected, -0.04f);
            Assert.Equal(expected, wheel.pieces[p].GetComponent<Image>().color);
        }
        PrizeSectionManager first = Slots.First(s => s.GetPrizeType() == PrizeType.Character);
        // A character slot shows that character's base colour and face sprite.
        Assert.Equal(Profile.GetCharacterBaseColor(first.PrizeValue()), first.GetColorPrize());
        Assert.Equal(FacesManager.Manager.SpriteFace(first.PrizeValue()), first.faceImage.sprite);
        // The prizes turn with the wheel, so the two angles match.
        Assert.Equal(Angle, wheel.prizesManager.transform.eulerAngles.z);
        // The wood and the arrow take the current character's text colour.
        Color text = Profile.GetCharacterTextColor(Profile.GetCurrentCharacter());
        Assert.Equal(text, wheel.wheelWodden.GetComponent<Image>().color);
        Assert.Equal(text, wheel.arrowManager.GetComponent<Image>().color);

        // Only character 39 still locked: one character slot, coins fill the other four.
        Open(260, 1, 38);
        // One character, one skull and four coin slots still make six.
        Assert.Equal(new[] { 39 }, Slots.Where(s => s.GetPrizeType() == PrizeType.Character).Select(s => s.PrizeValue()));
        Assert.Equal(4, Slots.Count(s => s.GetPrizeType() == PrizeType.Coins));
    }

    [Fact]
    public void CharacterPrizeUnlocksAtOnceAndSkullGivesNothing()
    {
        // 450 coins pay for two spins at 200 each, leaving 50 at the end.
        Open(450);
        // Every slot is forced to character 7, so wherever the wheel stops, that character is
        // unlocked.
        foreach (PrizeSectionManager s in Slots) s.Setup(PrizeType.Character, 7);
        canvas.SelectSpinButton(); // tapped before the automatic spin, which then does not charge again
        SpinAndStop();
        Assert.DoesNotContain(7, Profile.GetLockedCharacters());
        Assert.True(Won.characterWonText.activeSelf);
        // Only one 200 charge was taken for the manual tap and the automatic spin together.
        Assert.Equal(250, Profile.GetCoins());

        // OK hides the won panel and shows the wheel again with spin available.
        canvas.SelectOkButton();
        Assert.Equal("WonPrizePanel_Hide", Won.animator.currentState);
        Assert.Equal("WheelSpin_Show_Anim", canvas.wheelSpinPanel.animator.currentState);
        Assert.True(canvas.spinButton.activeSelf && !canvas.okButton.activeSelf);

        int locked = Profile.GetLockedCharacters().Count;
        // With every slot a skull, the crowd boos, and after 3 s neither the coins nor the locked
        // characters have changed.
        foreach (PrizeSectionManager s in Slots) s.Setup(PrizeType.Skull, 0);
        canvas.SelectSpinButton();
        SpinAndStop();
        Assert.Equal("Boo", canvas.crowdRight.GetComponent<AudioSource>().clip.name);
        Host.Run(3f);
        Assert.Equal(50, Profile.GetCoins());
        Assert.Equal(locked, Profile.GetLockedCharacters().Count);
        // With 50 coins left, OK shows the info label instead of the spin button.
        canvas.SelectOkButton();
        Assert.True(canvas.infoLabel.activeSelf && !canvas.spinButton.activeSelf);
    }

    [Fact]
    public void BackHidesAndUnloadsAfterHalfASecond()
    {
        Open(0);
        // Back starts the hide animation, and the screen unloads between 0.4 and 0.6 s later.
        canvas.SelectBackButton();
        Assert.Equal("PrizesCanvas_Hide", canvas.animator.currentState);
        Host.Run(0.4f);
        Assert.True(SceneManager.GetSceneByName("PrizeScreen").isLoaded);
        Host.Run(0.2f);
        Assert.False(SceneManager.GetSceneByName("PrizeScreen").isLoaded);
    }

    [Fact]
    public void ArrowIndexAndTicksFollowPieceBoundaries()
    {
        Open(0);
        WheelSpinArrowManager arrow = wheel.arrowManager;
        AudioSource tick = arrow.GetComponent<AudioSource>();
        arrow.SetupArrow(60f, 150f);
        // After SetupArrow(60, 150), Index(150) is 2. 119.5 also gives 2 and 359.5 gives 0, so
        // half a degree below a boundary counts as the next piece, and -30 wraps to piece 5.
        Assert.Equal(2, arrow.Index(150f));
        Assert.Equal(2, arrow.Index(119.5f));
        Assert.Equal(0, arrow.Index(359.5f));
        Assert.Equal(5, arrow.Index(-30f));

        int boundaries = 0;
        // Steps through two turns from 150 in 8-degree steps. A boundary is counted whenever a's
        // 60-degree bucket rises above that of a - 8, which gives 12 crossings in 720 degrees, and
        // each must play exactly one tick.
        for (float a = 150f; a < 150f + 720f; a += 8f)
        {
            if ((int)(a / 60f) > (int)((a - 8f) / 60f) && a > 150f) boundaries++;
            arrow.ManageCollision(a % 360f);
        }
        Assert.Equal(12, boundaries);
        Assert.Equal(boundaries, tick.playCount);
        // After the run the arrow rests at 20 degrees.
        Assert.Equal(20f, arrow.transform.eulerAngles.z);
        // A fresh setup at 290 followed by a call at -50 crosses one more boundary and adds
        // exactly one tick.
        arrow.SetupArrow(60f, 290f);
        arrow.ManageCollision(-50f); // 310°: past the 300° boundary
        Assert.Equal(boundaries + 1, tick.playCount);
    }
}
