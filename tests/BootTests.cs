/*
 * Checks both boot paths. A new player lands on TutorialScreen with the SecondMusic track, a 60
 * fps target, a PlayerPrefs.json under Host.DataPath and a first-time profile. A returning player
 * lands on MainScreen alone with MainTheme.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Start and first scene.</summary>
public class BootTests
{
    static string Song() => SceneController.Controller.musicManager.audioSource.AudioSource.clip.name;

    [Fact]
    public void NewPlayerGetsSavedProfileAndTutorial()
    {
        World.Boot();

        Assert.True(SceneManager.GetSceneByName("TutorialScreen").isLoaded);
        Assert.Equal("SecondMusic", Song());
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Host.DataPath, "PlayerPrefs.json")));
        Assert.True(PlayerInfoController.Controller.IsFirstTime());
    }

    [Fact]
    public void ReturningPlayerGetsMainSceneAndMainTheme()
    {
        World.BootReturning();

        Assert.True(SceneManager.GetSceneByName("MainScreen").isLoaded);
        Assert.False(SceneManager.GetSceneByName("TutorialScreen").isLoaded);
        Assert.Equal("MainTheme", Song());
    }
}
