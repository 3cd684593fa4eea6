/*
 * Drives the tutorial scene through the Host clock. Open boots a new player with a TutorialScreen
 * built by BuildTutorial. ToPractice goes through the welcome and three explanation steps, and Tap
 * answers circles by calling the controller's Select methods through reflection. The static tuto
 * and guide fields are set only when the host builds the scene, so every helper that reads them
 * needs Open first. Run steps frames and records each new step text in seen, which the first test
 * compares with the panel's full text list. The last test builds the guide alone to check its
 * reading timing and mouth sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Tutorial: welcome, steps read by the guide, practice round, back to the main screen.</summary>
public class TutorialTests
{
    /// <summary>
    /// Set by BuildTutorial each time Open builds the scene, replacing the previous test's objects.
    /// </summary>
    static TutorialController tuto;
    static MrTutoManager guide;
    /// <summary>
    /// Static sprites, so mouth checks compare references.
    /// </summary>
    static readonly Sprite Closed = new Sprite { name = "Closed" }, Low = new Sprite { name = "Low" };
    static readonly Sprite[] OpenMouths = { new Sprite { name = "Open0" }, new Sprite { name = "Open1" } };

    public static MrTutoManager Guide(Transform parent)
    {
        // A null parent, as in the last test, builds a guide standing on its own.
        MrTutoManager g = World.Add<MrTutoManager>("Guide", parent);
        g.audioSource = g.gameObject.AddComponent<AudioSource>();
        g.faceImage = World.Image("Mouth", g.transform);
        g.mouthCloseSprite = Closed;
        g.mouthLowOpenSprite = Low;
        g.mouthOpenSprites = OpenMouths;
        g.welcomeClip = new AudioClip { name = "Welcome" };
        g.talkingClip = new AudioClip { name = "Talking" };
        g.happyClip = new AudioClip { name = "Happy" };
        return g;
    }

    static GameObject ContinueButton(string name, Transform parent)
    {
        // A button whose ButtonShowHideManager title is a child text.
        Button b = World.Add<Button>(name, parent);
        b.gameObject.AddComponent<ButtonShowHideManager>().titleLabel = World.Text("Title", b.transform);
        return b.gameObject;
    }

    static TutorialPanel Panel(Transform canvas)
    {
        // Built twice, default and large-screen; both copy tuto and guide, so those must be set
        // before this runs.
        TutorialPanel p = World.Add<TutorialPanel>("TutorialPanel", canvas);
        p.tutorialController = tuto;
        p.mrTutoManager = guide;
        p.tutoText = World.Text("Text", p.transform);
        p.animator = p.gameObject.AddComponent<Animator>();
        return p;
    }

    static void BuildTutorial()
    {
        // Controller comes first so the shake and main camera exist, and tuto is set before Panel
        // copies it.
        tuto = Stage.Controller<TutorialController>();
        tuto.placeController = Stage.Place();
        tuto.playerStateManager = Stage.Fighter("Player", out tuto.playerGO);
        tuto.enemyStateManager = Stage.Fighter("Enemy", out tuto.enemyGO);
        Transform canvas = World.Add<Canvas>("Canvas").transform;
        GameplayCanvasController ui = World.Add<GameplayCanvasController>("HUD", canvas);
        ui.gameplayAnimator = ui.gameObject.AddComponent<Animator>();
        ui.verticalCirclesCanvas = Stage.Circles(canvas);
        tuto.canvasController = ui;
        tuto.canvasEndController = Stage.DuelOver(canvas);
        // Assigned before the welcome and step panels, which store it.
        guide = Guide(canvas);
        WelcomePanel welcome = tuto.welcomePanel = World.Add<WelcomePanel>("Welcome", canvas);
        welcome.mrTutoManager = guide;
        welcome.tutoText = World.Text("Text", welcome.transform);
        welcome.animator = welcome.gameObject.AddComponent<Animator>();
        welcome.continueButton = ContinueButton("WelcomeContinue", canvas);
        tuto.tutorialDefaultPanel = Panel(canvas);
        tuto.tutorialLargeScreenPanel = Panel(canvas);
        tuto.continueDefaultButton = ContinueButton("Continue", canvas);
        tuto.continueLargeScreenButton = ContinueButton("ContinueTall", canvas);
    }

    /// <summary>A new player's boot, whose first scene is the tutorial built here.</summary>
    static void Open(int width = 1080, int height = 1920)
    {
        World.Fresh(5);
        Host.ScreenWidth = width;
        Host.ScreenHeight = height;
        // Registers the builder under the scene name, so the boot builds this tutorial when it
        // loads that scene.
        Host.Scenes["TutorialScreen"] = BuildTutorial;
        Boot.Build();
        // Runs 0.1 s so the scene is built and tuto is set before the test reads it.
        Host.Run(0.1f);
    }

    /// <summary>
    /// Whichever panel is active for the screen ratio; Continue picks the matching button the same
    /// way.
    /// </summary>
    static TutorialPanel Steps => tuto.tutorialDefaultPanel.gameObject.activeSelf ? tuto.tutorialDefaultPanel : tuto.tutorialLargeScreenPanel;
    static GameObject Continue => tuto.continueDefaultButton.activeSelf ? tuto.continueDefaultButton : tuto.continueLargeScreenButton;
    static bool Pressable(GameObject button) => button.GetComponent<Button>().interactable;
    static PlayerInfo Me => tuto.matchGame.playerInfo;

    /// <summary>Presses a continue button, as a user can only when it shows.</summary>
    static void Press(GameObject button, Action handler)
    {
        // Fails the test if the button is not yet interactable, so an early press is caught.
        Assert.True(Pressable(button));
        handler();
    }

    /// <summary>
    /// For a circle value X this calls SelectXButton on the controller; a missing method gives
    /// null, and Invoke then throws.
    /// </summary>
    static void Tap(CircleBoxType circle) => typeof(TutorialController).GetMethod("Select" + circle + "Button").Invoke(tuto, null);
    /// <summary>
    /// The circle expected next: the current round's circle at the player's index.
    /// </summary>
    static CircleBoxType Right => tuto.matchGame.CurrentMatchRound().circles[Me.data.index];

    /// <summary>Every step text shown, in order.</summary>
    static readonly List<string> seen = new List<string>();

    /// <summary>Steps frames for the seconds, noting each new step text.</summary>
    static void Run(float seconds)
    {
        // Rounds to whole 60 Hz frames, for example 2.5 s gives 150 frames.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Host.Frame(1f / 60f);
            // A text is added only when it differs from the last one noted; with an empty list the
            // default "" keeps an empty text out.
            if (Steps.tutoText.text != seen.LastOrDefault("")) seen.Add(Steps.tutoText.text);
        }
    }

    /// <summary>From the welcome through three continues to the practice round (MatchRandom).</summary>
    static void ToPractice()
    {
        // seen is static, so it is cleared before each run.
        seen.Clear();
        // The welcome continue becomes pressable after 0.5 s.
        Run(0.5f);
        Press(tuto.welcomePanel.continueButton, tuto.welcomePanel.SelectContinueButton);
        for (int i = 0; i < 3; i++)
        {
            // Continue enables 2 s into each waiting step, so 2.5 s is enough.
            Run(2.5f);
            Press(Continue, tuto.SelectContinueButton);
        }
        Run(0.1f);
    }

    [Fact]
    public void TutorialRunsFromWelcomeToTheMainScreen()
    {
        Open();
        // Practice is a round of random circles followed by a round of one circle.
        Assert.Equal(new[] { MatchRound.Type.RandomCircles, MatchRound.Type.OneCircle }, tuto.matchGame.matchRounds.Select(r => r.roundType));
        Assert.Equal("WelcomePanel_Show", tuto.welcomePanel.animator.currentState);
        Assert.False(Pressable(tuto.welcomePanel.continueButton));
        // At 0.3 s the background cells take the character's base colour; by 0.55 s the guide is
        // playing the welcome clip.
        Host.Run(0.3f);
        Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor(Me.character);
        Assert.Equal(baseColor, SceneController.Controller.backgroundTablesManager.cellImages[0].color);
        Host.Run(0.25f);
        Assert.Equal("Welcome", guide.audioSource.clip.name);

        ToPractice();
        Assert.Equal("WelcomePanel_Hide", tuto.welcomePanel.animator.currentState);
        Assert.Equal(TutorialController.GameState.Running, tuto.gameState);
        // Taps the right circle once per frame until the player's round is finished.
        while (!tuto.matchGame.IsPlayerFinish(Player.Type.Player))
        {
            Run(1f / 60f);
            Tap(Right);
        }
        // After 2.1 s the shot is over: camera size 5, the player in its shot animation and the
        // enemy hidden.
        Run(2.1f);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal("Player_Shot_Anim", tuto.playerGO.GetComponent<Animator>().currentState);
        Assert.False(tuto.enemyGO.activeSelf);
        // Two closing steps, waiting 4 s and then 2 s before each continue.
        for (int i = 0; i < 2; i++)
        {
            Run(4f - 2f * i);
            Press(Continue, tuto.SelectContinueButton);
        }
        Run(0.1f);
        // Every step text was shown, in the same order as the panel's tutoTexts.
        Assert.Equal(World.Get<string[]>(Steps, "tutoTexts"), seen);

        // After 5 s the panel hides with first-time still true; 0.6 s later the flag is cleared
        // locally and in the cloud, the user is signed in and the main screen is loaded.
        Host.Run(5f);
        Assert.Equal("TutoPanel_Hide", Steps.animator.currentState);
        Assert.True(PlayerInfoController.Controller.IsFirstTime());
        Host.Run(0.6f);
        Assert.False(ObscuredPrefs.GetBool(PlayerData.Keys.Info.firstTime, true));
        Assert.False((bool)NPBinding.CloudServices.values[PlayerData.Keys.Info.firstTime]);
        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
        Assert.True(SceneManager.GetSceneByName("MainScreen").isLoaded);
        // The tutorial scene unloads 1.5 s after the main screen loads.
        Host.Run(1.5f);
        Assert.False(SceneManager.GetSceneByName("TutorialScreen").isLoaded);
    }

    /// <summary>Below width/height 0.5525 the tall panel and continue button are used, else the default ones.</summary>
    [Theory]
    [InlineData(1105, 2000, false)]
    [InlineData(1104, 2000, true)]
    public void TallScreenChoiceFollowsTheRatio(int width, int height, bool tall)
    {
        // 1105/2000 is exactly 0.5525, which is not below it, so the default pair is used;
        // 1104/2000 is 0.552, so the tall pair is used.
        Open(width, height);
        Assert.Equal((tall, !tall), (tuto.tutorialLargeScreenPanel.gameObject.activeSelf, tuto.tutorialDefaultPanel.gameObject.activeSelf));
        Assert.Equal((tall, !tall), (tuto.continueLargeScreenButton.activeSelf, tuto.continueDefaultButton.activeSelf));
        ToPractice();
        Assert.Equal(TutorialController.GameState.Running, tuto.gameState);
    }

    [Fact]
    public void ContinueWaitsTwoSecondsOnWaitingStepsAndTapsCountOnlyInPractice()
    {
        Open();
        Host.Run(0.5f);
        Press(tuto.welcomePanel.continueButton, tuto.welcomePanel.SelectContinueButton);
        // The welcome continue disables itself once pressed.
        Assert.False(Pressable(tuto.welcomePanel.continueButton));
        // The first step's continue is still off at 1.95 s and turns on at 2 s.
        Host.Run(1.95f);
        Assert.False(Pressable(Continue));
        Host.Run(0.05f);
        Press(Continue, tuto.SelectContinueButton);
        Assert.False(Pressable(Continue));
        Assert.Equal("SoloGameplayCanvas_ShowButtons", tuto.canvasController.gameplayAnimator.currentState);
        // A tap during an explanation step changes neither fails nor index.
        Tap(Right);
        Assert.Equal(0, Me.data.fails + Me.data.index);
        Host.Run(2f);
        Press(Continue, tuto.SelectContinueButton);
        Assert.Equal("VerticalCircles_Start", tuto.canvasController.verticalCirclesCanvas.animator.currentState);
        Host.Run(2f);
        Press(Continue, tuto.SelectContinueButton);
        string step = Steps.tutoText.text;

        Host.Frame(1f / 60f);
        // In practice, the next enum value wrapped mod 4 is a wrong circle: one fail, the index
        // stays 0 and the step text does not change.
        Tap((CircleBoxType)(((int)Right + 1) % 4));
        Assert.Equal((1, 0), (Me.data.fails, Me.data.index));
        Assert.Equal(step, Steps.tutoText.text);
        // During practice, continue does not enable, even after 3 s.
        Host.Run(3f);
        Assert.False(Pressable(Continue));
    }

    /// <summary>The guide reads 1.5 times the text at 0.05 s a character after 0.25 s, opening the mouth
    /// on a non-alphanumeric character after a low one, with the voice fading in and out.</summary>
    [Fact]
    public void GuideReadsHalfAgainTheTextMovingTheMouth()
    {
        World.Fresh();
        MrTutoManager g = Guide(null);
        int talks = 0;
        g.MrTutoDidTalk += () => talks++;
        // After 0.25 s the talk event has fired once and the happy clip is playing at low volume
        // as it fades in.
        g.ReadTutorialText("Hi, you", MrTutoManager.SpeechType.Happy);
        Host.Run(0.25f);
        Assert.Equal((1, "Happy", true), (talks, g.audioSource.clip.name, g.audioSource.isPlaying));
        Assert.True(g.audioSource.volume < 0.1f);
        var mouths = new List<Sprite>();
        // 36 frames make 0.6 s, more than the 0.525 s for 7 characters read 1.5 times at 0.05 s
        // each; the loop notes every change of mouth sprite.
        for (int i = 0; i < 36; i++)
        {
            Host.Frame(1f / 60f);
            if (mouths.LastOrDefault() != g.faceImage.sprite) mouths.Add(g.faceImage.sprite);
        }
        Assert.Equal(new[] { Low, mouths[1], Low, mouths[3], Closed }, mouths);
        // The two open shapes are different sprites from OpenMouths, so both are used.
        Assert.Equal(OpenMouths.ToHashSet(), new HashSet<Sprite> { mouths[1], mouths[3] });
        // When reading ends, the voice is paused and its volume is back at 1.
        Assert.True(g.audioSource.isPaused);
        Assert.Equal(1f, g.audioSource.volume);
    }
}
