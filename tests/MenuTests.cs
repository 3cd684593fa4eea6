/*
 * Drives the main menu after a boot. OpenMenu and MenuAfterTutorial boot a returning or a new
 * player, register builders for the MainScreen and CreditsScreen scenes, and return a Menu holding
 * the components that BuildMenu wired. Tests then press menu, settings and credits buttons and
 * advance time with Host.Frame or Host.Run. They check animator states, loaded scenes, texts,
 * colours, saved preferences, store state, and the alerts and URLs that were recorded.
 * BuildCredits keeps the latest credits controller in a static field, so tests read it only after
 * CreditsScreen has loaded.
 */
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Main menu, settings, credits; builders of "MainScreen" and "CreditsScreen".</summary>
public class MenuTests
{
    /// <summary>
    /// Bundles the components BuildMenu creates, so tests can reach them once the scene is up.
    /// </summary>
    public sealed class Menu
    {
        public MainController main;
        public MainCanvasController canvas;
        public SettingsManager settings;
        public AudioSource[] sfx;
        public Animator Anim => canvas.canvasAnimator;
        /// <summary>
        /// True once the show animation has been played at any point, not only while it is the
        /// current state.
        /// </summary>
        public bool Shown => Anim.played.Contains("MainScreen_Show_Anim");
    }

    /// <summary>Returning player; the empty first "MainScreen" is swapped for a wired one (stack stays [MainScreen]).</summary>
    public static Menu OpenMenu()
    {
        World.BootReturning();
        SceneManager.UnloadSceneAsync("MainScreen");
        Host.Frame(1f / 60f);
        Menu menu = new Menu();
        Host.BuildScene("MainScreen", () => BuildMenu(menu));
        // Every later load of CreditsScreen runs BuildCredits, which stores its controller in the
        // static credits field.
        Host.Scenes["CreditsScreen"] = BuildCredits;
        Host.Run(0.6f);
        return menu;
    }

    /// <summary>New player (not signed in): the menu replaces the tutorial as the tutorial's end does.</summary>
    static Menu MenuAfterTutorial()
    {
        World.Boot();
        Menu menu = new Menu();
        // This builder is registered before ReplaceScene, so the MainScreen that the scene
        // controller loads is built into this menu.
        Host.Scenes["MainScreen"] = () => BuildMenu(menu);
        SceneController.Controller.ReplaceScene(SceneType.Main, SceneManager.GetSceneByName("TutorialScreen"));
        Host.Run(2f);
        return menu;
    }

    /// <summary>
    /// Wires a full menu into m. It builds the canvas with two portraits, counters, loading panel,
    /// and No-ads and Share buttons, then the settings panel, the main controller, and an Sfx
    /// object with two audio sources under an SFXOnOffController.
    /// </summary>
    static void BuildMenu(Menu m)
    {
        MainCanvasController canvas = m.canvas = World.Add<MainCanvasController>("MainCanvas");
        canvas.canvasAnimator = canvas.gameObject.AddComponent<Animator>();
        canvas.playerUI = Portrait("Player");
        canvas.playerButtonUI = Portrait("PlayerButton");
        canvas.coinsValue = World.Text("Coins");
        canvas.deathsValue = World.Text("Deaths");
        canvas.loadingPanel = World.Add<LoadingIndicatorPanel>("Loading");
        canvas.loadingPanel.bkgImage = canvas.loadingPanel.gameObject.AddComponent<Image>();
        canvas.loadingPanel.loadingIndicator = World.Object("Spinner");
        canvas.noAdsButton = World.Object("NoAds");
        canvas.shareButton = World.Object("Share");

        SettingsManager s = canvas.settingsPanel = m.settings = World.Add<SettingsManager>("Settings");
        s.bkgImage = s.gameObject.AddComponent<Image>();
        s.animator = s.gameObject.AddComponent<Animator>();
        s.musicButton = World.Image(); s.musicText = World.Text();
        s.sfxButton = World.Image(); s.sfxText = World.Text();
        s.vibrationButton = World.Image(); s.vibrationText = World.Text();
        s.canvasController = canvas;

        m.main = World.Add<MainController>("MainController");
        m.main.canvasController = canvas;
        m.main.settingsManager = s;

        GameObject sfx = World.Object("Sfx");
        // These two sources are the ones the SFX toggle is expected to disable and enable again.
        m.sfx = new[] { sfx.AddComponent<AudioSource>(), sfx.AddComponent<AudioSource>() };
        sfx.AddComponent<SFXOnOffController>();
    }

    /// <summary>
    /// Creates a PlayerUI with body, face and item images as its children.
    /// </summary>
    static PlayerUI Portrait(string name)
    {
        PlayerUI ui = World.Add<PlayerUI>(name);
        ui.bodyImage = World.Image("Body", ui.transform);
        ui.faceImage = World.Image("Face", ui.transform);
        ui.itemImage = World.Image("Item", ui.transform);
        return ui;
    }

    /// <summary>
    /// Set by BuildCredits each time CreditsScreen is built; being static, it keeps the value from
    /// an earlier test until the scene is built again.
    /// </summary>
    static CreditsController credits;

    static void BuildCredits()
    {
        credits = World.Add<CreditsController>("Credits");
        credits.versionText = World.Text("Version");
        credits.animator = credits.gameObject.AddComponent<Animator>();
    }

    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
    static Color Base(int character) => PlayerInfoController.Controller.GetCharacterBaseColor(character);
    /// <summary>
    /// The settings background is expected in the character's base colour at 0.8 alpha.
    /// </summary>
    static Color Faded(Color c) => new Color(c.r, c.g, c.b, 0.8f);

    [Fact]
    public void MenuShowsProfileAndPlayReplacesItWithTheDuel()
    {
        Menu menu = OpenMenu();

        // Character 0 is the default selection: its base colour tints background cell 3 and,
        // faded, the settings panel.
        Assert.Equal(Base(0), SceneController.Controller.backgroundTablesManager.cellImages[3].color);
        Assert.Equal(Faded(Base(0)), menu.settings.bkgImage.color);
        Assert.Equal("Face0", menu.canvas.playerUI.faceImage.sprite.name);
        Assert.Equal("Item0", menu.canvas.playerButtonUI.itemImage.sprite.name);
        Assert.Equal(GameController.playerColor, menu.canvas.playerUI.bodyImage.color);
        // Zero coins and zero deaths each show as four zero digits.
        Assert.Equal("0000", menu.canvas.coinsValue.text);
        Assert.Equal("0000", menu.canvas.deathsValue.text);
        // Without the No-ads purchase, the No-ads button shows and Share stays hidden.
        Assert.True(menu.canvas.noAdsButton.activeSelf);
        Assert.False(menu.canvas.shareButton.activeSelf);

        // Play starts the hide animation at once; one second later the gameplay scene has replaced
        // MainScreen rather than loading over it.
        menu.main.SelectPlayButton();
        Assert.Equal("MainScreen_Hide_Anim", menu.Anim.currentState);
        Host.Run(1f);
        Assert.True(Loaded("GameplayScreen"));
        Assert.False(Loaded("MainScreen"));
    }

    [Fact]
    public void CharacterChosenElsewhereRecoloursTheMenu()
    {
        Menu menu = OpenMenu();
        // The selection is made outside the menu and no frame runs, so the menu must update as
        // soon as the character changes.
        PlayerInfoController.Controller.SelectCharacter(5, 2);

        Assert.Equal(Faded(Base(5)), menu.settings.bkgImage.color);
        Assert.Equal("Face5", menu.canvas.playerUI.faceImage.sprite.name);
        Assert.Equal("Item2", menu.canvas.playerUI.itemImage.sprite.name);
    }

    [Fact]
    public void NoAdsUnpaidHidesLoadingAndKeepsAdsBoughtShowsShare()
    {
        Menu menu = null;
        // The menu is opened while the store has no products, so its product request fails.
        StoreTests.WithoutProducts(() => menu = OpenMenu());
        GameObject spinner = menu.canvas.loadingPanel.loadingIndicator;
        // No product list (the request failed): nothing throws, no loading is left up.
        menu.main.SelectNoAds();
        Assert.False(spinner.activeSelf || PlayerInfoController.Controller.HasRemoveAds());
        // This request runs outside WithoutProducts, so the product list is present for the next
        // press.
        StoreController.Controller.RequestBillingProducts();

        // With products but no purchase, the attempt ends in an "Error" alert. The loading panel
        // is left fully hidden, with the spinner off and background alpha 0.
        menu.main.SelectNoAds();
        Assert.False(spinner.activeSelf);
        Assert.Equal(0f, menu.canvas.loadingPanel.bkgImage.color.a);
        Assert.Equal("Error", NPBinding.UI.alerts.Last().title);
        Assert.False(PlayerInfoController.Controller.HasRemoveAds());
        Assert.True(menu.canvas.noAdsButton.activeSelf);

        // A character bought on the screen over the menu is no No-ads purchase.
        NPBinding.Billing.MarkPurchased("com.example.duelito.buddy006");
        // The player screen opens over the menu; screen 6 is the character whose product was
        // marked bought.
        PlayerScreenManager screen = PlayerScreenTests.Open();
        screen.scrollViewManager.GoToScreen(6);
        screen.SelectBuyPlayerButton();
        Assert.Equal("Already Bought", NPBinding.UI.alerts.Last().title);
        Assert.True(PlayerInfoController.Controller.GetCharacters()[6].unlocked);
        Assert.False(PlayerInfoController.Controller.HasRemoveAds());
        screen.SelectBackButton();
        Host.Run(1f);

        // Once the No-ads product counts as purchased, a press grants remove-ads and swaps the
        // No-ads button for Share.
        NPBinding.Billing.MarkPurchased("com.example.duelito.noads");
        menu.main.SelectNoAds();
        Assert.True(PlayerInfoController.Controller.HasRemoveAds());
        Assert.False(menu.canvas.noAdsButton.activeSelf);
        Assert.True(menu.canvas.shareButton.activeSelf);
    }

    [Fact]
    public void ScenesOverTheMenuBringItsUIBackOnlyWhileItIsCurrent()
    {
        Menu menu = OpenMenu();

        // Versus loads over the menu, so MainScreen stays loaded but hidden until Versus is
        // unloaded.
        menu.main.SelectVersusButton();
        Host.Run(1f);
        Assert.True(Loaded("VersusGameplayScreen") && Loaded("MainScreen"));
        Assert.Equal("MainScreen_Hide_Anim", menu.Anim.currentState);
        SceneController.Controller.UnloadScene(SceneManager.GetSceneByName("VersusGameplayScreen"), 0f);
        Host.Run(1f);
        Assert.Equal("MainScreen_Show_Anim", menu.Anim.currentState);

        menu.main.SelectPlayerButton();
        Host.Run(0.1f);
        Assert.True(Loaded("PlayerScreen"));
        Scene player = SceneManager.GetSceneByName("PlayerScreen");
        // Credits load over the player screen, not over the menu.
        SceneController.Controller.LoadScene(SceneType.Credits, player);
        Host.Run(0.1f);
        // Closing credits unloads them, but the menu stays hidden because the player screen is
        // still over it.
        credits.SelectBackButton();
        Host.Run(0.5f);
        Assert.False(Loaded("CreditsScreen"));
        Assert.Equal("MainScreen_Hide_Anim", menu.Anim.currentState);

        // Unloading the last scene over the menu brings back its show animation.
        SceneController.Controller.UnloadScene(player, 0f);
        Host.Run(0.1f);
        Assert.Equal("MainScreen_Show_Anim", menu.Anim.currentState);
    }

    [Fact]
    public void OnlineSignedOutStartsSignInAndAlertsSignedInLoadsMatchmaking()
    {
        Menu menu = MenuAfterTutorial();
        // While signed out, the first press starts sign-in and shows one alert; sign-in completes,
        // but this press does not load matchmaking.
        menu.main.SelectOnlineButton();
        Assert.Equal("Authenticating in GooglePlay...", NPBinding.UI.alerts.Single().title);
        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
        Host.Run(0.5f);
        Assert.False(Loaded("MatchmakingScreen"));

        // Now signed in, the same press loads matchmaking and adds no further alert.
        menu.main.SelectOnlineButton();
        Host.Run(0.5f);
        Assert.True(Loaded("MatchmakingScreen"));
        Assert.Single(NPBinding.UI.alerts);
    }

    [Fact]
    public void LeaderboardSignedOutStartsSignInAndAlertsSignedInShowsScoreBoard()
    {
        Menu menu = MenuAfterTutorial();
        // While signed out, no leaderboard is shown; the press only signs in and alerts.
        menu.main.SelectLeaderboard();
        Assert.Empty(NPBinding.GameServices.leaderboardsShown);
        Assert.Single(NPBinding.UI.alerts);
        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);

        // Once signed in, the press shows the score leaderboard with no further alert.
        menu.main.SelectLeaderboard();
        Assert.Equal(new[] { "leaderboard.score" }, NPBinding.GameServices.leaderboardsShown);
        Assert.Single(NPBinding.UI.alerts);
    }

    [Fact]
    public void SettingsTogglesSaveSettingsAndSwitchSound()
    {
        Menu menu = OpenMenu();
        // The music manager's source, checked to have stopped after the music toggle.
        AudioSource song = SceneController.Controller.musicManager.audioSource.AudioSource;
        menu.canvas.SelectSettings();
        Assert.Equal("SettingsPanel_Show", menu.settings.animator.currentState);

        menu.settings.SelectMusicButton();
        menu.settings.SelectSFXButton();
        menu.settings.SelectVibrationButton();
        // One frame runs after the three toggles, before the labels, saved prefs, music and sound
        // sources are checked.
        Host.Frame(1f / 60f);

        Assert.Equal(new[] { "Music OFF", "SFX OFF", "Vibration OFF" }, new[] { menu.settings.musicText.text, menu.settings.sfxText.text, menu.settings.vibrationText.text });
        Assert.Equal(Color.gray, menu.settings.vibrationButton.color);
        // All three settings are saved as false through ObscuredPrefs.
        Assert.False(ObscuredPrefs.GetBool("music") || ObscuredPrefs.GetBool("sfx") || ObscuredPrefs.GetBool("vibration"));
        Assert.False(song.isPlaying);
        Assert.All(menu.sfx, a => Assert.False(a.enabled));
    }

    [Fact]
    public void SettingsLabelsAndColoursFollowEachToggleBackOn()
    {
        Menu menu = OpenMenu();
        SettingsManager s = menu.settings;
        // All toggles start on, with white buttons and ON labels.
        Assert.Equal(Color.white, s.musicButton.color);
        s.SelectSFXButton();
        Assert.Equal(("SFX OFF", Color.gray), (s.sfxText.text, s.sfxButton.color));
        Assert.Equal(("Music ON", "Vibration ON"), (s.musicText.text, s.vibrationText.text));

        // Turning SFX back on and music off and on again restores ON labels, white buttons,
        // enabled sources and true prefs.
        s.SelectSFXButton();
        s.SelectMusicButton();
        s.SelectMusicButton();
        Assert.Equal(("SFX ON", Color.white), (s.sfxText.text, s.sfxButton.color));
        Assert.Equal(("Music ON", Color.white), (s.musicText.text, s.musicButton.color));
        Assert.All(menu.sfx, a => Assert.True(a.enabled));
        Assert.True(ObscuredPrefs.GetBool("sfx") && ObscuredPrefs.GetBool("music"));
    }

    [Fact]
    public void RestorePurchasesAppliesItemsAndSetsBottomButton()
    {
        Menu menu = OpenMenu();
        // Two purchases are marked before the restore, matching the count of two in the alert.
        NPBinding.Billing.MarkPurchased("com.example.duelito.noads");
        NPBinding.Billing.MarkPurchased("com.example.duelito.buddy003");

        // Restore applies each purchase at once: No-ads swaps its button for Share, and the
        // buddy003 product unlocks character 3.
        menu.settings.SelectIAPButton();

        Assert.False(menu.canvas.loadingPanel.loadingIndicator.activeSelf);
        Assert.True(menu.canvas.shareButton.activeSelf);
        Assert.False(menu.canvas.noAdsButton.activeSelf);
        Assert.True(PlayerInfoController.Controller.GetCharacters()[3].unlocked);
        Assert.Equal("2 purchased products were restored", NPBinding.UI.alerts.Last().message);
    }

    [Fact]
    public void TutorialButtonReplacesMenuAndTutorialUnloadLeavesNewMenuHidden()
    {
        Menu menu = OpenMenu();
        // The tutorial button hides the settings panel and the menu together, then the tutorial
        // replaces MainScreen.
        menu.settings.SelectTutorialButton();
        Assert.Equal("SettingsPanel_Hide", menu.settings.animator.currentState);
        Assert.Equal("MainScreen_Hide_Anim", menu.Anim.currentState);
        Host.Run(2f);
        Assert.True(Loaded("TutorialScreen"));
        Assert.False(Loaded("MainScreen"));

        // A new Menu is registered, so the MainScreen built at the tutorial's end can be
        // inspected.
        Menu back = new Menu();
        Host.Scenes["MainScreen"] = () => BuildMenu(back);
        SceneController.Controller.ReplaceScene(SceneType.Main, SceneManager.GetSceneByName("TutorialScreen"));
        Host.Run(2f);
        Assert.False(Loaded("TutorialScreen"));
        // The menu rebuilt after the tutorial comes up without its show animation having played.
        Assert.False(back.Shown);
    }

    [Fact]
    public void CreditsShowVersionOpenLinksAndBackUnloadsAfterADelay()
    {
        Menu menu = OpenMenu();
        // Credits hide the settings panel first; a tenth of a second later the credits scene is
        // up.
        menu.main.SelectCreditsButton();
        Assert.Equal("SettingsPanel_Hide", menu.settings.animator.currentState);
        Host.Run(0.1f);
        // The version label is "v " followed by the first three parts of the GameController
        // assembly version.
        Assert.Equal("v " + typeof(GameController).Assembly.GetName().Version.ToString(3), credits.versionText.text);
        Assert.Equal("Credits_Show", credits.animator.currentState);

        credits.SelectMailButton(); credits.SelectTwitterXButton(); credits.SelectWebsiteButton();
        credits.SelectAppsButton(); credits.SelectCountdownSFXButton(); credits.SelectTickTockSFXButton();
        // The six link buttons each open a different URL, and the mail button's URL comes first.
        Assert.Equal(6, Application.openedURLs.Distinct().Count());
        Assert.StartsWith("mailto:", Application.openedURLs[0]);

        credits.SelectBackButton();
        Assert.Equal("Credits_Hide", credits.animator.currentState);
        // The unload waits after the hide animation starts: the scene is still loaded at 0.25 s
        // and gone by 0.35 s.
        Host.Run(0.25f);
        Assert.True(Loaded("CreditsScreen"));
        Host.Run(0.1f);
        Assert.False(Loaded("CreditsScreen"));
        Assert.True(menu.Shown);
    }
}
