/*
 * Checks that the profile held by PlayerInfoController survives a restart. Each test changes
 * values, calls Restart to rebuild the game on the same data folder, and reads the values back.
 * The tests also check three more things: the saved file shows none of the plain key names, a
 * shorter stored character list is padded to the full roster, and reset and delete leave the
 * expected state behind.
 */
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player profile kept by PlayerInfoController across restarts.</summary>
public class ProfileTests
{
    /// <summary>
    /// Re-read on every use, so after Restart it returns the rebuilt controller.
    /// </summary>
    static PlayerInfoController P => PlayerInfoController.Controller;

    /// <summary>Quits and starts the game again on the same data folder.</summary>
    internal static void Restart()
    {
        // The folder is read before the reset and set again after it, so the rebuilt game loads
        // the prefs the first run saved.
        string folder = Host.DataPath;
        Host.Reset();
        Host.DataPath = folder;
        Boot.Build();
        Host.Run(0.1f);
    }

    [Fact]
    public void EverySavedValueIsReadBackAfterRestart()
    {
        World.Boot();
        // Coins: 500 + 120 - 20 = 600. The best score stays 300, because the lower 250 does not
        // replace it.
        P.SetCoins(500);
        P.AddCoins(120);
        P.RemoveCoins(20);
        P.SetBestScore(300);
        P.SetBestScore(250);
        P.UnlockCharacter(3);
        // The 700 points go to character 3, the current one. Item 2 for character 3 becomes the
        // current item, while item 4 for character 0 does not.
        P.SelectCharacter(3, 1);
        P.AddScore(700);
        P.SelectItem(3, 2);
        P.SelectItem(0, 4);
        P.AddDeath();
        P.AddDeath();
        P.AddWin();
        P.RemoveFirstTime();
        P.SaveSoundFXActive(false);
        P.SaveVibrationActive(false);
        P.UserRemoveAds();

        Restart();

        PlayerInfo info = P.GetPlayerInfo();
        Assert.Equal(600, P.GetCoins());
        Assert.Equal(300, P.GetBestScore());
        Assert.Equal(3, P.GetCurrentCharacter());
        Assert.Equal(2, P.GetCurrentItem());
        Assert.Equal(700, P.GetLevelScore());
        Assert.Equal(0, P.GetLevelScore(0));
        Assert.Equal(new List<int> { 0, 3 }, P.GetUnlockedCharacters());
        Assert.Equal(40, P.GetTotalCharacters());
        Assert.Equal(2, info.deaths);
        Assert.Equal(1, info.numWins);
        Assert.False(P.IsFirstTime());
        // Music was never switched off, so it is the only sound setting still true.
        Assert.Equal((false, true, false), (P.HasSFX(), P.HasMusic(), P.HasVibration()));
        Assert.True(P.HasRemoveAds());
        Assert.True(SceneManager.GetSceneByName("MainScreen").isLoaded);

        // Values are written through ObscuredPrefs, so none of these field names may appear in
        // clear text in the file.
        string onDisk = File.ReadAllText(Path.Combine(Host.DataPath, "PlayerPrefs.json"));
        foreach (string plain in new[] { "coins", "bestScore", "removeAds", "Items", "unlocked", "level" })
        {
            Assert.DoesNotContain(plain, onDisk);
        }
    }

    [Fact]
    public void ShorterStoredCharacterListIsPaddedToTheRoster()
    {
        World.Boot();
        var stored = new PlayerData.ListCharacterInfo
        {
            Items = new List<PlayerData.CharacterInfo> {
                new PlayerData.CharacterInfo(true, 0, 0),
                new PlayerData.CharacterInfo(true, 0, 900),
                new PlayerData.CharacterInfo(false, 0, 0)
            }
        };
        // A profile saved when the roster had three characters.
        ObscuredPrefs.SetString(PlayerData.Keys.Info.characters, JsonUtility.ToJson(stored));
        // The other mix of sound settings than the test above, so no two settings share a value in both.
        P.SaveMusicActive(false);
        P.SaveVibrationActive(false);

        Restart();

        List<PlayerData.CharacterInfo> characters = P.GetCharacters();
        // The three stored entries are kept and the rest are filled in: character 1 keeps its 900,
        // and character 39 starts at 0.
        Assert.Equal(PlayerData.Info.totalCharacters, characters.Count);
        Assert.Equal(900, P.GetLevelScore(1));
        Assert.Equal(new List<int> { 0, 1 }, P.GetUnlockedCharacters());
        Assert.Equal(0, characters[39].level);
        Assert.Equal((true, false, false), (P.HasSFX(), P.HasMusic(), P.HasVibration()));
    }

    [Fact]
    public void ResetGivesDefaultsAndDeleteClearsTheProfile()
    {
        World.Boot();
        P.AddCoins(90);
        P.UnlockCharacter(5);
        P.SelectCharacter(5, 3);
        P.RemoveFirstTime();
        P.SaveMusicActive(false);
        P.UserRemoveAds();

        // Reset leaves a first-time profile, so the restarted game opens the tutorial instead of
        // the main screen.
        P.ResetPlayerData();
        Restart();

        Assert.Equal(0, P.GetCoins());
        Assert.Equal(0, P.GetCurrentCharacter());
        Assert.Equal(0, P.GetCurrentItem());
        Assert.Equal(1, P.GetTotalUnlockedCharacters());
        Assert.True(P.IsFirstTime());
        Assert.Equal((true, true, true), (P.HasSFX(), P.HasMusic(), P.HasVibration()));
        Assert.False(P.HasRemoveAds());
        Assert.True(SceneManager.GetSceneByName("TutorialScreen").isLoaded);

        P.AddCoins(50);
        // Delete removes even the user id; the next start creates a new one, and coins are back at
        // 0.
        P.DeletePlayerData();
        Assert.False(ObscuredPrefs.HasKey(PlayerData.Keys.Info.userId));
        Restart();
        Assert.Equal(0, P.GetCoins());
        Assert.True(ObscuredPrefs.HasKey(PlayerData.Keys.Info.userId));

        // A profile starting where nothing listens for its load.
        World.Fresh();
        // After one frame with only the controller present, the profile is still in first-time
        // state.
        World.Add<PlayerInfoController>("Profile");
        Host.Frame(1f / 60f);
        Assert.True(P.IsFirstTime());
    }
}
