/*
 * Builds the game-over screen in code and registers the builder under "GameOverScreen" in
 * Host.Scenes, so that SceneController.ReplaceScene loads it inside Open. The builder stores the
 * new canvas in the static screen field. Open returns that field, and the Part, Active and Label
 * helpers search under it by child path, so they only work after Open and depend on the object
 * names given in BuildGameOver. Each test boots the world and sets up coins, scores, game counts
 * and ad or time-server flags. It then opens the screen, steps frames, and checks labels, active
 * objects and effects on ads, prefs, cloud storage and scenes. AdsTests checks AdsController on
 * its own.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>Builders shared by the game-over and wheel screens: the coin burst prefab and a face.</summary>
public static class PrizeParts
{
    /// <summary>
    /// Length of each coin's scale clip, the only clip length the coin prefab registers.
    /// </summary>
    public const float CoinScaleLength = 0.5f;

    /// <summary>
    /// Builds the coin prefab first because the notification prefab refers to it as the particle to
    /// spawn; returns the notification prefab, not an instance.
    /// </summary>
    public static GameObject CoinsNotification()
    {
        GameObject coin = Host.Prefab("Coin", go =>
        {
            go.AddComponent<Image>();
            CoinParticle2 particle = go.AddComponent<CoinParticle2>();
            particle.animator = go.AddComponent<Animator>();
            particle.animator.clipLengths["CoinParticle2_Scale"] = CoinScaleLength;
            particle.audioSource = go.AddComponent<AudioSource>();
            particle.disappearClip = new AudioClip { name = "Pop", length = 0.2f };
        });
        return Host.Prefab("CoinsNotification", go =>
        {
            go.AddComponent<AudioSource>();
            CoinsNotification notification = go.AddComponent<CoinsNotification>();
            notification.coinsContainer = World.Object("Coins", go.transform);
            notification.coinParticle = coin;
            notification.valueLabel = World.Text("Value", go.transform);
            notification.animator = go.AddComponent<Animator>();
        });
    }

    /// <summary>
    /// Used for the new-item panel's player and for the player button, whose face sprite is
    /// compared with the current character.
    /// </summary>
    public static PlayerUI Face(string name, Transform parent)
    {
        PlayerUI ui = World.Add<PlayerUI>(name, parent);
        ui.faceImage = World.Image("Face", ui.transform);
        ui.itemImage = World.Image("Item", ui.transform);
        return ui;
    }

    /// <summary>Steps frames until the condition holds (at most the given seconds).</summary>
    public static void RunUntil(System.Func<bool> done, float seconds)
    {
        // The frame cap is seconds times 60, e.g. 3 s allows 180 frames; the final assert fails
        // the test if the condition never held.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame(1f / 60f);
        Assert.True(done());
    }
}

/// <summary>The game-over screen (score, progress, prizes, buttons).</summary>
public class GameOverTests
{
    /// <summary>
    /// Key under which the gift time is stored both in ObscuredPrefs and in cloud storage.
    /// </summary>
    const string Gift = "giftTimestamp";
    /// <summary>
    /// Set by BuildGameOver when the scene loads, and read by every helper below; it holds only the
    /// most recently built screen.
    /// </summary>
    static GameOverCanvasController screen;
    static PlayerInfoController Profile => PlayerInfoController.Controller;

    /// <summary>
    /// The child names here form the lookup paths, e.g. "Prizes/Gift/GiftTime" is giftTimeTo under
    /// freeGiftGO under Prizes, so renaming an object breaks those lookups.
    /// </summary>
    static void BuildGameOver()
    {
        Transform t = World.Object("GameOverCanvas").transform;
        GameOverCanvasController gc = t.gameObject.AddComponent<GameOverCanvasController>();
        gc.animator = World.Animator("Anim", t, 0.5f, "GameOver_Show");

        PrizeButtonsPanel prizes = World.Add<PrizeButtonsPanel>("Prizes", t);
        Transform pt = prizes.transform;
        prizes.wheelPrizeButton = World.Object("WheelButton", pt);
        prizes.wheelPrizeInfo = World.Object("WheelInfo", pt);
        prizes.wheelPrizeCoinsToInfo = World.Object("CoinsTo", pt);
        prizes.wheelPrizeCoinsToLabel = World.Text("CoinsToLabel", pt);
        prizes.freeGiftGO = World.Object("Gift", pt);
        prizes.giftButton = World.Object("GiftButton", prizes.freeGiftGO.transform);
        prizes.giftInfo = World.Object("GiftInfo", prizes.freeGiftGO.transform);
        prizes.giftTimeTo = World.Text("GiftTime", prizes.freeGiftGO.transform);
        prizes.videoAdGO = World.Object("Video", pt);
        prizes.videoAdButton = World.Object("VideoButton", prizes.videoAdGO.transform);
        prizes.videoAdLabel = World.Object("VideoLabel", prizes.videoAdGO.transform);
        prizes.videoAdCoinsInfo = World.Object("VideoCoins", prizes.videoAdGO.transform);
        prizes.videoAdCoinsLabel = World.Text("VideoCoinsLabel", prizes.videoAdGO.transform);
        gc.prizeButtonsPanel = prizes;

        ProgressPanel progress = World.Add<ProgressPanel>("Progress", t);
        // Five reward icons; the tests expect item 1 after the first level and item 4 at the top
        // level.
        progress.rewardIcons = new Sprite[5];
        for (int i = 0; i < 5; i++) progress.rewardIcons[i] = new Sprite { name = "Reward" + i };
        progress.rewardImage = World.Image("Reward", progress.transform);
        FillerBar bar = World.Add<FillerBar>("Bar", progress.transform);
        bar.gameObject.AddComponent<AudioSource>();
        bar.containerImage = World.Image("Container", bar.transform);
        bar.fillImage = World.Image("Fill", bar.transform);
        bar.valueLabel = World.Text("Value", bar.transform);
        progress.fillerBar = bar;
        progress.unlockedButton = World.Image("Unlocked", progress.transform).gameObject;
        gc.progressPanel = progress;

        NewItemPanel item = World.Add<NewItemPanel>("NewItem", t);
        item.bkgImage = World.Image("Bkg", item.transform);
        item.playerUI = PrizeParts.Face("Player", item.transform);
        item.playerUIBlink = World.Add<PlayerUIBlink>("Blink", item.transform);
        item.playerUIBlink.faceImage = item.playerUI.faceImage;
        item.animator = World.Animator("Anim", item.transform);
        item.audioSource = item.gameObject.AddComponent<AudioSource>();
        gc.newItemPanel = item;

        // Kept as a prefab for the screen to spawn, not as a child of the canvas.
        gc.coinsNotification = PrizeParts.CoinsNotification();
        gc.coinsIcon = World.Object("CoinsIcon", t);
        gc.coinsIcon.transform.localPosition = new Vector3(400f, 900f, 0f);
        Text coins = World.Text("Coins", t);
        // The coins label rolls toward new totals, so tests wait before reading it.
        coins.gameObject.AddComponent<ValueAnimLabel>();
        gc.coinsLabel = coins.gameObject;
        Text score = World.Text("Score", t);
        score.gameObject.AddComponent<CustomOutline>();
        gc.scoreLabel = score.gameObject;
        gc.separatorTop = World.Image("Top", t);
        gc.separatorMiddle = World.Image("Middle", t);
        gc.separatorBottom = World.Image("Bottom", t);
        gc.playerButtonUI = PrizeParts.Face("PlayerButton", t);
        screen = gc;
    }

    /// <summary>A game just ended with this score (already added to the level, as the duel does); the duel's
    /// scene is replaced by the game-over screen.</summary>
    internal static GameOverCanvasController Open(int score, int numGames, string from = "MainScreen")
    {
        Host.Scenes["GameOverScreen"] = BuildGameOver;
        // The score is added before the scene opens, so the progress bar already includes it.
        Profile.AddScore(score);
        GameController.Controller.score = score;
        // Deaths appear in the share text, e.g. "beating 3 cowboys".
        GameController.Controller.deaths = 3;
        GameController.Controller.numGames = numGames;
        // The load completes within this call plus one frame; the assert fails at once if the
        // builder never ran.
        SceneController.Controller.ReplaceScene(SceneType.GameOver, SceneManager.GetSceneByName(from));
        Host.Frame(1f / 60f);
        Assert.True(SceneManager.GetSceneByName("GameOverScreen").isLoaded);
        return screen;
    }

    /// <summary>
    /// Paths start below the canvas itself, e.g. "Progress/Bar/Value".
    /// </summary>
    static T Part<T>(string path) where T : Component => screen.transform.Find(path).GetComponent<T>();
    static bool Active(string path) => screen.transform.Find(path).gameObject.activeInHierarchy;
    static string Label(string path) => Part<Text>(path).text;
    /// <summary>
    /// Returns the change in coins once the count first differs from its start, waiting up to 3 s;
    /// a prize that never lands fails the test.
    /// </summary>
    static int CoinsLanding() { int before = Profile.GetCoins(); PrizeParts.RunUntil(() => Profile.GetCoins() != before, 3f); return Profile.GetCoins() - before; }

    /// <summary>
    /// ago is in milliseconds, the unit of the online time it is subtracted from; 7 * 3600 * 1000
    /// puts the last gift 7 hours back.
    /// </summary>
    static void SetGiftFromCloud(double ago)
    {
        double now = TimeCheatingDetector.GetOnlineTime("pool.ntp.org");
        NPBinding.CloudServices.ChangeFromAnotherDevice(new Dictionary<string, object> { { Gift, now - ago } });
    }

    [Fact]
    public void EvenGameFillsBarToUnlockAndPaysVideoPrize()
    {
        World.BootReturning();
        // 300 earlier plus this game's 350 makes 650: the bar opens at "300 / 500", then unlocks
        // item 1 and carries 150 into the next level of 1000.
        Profile.AddScore(300);
        GameOverCanvasController gc = Open(350, 2);
        int character = Profile.GetCurrentCharacter();

        Assert.Equal("350", Label("Score"));
        Assert.Equal(Profile.GetCharacterTextColor(character), Part<CustomOutline>("Score").effectColor);
        Assert.Equal(Profile.GetCharacterSecondColor(character), gc.separatorMiddle.color);
        // Two games is even and non-zero, so exactly one interstitial shows.
        Assert.Single(InterstitialAd.shown);
        Assert.Equal(FacesManager.Manager.SpriteFace(character), gc.playerButtonUI.faceImage.sprite);
        Assert.Equal("300 / 500 to Unlock", Label("Progress/Bar/Value"));
        // Coins still needed for a wheel spin: 200 with none held, and 1 with 199 in the wheel
        // test.
        Assert.Equal("200", gc.prizeButtonsPanel.wheelPrizeCoinsToLabel.text);
        Assert.False(Active("Prizes/WheelButton"));
        Assert.True(Active("Prizes/Video") && !Active("Prizes/Gift"));

        // At 0.4 s the bar still shows the old level; by 2.4 s it has filled, shown the new-item
        // panel and changed the current item.
        Host.Run(0.4f);
        Assert.Equal("300 / 500 to Unlock", Label("Progress/Bar/Value"));
        Host.Run(2f);
        Assert.Equal("NewItemPanel_Show", gc.newItemPanel.animator.currentState);
        Assert.Equal(FacesManager.Manager.SpriteItem(1), gc.newItemPanel.playerUI.itemImage.sprite);
        Assert.Equal(1, Profile.GetCurrentItem());
        Assert.Equal("150 / 1000 to Unlock", Label("Progress/Bar/Value"));

        // Coins stay at zero until the flying coins land, even though the label already shows the
        // reward.
        gc.SelectVideoAdButton();
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shown);
        int earned = int.Parse(gc.prizeButtonsPanel.videoAdCoinsLabel.text);
        Assert.InRange(earned, 50, 79);
        Assert.Equal(0, Profile.GetCoins());
        Assert.Equal(earned, CoinsLanding());
        Assert.False(Active("Prizes/Video/VideoButton"));
        Assert.True(Active("Prizes/Video/VideoCoins"));
        Host.Run(1f);
        Assert.Equal(earned.ToString(), Label("Coins"));
    }

    [Fact]
    public void OddGameOpensFreeGiftAndCountsDownEightHours()
    {
        World.BootReturning();
        // One game is odd, so there is no interstitial, and the gift replaces the video prize.
        GameOverCanvasController gc = Open(100, 1);
        Assert.Empty(InterstitialAd.shown);
        Assert.True(Active("Prizes/Gift") && !Active("Prizes/Video"));
        Host.Frame(1f / 60f);
        Assert.True(Active("Prizes/Gift/GiftButton"));

        // Claiming stores one timestamp in the profile, in ObscuredPrefs and in cloud storage, and
        // starts an 8 hour countdown.
        gc.SelectFreeGiftButton();
        Host.Frame(1f / 60f);
        double stamp = Profile.GetGiftTimestamp();
        Assert.True(stamp > 0);
        Assert.Equal(stamp, ObscuredPrefs.GetDouble(Gift));
        Assert.Equal(stamp, NPBinding.CloudServices.GetDouble(Gift));
        Assert.False(Active("Prizes/Gift/GiftButton"));
        Assert.Equal("7:59:59 to FREE Gift", Label("Prizes/Gift/GiftTime"));

        Assert.InRange(CoinsLanding(), 50, 79);
        // Waiting for the coins plus this second moves the countdown by two to four seconds, hence
        // 56 to 58.
        Host.Run(1f);
        Assert.Matches(new Regex(@"^7:59:5[6-8] to FREE Gift$"), Label("Prizes/Gift/GiftTime"));
        Assert.False(Active("Prizes/Gift/GiftButton"));
    }

    [Fact]
    public void InterstitialOnlyOnEvenNonZeroCountsWithoutAdRemoval()
    {
        // 0 is even yet shows nothing, 3 is odd, and only 4 shows one.
        foreach (int games in new[] { 0, 3, 4 })
        {
            World.BootReturning();
            Open(10, games);
            Assert.Equal(games == 4 ? 1 : 0, InterstitialAd.shown.Count);
        }
        World.BootReturning();
        Profile.UserRemoveAds();
        Open(10, 4);
        Assert.Empty(InterstitialAd.shown);
    }

    [Fact]
    public void ProgressHidesAtTopLevel()
    {
        // A game crossing into the top level (4000 + 300) still fills the bar and chooses item 4.
        World.BootReturning();
        Profile.AddScore(4000);
        GameOverCanvasController gc = Open(300, 1);
        Assert.True(Active("Progress"));
        Host.Run(3f);
        Assert.Equal(FacesManager.Manager.SpriteItem(4), gc.newItemPanel.playerUI.itemImage.sprite);
        Assert.Equal(4, Profile.GetCurrentItem());
        Assert.False(Active("Progress"));

        World.BootReturning();
        // The same 4300 total, reached from 4200 instead of 4000, hides progress as soon as the
        // screen opens.
        Profile.AddScore(4200);
        Open(100, 1);
        Assert.False(Active("Progress"));
    }

    [Fact]
    public void WheelButtonNeedsSpinCostAndRefreshesWhenSceneOverItUnloads()
    {
        World.BootReturning();
        Profile.AddCoins(199);
        GameOverCanvasController gc = Open(10, 1);
        Assert.False(Active("Prizes/WheelButton"));
        Assert.True(Active("Prizes/CoinsTo"));
        Assert.Equal("1", gc.prizeButtonsPanel.wheelPrizeCoinsToLabel.text);

        Host.Run(2f);
        // The player screen opens over the game-over screen, which plays its hide state.
        gc.SelectPlayerButton();
        Host.Run(1f);
        Assert.True(SceneManager.GetSceneByName("PlayerScreen").isLoaded);
        Assert.Equal("GameOver_Hide", gc.animator.currentState);
        // The coin is added while the screen is covered; only unloading the player screen makes
        // the panel recheck, showing the wheel button and rolling the coins to 200.
        Profile.AddCoins(1);
        SceneController.Controller.UnloadScene(SceneManager.GetSceneByName("PlayerScreen"), 0f);
        Host.Run(0.1f);
        Assert.True(Active("Prizes/WheelButton") && Active("Prizes/WheelInfo"));
        Assert.False(Active("Prizes/CoinsTo"));
        Assert.Equal("200", Label("Coins"));
        Assert.Equal("GameOver_Show", gc.animator.currentState);
    }

    [Fact]
    public void SecondPrizeIsVideoOnlyOnEvenGamesWithAdReady()
    {
        World.BootReturning();
        GameOverCanvasController gc = Open(10, 2);
        Assert.True(Active("Prizes/Video"));
        // With no ad ready, Manage swaps the video for the gift, and pressing the video button
        // only raises an alert.
        Advertisement.ready = false;
        gc.prizeButtonsPanel.Manage();
        Assert.True(Active("Prizes/Gift") && !Active("Prizes/Video"));
        gc.SelectVideoAdButton();
        Assert.Single(NPBinding.UI.alerts);
        Assert.Empty(Advertisement.shown);

        Advertisement.ready = true;
        GameController.Controller.numGames = 3;
        gc.prizeButtonsPanel.Manage();
        Assert.True(Active("Prizes/Gift") && !Active("Prizes/Video"));

        // Four games and a ready ad bring the video back; once it is claimed, an odd count of 5
        // keeps showing the earned coins instead of switching to the gift.
        GameController.Controller.numGames = 4;
        gc.prizeButtonsPanel.Manage();
        gc.SelectVideoAdButton();
        int earned = int.Parse(gc.prizeButtonsPanel.videoAdCoinsLabel.text);
        GameController.Controller.numGames = 5;
        gc.prizeButtonsPanel.Manage();
        Assert.True(Active("Prizes/Video/VideoCoins") && !Active("Prizes/Video/VideoButton"));
        Assert.Equal(earned.ToString(), gc.prizeButtonsPanel.videoAdCoinsLabel.text);
    }

    [Fact]
    public void GiftWaitsEightHoursFromTheLastOne()
    {
        World.BootReturning();
        // The last gift was 7 hours ago, so about one hour of waiting remains.
        SetGiftFromCloud(7 * 3600 * 1000.0);
        GameOverCanvasController gc = Open(10, 1);
        Host.Frame(1f / 60f);
        Assert.False(Active("Prizes/Gift/GiftButton"));
        Assert.Matches(new Regex(@"^0:59:5\d to FREE Gift$"), Label("Prizes/Gift/GiftTime"));

        World.BootReturning();
        // One second past 8 hours, the button is active and the countdown is hidden.
        SetGiftFromCloud(8 * 3600 * 1000.0 + 1000);
        Open(10, 1);
        Host.Frame(1f / 60f);
        Assert.True(Active("Prizes/Gift/GiftButton"));
        Assert.False(Active("Prizes/Gift/GiftTime"));
    }

    [Fact]
    public void TimeServerFailureAlertsAndGivesNoGift()
    {
        World.BootReturning();
        GameOverCanvasController gc = Open(10, 1);
        Host.Frame(1f / 60f);
        // With the online time lookup failing, claiming raises an alert and saves no timestamp and
        // no coins.
        TimeCheatingDetector.failing = true;
        gc.SelectFreeGiftButton();
        Host.Run(2f);
        Assert.Single(NPBinding.UI.alerts);
        Assert.Equal(0, Profile.GetGiftTimestamp());
        Assert.Equal(0, Profile.GetCoins());

        // Rechecking while the lookup still fails shows the waiting text and keeps the button off.
        gc.prizeButtonsPanel.Manage();
        Host.Run(0.5f);
        Assert.Equal("checking for gift...", Label("Prizes/Gift/GiftTime"));
        Assert.False(Active("Prizes/Gift/GiftButton"));
    }

    [Fact]
    public void ButtonsOpenScenesOverOrInsteadOfTheScreen()
    {
        World.BootReturning();
        GameOverCanvasController gc = Open(10, 1);
        Host.Run(2f);
        // Versus, progress and wheel open scenes on top; unloading each one returns to the
        // game-over screen, which is still loaded.
        gc.SelectVersusButton();
        Host.Run(1f);
        Assert.True(SceneManager.GetSceneByName("VersusGameplayScreen").isLoaded);
        SceneController.Controller.UnloadScene(SceneManager.GetSceneByName("VersusGameplayScreen"), 0f);
        Host.Run(1f);
        gc.SelectProgressButton();
        Host.Run(1f);
        Assert.True(SceneManager.GetSceneByName("PlayerScreen").isLoaded);
        SceneController.Controller.UnloadScene(SceneManager.GetSceneByName("PlayerScreen"), 0f);
        Host.Run(1f);
        gc.SelectWheelPrizeButton();
        Host.Run(1f);
        Assert.True(SceneManager.GetSceneByName("PrizeScreen").isLoaded);
        SceneController.Controller.UnloadScene(SceneManager.GetSceneByName("PrizeScreen"), 0f);
        Host.Run(1f);
        Assert.True(SceneManager.GetSceneByName("GameOverScreen").isLoaded);

        // Play replaces the game-over screen rather than covering it.
        gc.SelectPlayButton();
        Host.Run(1f);
        Assert.True(SceneManager.GetSceneByName("GameplayScreen").isLoaded);
        Assert.False(SceneManager.GetSceneByName("GameOverScreen").isLoaded);
    }

    [Fact]
    public void LeaderboardNeedsSignInAndShareTellsTheLastGame()
    {
        // The first leaderboard press only alerts and leaves the local user signed in; the second
        // press shows the leaderboards.
        World.Boot();
        GameOverCanvasController gc = Open(120, 1, "TutorialScreen");
        gc.SelectLeaderboardButton();
        Assert.Single(NPBinding.UI.alerts);
        Assert.Empty(NPBinding.GameServices.leaderboardsShown);
        Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
        gc.SelectLeaderboardButton();
        Assert.Single(NPBinding.GameServices.leaderboardsShown);

        gc.SelectShareButton();
        ShareSheet sheet = (ShareSheet)NPBinding.Sharing.lastShown;
        // Built from the score of 120 and the 3 deaths set in Open.
        Assert.Equal("I just scored 120 beating 3 cowboys in #DueLito", sheet.Text);
        Assert.StartsWith("https://", sheet.URL);
    }
}

/// <summary>Interstitial and rewarded video ads.</summary>
public class AdsTests
{
    /// <summary>
    /// The music player's AudioSource, paused while an interstitial is up.
    /// </summary>
    static AudioSource Music => SceneController.Controller.musicManager.audioSource.AudioSource;

    [Fact]
    public void InterstitialPausesMusicAndReloadsOnClose()
    {
        World.BootReturning();
        // Music pauses during the ad and resumes a frame later once it closes; a second
        // interstitial then shows, so one was loaded again.
        AdsController.Controller.ShowInterstitial();
        Assert.Single(InterstitialAd.shown);
        Assert.True(Music.isPaused);
        Host.Frame(1f / 60f);
        Assert.True(Music.isPlaying);

        AdsController.Controller.ShowInterstitial();
        Assert.Equal(2, InterstitialAd.shown.Count);
        // With no interstitial ready, showing does nothing and the music keeps playing.
        InterstitialAd.ready = false;
        Host.Frame(1f / 60f);
        AdsController.Controller.ShowInterstitial();
        Assert.Equal(2, InterstitialAd.shown.Count);
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void RewardOnlyWhenVideoFinished()
    {
        World.BootReturning();
        List<bool> rewards = new List<bool>();
        // Each rewarded-video result is reported as a bool, true for a finished video.
        AdsController.Controller.AdsController_UserVideoRewarded += rewards.Add;
        AdsController.Controller.ShowRewardedVideo();
        Assert.Equal(new[] { true }, rewards);

        // With no video ready, nothing is shown and no result is reported.
        Advertisement.ready = false;
        Assert.False(AdsController.Controller.HasVideoAd());
        AdsController.Controller.ShowRewardedVideo();
        Assert.Single(rewards);

        // The result callback the ads SDK calls when a video is skipped or fails.
        var result = typeof(AdsController).GetMethod("HandleShowResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // A skip reports false without an alert; a failure reports false and raises one alert.
        result.Invoke(AdsController.Controller, new object[] { ShowResult.Skipped });
        Assert.Empty(NPBinding.UI.alerts);
        result.Invoke(AdsController.Controller, new object[] { ShowResult.Failed });
        Assert.Equal(new[] { true, false, false }, rewards);
        Assert.Single(NPBinding.UI.alerts);
    }
}
