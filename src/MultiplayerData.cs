/*
 * Tracks one side's progress in a match: wins, fails, the index of the next circle, and the time
 * of each completed step. IncreaseTime accumulates into currentTime, AddTime moves that value into
 * times, and IncreaseIndex then points index just past the stored times.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MultiplayerData
{
    public int numWins = 0;
    public int fails = 0;
    public int index = 0;
    public float totalTime;
    public float currentTime;
    public List<float> times = new List<float>();
    public Dictionary<string,object> ToDictionary()
    {
        var timesDict = new Dictionary<string,object>();
        for(int i = 0; i < times.Count; i++)
        {
            timesDict[i.ToString()] = times[i].ToString();
        }
        // Only fails, index, numWins and totalTime go into the result. The times list and
        // currentTime are left out.
        return new Dictionary<string,object>()
        {
            {"fails" , fails},{"index",index},{"numWins",numWins},{"totalTime",totalTime}
        };
    }
    /// <summary>
    /// Convert accepts any convertible numeric type, such as long or double from a parser. The
    /// rebuilt object starts with an empty times list.
    /// </summary>
    public static MultiplayerData FromDictionary(Dictionary<string,object> dict)
    {
        return new MultiplayerData
        {
            fails = System.Convert.ToInt32(dict["fails"]),
            index = System.Convert.ToInt32(dict["index"]),
            numWins = System.Convert.ToInt32(dict["numWins"]),
            totalTime = System.Convert.ToSingle(dict["totalTime"])
        };
    }
    public void AddWin()
    {
        ++numWins;
    }
    public float AddTime()
    {
        float addedTime = currentTime;
        times.Add(currentTime);
        currentTime = 0;
        return addedTime;
    }
    /// <summary>
    /// After three AddTime calls, index becomes 3 whatever it held before.
    /// </summary>
    public void IncreaseIndex()
    {
        index = times.Count;
    }
    public void AddFail()
    {
        ++fails;
    }
    public void IncreaseTime(float time)
    {
        currentTime += time;
    }
    /// <summary>
    /// For example, times 1.2 and 0.8 with two fails at 0.5 give 2.0 + 1.0 = 3.0, rounded to 3
    /// decimals.
    /// </summary>
    public float TotalTime(float penalTime)
    {
        float total = 0;
        foreach(var time in times)
        {
            total+=time;
        }
        total += penalTime*fails;
        return (float)Math.Round(total,3);
    }
    public void SetIndex(int index)
    {
        this.index = index;
    }
    public void SetFails(int fails)
    {
        this.fails = fails;
    }
    public void SetTotalTime(float totalTime)
    {
        this.totalTime = (float)Math.Round(totalTime,3);
    }
    /// <summary>
    /// Clears the per-round values but keeps numWins.
    /// </summary>
    public void Reset()
    {
        fails = 0;
        index = 0;
        times = new List<float>();
        currentTime = 0;
        totalTime = 0;
    }
}
