/*
 * Checks how GameController turns a character's level score into a level, the progress inside that
 * level, and the size of that level's band. Band sizes run 500, 1000, 1200 and 1500, then 2000 for
 * every later level. Levels therefore start at scores 0, 500, 1500, 2700, 4200, 6200, 8200 and so
 * on.
 */
using System.Linq;
using Xunit;

/// <summary>Level rules of GameController over the player's level score.</summary>
public class RulesTests
{
    static GameController G => GameController.Controller;

    [Fact]
    public void PlayerLevelFollowsTheCurrentCharactersScoreAfterAGame()
    {
        World.Boot();
        // The 1600 points go to character 0. Level 2 starts at 1500, so progress is 100 in a band
        // of 1200.
        PlayerInfoController.Controller.AddScore(1600);

        Assert.Equal(2, G.LevelForPlayer());
        Assert.Equal(100, G.ScoreRewardForPlayer());
        Assert.Equal(1200, G.LimitScoreRewardForPlayer());

        // Before the last game's 200 points the player was in level 1.
        Assert.Equal(1, G.LevelForPlayer(200));
        Assert.Equal(900, G.ScoreRewardForPlayer(200));
        Assert.Equal(1000, G.LimitScoreRewardForPlayer(200));

        // More than the stored score: negative, level 0.
        Assert.Equal(0, G.LevelForPlayer(2000));
        Assert.Equal(-400, G.ScoreRewardForPlayer(2000));
        Assert.Equal(500, G.LimitScoreRewardForPlayer(2000));

        // Character 2 has no score, so level and progress both drop to 0.
        PlayerInfoController.Controller.SelectCharacter(2, 0);
        Assert.Equal(0, G.LevelForPlayer());
        Assert.Equal(0, G.ScoreRewardForPlayer());
    }

    [Fact]
    public void LevelsAndProgressAtEveryBandEdge()
    {
        World.Boot();
        // For example, 12345 is level 8: level 8 starts at 12200, which leaves 145 of progress. A
        // negative score is level 0, with the score itself as progress.
        int[,] cases = {
            // score, level, progress inside the level
            { 0, 0, 0 }, { 499, 0, 499 }, { 500, 1, 0 }, { 1499, 1, 999 }, { 1500, 2, 0 },
            { 2699, 2, 1199 }, { 2700, 3, 0 }, { 4199, 3, 1499 }, { 4200, 4, 0 }, { 6199, 4, 1999 },
            { 6200, 5, 0 }, { 8199, 5, 1999 }, { 8200, 6, 0 }, { 12345, 8, 145 }, { -30, 0, -30 },
        };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            Assert.Equal(cases[i, 1], G.LevelForLevelScore(cases[i, 0]));
            Assert.Equal(cases[i, 2], G.ScoreRewardForLevelScore(cases[i, 0]));
        }
    }

    [Fact]
    public void BandSizesMatchTheLevelThresholds()
    {
        World.Boot();
        Assert.Equal(new[] { 500, 1000, 1200, 1500, 2000, 2000, 2000 },
            new[] { 0, 1, 2, 3, 4, 5, 9 }.Select(G.LimitScoreRewardForLevel));

        int start = 0;
        // Walks the first eight bands end to end: each band's start is that level, its last score
        // has progress size - 1, and the next score opens level + 1.
        for (int level = 0; level < 8; level++)
        {
            int size = G.LimitScoreRewardForLevel(level);
            Assert.Equal(level, G.LevelForLevelScore(start));
            Assert.Equal(size - 1, G.ScoreRewardForLevelScore(start + size - 1));
            Assert.Equal(level + 1, G.LevelForLevelScore(start + size));
            start += size;
        }
    }
}
