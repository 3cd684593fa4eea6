using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using State = GameplayController.GameState;

/// <summary>J7: the solo duel, from GameplayController.Start to the game-over scene, and its rules.</summary>
public class DuelTests
{
    static void RunUntil(Func<bool> done, float max = 30f)
    {
        for (int i = 0; i < max * 60 && !done(); i++) Host.Frame(1f / 60f);
        Assert.True(done());
    }

    static CircleBoxType Next(GameplayController g) => g.matchGame.CurrentMatchRound().circles[g.matchGame.playerInfo.data.index];

    static void Tap(GameplayController g, CircleBoxType type)
    {
        switch (type)
        {
            case CircleBoxType.A: g.SelectAButton(); break;
            case CircleBoxType.B: g.SelectBButton(); break;
            case CircleBoxType.X: g.SelectXButton(); break;
            default: g.SelectYButton(); break;
        }
    }

    static CircleBoxType Wrong(GameplayController g) => (CircleBoxType)(((int)Next(g) + 1) % 4);

    /// <summary>Waits for Go, taps wrong circles first, then every right one a gap apart.</summary>
    static void Win(GameplayController g, float gap = 0.1f, int wrong = 0)
    {
        RunUntil(() => g.gameState == State.Running);
        for (int i = 0; i < wrong; i++) Tap(g, Wrong(g));
        while (!g.matchGame.IsPlayerFinish(Player.Type.Player)) { Host.Run(gap); Tap(g, Next(g)); }
        PlayOut(g);
    }

    static void PlayOut(GameplayController g)
    {
        RunUntil(() => g.gameState == State.Running);
        RunUntil(() => g.gameState >= State.NextRound);
    }

    static int Count(Transform t, string name) => Enumerable.Range(0, t.childCount).Count(i => t.GetChild(i).gameObject.name == name);

    static int Best(string board) => (int)NPBinding.GameServices.bestScores[board];

    [Fact]
    public void SoloDuelWinLossContinueWithCoinsThenGameOver()
    {
        DuelScene s = DuelScene.Open(4, coins: 100);
        GameplayController g = s.game;
        PlayerInfo bot = g.matchGame.enemyInfo;
        Assert.Equal(State.Starting, g.gameState);
        Assert.Equal("ShowEnemyPanel_Show", s.poster.currentState);
        Assert.Contains(bot.displayName.Length, new[] { 4, 6, 8 });
        Assert.Equal(bot.deaths.ToString("0000"), s.canvas.enemyValue.text);
        Assert.Single(g.placeController.places, p => p.activeSelf);

        var shown = new List<string>();
        Text countdown = s.circles.countdownText.GetComponent<Text>();
        RunUntil(() => { if (!shown.Contains(countdown.text)) shown.Add(countdown.text); return g.gameState == State.Running; });
        Assert.Equal(new[] { "3", "2", "1", "Go!" }, shown);
        Assert.Equal("Go", s.circles.GetComponent<AudioSource>().clip.name);
        Assert.Equal(4, s.circles.GetComponent<AudioSource>().playCount);
        Transform panel = s.circles.circlesContainerPanel.transform.GetChild(0);
        Assert.Equal(g.matchGame.CurrentMatchRound().circles.Select(c => c.ToString()),
            Enumerable.Range(0, 8).Select(i => panel.Find("Box" + i).Find("Letter").GetComponent<Text>().text));

        // A wrong tap: penalty text, a fail, no advance. Then eight right taps 0.1 s apart.
        Tap(g, Wrong(g));
        Assert.Equal((1, 0), (g.matchGame.playerInfo.data.fails, g.matchGame.playerInfo.data.index));
        Assert.Equal("+0.1", s.canvas.transform.Find("FailScore").GetComponent<FailScoreManager>().failScoreText.text);
        while (!g.matchGame.IsPlayerFinish(Player.Type.Player)) { Host.Run(0.1f); Tap(g, Next(g)); }
        Assert.Equal(5f + (8 + g.matchGame.enemyInfo.data.index) * 0.078125f, s.camera.orthographicSize, 4);
        Assert.Equal(8 + g.matchGame.enemyInfo.data.index, Count(s.canvas.transform, "Burst"));
        RunUntil(() => g.gameState == State.Ending);
        Assert.Equal(8, g.matchGame.enemyInfo.data.index);
        Assert.Matches(@"^5\.0\d\d$", s.circles.timeScoreText.GetComponent<Text>().text);
        RunUntil(() => g.gameState == State.NextGame);
        Assert.Equal(5f, s.camera.orthographicSize);
        Assert.Equal("Player_Shot_Anim", g.playerStateManager.GetComponent<Animator>().currentState);
        Assert.False(g.enemyGO.activeSelf);
        Assert.Equal("GREAT", s.result.resultLabel.text);
        Assert.Equal(1, PlayerInfoController.Controller.GetPlayerInfo().deaths);
        Assert.Equal(100, PlayerInfoController.Controller.GetCoins());
        RunUntil(() => PlayerInfoController.Controller.GetCoins() != 100, 1.9f);
        Assert.Equal((112, State.NextGame), (PlayerInfoController.Controller.GetCoins(), g.gameState));

        // Next game with a new bot: lose it, take the continue for 50 coins, lose again.
        RunUntil(() => g.gameState == State.Starting);
        Assert.NotSame(bot, g.matchGame.enemyInfo);
        PlayOut(g);
        Assert.Equal(State.Continue, g.gameState);
        RunUntil(() => s.continuePanel.highscoreLabel.text != "", 3.1f);
        Assert.True(s.continuePanel.coinsButton.GetComponent<Button>().interactable);
        s.continuePanel.SelectCoinsButton();
        Assert.Equal((62, State.Starting), (PlayerInfoController.Controller.GetCoins(), g.gameState));
        PlayOut(g);
        Assert.Equal(State.GameOver, g.gameState);
        RunUntil(() => SceneManager.GetSceneByName("GameOverScreen").isLoaded, 6f);

        Assert.Equal(("62", "43"), (s.info.coinsLabel.GetComponent<Text>().text, s.info.scoreLabel.GetComponent<Text>().text));
        Assert.Equal(("43", "New Highscore"), (s.end.scorePanel.scoreLabel.text, s.end.scorePanel.scoreTitleLabel.text));
        Assert.Equal(43, PlayerInfoController.Controller.GetBestScore());
        Assert.Equal(43, PlayerInfoController.Controller.GetLevelScore());
        Assert.Equal((43, 1), (Best("leaderboard.score"), Best("leaderboard.deaths")));
        Assert.Equal((43, 1, 1), ((int)GameController.Controller.score, (int)GameController.Controller.deaths, (int)GameController.Controller.numGames));
        Assert.Equal(3, UnityEngine.Analytics.Analytics.events.Count(e => e.Key == "endDuel"));
        Host.Run(2f);
        Assert.False(SceneManager.GetSceneByName("GameplayScreen").isLoaded);
    }

    [Fact]
    public void WinsRateTheRoundRaiseTheMultiplierAndTheBotLevel()
    {
        DuelScene s = DuelScene.Open(2);
        GameplayController g = s.game;
        var seen = new List<(string, string, int)>();
        // Each game faster than the last, as the next bot learns the player's taps; two misses in the last.
        foreach (float gap in new[] { 0.3f, 0.2f, 0.1f, 0.05f })
        {
            Win(g, gap, wrong: gap < 0.1f ? 2 : 0);
            if (seen.Count == 2)
                Assert.Equal(("x1.5", "x1.5", "GameplaySoloInfoPanel_ShowMulti"), (s.result.multiplierLabel.text, s.info.multiplierLabel.text, s.info.animator.currentState));
            RunUntil(() => g.gameState == State.Starting);
            seen.Add((s.result.resultLabel.text, s.info.scoreLabel.GetComponent<Text>().text, World.Get<int>(g, "level")));
        }
        // Awards 27, 18, 44 x 1.5 and 35: the third perfect in a row raises the multiplier, the third win the level.
        Assert.Equal(new[] { ("PERFECT", "27", 0), ("PERFECT", "45", 0), ("PERFECT", "111", 1), ("GOOD", "146", 1) }, seen);
        Assert.True(s.result.strikeLabel.enabled);
        Assert.Equal("GameplaySoloInfoPanel_HideMulti", s.info.animator.currentState);
    }
}
