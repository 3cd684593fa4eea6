/*
 * A simulated opponent. CreateBot precomputes one tap delay per circle: a longer first tap, a
 * shorter repeat tap when a circle matches the previous one, and a normal tap otherwise. Each
 * delay is jittered by a margin read from RemoteSettings. The match then sets a start time once
 * with SetupTimer, reads absolute tap times with GetButtonTime, and asks ShouldFail with its
 * running fail count. ResetTimer lets a new start time be set.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBot
{
    List<float> times = new List<float>();

    int probabilityOfFail;
    int probabilityOfFailFirst;

    float timer;

    int maxFails;
    int maxFailsFirst;

    static float BaseMarginTime() {
        // Falls back to 0.05 s when the remote value is missing or not positive.
        float marginTime = RemoteSettings.GetFloat("baseMarginTime");
        return marginTime <= 0 ? 0.05f : marginTime;
    }

    static float BaseFirstTap() {
        return 0.5f;
    }

    static float BaseTap() {
        return 0.4f;
    }

    static float BaseRepeatTap() {
        return 0.25f;
    }

    static int BaseFailsTap() {
        return 3;
    }

    static int BaseFailFirstTap() {
        return 1;
    }

    static int AvgProbabilityOfFail() {
        return 15;
    }

    static int AvgProbabilityOfFailFirst() {
        return 5;
    }

    public static EnemyBot ObjectBot() {
        return new EnemyBot();
    }

    public static EnemyBot CreateBot(double firstTap, double tap, double repeatTap, int fails, int failsFirstTap, List<CircleBoxType> circles, int level, MatchRound.Type roundType) {
        float firstTapTime = BaseFirstTap();
        float tapTime = BaseTap();
        float repeatTapTime = BaseRepeatTap();

        int maxFailCount = BaseFailsTap();
        int maxFirstTapFailCount = BaseFailFirstTap();
        
        int failProbability = AvgProbabilityOfFail();
        int firstTapFailProbability = AvgProbabilityOfFailFirst();

        // The fail counts and the fail probability are overridden only when firstTap is positive.
        // tap and repeatTap are checked on their own.
        if (firstTap > 0) {
            firstTapTime = System.Convert.ToSingle(firstTap);

            maxFailCount = fails;
            maxFirstTapFailCount = failsFirstTap;

            // Fail chance as a percentage of fails out of fails + 16. With fails = 4 this is 4 /
            // 20 × 100 = 20, and with fails = 0 it is 0.
            failProbability = (int)(((float)maxFailCount / (float)(maxFailCount + 8 + 8)) * 100f);
            // The default of 5 is kept unless failsFirstTap is 0.
            firstTapFailProbability = failsFirstTap == 0 ? 0 : firstTapFailProbability;
        }
        
        if (tap > 0) {
            tapTime = System.Convert.ToSingle(tap);
        }
        
        if (repeatTap > 0) {
            repeatTapTime = System.Convert.ToSingle(repeatTap);
        }


        EnemyBot bot = new EnemyBot();
        for (int i = 0; i < circles.Count; i++) {
            bot.times.Add(Time(firstTapTime, tapTime, repeatTapTime, i, circles, level));
        }
        bot.probabilityOfFail = failProbability;
        bot.probabilityOfFailFirst = firstTapFailProbability;

        bot.maxFails = maxFailCount;
        bot.maxFailsFirst = maxFirstTapFailCount;
        return bot;
    }

    /// <summary>
    /// With the default margin, index 0 gets 0.5 ± 0.05, so 0.45..0.55. A circle equal to the one
    /// before it gets 0.25 ± 0.05, and any other gets 0.4 ± 0.05.
    /// </summary>
    static float Time(float firstTap, float tap, float repeatTap, int index, List<CircleBoxType> circles, int level) {
        float baseTime = tap;

        if (index == 0) {
            baseTime = firstTap;
        } else if (circles[index - 1] == circles[index]) {
            baseTime = repeatTap;
        }

        float marginTime = BaseMarginTime();

        float minTime = baseTime - marginTime;
        float maxTime = baseTime + marginTime;

        return Random.Range(minTime, maxTime);
    }

    public bool ShouldFail(int totalFails) {
        // Once the caller's count reaches maxFails, the bot never fails again.
        if (totalFails >= maxFails) {
            return false;
        }

        // The roll is 0..100 inclusive, and it fails on any roll up to the probability. So 15
        // fails on 16 of 101 outcomes, and 0 still fails on a roll of 0.
        return Random.Range(0, 101) <= probabilityOfFail;
    }

    public float GetButtonTime(int index) {
        // Times are offsets from the start time set by SetupTimer.
        return timer + times[index];
    }

    public void SetupTimer(float timer) {
        // Only the first non-zero value is kept until ResetTimer. Passing 0 leaves the timer
        // unset.
        if (this.timer != 0f) return;
        this.timer = timer;
    }

    public void ResetTimer() {
        timer = 0f;
    }

    public static string GenerateBotName(int length)
    {
        // An odd length is rounded up, so 5 becomes 6. Letters then alternate vowel, consonant,
        // starting with a vowel.
        length = length % 2 == 0 ? length : length + 1;
        const string vowels = "aeiou";
        const string consonants = "bcdfghjklmnpqrstvwxyz";
        var letters = new char[length];

        for (var i = 0; i < length; i += 2)
        {
            letters[i] = vowels[Random.Range(0, vowels.Length)];
            letters[i + 1] = consonants[Random.Range(0, consonants.Length)];
        }

        return new string(letters);
    }
}
