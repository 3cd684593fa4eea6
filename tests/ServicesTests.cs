/*
 * Exercises cloud merging, game-service sign-in and leaderboards, share text and music playback
 * through the NPBinding objects and the Host clock the tests drive. Each test boots a world,
 * usually through BootReturning, then calls the game's controllers and checks what the bindings
 * recorded: cloud values, reported scores, shown leaderboards, alerts and the last share sheet.
 * Music tests step the host frame by frame and then read the clip, volume, pause state and play
 * count of the music manager's looping source. The static properties at the top are evaluated on
 * each access, so they follow whichever world the current test booted.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;
using CharacterInfo = PlayerData.CharacterInfo;

/// <summary>Cloud merge, sign-in and leaderboards, sharing, music and sound.</summary>
public class ServicesTests
{
    static PlayerInfoController Player => PlayerInfoController.Controller;
    static MusicManager Music => SceneController.Controller.musicManager;
    static AudioSource Source => Music.audioSource.AudioSource;
    /// <summary>
    /// Casts whatever the sharing binding showed last, so a sheet of another type makes this throw
    /// instead of returning null.
    /// </summary>
    static ShareSheet Sheet => (ShareSheet)NPBinding.Sharing.lastShown;

    static void Returning() => World.BootReturning();

    /// <summary>
    /// Advances one 1/60 s frame before reading, so the answer reflects that frame's updates; null
    /// means silence, which tests expect for scenes without music.
    /// </summary>
    static string Playing()
    {
        Host.Frame(1f / 60f);
        return Source.isPlaying ? Source.clip.name : null;
    }

    [Fact]
    public void CloudChangeFromAnotherDeviceKeepsHigherBestScoreAndWritesItBack()
    {
        // Local best 300 meets a remote 900, sent as a long because the cloud dictionary holds
        // whole numbers as long.
        Returning();
        Player.SetBestScore(300);

        NPBinding.CloudServices.ChangeFromAnotherDevice(new Dictionary<string, object> { ["bestScore"] = 900L });

        Assert.Equal(900, Player.GetBestScore());
        // The higher value is also written back to the cloud, still as a long.
        Assert.Equal(900L, NPBinding.CloudServices.values["bestScore"]);
        // Restart reloads the profile, so 900 must have been saved and not only held in memory.
        ProfileTests.Restart();
        Assert.Equal(900, Player.GetBestScore());
    }

    [Fact]
    public void CloudMergeTakesLargerCountersOrsFlagsAndUnlocksAndTakesCloudChoice()
    {
        Returning();
        // Local side: 120 coins, one death, one win, character 4 with item 3 and 700 points scored
        // while it is selected.
        Player.AddCoins(120);
        Player.AddDeath();
        Player.AddWin();
        Player.SelectCharacter(4, 3);
        Player.AddScore(700);
        var cloudCharacters = new List<CharacterInfo> { new CharacterInfo(false, 0, 50), new CharacterInfo(true, 10, 0) };

        // Counters merge by maximum: coins 120 beats 90, deaths 5 beats 1 and wins 1 beats 0.
        NPBinding.CloudServices.ChangeFromAnotherDevice(new Dictionary<string, object>
        {
            ["coins"] = 90L, ["deaths"] = 5L, ["numWins"] = 0L, ["giftTimestamp"] = 5000.5, ["firstTime"] = true,
            ["currentCharacter"] = 2L, ["currentItem"] = 0L, ["characters"] = cloudCharacters,
        });

        PlayerInfo info = Player.GetPlayerInfo();
        Assert.Equal((120, 5, 1, 5000.5, true), (info.coins, info.deaths, info.numWins, Player.GetGiftTimestamp(), Player.IsFirstTime()));
        // The choice of character and item is the cloud's (2, 0), even though locally 4 and 3 were
        // selected.
        Assert.Equal((2, 0), (Player.GetCurrentCharacter(), Player.GetCurrentItem()));
        List<CharacterInfo> merged = Player.GetCharacters();
        // The cloud sent only two characters, yet the merged list keeps the full character count.
        Assert.Equal(PlayerData.Info.totalCharacters, merged.Count);
        // Entry 0 is locked in the cloud but stays unlocked and takes the cloud's level 50; entry
        // 1 keeps the cloud's 10 coins.
        Assert.True(merged[0].unlocked && merged[0].level == 50);
        Assert.True(merged[1].unlocked && merged[1].coins == 10);
        // The 700 scored with character 4 selected shows as its level, here and in the cloud copy
        // below.
        Assert.Equal(700, merged[4].level);

        // The merged result is written back to the cloud with longs for counters and a double for
        // the timestamp.
        Dictionary<string, object> cloud = NPBinding.CloudServices.values;
        Assert.Equal((120L, 5L, 1L, 5000.5, true), ((long)cloud["coins"], (long)cloud["deaths"], (long)cloud["numWins"], (double)cloud["giftTimestamp"], (bool)cloud["firstTime"]));
        Assert.Equal(700, ((IList<CharacterInfo>)cloud["characters"])[4].level);
    }

    [Fact]
    public void SignInSavesUserWithPlatformSuffixAndScoresGoToSettingsLeaderboards()
    {
        World.Boot();
        // A plain boot starts signed out, so the sign-in below is what sets the user.
        Assert.False(NPBinding.GameServices.LocalUser.IsAuthenticated);

        // The saved user id is the identifier plus "-AND", and the same string is stored in
        // obscured prefs.
        GameController.Controller.ManageGameServices();

        LocalUser user = NPBinding.GameServices.LocalUser;
        PlayerInfo info = Player.GetPlayerInfo();
        Assert.Equal((user.Alias, user.Identifier + "-AND"), (info.displayName, info.userId));
        Assert.Equal(info.userId, ObscuredPrefs.GetString("userId"));

        ScoreController.Controller.ReportScore(120);
        ScoreController.Controller.ReportDeaths(7);
        ScoreController.Controller.ShowLeaderboardUI();
        GameController.Controller.ShowGameServicesAlert();

        // Scores and deaths go to separate leaderboard ids; opening the leaderboard UI shows only
        // the score board.
        Assert.Equal(120L, NPBinding.GameServices.bestScores["leaderboard.score"]);
        Assert.Equal(7L, NPBinding.GameServices.bestScores["leaderboard.deaths"]);
        Assert.Equal(new[] { "leaderboard.score" }, NPBinding.GameServices.leaderboardsShown);
        // Checks the first alert recorded, so no other alert may come earlier in this test.
        Assert.Equal("You need to be login in GooglePlay", NPBinding.UI.alerts[0].message);
    }

    [Fact]
    public void MenuShareSheetTellsDeathsAndBestScore()
    {
        // Two deaths become "2 cowboys", and 450 is the high score in the shared text.
        MenuTests.Menu menu = MenuTests.OpenMenu();
        Player.AddDeath();
        Player.AddDeath();
        Player.SetBestScore(450);

        menu.main.SelectShare();

        Assert.Equal("I beat 2 cowboys in #DueLito - My HighScore: 450", Sheet.Text);
        // Only the store-link prefix is checked; the app id that follows is not.
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Sheet.URL);
    }

    [Fact]
    public void GameOverAndShareManagerShareTheLastGame()
    {
        Returning();
        // Score and deaths are set on the controller directly; the game-over text uses these
        // last-game values.
        GameController.Controller.score = 340;
        GameController.Controller.deaths = 12;
        GameObject gameOver = World.Object("GameOverCanvas");
        // Made inactive before the component is added, so in Unity it gets no Awake or Start; the
        // share button is then called directly.
        gameOver.SetActive(false);

        gameOver.AddComponent<GameOverCanvasController>().SelectShareButton();
        Assert.Equal("I just scored 340 beating 12 cowboys in #DueLito", Sheet.Text);
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Sheet.URL);

        // ShareManager has its own wording and uses its urlGame constant as the link, not the
        // store URL.
        World.Add<ShareManager>("ShareManager").SelectFacebookShare();
        Assert.Equal("I just got 340 points in #PortalTrap! Can you beat my score? #SampleStudio", Sheet.Text);
        Assert.Equal(ShareManager.urlGame, Sheet.URL);
    }

    [Fact]
    public void SameSongIsNotRestartedAndAnotherSongReplacesIt()
    {
        Returning();
        LoopAudioSource mainTheme = Music.audioSource;
        int plays = Source.playCount;

        // Credits uses the song already playing, so the same loop source is kept and the play
        // count does not change.
        Music.PlaySong(SceneType.Credits);
        Assert.Same(mainTheme, Music.audioSource);
        Assert.Equal(plays, Source.playCount);

        // The Player scene switches to the second track, which is at 0.6 volume right after it
        // starts.
        Music.PlaySong(SceneType.Player);
        Assert.Equal("SecondMusic", Playing());
        Assert.Equal(0.6f, Source.volume);
    }

    [Fact]
    public void EverySceneTypeGetsItsSong()
    {
        Returning();
        foreach (SceneType type in Enum.GetValues<SceneType>())
        {
            Music.PlaySong(type);
            // Loading and the three gameplay types have no music, four other scene types use
            // SecondMusic and every other type uses MainTheme.
            string expected = type switch
            {
                SceneType.Loading or SceneType.Gameplay or SceneType.MultiGameplay or SceneType.VersusGameplay => null,
                SceneType.Tutorial or SceneType.Player or SceneType.Upgrade or SceneType.GetPrize => "SecondMusic",
                _ => "MainTheme",
            };
            Assert.Equal(expected, Playing());
        }
    }

    [Fact]
    public void MusicOffStopsAndKeepsScenesSilentOnPlaysTheCurrentSongAgain()
    {
        Returning();
        // Switching music off stops playback at once.
        Player.SaveMusicActive(false);
        Assert.Null(Playing());

        // While music is off, a scene request starts nothing.
        Music.PlaySong(SceneType.Player);
        Assert.Null(Playing());

        // Switching music back on plays the song of the last requested scene, here SecondMusic for
        // Player.
        Player.SaveMusicActive(true);
        Assert.Equal("SecondMusic", Playing());
        int plays = Source.playCount;
        // Switching sound effects off leaves the music alone: the play count is unchanged.
        Player.SaveSoundFXActive(false);
        Assert.Equal(plays, Source.playCount);
    }

    [Fact]
    public void PauseAndResumeActOnlyWhileMusicIsOn()
    {
        Returning();
        int plays = Source.playCount;
        SceneController.Controller.PauseMusic();
        Assert.False(Source.isPlaying);
        SceneController.Controller.ResumeMusic();
        Assert.True(Source.isPlaying);
        // Resume continues the paused playback instead of starting it again, so the play count
        // stays the same.
        Assert.Equal(plays, Source.playCount);

        SceneController.Controller.PauseMusic();
        // With music switched off while paused, resume keeps the source silent.
        Player.SaveMusicActive(false);
        SceneController.Controller.ResumeMusic();
        Assert.False(Source.isPlaying);
    }

    [Fact]
    public void LoopSourceEasesToANewTargetAndStopsOnceSilent()
    {
        Returning();
        LoopAudioSource loop = Music.audioSource;

        // Play with a target of 0.2 does not jump from 0.6; after one second the volume lies
        // between 0.3 and 0.4.
        loop.Play(0.2f);
        Assert.Equal(0.6f, Source.volume);
        Host.Run(1f);
        Assert.InRange(Source.volume, 0.3f, 0.4f);

        // One frame after Stop, nothing is playing.
        loop.Stop();
        Assert.Null(Playing());
    }

    [Fact]
    public void FadeOutPausesAndRestoresVolumeFadeInRisesToIt()
    {
        Returning();
        AudioSource voice = World.Add<AudioSource>("Voice");
        voice.volume = 0.5f;
        voice.Play();

        // FadeOut over 0.5 s from 0.5: at 0.25 s the volume is between 0.2 and 0.3, about half.
        SceneController.Controller.StartCoroutine(AudioFadeScript.FadeOut(voice, 0.5f));
        Host.Run(0.25f);
        Assert.InRange(voice.volume, 0.2f, 0.3f);
        // Once the fade is done, the source is paused and its volume is back at 0.5, ready for the
        // fade-in.
        Host.Run(0.3f);
        Assert.True(voice.isPaused);
        Assert.Equal(0.5f, voice.volume);

        // FadeIn starts playback at once; 0.5 s later the volume is only 0.15 to 0.25, and after
        // 1.5 s in all it is back at 0.5.
        SceneController.Controller.StartCoroutine(AudioFadeScript.FadeIn(voice, 0.5f));
        Assert.True(voice.isPlaying);
        Host.Run(0.5f);
        Assert.InRange(voice.volume, 0.15f, 0.25f);
        Host.Run(1f);
        Assert.Equal(0.5f, voice.volume);
    }
}
