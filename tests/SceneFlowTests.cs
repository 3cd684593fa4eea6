/*
 * Drives SceneController through loads, unloads and replacements. It checks the scene stack, which
 * scenes are loaded over time, the background tables animations, and when input comes back on.
 * OnMainScreen gives each test the same start: a returning player on the main screen, an empty
 * builder for every scene type, and a cleared animation log. When both scenes have a background
 * the tables stay still. Moving between a scene with one and a scene without plays a show or hide
 * animation, which also sets the load or unload timing. The last test checks SceneInfo's name and
 * type mapping on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>SceneController's scene stack, background branches and input, and SceneInfo's mapping.</summary>
public class SceneFlowTests
{
    static SceneController Sc => SceneController.Controller;
    /// <summary>
    /// Reads the controller's private list of scene names; the last entry is the top of the stack.
    /// </summary>
    static List<string> Stack => World.Get<List<string>>(Sc, "sceneNames");
    /// <summary>
    /// Names of the background animations played, in order.
    /// </summary>
    static List<string> Played => Sc.backgroundAnimator.played;
    static Scene S(string name) => SceneManager.GetSceneByName(name);
    static bool Loaded(string name) => S(name).isLoaded;
    static bool InputOn => Sc.eventSystem.enabled;
    static string Song() => Sc.musicManager.audioSource.AudioSource.clip.name;

    /// <summary>A returning player on the main screen, input back on, every screen registered empty.</summary>
    static void OnMainScreen()
    {
        World.BootReturning();
        // One second lets the boot settle and input come back before the test begins.
        Host.Run(1f);
        foreach (SceneType type in Enum.GetValues(typeof(SceneType)))
        {
            Host.Scenes[SceneInfo.Name(type)] = () => { };
        }
        // Clears the animations played during boot, so tests compare only their own.
        Played.Clear();
    }

    [Fact]
    public void LoadOverThenUnloadBackKeepsStackAndInput()
    {
        OnMainScreen();
        SceneType? closing = null;
        Sc.SceneWillUnloaded += type => closing = type;

        // Both scenes have a background, so no tables animation plays. The name is pushed and
        // input goes off at once, the scene is loaded after one frame, and the music switches.
        Sc.LoadScene(SceneType.Player, S("MainScreen"));
        Assert.False(InputOn);
        Assert.Equal(new[] { "MainScreen", "PlayerScreen" }, Stack);
        Host.Frame(1f / 60f);
        Assert.True(Loaded("PlayerScreen"));
        Assert.True(Loaded("MainScreen"));
        Assert.Equal("SecondMusic", Song());
        // Input comes back between 0.45 s and 0.55 s after the load.
        Host.Run(0.45f);
        Assert.False(InputOn);
        Host.Run(0.1f);
        Assert.True(InputOn);

        // Unloading pops the stack, raises SceneWillUnloaded with the scene's type, and restores
        // the main theme at once. The scene itself goes after the 0.3 s delay, and input waits
        // about half a second more.
        Sc.UnloadScene(S("PlayerScreen"), 0.3f);
        Assert.Equal(SceneType.Player, closing);
        Assert.False(InputOn);
        Assert.Equal(new[] { "MainScreen" }, Stack);
        Assert.Equal("MainTheme", Song());
        Host.Run(0.25f);
        Assert.True(Loaded("PlayerScreen"));
        Host.Run(0.1f);
        Assert.False(Loaded("PlayerScreen"));
        Assert.True(Loaded("MainScreen"));
        Assert.False(InputOn);
        Host.Run(0.5f);
        Assert.True(InputOn);
        Assert.Empty(Played);
    }

    [Fact]
    public void BackgroundOnOneSideAnimatesLoadAndUnload()
    {
        OnMainScreen();

        // Main (background) -> gameplay (none): load, then hide the tables and make it active.
        Sc.LoadScene(SceneType.Gameplay, S("MainScreen"));
        Host.Frame(1f / 60f);
        // The hide animation plays after the load, and the new scene becomes the active one.
        Assert.Equal(new[] { "Tables_Hide_Anim" }, Played);
        Assert.Equal("GameplayScreen", SceneManager.GetActiveScene().name);

        // Gameplay (none) -> game over (background): show the tables, load when they are shown.
        Sc.LoadScene(SceneType.GameOver, S("GameplayScreen"));
        // The show animation plays first, and the load waits for it, landing between 0.45 s and
        // 0.55 s.
        Assert.Equal("Tables_Show_Anim", Played[1]);
        Host.Run(0.45f);
        Assert.False(Loaded("GameOverScreen"));
        Host.Run(0.1f);
        Assert.True(Loaded("GameOverScreen"));
        Assert.Equal(new[] { "MainScreen", "GameplayScreen", "GameOverScreen" }, Stack);

        // Back to gameplay: hide first; the animation length replaces the given delay.
        Sc.UnloadScene(S("GameOverScreen"), 5f);
        Assert.Equal("Tables_Hide_Anim", Played[2]);
        // Even though 5 s was given, the scene goes after about half a second.
        Host.Run(0.45f);
        Assert.True(Loaded("GameOverScreen"));
        Host.Run(0.1f);
        Assert.False(Loaded("GameOverScreen"));

        // Back to main: show the tables, then unload.
        Sc.UnloadScene(S("GameplayScreen"), 5f);
        Assert.Equal("Tables_Show_Anim", Played[3]);
        Host.Run(0.55f);
        Assert.False(Loaded("GameplayScreen"));
        Assert.Equal(new[] { "MainScreen" }, Stack);
        // Input returns about half a second after the last unload.
        Host.Run(0.5f);
        Assert.True(InputOn);
    }

    [Fact]
    public void ReplaceSwapsTheTopThroughEachBranch()
    {
        OnMainScreen();

        // Both with background: the new scene loads at once, the old one goes 1.5 s later.
        Sc.ReplaceScene(SceneType.Player, S("MainScreen"));
        // The top entry is replaced, not pushed, so the stack holds only the new scene.
        Assert.Equal(new[] { "PlayerScreen" }, Stack);
        // The old scene is unloaded between 1.4 s and 1.6 s.
        Host.Run(1.4f);
        Assert.True(Loaded("PlayerScreen"));
        Assert.True(Loaded("MainScreen"));
        Host.Run(0.2f);
        Assert.False(Loaded("MainScreen"));
        Assert.Empty(Played);

        // Background -> none: the old scene goes once the new one is in, tables hide.
        Sc.ReplaceScene(SceneType.Gameplay, S("PlayerScreen"));
        // Two frames: the old scene is gone by then and the new one is active.
        Host.Run(2f / 60f);
        Assert.False(Loaded("PlayerScreen"));
        Assert.Equal("GameplayScreen", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Tables_Hide_Anim" }, Played);

        // None -> background: tables show, then the load, and the old scene 1.5 s after.
        Sc.ReplaceScene(SceneType.GameOver, S("GameplayScreen"));
        Assert.Equal("Tables_Show_Anim", Played[1]);
        Host.Run(0.45f);
        Assert.False(Loaded("GameOverScreen"));
        Host.Run(0.1f);
        Assert.True(Loaded("GameOverScreen"));
        Assert.True(Loaded("GameplayScreen"));
        Host.Run(1.5f);
        Assert.False(Loaded("GameplayScreen"));
        Assert.Equal(new[] { "GameOverScreen" }, Stack);
    }

    [Fact]
    public void LoadWithBackgroundReplacesTheTopEntry()
    {
        OnMainScreen();
        Sc.LoadScene(SceneType.Player, S("MainScreen"));
        Host.Run(1f);

        // The stack's top entry is swapped for the new scene rather than a new entry pushed. The
        // tables show; about 0.5 s later the old scene is unloaded, the new one is in, and the
        // tables hide again.
        Sc.LoadSceneWithBkg(SceneType.Upgrade, S("PlayerScreen"));
        Assert.Equal(new[] { "MainScreen", "UpgradeScreen" }, Stack);
        Assert.Equal(new[] { "Tables_Show_Anim" }, Played);
        Host.Run(0.45f);
        Assert.True(Loaded("PlayerScreen"));
        Host.Run(0.1f);
        Assert.False(Loaded("PlayerScreen"));
        Assert.True(Loaded("UpgradeScreen"));
        Assert.Equal(new[] { "Tables_Show_Anim", "Tables_Hide_Anim" }, Played);
        Assert.False(InputOn);
        Host.Run(0.5f);
        Assert.True(InputOn);
    }

    [Fact]
    public void SceneInfoMapsNamesAndTypesBothWays()
    {
        // Every type maps to its own name, and that name maps back to it: 15 types in all. Unknown
        // or null names fall back to Main, and an unknown type gets an empty name.
        var names = new HashSet<string>();
        foreach (SceneType type in Enum.GetValues(typeof(SceneType)))
        {
            Assert.Equal(type, SceneInfo.Type(SceneInfo.Name(type)));
            Assert.True(names.Add(SceneInfo.Name(type)));
        }
        Assert.Equal(15, names.Count);
        Assert.Equal("PrizeScreen", SceneInfo.Name(SceneType.GetPrize));
        Assert.Equal(SceneType.GetPrize, SceneInfo.Type("PrizeScreen"));
        Assert.Equal(SceneType.Main, SceneInfo.Type("Nowhere"));
        Assert.Equal(SceneType.Main, SceneInfo.Type(null));
        Assert.Equal("", SceneInfo.Name((SceneType)99));

        // The three gameplay screens and unknown names report no background; the named screens
        // with one sample the other side.
        Assert.False(SceneInfo.HasBackground("GameplayScreen"));
        Assert.False(SceneInfo.HasBackground("VersusGameplayScreen"));
        Assert.False(SceneInfo.HasBackground("MultiGameplayScreen"));
        Assert.False(SceneInfo.HasBackground("Nowhere"));
        Assert.True(SceneInfo.HasBackground("PrizeScreen"));
        Assert.True(SceneInfo.HasBackground("LoadingScreen"));
    }
}
