/*
 * Plays whole versus matches and game-over screens through the scene loader. OpenVersus and
 * OpenGameOver boot a returning player on MainScreen and register BuildVersus and BuildGameOver
 * under the scene names that LoadScene then opens. The builders store the controllers they create
 * in static fields, and every helper reads those fields, so a scene must be opened before any
 * helper is used. Tap calls the controller's button methods by name through reflection. TapRight
 * and Wrong read the current round's circle at each side's index. Time moves only through
 * Host.Frame and Host.Run, so WaitFor polls the game state one frame at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Jacovone;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Versus match and versus game over.</summary>
public class VersusTests
{
    /// <summary>
    /// Filled by the scene builders, not by the tests, and shared by all the helpers below.
    /// </summary>
    static VersusGameplayController vs;
    static StartMatchManager startPanel;
    static VersusGameOverController over;

    static void BuildVersus()
    {
        // Each fighter's GameObject is written straight into the controller through the out
        // argument.
        vs = Stage.Controller<VersusGameplayController>();
        vs.placeController = Stage.Place();
        vs.playerStateManager = Stage.Fighter("Player", out vs.playerGO);
        vs.enemyStateManager = Stage.Fighter("Enemy", out vs.enemyGO);
        Transform canvas = World.Add<Canvas>("Canvas").transform;
        VersusGameplayCanvasController ui = World.Add<VersusGameplayCanvasController>("HUD", canvas);
        ui.gameplayController = vs;
        ui.gameplayAnimator = ui.gameObject.AddComponent<Animator>();
        // Two info panels are built the same way, each with both sides' names and round markers.
        ui.verticalCirclesCanvas = Stage.Circles(canvas);
        ui.infoPanel = Info(canvas);
        ui.enemyInfoPanel = Info(canvas);
        vs.canvasController = ui;
        vs.canvasEndController = Stage.DuelOver(canvas);
        // The panel is also kept in startPanel so its animator state and labels can be read.
        startPanel = vs.startMatchManager = World.Add<StartMatchManager>("StartMatch", canvas);
        startPanel.animator = startPanel.gameObject.AddComponent<Animator>();
        startPanel.playerPanel = World.Image("PlayerPanel", startPanel.transform);
        startPanel.enemyPanel = World.Image("EnemyPanel", startPanel.transform);
        startPanel.playerLabel = World.Text("PlayerLabel", startPanel.transform);
        startPanel.enemyLabel = World.Text("EnemyLabel", startPanel.transform);
    }

    static MultiGameplayInfoPanel Info(Transform canvas)
    {
        MultiGameplayInfoPanel p = World.Add<MultiGameplayInfoPanel>("Info", canvas);
        // The Animator lets the hide step be checked through the panel's animator state.
        p.gameObject.AddComponent<Animator>();
        p.playerText = World.Text("Me", p.transform);
        p.enemyText = World.Text("Them", p.transform);
        // Each side gets two markers, one for each win a match can need. Marker reads them through
        // their sprite.
        p.playerMatchCircles = new[] { World.Image("Mine0", p.transform), World.Image("Mine1", p.transform) };
        p.enemyMatchCircles = new[] { World.Image("Theirs0", p.transform), World.Image("Theirs1", p.transform) };
        p.filledCircleSprite = Stage.Filled;
        return p;
    }

    static void BuildGameOver()
    {
        over = World.Add<VersusGameOverController>("VersusGameOver");
        Transform t = over.transform;
        over.animator = over.gameObject.AddComponent<Animator>();
        over.winnerText = World.Text("Winner", t);
        over.winnerEnemyText = World.Text("WinnerEnemy", t);
        // Each side has a win pose and a death pose, each holding its own portrait, and the tests
        // check which pose of each pair is active.
        over.playerWinGO = World.Object("PlayerWin", t);
        over.enemyWinGO = World.Object("EnemyWin", t);
        over.playerDeathGO = World.Object("PlayerDeath", t);
        over.enemyDeathGO = World.Object("EnemyDeath", t);
        over.player = Portrait(over.playerWinGO.transform);
        over.enemy = Portrait(over.enemyWinGO.transform);
        over.playerDeath = Portrait(over.playerDeathGO.transform);
        over.enemyDeath = Portrait(over.enemyDeathGO.transform);
        over.playerValue = World.Text("PlayerValue", t);
        over.enemyValue = World.Text("EnemyValue", t);
        over.playerName = World.Text("PlayerName", t);
        over.enemyName = World.Text("EnemyName", t);
        over.playerPoster = World.Image("PlayerPoster", t);
        over.enemyPoster = World.Image("EnemyPoster", t);
    }

    static PlayerUI Portrait(Transform parent)
    {
        // These four images are the ones the game-over screen recolours on the losing side.
        PlayerUI u = World.Add<PlayerUI>("Portrait", parent);
        u.bodyImage = World.Image("Body", u.transform);
        u.headImage = World.Image("Head", u.transform);
        u.faceImage = World.Image("Face", u.transform);
        u.itemImage = World.Image("Item", u.transform);
        return u;
    }

    /// <summary>A returning player on the main screen, who opens the versus match as the Versus button does.</summary>
    static void OpenVersus(int seed = 3)
    {
        World.BootReturning(seed);
        Host.Scenes["VersusGameplayScreen"] = BuildVersus;
        Host.Scenes["VersusGameOverScreen"] = BuildGameOver;
        // Loads the gameplay scene from MainScreen, as the Versus button does. The 0.1 s run lets
        // the builder and the controller's start-up happen.
        SceneController.Controller.LoadScene(SceneType.VersusGameplay, SceneManager.GetSceneByName("MainScreen"));
        Host.Run(0.1f);
    }

    static MatchGame Match => vs.matchGame;
    /// <summary>
    /// Turns the shared enemy flag into the Player.Type that pInfo takes.
    /// </summary>
    static PlayerInfo Side(bool enemy) => Match.pInfo(enemy ? Player.Type.Enemy : Player.Type.Player);

    static void Tap(CircleBoxType circle, bool enemy) =>
        typeof(VersusGameplayController).GetMethod("Select" + (enemy ? "Enemy" : "") + circle + "Button").Invoke(vs, null);

    /// <summary>
    /// The circle at the side's current index is the one a correct tap must match.
    /// </summary>
    static void TapRight(bool enemy) => Tap(Match.CurrentMatchRound().circles[Side(enemy).data.index], enemy);

    /// <summary>
    /// Adding one modulo 4 always names a different circle from the correct one, so 3 maps to 0.
    /// </summary>
    static CircleBoxType Wrong(bool enemy) => (CircleBoxType)(((int)Match.CurrentMatchRound().circles[Side(enemy).data.index] + 1) % 4);

    /// <summary>Steps frames until the match reaches the state (at most 20 s).</summary>
    static void WaitFor(VersusGameplayController.GameState state)
    {
        // 1200 frames of 1/60 s give the 20 s limit. A timeout shows up as a wrong state in the
        // assert.
        for (int i = 0; i < 1200 && vs.gameState != state; i++) Host.Frame(1f / 60f);
        Assert.Equal(state, vs.gameState);
    }

    /// <summary>Each side in turn taps its whole list, one tap a frame.</summary>
    static void Finish(params bool[] sides)
    {
        foreach (bool enemy in sides)
            while (!Match.IsPlayerFinish(enemy ? Player.Type.Enemy : Player.Type.Player)) { Host.Frame(1f / 60f); TapRight(enemy); }
    }

    /// <summary>Effects the circle panels put under the root canvas.</summary>
    static T[] UnderCanvas<T>()
    {
        // Only the root's direct children are read, in child order.
        Transform root = vs.canvasController.transform.root;
        return Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();
    }

    /// <summary>
    /// A marker counts as won once its sprite has been swapped to Stage.Filled.
    /// </summary>
    static bool Marker(MultiGameplayInfoPanel p, bool enemy, int i) => (enemy ? p.enemyMatchCircles : p.playerMatchCircles)[i].sprite == Stage.Filled;

    [Fact]
    public void MatchPlayedByBothSidesEndsTwoToOneOnTheGameOverScreen()
    {
        OpenVersus();
        // The opened match has a "Guest" enemy and three rounds, and GameController hands out this
        // same object.
        Assert.Equal("Guest", Match.enemyInfo.displayName);
        Assert.Equal(3, Match.totalMatchRounds);
        Assert.Same(Match, GameController.Controller.GetMatchGame());
        Assert.Equal("Guest", vs.canvasController.infoPanel.enemyText.text);
        Assert.Equal(GameController.enemyColor, vs.canvasController.enemyInfoPanel.enemyText.color);
        // Exactly one place object is active after loading.
        Assert.Equal(1, vs.placeController.places.Count(p => p.activeSelf));
        Host.Run(0.5f);
        Assert.Equal("StartMatch_Show", startPanel.animator.currentState);
        Assert.Equal("Guest", startPanel.enemyLabel.text);

        // Start hides the panel at once. The countdown then reaches Running and leaves "Go!" on
        // its text.
        vs.SelectStartButton();
        Assert.Equal("StartMatch_Hide", startPanel.animator.currentState);
        WaitFor(VersusGameplayController.GameState.Running);
        Assert.Equal("Go!", vs.canvasController.verticalCirclesCanvas.countdownText.GetComponent<Text>().text);
        // numGames is read before play so the end of the match can be shown to add exactly one
        // game.
        int games = GameController.Controller.numGames;

        // The player finishes first, then the enemy. One explode effect per circle remains for
        // each side: the player's particles have gravity 1 and come first, and the enemy's have
        // -1.
        Finish(false, true);
        int n = Match.CurrentMatchRound().circles.Count;
        Assert.Equal(Enumerable.Repeat(1f, n).Concat(Enumerable.Repeat(-1f, n)),
            UnderCanvas<ButtonExplodeManager>().Select(b => b.particles[0].GetComponent<Rigidbody2D>().gravityScale));
        // Finishing first wins the round: the player gets the win and the filled marker, the enemy
        // fighter is hidden, the player's shot animation plays, and the camera size is 5.
        WaitFor(VersusGameplayController.GameState.NextRound);
        Assert.Equal(1, Match.playerInfo.data.numWins);
        Assert.Equal(0, Match.enemyInfo.data.numWins);
        Assert.True(Marker(vs.canvasController.infoPanel, false, 0));
        Assert.False(Marker(vs.canvasController.infoPanel, true, 0));
        Assert.False(vs.enemyGO.activeSelf);
        Assert.Equal("Player_Shot_Anim", vs.playerGO.GetComponent<Animator>().currentState);
        Assert.Equal(5f, Camera.main.orthographicSize);

        WaitFor(VersusGameplayController.GameState.Running);
        // The enemy finishes first this time, which levels the score at one win each.
        Finish(true, false);
        WaitFor(VersusGameplayController.GameState.NextRound);
        Assert.Equal(1, Match.enemyInfo.data.numWins);
        Assert.True(Marker(vs.canvasController.enemyInfoPanel, true, 0));

        WaitFor(VersusGameplayController.GameState.Running);
        // The player alone finishing still ends the round. At 2-1 the match ends as a Win, with
        // numGames one higher.
        Finish(false);
        WaitFor(VersusGameplayController.GameState.GameOver);
        Assert.Equal(games + 1, (int)GameController.Controller.numGames);
        Assert.Equal(MatchGame.Result.Win, Match.GameResult());

        // About 3.1 s after game over the info panel hides. 0.6 s later the game-over scene is
        // loaded and shows "You WIN!", and 1.5 s after that the gameplay scene has been unloaded.
        Host.Run(3.1f);
        Assert.Equal("MultiGameplayInfo_Hide", vs.canvasController.infoPanel.GetComponent<Animator>().currentState);
        Host.Run(0.6f);
        Assert.True(SceneManager.GetSceneByName("VersusGameOverScreen").isLoaded);
        Assert.Equal("You WIN!", over.winnerText.text);
        Host.Run(1.5f);
        Assert.False(SceneManager.GetSceneByName("VersusGameplayScreen").isLoaded);
    }

    [Fact]
    public void CloseHidesPanelAndInfoAndUnloadsTheMatch()
    {
        OpenVersus();
        // Close hides both the start and info panels at once and unloads the gameplay scene within
        // 0.6 s, leaving MainScreen loaded.
        vs.SelectCloseButton();
        Assert.Equal("StartMatch_Hide", startPanel.animator.currentState);
        Assert.Equal("MultiGameplayInfo_Hide", vs.canvasController.infoPanel.GetComponent<Animator>().currentState);
        Host.Run(0.6f);
        Assert.False(SceneManager.GetSceneByName("VersusGameplayScreen").isLoaded);
        Assert.True(SceneManager.GetSceneByName("MainScreen").isLoaded);
    }

    [Fact]
    public void DrawsGiveBothSidesAWinAndTwoWinsEndTheMatch()
    {
        OpenVersus();
        vs.SelectStartButton();
        // No side taps, yet the round still ends. Both sides get 9999 as total time and
        // "NotFinish", each gets one win, and both fighters stay visible.
        WaitFor(VersusGameplayController.GameState.Running);
        WaitFor(VersusGameplayController.GameState.NextRound);
        Assert.Equal(9999f, Match.playerInfo.data.totalTime);
        Assert.Equal(9999f, Match.enemyInfo.data.totalTime);
        Assert.Equal("NotFinish", vs.canvasEndController.playerTimeText.text);
        Assert.Equal(1, Match.playerInfo.data.numWins);
        Assert.Equal(1, Match.enemyInfo.data.numWins);
        Assert.True(vs.playerGO.activeSelf && vs.enemyGO.activeSelf);

        WaitFor(VersusGameplayController.GameState.Running);
        // Both sides tap correctly in the same frames, so their totals are equal. The tie gives
        // each side its second win and fills marker 1 on both, and the match ends in a Draw.
        while (!Match.IsPlayerFinish(Player.Type.Player)) { Host.Frame(1f / 60f); TapRight(false); TapRight(true); }
        WaitFor(VersusGameplayController.GameState.GameOver);
        Assert.Equal(Match.playerInfo.data.totalTime, Match.enemyInfo.data.totalTime);
        Assert.Equal(MatchGame.Result.Draw, Match.GameResult());
        Assert.True(Marker(vs.canvasController.infoPanel, false, 1) && Marker(vs.canvasController.infoPanel, true, 1));
        // On a draw the enemy fighter also plays the shot animation.
        Assert.Equal("Player_Shot_Anim", vs.enemyGO.GetComponent<Animator>().currentState);
    }

    [Fact]
    public void WrongTapAddsPenaltyUnfinishedSideGets9999AndNextRoundResets()
    {
        OpenVersus();
        // A tap before Start is ignored, so fails and index both stay 0.
        Tap(CircleBoxType.A, false);
        Assert.Equal(0, Match.playerInfo.data.fails + Match.playerInfo.data.index);
        vs.SelectStartButton();
        WaitFor(VersusGameplayController.GameState.Running);

        Host.Frame(1f / 60f);
        // A wrong tap counts a fail and leaves the index where it was.
        Tap(Wrong(false), false);
        Assert.Equal(1, Match.playerInfo.data.fails);
        Assert.Equal(0, Match.playerInfo.data.index);
        Host.Frame(1f / 60f);
        Tap(Wrong(true), true);
        // Each wrong tap leaves a fail label under the canvas: the player's at x scale 1 and the
        // enemy's mirrored at -1. The text uses "+0.###", so a penalty of 1.5 reads "+1.5".
        FailScoreManager[] labels = UnderCanvas<FailScoreManager>();
        Assert.Equal(new[] { 1f, -1f }, labels.Select(l => l.transform.localScale.x));
        Assert.Equal(Match.PenaltyTime().ToString("+0.###"), labels[1].failScoreText.text);
        Finish(false);
        // The player's total must be its tap times plus one penalty, rounded to 3 places. The
        // enemy never finished and gets 9999.
        float expected = (float)System.Math.Round(Match.playerInfo.data.times.Sum() + Match.PenaltyTime(), 3);
        WaitFor(VersusGameplayController.GameState.NextRound);
        Assert.Equal(expected, Match.playerInfo.data.totalTime);
        Assert.Equal(9999f, Match.enemyInfo.data.totalTime);
        Assert.Equal("1 fail", vs.canvasEndController.playerFailsText.text);
        Assert.Equal(1, Match.playerInfo.data.numWins);

        // Once the next round is Starting, round 1 is current and the player's panel shows the new
        // round's letters in order. Fails and index are back to 0 while wins are kept, and the
        // enemy fighter is active.
        WaitFor(VersusGameplayController.GameState.Starting);
        Assert.Equal(1, Match.currentRound);
        Assert.Equal(Match.CurrentMatchRound().circles.Select(c => c.ToString()),
            Stage.Panel(vs.canvasController.verticalCirclesCanvas, true).circleBoxesGO.Take(Match.CurrentMatchRound().circles.Count).Select(b => b.GetComponent<CircleBox>().buttonTextGO.GetComponent<Text>().text));
        Assert.Equal(0, Match.playerInfo.data.fails + Match.playerInfo.data.index + Match.enemyInfo.data.fails);
        Assert.Equal(1, Match.playerInfo.data.numWins);
        Assert.True(vs.enemyGO.activeSelf);
    }

    /// <summary>
    /// These greys recolour the loser: 160 on posters and 140 on heads and faces.
    /// </summary>
    static readonly Color Grey160 = new Color(160f / 255f, 160f / 255f, 160f / 255f), Grey140 = new Color(140f / 255f, 140f / 255f, 140f / 255f);

    /// <summary>The main screen with a finished match handed to GameController, then the game-over screen loaded over it.</summary>
    static void OpenGameOver(int playerWins, int enemyWins)
    {
        World.BootReturning();
        // The creator is set as the player side by hand and a Guest as the enemy. Wins are added
        // directly, so the result is fixed without playing.
        MatchGame match = new MatchGame(new PlayerInfo("Ann", "ann", 3, 1, 0, 7, 0), MatchGame.MultiMatchRounds());
        match.playerInfo = match.players["ann"];
        match.enemyInfo = new PlayerInfo("Guest", "Guest", 5, 2, 0, 12, 0);
        for (int i = 0; i < playerWins; i++) match.AddPlayerWin(Player.Type.Player);
        for (int i = 0; i < enemyWins; i++) match.AddPlayerWin(Player.Type.Enemy);
        GameController.Controller.SetMatchGame(match);
        // Flags Ann's character 3, so her face greys when she loses. The Guest's character 5 is
        // not flagged, and its face stays white.
        FacesManager.Manager.facesChangeColor[3] = true;
        Host.Scenes["VersusGameOverScreen"] = BuildGameOver;
        SceneController.Controller.LoadScene(SceneType.VersusGameOver, SceneManager.GetSceneByName("MainScreen"));
        Host.Run(0.5f);
    }

    [Fact]
    public void GameOverShowsTheMatchGreysTheLoserAndBackUnloads()
    {
        OpenGameOver(1, 2);
        Assert.Equal("VersusGameOver_Show", over.animator.currentState);
        // Each side's deaths argument, 7 and 12, is shown padded to four digits.
        Assert.Equal(("Ann", "Guest", "0007", "0012"), (over.playerName.text, over.enemyName.text, over.playerValue.text, over.enemyValue.text));
        // A 1-2 loss shows "You Lose!" for the player and "You WIN!" for the enemy, both in the
        // enemy colour. The player takes the death pose and the enemy the win pose.
        Assert.Equal(("You Lose!", "You WIN!"), (over.winnerText.text, over.winnerEnemyText.text));
        Assert.Equal(GameController.enemyColor, over.winnerText.color);
        Assert.Equal(GameController.enemyColor, over.winnerEnemyText.color);
        Assert.Equal((false, true, true, false), (over.playerWinGO.activeSelf, over.playerDeathGO.activeSelf, over.enemyWinGO.activeSelf, over.enemyDeathGO.activeSelf));
        // The loser's head and face turn to 140, the item to 120 and the poster to 160. The
        // winner's poster stays white and its head takes the enemy colour.
        Assert.Equal(Grey140, over.playerDeath.headImage.color);
        Assert.Equal(Grey140, over.playerDeath.faceImage.color);
        Assert.Equal(new Color(120f / 255f, 120f / 255f, 120f / 255f), over.playerDeath.itemImage.color);
        Assert.Equal(Grey160, over.playerPoster.color);
        Assert.Equal(Color.white, over.enemyPoster.color);
        Assert.Equal(GameController.enemyColor, over.enemy.headImage.color);

        // Back starts the hide animation. The scene is still loaded after 0.45 s and is gone 0.1 s
        // later.
        over.SelectBackButton();
        Assert.Equal("VersusGameOver_Hide", over.animator.currentState);
        Host.Run(0.45f);
        Assert.True(SceneManager.GetSceneByName("VersusGameOverScreen").isLoaded);
        Host.Run(0.1f);
        Assert.False(SceneManager.GetSceneByName("VersusGameOverScreen").isLoaded);
    }

    /// <summary>A win shows the player's colour on both labels and greys the enemy; a draw shows white and greys both.</summary>
    [Theory]
    [InlineData(2, 1, "You WIN!", "You Lose!")]
    [InlineData(2, 2, "DRAW!", "DRAW!")]
    public void GameOverLabelsPosesAndGreyFollowTheResult(int playerWins, int enemyWins, string label, string enemyLabel)
    {
        OpenGameOver(playerWins, enemyWins);
        // A draw uses white labels and puts the player in the death pose. The enemy takes the
        // death pose in both cases.
        bool draw = playerWins == enemyWins;
        Color colour = draw ? Color.white : GameController.playerColor;
        Assert.Equal((label, enemyLabel), (over.winnerText.text, over.winnerEnemyText.text));
        Assert.Equal((colour, colour), (over.winnerText.color, over.winnerEnemyText.color));
        Assert.Equal((!draw, draw, false, true), (over.playerWinGO.activeSelf, over.playerDeathGO.activeSelf, over.enemyWinGO.activeSelf, over.enemyDeathGO.activeSelf));
        // The player's poster is grey only on a draw. The enemy's poster is always grey, with its
        // head at 140 and its unflagged face left white.
        Assert.Equal(draw ? Grey160 : Color.white, over.playerPoster.color);
        Assert.Equal(Grey160, over.enemyPoster.color);
        Assert.Equal(Grey140, over.enemyDeath.headImage.color);
        Assert.Equal(Color.white, over.enemyDeath.faceImage.color);
    }
}
