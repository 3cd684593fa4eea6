/*
 * Tests the shared helpers: colour brightness and HSV conversion, the random helpers, the colour
 * and letter a CircleBox shows for each type, bot name generation, and a MatchGame written to a
 * dictionary and read back. Tests that draw random values set the Unity random seed first, so
 * their draws repeat between runs. The match dictionary passes through AsStored before
 * FromDictionary reads it, so the reader must accept numbered maps that have become lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Colour and random helpers, duel button looks, bot names and match data dictionaries.</summary>
public class UtilityTests
{
    /// <summary>
    /// The 0.01 tolerance absorbs float rounding in the HSV round trip, and the message shows both
    /// values on failure.
    /// </summary>
    static void Near(float expected, float actual) => Assert.True(Math.Abs(expected - actual) < 0.01f, expected + " vs " + actual);

    [Fact]
    public void ColourBrightnessAndHsvBothWays()
    {
        Color c = new Color(0.5f, 0.2f, 1f, 0.3f);
        // A positive factor moves each channel toward 1 by that fraction: 0.5 + (1 - 0.5) * 0.5 =
        // 0.75 and 0.2 + 0.8 * 0.5 = 0.6, while 1 and the alpha of 0.3 stay unchanged.
        Assert.Equal(new Color(0.75f, 0.6f, 1f, 0.3f), GARTEVO_Utils.ChangeColorBrightness(c, 0.5f));
        // A negative factor scales each channel down instead: 0.5 * 0.5 = 0.25, 0.2 * 0.5 = 0.1
        // and 1 * 0.5 = 0.5.
        Assert.Equal(new Color(0.25f, 0.1f, 0.5f, 0.3f), GARTEVO_Utils.ChangeColorBrightness(c, -0.5f));

        // Hue is in degrees. At 90 red is half and blue is zero at full saturation and value.
        Assert.Equal(new Color(0.5f, 1f, 0f), GARTEVO_Utils.ColorFromHSV(90, 1, 1));
        // At zero saturation the hue has no effect, every channel equals the value, and the fourth
        // argument sets alpha.
        Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 0.5f), GARTEVO_Utils.ColorFromHSV(200, 0, 0.4f, 0.5f));
        // These hues cover all six 60-degree sectors, so each branch of ToHSV must invert FromHSV.
        foreach (float hue in new[] { 0f, 45f, 100f, 170f, 200f, 260f, 330f })
        {
            GARTEVO_Utils.ColorToHSV(GARTEVO_Utils.ColorFromHSV(hue, 0.8f, 0.6f), out float h, out float s, out float v);
            Near(hue, h);
            Near(0.8f, s);
            Near(0.6f, v);
        }

        // Red highest with blue above green puts the hue in the last sector, so it must come back
        // as 330 and not -30.
        GARTEVO_Utils.ColorToHSV(new Color(1f, 0f, 0.5f), out float wrapped, out _, out _);
        Near(330f, wrapped);
        // Grey and black have no chroma, so the hue is reported as -1 and the saturation as 0.
        GARTEVO_Utils.ColorToHSV(Color.gray, out float greyHue, out float greyS, out float greyV);
        Assert.Equal((-1f, 0f, 0.5f), (greyHue, greyS, greyV));
        GARTEVO_Utils.ColorToHSV(Color.black, out float blackHue, out float blackS, out _);
        Assert.Equal((-1f, 0f), (blackHue, blackS));
    }

    [Fact]
    public void RandomHelpersKeepTheirRanges()
    {
        // Seed 5 makes the 200 coin flips repeat. The test only needs both outcomes to appear.
        UnityEngine.Random.InitState(5);
        bool[] coins = Enumerable.Range(0, 200).Select(_ => GARTEVO_Utils.RandomBoolean()).ToArray();
        Assert.Contains(true, coins);
        Assert.Contains(false, coins);
        for (int i = 0; i < 100; i++)
        {
            // Each end bounds the result over 100 draws: 100 percent always gives true and a
            // negative percent always gives false.
            Assert.True(GARTEVO_Utils.RandomBooleanWithProbPercent(100));
            Assert.False(GARTEVO_Utils.RandomBooleanWithProbPercent(-1));

            // RandomColor varies only the hue at full saturation and value. RandomDarkerColor
            // keeps saturation 1 and halves the value.
            GARTEVO_Utils.ColorToHSV(GARTEVO_Utils.RandomColor(), out _, out float s, out float v);
            Assert.Equal((1f, 1f), (s, v));
            GARTEVO_Utils.ColorToHSV(GARTEVO_Utils.RandomDarkerColor(), out _, out s, out v);
            Assert.Equal((1f, 0.5f), (s, v));
        }
    }

    [Fact]
    public void DuelButtonsShowTheirTypesColourAndLetter()
    {
        World.Fresh();
        CircleBox box = null;
        Host.BuildScene("Duel", () => {
            box = World.Add<CircleBox>("Box");
            box.buttonGO = World.Image("Button").gameObject;
            box.buttonTextGO = World.Text("Letter").gameObject;
            box.errorGO = World.Image("Error").gameObject;
        });
        // Each of the four types has its own colour and letter. (CircleBoxType)7 lies outside them
        // and must fall back to black with an empty letter.
        var expected = new Dictionary<CircleBoxType, (Color, string)> {
            { CircleBoxType.A, (new Color32(0xF3, 0xAF, 0x2E, 255), "A") },
            { CircleBoxType.B, (new Color32(0xED, 0x1D, 0x29, 255), "B") },
            { CircleBoxType.X, (new Color32(0x02, 0x5A, 0xC9, 255), "X") },
            { CircleBoxType.Y, (new Color32(0x00, 0xA9, 0x7A, 255), "Y") },
            { (CircleBoxType)7, (Color.black, "") },
        };
        foreach (var pair in expected)
        {
            box.SetCircleBoxType(pair.Key);
            Assert.Equal(pair.Value, (box.buttonGO.GetComponent<Image>().color, box.buttonTextGO.GetComponent<Text>().text));
        }
    }

    [Fact]
    public void BotNamesAlternateVowelAndConsonant()
    {
        UnityEngine.Random.InitState(3);
        string name = EnemyBot.GenerateBotName(5);
        // A request of 5 yields 6 letters, while 8 yields 8 and 0 yields the empty string.
        Assert.Equal(6, name.Length);
        for (int i = 0; i < name.Length; i++)
        {
            // Even positions hold vowels and odd positions hold consonants, so a name starts with
            // a vowel.
            Assert.Contains(name[i], i % 2 == 0 ? "aeiou" : "bcdfghjklmnpqrstvwxyz");
        }
        Assert.Equal(8, EnemyBot.GenerateBotName(8).Length);
        Assert.Equal("", EnemyBot.GenerateBotName(0));
    }

    /// <summary>As the match store hands data back: maps keyed "0", "1", ... come back as lists.</summary>
    static object AsStored(object value)
    {
        if (!(value is Dictionary<string, object> dict)) return value;
        // Only a non-empty map whose keys are exactly "0" to Count-1 becomes a list in key order.
        // {"0": a, "1": b} becomes [a, b], but {"0": a, "2": b} stays a map because "1" is
        // missing.
        if (dict.Count > 0 && Enumerable.Range(0, dict.Count).All(i => dict.ContainsKey(i.ToString())))
            return Enumerable.Range(0, dict.Count).Select(i => AsStored(dict[i.ToString()])).ToList();
        return dict.ToDictionary(kv => kv.Key, kv => AsStored(kv.Value));
    }

    [Fact]
    public void MatchDataComesBackFromItsDictionary()
    {
        UnityEngine.Random.InitState(4);
        // The numbers come back as character, item, numWins, deaths and coins, in the order the
        // tuple assert reads them.
        var creator = new PlayerInfo("Ann", "u1", 3, 2, 5, 1, 40);
        creator.data.AddFail();
        creator.data.AddFail();
        creator.data.SetIndex(4);
        creator.data.AddWin();
        creator.data.SetTotalTime(3.25f);
        var game = new MatchGame(creator, new[] { MatchRound.Type.RandomCircles, MatchRound.Type.OneCircle, MatchRound.Type.RepeatedCircle });
        game.AddJoiner(new PlayerInfo("Bob", "u2", 7, 0, 0, 2, 10) { online = false });

        Dictionary<string, object> dict = game.ToDictionary();
        Assert.Equal((int)MatchGame.State.Joined, dict["state"]);
        // Rounds are written as a map keyed "0" to "2". AsStored turns that map into the list
        // FromDictionary receives.
        Assert.Equal(new[] { "0", "1", "2" }, ((Dictionary<string, object>)dict["matchRounds"]).Keys);
        MatchGame back = MatchGame.FromDictionary((Dictionary<string, object>)AsStored(dict));

        Assert.Equal(MatchGame.State.Joined, back.state);
        PlayerInfo ann = back.players["u1"], bob = back.players["u2"];
        Assert.Equal(("Ann", "u1", 3, 2, 5, 1, 40, PlayerInfo.PlayerType.Creator, true),
            (ann.displayName, ann.userId, ann.character, ann.item, ann.numWins, ann.deaths, ann.coins, ann.type, ann.online));
        Assert.Equal((2, 4, 1, 3.25f), (ann.data.fails, ann.data.index, ann.data.numWins, ann.data.totalTime));
        Assert.Equal(("Bob", 7, PlayerInfo.PlayerType.Joiner, false), (bob.displayName, bob.character, bob.type, bob.online));
        // Random and repeated rounds hold 8 circles and a one-circle round holds 1. A repeated
        // round uses a single type eight times.
        Assert.Equal(new[] { 8, 1, 8 }, back.matchRounds.Select(r => r.circles.Count));
        Assert.Single(back.matchRounds[2].circles.Distinct());
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(game.matchRounds[i].roundType, back.matchRounds[i].roundType);
            Assert.Equal(game.matchRounds[i].circles, back.matchRounds[i].circles);
            Assert.Equal(game.matchRounds[i].duelTime, back.matchRounds[i].duelTime);
            Assert.Equal(game.matchRounds[i].penaltyTime, back.matchRounds[i].penaltyTime);
        }
    }
}
