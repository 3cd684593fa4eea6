/*
 * Drives the solo duel through whole games and also tests its rules on their own. Scene tests open
 * a DuelScene and step 1/60 s frames through Host until GameplayController reaches a wanted state.
 * They tap by reading which circle the player needs next. Rule tests build MatchGame, EnemyBot and
 * ScoreResultPanel directly and feed them taps, times and fails. Several assertions hold exact
 * scores, coins and names, which rest on the fixed seed each test passes to DuelScene.Open or
 * World.Fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = GameplayController.GameState;

/// <summary>The solo duel, from GameplayController.Start to the game-over scene, and its rules.</summary>
public class DuelTests
{
    /// <summary>
    /// Checks the condition before each frame and stops as soon as it holds. A limit of max seconds
    /// allows max × 60 frames, so 1.9 s gives 114. The final Assert fails the test if the condition
    /// never came true.
    /// </summary>
    static void RunUntil(Func<bool> done, float max = 30f)
    {
        for (int i = 0; i < max * 60 && !done(); i++) Host.Frame(1f / 60f);
        Assert.True(done());
    }

    /// <summary>
    /// The circle the player must tap next: the current round's circle at the player's tap index,
    /// which a wrong tap leaves in place.
    /// </summary>
    static CircleBoxType Next(GameplayController g) => g.matchGame.CurrentMatchRound().circles[g.matchGame.playerInfo.data.index];

    static void Tap(GameplayController g, CircleBoxType type)
    {
        switch (type)
        {
            case CircleBoxType.A: g.SelectAButton(); break;
            case CircleBoxType.B: g.SelectBButton(); break;
            case CircleBoxType.X: g.SelectXButton(); break;
            // Any type other than A, B and X taps Y.
            default: g.SelectYButton(); break;
        }
    }

    /// <summary>
    /// Casts to int, adds one and wraps at 4, so an expected type numbered 3 becomes 0; this always
    /// gives a different circle for types numbered 0 to 3.
    /// </summary>
    static CircleBoxType Wrong(GameplayController g) => (CircleBoxType)(((int)Next(g) + 1) % 4);

    /// <summary>Waits for Go, taps wrong circles first, then every right one a gap apart.</summary>
    static void Win(GameplayController g, float gap = 0.1f, int wrong = 0)
    {
        RunUntil(() => g.gameState == State.Running);
        for (int i = 0; i < wrong; i++) Tap(g, Wrong(g));
        // Host.Run(gap) comes before each tap, so every right tap lands gap seconds after the
        // previous one.
        while (!g.matchGame.IsPlayerFinish(Player.Type.Player)) { Host.Run(gap); Tap(g, Next(g)); }
        PlayOut(g);
    }

    /// <summary>
    /// Waits for the round to run, then for any state from NextRound on, which depends on GameState
    /// values being ordered. Called with no taps, the player never finishes and the tests expect a
    /// loss.
    /// </summary>
    static void PlayOut(GameplayController g)
    {
        RunUntil(() => g.gameState == State.Running);
        RunUntil(() => g.gameState >= State.NextRound);
    }

    [Fact]
    public void SoloDuelWinLossContinueWithCoinsThenGameOver()
    {
        DuelScene s = DuelScene.Open(4, coins: 100);
        GameplayController g = s.game;
        PlayerInfo bot = g.matchGame.enemyInfo;
        Assert.Equal(State.Starting, g.gameState);
        Assert.Equal("ShowEnemyPanel_Show", s.poster.currentState);
        // Bot names come in lengths of 4, 6 or 8 characters.
        Assert.Contains(bot.displayName.Length, new[] { 4, 6, 8 });
        // The poster shows the bot's deaths padded to four digits, so 7 shows as 0007.
        Assert.Equal(bot.deaths.ToString("0000"), s.canvas.enemyValue.text);
        Assert.Single(g.placeController.places, p => p.activeSelf);

        var shown = new List<string>();
        Text countdown = s.circles.countdownText.GetComponent<Text>();
        // Records each new countdown text, in order, until the round runs.
        RunUntil(() => { if (!shown.Contains(countdown.text)) shown.Add(countdown.text); return g.gameState == State.Running; });
        Assert.Equal(new[] { "3", "2", "1", "Go!" }, shown);
        Assert.Equal("Go", s.circles.GetComponent<AudioSource>().clip.name);
        // One sound per countdown step: 3, 2, 1 and Go!.
        Assert.Equal(4, s.circles.GetComponent<AudioSource>().playCount);
        Transform panel = s.circles.circlesContainerPanel.transform.GetChild(0);
        Assert.Equal(g.matchGame.CurrentMatchRound().circles.Select(c => c.ToString()),
            Enumerable.Range(0, 8).Select(i => panel.Find("Box" + i).Find("Letter").GetComponent<Text>().text));

        // A wrong tap: penalty text, a fail, no advance. Then eight right taps 0.1 s apart.
        Tap(g, Wrong(g));
        // The wrong tap counts one fail and leaves the index at 0.
        Assert.Equal((1, 0), (g.matchGame.playerInfo.data.fails, g.matchGame.playerInfo.data.index));
        // The penalty text matches the 0.1 s per miss noted in the round-rule test below.
        Assert.Equal("+0.1", s.canvas.transform.Find("FailScore").GetComponent<FailScoreManager>().failScoreText.text);
        while (!g.matchGame.IsPlayerFinish(Player.Type.Player)) { Host.Run(0.1f); Tap(g, Next(g)); }
        // Every right tap, the bot's too, widens the camera a step and leaves a burst.
        int taps = 8 + g.matchGame.enemyInfo.data.index;
        // Each tap widens the orthographic size by 0.078125 from 5. For example, 8 player taps and
        // 5 bot taps give 5 + 13 × 0.078125 = 6.015625, checked to 4 decimals.
        Assert.Equal(5f + taps * 0.078125f, s.camera.orthographicSize, 4);
        Assert.Equal(taps, Enumerable.Range(0, s.canvas.transform.childCount).Count(i => s.canvas.transform.GetChild(i).gameObject.name == "Burst"));
        RunUntil(() => g.gameState == State.Ending);
        // By Ending the bot has also made all 8 taps.
        Assert.Equal(8, g.matchGame.enemyInfo.data.index);
        Assert.Matches(@"^5\.0\d\d$", s.circles.timeScoreText.GetComponent<Text>().text);
        RunUntil(() => g.gameState == State.NextGame);
        // After the shot, the camera is back at size 5 and the player's animator is on its shot
        // clip. The enemy is dead and its object is inactive.
        Assert.Equal((5f, "Player_Shot_Anim", false, true), (s.camera.orthographicSize, g.playerStateManager.GetComponent<Animator>().currentState, g.enemyGO.activeSelf, g.enemyStateManager.IsDead()));
        Assert.Contains("DuelOver_Shot_Anim", s.end.dueloverAnimator.played);
        // The win is rated GREAT and adds a death to the player's record, but the coins still read
        // 100 at this point.
        Assert.Equal(("GREAT", 1, 100), (s.result.resultLabel.text, PlayerInfoController.Controller.GetPlayerInfo().deaths, PlayerInfoController.Controller.GetCoins()));
        // The coin award, 12 for this win, lands within 1.9 s without leaving NextGame.
        RunUntil(() => PlayerInfoController.Controller.GetCoins() != 100, 1.9f);
        Assert.Equal((112, State.NextGame), (PlayerInfoController.Controller.GetCoins(), g.gameState));

        // Next game with a new bot: lose it, take the continue for 50 coins, lose again.
        RunUntil(() => g.gameState == State.Starting);
        // Each new game brings a new bot object.
        Assert.NotSame(bot, g.matchGame.enemyInfo);
        PlayOut(g);
        Assert.Equal(State.Continue, g.gameState);
        // The panel fills its best-score label within 3.1 s of the loss, so the tests wait for
        // that before pressing its buttons.
        RunUntil(() => s.continuePanel.highscoreLabel.text != "", 3.1f);
        Assert.True(s.continuePanel.coinsButton.GetComponent<Button>().interactable);
        s.continuePanel.SelectCoinsButton();
        // The continue costs 50 coins (112 − 50 = 62) and restarts the duel at Starting.
        Assert.Equal((62, State.Starting), (PlayerInfoController.Controller.GetCoins(), g.gameState));
        PlayOut(g);
        // This time the loss goes straight to GameOver.
        Assert.Equal(State.GameOver, g.gameState);
        RunUntil(() => SceneManager.GetSceneByName("GameOverScreen").isLoaded, 6f);

        // The run ends with 62 coins and a score of 43. That score is also the new best and level
        // score and goes to the score leaderboard, while 1 death goes to the deaths one.
        Assert.Equal(("62", "43"), (s.info.coinsLabel.GetComponent<Text>().text, s.info.scoreLabel.GetComponent<Text>().text));
        Assert.Equal(("43", "New Highscore", "43"), (s.end.scorePanel.scoreLabel.text, s.end.scorePanel.scoreTitleLabel.text, s.info.highscoreLabel.text));
        Assert.Equal((43, 43), (PlayerInfoController.Controller.GetBestScore(), PlayerInfoController.Controller.GetLevelScore()));
        Assert.Equal((43L, 1L), (NPBinding.GameServices.bestScores["leaderboard.score"], NPBinding.GameServices.bestScores["leaderboard.deaths"]));
        Assert.Equal((43, 1, 1), ((int)GameController.Controller.score, (int)GameController.Controller.deaths, (int)GameController.Controller.numGames));
        // One endDuel event per game played: the win and the two losses.
        Assert.Equal(3, UnityEngine.Analytics.Analytics.events.Count(e => e.Key == "endDuel"));
        Host.Run(2f);
        // Two seconds after GameOverScreen loads, the duel scene is unloaded.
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
            // Only the 0.05 s game starts with two wrong taps.
            Win(g, gap, wrong: gap < 0.1f ? 2 : 0);
            // Right after the third game, which brings the third PERFECT in a row, both labels
            // show x1.5 and the info panel shows its multiplier.
            if (seen.Count == 2)
                Assert.Equal(("x1.5", "x1.5", "GameplaySoloInfoPanel_ShowMulti"), (s.result.multiplierLabel.text, s.info.multiplierLabel.text, s.info.animator.currentState));
            RunUntil(() => g.gameState == State.Starting);
            // Reads the controller's private level field through World.Get.
            seen.Add((s.result.resultLabel.text, s.info.scoreLabel.GetComponent<Text>().text, World.Get<int>(g, "level")));
        }
        // Awards 27, 18, 44 x 1.5 and 35: the third perfect in a row raises the multiplier, the third win the level.
        Assert.Equal(new[] { ("PERFECT", "27", 0), ("PERFECT", "45", 0), ("PERFECT", "111", 1), ("GOOD", "146", 1) }, seen);
        // The GOOD after three PERFECTs shows the strike label and hides the multiplier.
        Assert.True(s.result.strikeLabel.enabled);
        Assert.Equal("GameplaySoloInfoPanel_HideMulti", s.info.animator.currentState);
    }

    /// <summary>Wins a game at 0.1 s a tap, loses the next and waits for the continue panel.</summary>
    static DuelScene Offer(int coins, Action afterLoss = null)
    {
        // With seed 2, a win at 0.1 s a tap pays 12 coins, so Offer(0) holds 12 coins and
        // Offer(100) holds 112 when the offer shows.
        DuelScene s = DuelScene.Open(2, coins);
        Win(s.game);
        RunUntil(() => s.game.gameState == State.Starting);
        PlayOut(s.game);
        Assert.Equal(State.Continue, s.game.gameState);
        // Runs between the loss and the panel's set-up, for example to take the video ad away
        // before the offer shows.
        afterLoss?.Invoke();
        RunUntil(() => s.continuePanel.highscoreLabel.text != "", 3.1f);
        return s;
    }

    /// <summary>
    /// Each row sets the best score and game count, whether a game is won first and whether a video
    /// ad is ready. It then loses a game and checks whether the continue is offered.
    /// </summary>
    [Theory]
    [InlineData(0, 0, false, true, false)]   // no score yet
    [InlineData(1000, 1, true, true, false)] // under half the best on an odd game count
    [InlineData(1000, 2, true, true, true)]  // even game count
    [InlineData(80, 1, true, true, true)]    // at least half the best
    [InlineData(0, 0, true, false, false)]   // no video ad ready
    public void LossOffersTheContinueOnlyWhenItsConditionsHold(int best, int games, bool win, bool ad, bool offered)
    {
        DuelScene s = DuelScene.Open(2);
        // With a best of 80, the win's 44 reaches half of it (40), so the continue is offered even
        // on an odd game count.
        PlayerInfoController.Controller.SetBestScore(best);
        GameController.Controller.numGames = games;
        // The win gives the run a score, so the later loss has something to compare with the best.
        if (win) { Win(s.game); RunUntil(() => s.game.gameState == State.Starting); }
        // Set after the win, so only the offer sees the change.
        Advertisement.ready = ad;
        PlayOut(s.game);
        Assert.Equal(offered ? State.Continue : State.GameOver, s.game.gameState);
        if (!win) Assert.Empty(NPBinding.GameServices.bestScores); // a zero score and no deaths are not reported
    }

    [Fact]
    public void ContinueOfferTakesAVideoOrCoinsOrTimesOutIntoGameOver()
    {
        // Too few coins disable the coins button; a finished video continues the run.
        DuelScene s = Offer(0);
        // 12 coins are below the 50 a continue costs, so the coins button is off.
        Assert.False(s.continuePanel.coinsButton.GetComponent<Button>().interactable);
        s.continuePanel.SelectVideoAdButton();
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shown);
        // The video continue keeps the 12 coins and restarts the duel.
        Assert.Equal((State.Starting, 12), (s.game.gameState, PlayerInfoController.Controller.GetCoins()));
        Assert.Equal("PauseButton_Show", s.canvas.pauseAnimator.currentState);

        // The ad is gone once the offer is up: no video, the ring holds, the coins still continue.
        s = Offer(100);
        // The ad goes after the offer is up, so the video button stays enabled. Pressing it shows
        // nothing and the ring stops where it was.
        Advertisement.ready = false;
        s.continuePanel.SelectVideoAdButton();
        float fill = s.continuePanel.circleImage.fillAmount;
        Host.Run(6f);
        Assert.Equal((State.Continue, fill), (s.game.gameState, s.continuePanel.circleImage.fillAmount));
        s.continuePanel.SelectCoinsButton();
        // Coins still continue from that held state: 112 − 50 = 62.
        Assert.Equal((State.Starting, 62), (s.game.gameState, PlayerInfoController.Controller.GetCoins()));
        Host.Run(1f);
        Assert.Equal(fill, s.continuePanel.circleImage.fillAmount); // the countdown ended with the choice

        // The ad is gone before the offer shows: video disabled, backgrounding does not pause, 5 s end the run.
        s = Offer(100, () => Advertisement.ready = false);
        Assert.False(s.continuePanel.videoButton.GetComponent<Button>().interactable);
        // A disabled video button is drawn at half alpha.
        Assert.Equal(0.5f, s.continuePanel.videoButton.GetComponent<Image>().color.a);
        Host.ApplicationPause(true);
        // Backgrounding while the offer is up leaves time running.
        Assert.Equal(1f, Time.timeScale);
        // With no choice made, the offer runs out into GameOver within 5.1 s and the ring ends
        // full.
        RunUntil(() => s.game.gameState == State.GameOver, 5.1f);
        Assert.Equal(1f, s.continuePanel.circleImage.fillAmount, 2);
        RunUntil(() => SceneManager.GetSceneByName("GameOverScreen").isLoaded, 6f);
        // The won game's 44 is the best score once the run ends.
        Assert.Equal(44, PlayerInfoController.Controller.GetBestScore());
    }

    [Fact]
    public void PauseFreezesTheDuelAndBackgroundingPausesOnceTheButtonShows()
    {
        DuelScene s = DuelScene.Open(2);
        GameObject panel = s.canvas.pausePanelManager.gameObject;
        // Backgrounding right after opening does not pause, because the pause button is not up
        // yet.
        Host.ApplicationPause(true);
        Assert.Equal((1f, false), (Time.timeScale, panel.activeSelf));
        Host.Run(0.5f);
        Host.ApplicationPause(true);
        // After 0.5 s the button is up, so backgrounding stops time and opens the pause panel.
        Assert.Equal((0f, true), (Time.timeScale, panel.activeSelf));
        // The pause button also resumes, and the countdown then goes on to Running.
        s.canvas.SelectPauseButton();
        RunUntil(() => s.game.gameState == State.Running);

        Host.Run(1f);
        s.canvas.SelectPauseButton();
        Text time = s.circles.timeScoreText.GetComponent<Text>();
        string shown = time.text;
        Host.Run(10f);
        // Ten seconds paused change nothing: time stays stopped, the duel stays Running and the
        // time text is frozen.
        Assert.Equal((0f, true, State.Running, shown), (Time.timeScale, panel.activeSelf, s.game.gameState, time.text));
        s.canvas.SelectPauseButton();
        Assert.Equal((1f, false), (Time.timeScale, panel.activeSelf));
        // With no taps after resuming, the round still ends within 4.1 s.
        RunUntil(() => s.game.gameState == State.Ending, 4.1f);
    }

    static MatchGame Match(MatchRound.Type type)
    {
        // This PlayerInfo is built here, but the one used afterwards is looked up again in players
        // by its id, me-AND, once the bot has joined.
        MatchGame m = new MatchGame(new PlayerInfo("me", "me-AND", 0, 0, 0, 0, 0), new[] { type });
        m.enemyInfo = new PlayerInfo("bot", "00000", 1, 0, 0, 0, 0);
        m.AddJoiner(m.enemyInfo);
        m.playerInfo = m.players["me-AND"];
        return m;
    }

    /// <summary>
    /// Adds the fails first. Then, for each tap, it raises the time by each, records it and moves
    /// the index on.
    /// </summary>
    static void Play(MultiplayerData d, int taps, float each, int fails)
    {
        for (int i = 0; i < fails; i++) d.AddFail();
        for (int i = 0; i < taps; i++) { d.IncreaseTime(each); d.AddTime(); d.IncreaseIndex(); }
    }

    [Fact]
    public void RoundGoesToTheLowerTimeWithPenaltiesAndEveryResultEndsTheSoloGame()
    {
        MatchGame m = Match(MatchRound.Type.RandomCircles); // 8 circles, 5 s duel, 0.1 s a miss
        Play(m.playerInfo.data, 8, 0.1f, 3);
        Play(m.enemyInfo.data, 8, 0.13f, 0);
        // Player: 8 × 0.1 + 3 misses × 0.1 = 1.1 s. Bot: 8 × 0.13 = 1.04 s. The lower time takes
        // the round, so the player loses.
        Assert.Equal((MatchGame.Result.Lose, 1.1f, 1.04f), (m.MatchRoundResult(), m.TotalMatchTime(Player.Type.Player), m.TotalMatchTime(Player.Type.Enemy)));
        Assert.Equal((40, 11), (m.ScoreAward(), m.CoinsAward()));
        m.enemyInfo.data.AddFail();
        // One bot miss makes the bot's time 1.14 s, above the player's 1.1 s, so the result flips.
        Assert.Equal(MatchGame.Result.Win, m.MatchRoundResult());
        m.AddPlayerWin(Player.Type.Player);
        // The match has a single round, so this one round win ends the game as a Win.
        Assert.Equal((true, MatchGame.Result.Win), (m.IsGameFinished(), m.GameResult()));

        MatchGame one = Match(MatchRound.Type.OneCircle); // nobody finished: a draw, which ends a one-round game
        // A draw pays neither score nor coins.
        Assert.Equal((MatchGame.Result.Draw, true, 0, 0), (one.MatchRoundResult(), one.IsGameFinished(), one.ScoreAward(), one.CoinsAward()));
        Play(one.enemyInfo.data, 1, 1.9f, 0);
        Play(one.playerInfo.data, 0, 0f, 1);
        // The bot finished in 1.9 s, while the player, with one miss and no tap, has not finished,
        // so the player loses.
        Assert.Equal(MatchGame.Result.Lose, one.MatchRoundResult());
        Play(one.playerInfo.data, 1, 1.3f, 0); // 1.3 + 0.5 for the miss
        Assert.Equal((MatchGame.Result.Win, 1.8f), (one.MatchRoundResult(), one.TotalMatchTime(Player.Type.Player)));
    }

    [Fact]
    public void BotTapsAroundThePlayersTimesAndFailsUpToItsCap()
    {
        World.Fresh(3);
        var circles = new List<CircleBoxType> { CircleBoxType.A, CircleBoxType.A, CircleBoxType.B };
        // First match, no samples (the averages are NaN): first 0.5, repeat 0.25, tap 0.4, each +-0.05.
        EnemyBot basic = EnemyBot.CreateBot(0, double.NaN, double.NaN, 0, 0, circles, 0, MatchRound.Type.RandomCircles);
        Assert.InRange(basic.GetButtonTime(0), 0.45f, 0.55f);
        Assert.InRange(basic.GetButtonTime(1), 0.2f, 0.3f);
        Assert.InRange(basic.GetButtonTime(2), 0.35f, 0.45f);
        // About 120 to 200 fails come up in 1000 draws while no fail has been made, and none once
        // 3 have been made.
        Assert.InRange(Enumerable.Range(0, 1000).Count(i => basic.ShouldFail(0)), 120, 200);
        Assert.DoesNotContain(true, Enumerable.Range(0, 100).Select(i => basic.ShouldFail(3)));

        // Tuned on the player's last match: its times, and its misses for the fail rate (4 of 20).
        EnemyBot tuned = EnemyBot.CreateBot(0.3, 0.2, 0.1, 4, 1, circles, 0, MatchRound.Type.RandomCircles);
        Assert.InRange(tuned.GetButtonTime(0), 0.25f, 0.35f);
        Assert.InRange(tuned.GetButtonTime(1), 0.05f, 0.15f);
        Assert.InRange(tuned.GetButtonTime(2), 0.15f, 0.25f);
        Assert.InRange(Enumerable.Range(0, 1000).Count(i => tuned.ShouldFail(0)), 160, 250);
        // The cap follows the player's 4 misses.
        Assert.DoesNotContain(true, Enumerable.Range(0, 100).Select(i => tuned.ShouldFail(4)));
        EnemyBot clean = EnemyBot.CreateBot(0.3, 0.2, 0.1, 0, 0, circles, 0, MatchRound.Type.RandomCircles);
        // A player with no misses gives a bot that never fails.
        Assert.DoesNotContain(true, Enumerable.Range(0, 100).Select(i => clean.ShouldFail(0)));

        // Delays count from the clock taken once after each tap.
        tuned.SetupTimer(2f);
        // A second SetupTimer without ResetTimer keeps the clock at 2, so the first delay ends
        // near 2.3 s.
        tuned.SetupTimer(3f);
        Assert.InRange(tuned.GetButtonTime(0), 2.25f, 2.35f);
        tuned.ResetTimer();
        tuned.SetupTimer(3f);
        // After ResetTimer the clock is taken again, this time at 3.
        Assert.InRange(tuned.GetButtonTime(0), 3.25f, 3.35f);
    }

    [Fact]
    public void RatingFollowsFailsAndTimeAndEveryThirdPerfectInARowRaisesTheMultiplier()
    {
        World.Fresh();
        ScoreResultPanel p = World.Add<ScoreResultPanel>("Result");
        p.resultLabel = World.Text("Result");
        p.multiplierLabel = World.Text("Multiplier");
        p.strikeLabel = World.Text("Strike");
        p.oneDeathPanel = World.Object("One");
        p.twoDeathsPanel = World.Object("Two");
        var seen = new List<string>();
        // Rates one round of a 5 s duel. It records the label, the multiplier, the shown
        // multiplier text, the strike label and which death panel is on.
        void Rate(int fails, float time)
        {
            p.Setup(fails, time, 5f);
            seen.Add(p.resultLabel.text + " " + p.GetMultiplier() + (p.multiplierLabel.enabled ? " " + p.multiplierLabel.text : "")
                + (p.strikeLabel.enabled ? " strike" : "") + (p.oneDeathPanel.activeSelf ? " 1" : "") + (p.twoDeathsPanel.activeSelf ? " 2" : ""));
        }
        for (int i = 0; i < 6; i++) Rate(0, 1f);
        // One, two and three fails rate GREAT, NICE and GOOD.
        Rate(1, 1f);
        Rate(2, 1.5f);
        Rate(3, 1f);
        // Each PERFECT streak shows panels 1 and 2, and its third PERFECT raises the multiplier,
        // from 1 to 1.5 and then to 2, showing the new value instead. The GREAT resets the
        // multiplier to 1 while the label keeps x2 and the strike shows. NICE and GOOD stay at 1
        // with no panel.
        Assert.Equal(new[] { "PERFECT 1 1", "PERFECT 1 2", "PERFECT 1.5 x1.5", "PERFECT 1.5 1", "PERFECT 1.5 2", "PERFECT 2 x2",
            "GREAT 1 x2 strike", "NICE 1", "GOOD 1" }, seen);
    }
}
