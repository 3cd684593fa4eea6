/*
 * Holds one two-player match: its rounds, the players keyed by user id, and the round progress of
 * the local player and the opponent. Rounds come from given types or are drawn at random, and the
 * whole match converts to and from nested string-keyed dictionaries. During play, callers add time
 * and fails to each side's data and compare finished times to decide each round. They then add
 * wins and advance currentRound until a side reaches winsToFinish. Many queries read
 * CurrentMatchRound, so currentRound must stay below the round count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MatchGame
{
    /// <summary>
    /// pInfo returns playerInfo for Player.Type.Player and enemyInfo otherwise. No constructor sets
    /// them, so they must be assigned before any per-side method runs.
    /// </summary>
    public PlayerInfo playerInfo;
    public PlayerInfo enemyInfo;
    /// <summary>
    /// Players are keyed by userId. Dictionary.Add throws ArgumentException on a repeated id, so
    /// the same id cannot be registered twice.
    /// </summary>
    public Dictionary<string, PlayerInfo> players = new Dictionary<string, PlayerInfo>();
    public State state;
    public List<MatchRound> matchRounds;
    public int currentRound;
    /// <summary>
    /// Opens the match with one round per given type, in the same order, and registers the creator
    /// under its userId as Creator.
    /// </summary>
    public MatchGame(PlayerInfo creator , MatchRound.Type[] types)
    {
        state = State.Open;
        matchRounds = new List<MatchRound>();
        for(int i = 0; i < types.Length; i++)
        {
            matchRounds.Add(new MatchRound(types[i]));
        }
        creator.type = PlayerInfo.PlayerType.Creator;
        players.Add(creator.userId, creator);
    }
    /// <summary>
    /// Draws numRounds random round types instead. A count of zero gives a match with no rounds.
    /// </summary>
    public MatchGame(PlayerInfo creator, int numRounds)
    {
        state = State.Open;
        matchRounds = CreateMatchRounds(numRounds);
        creator.type = PlayerInfo.PlayerType.Creator;
        players.Add(creator.userId, creator);
    }
    /// <summary>
    /// FromDictionary uses this constructor. It takes the collections as given and leaves
    /// currentRound at 0.
    /// </summary>
    public MatchGame(Dictionary<string,PlayerInfo> players,State state, List<MatchRound> matchRounds)
    {
        this.players = players;
        this.state = state;
        this.matchRounds = matchRounds;
    }
    public int totalMatchRounds{
        get{
            return matchRounds.Count;
        }
    }
    /// <summary>
    /// For example, a three-round match ends at the first side with two wins, and a one-round match
    /// ends at one win.
    /// </summary>
    public int winsToFinish
    {
        get{
            return (totalMatchRounds == 1)? 1 : 2;
        }
    }
    /// <summary>
    /// Range(0,100) on ints yields 0 to 99. So 40–99 (60 of 100 values) give RandomCircles, 10–39
    /// (30) give OneCircle, and 0–9 (10) give RepeatedCircle.
    /// </summary>
    MatchRound.Type RandomMatchRound()
    {
        int prob = UnityEngine.Random.Range(0,100);
        if(prob >= 40)
            return MatchRound.Type.RandomCircles;
        if(prob >= 10)
            return MatchRound.Type.OneCircle;
        return MatchRound.Type.RepeatedCircle;
    }
    List<MatchRound> CreateMatchRounds(int numRounds)
    {
        var matchRounds = new List<MatchRound>();
        for(int i = 0; i < numRounds;i++)
        {
            matchRounds.Add(new MatchRound(RandomMatchRound()));
        }
        return matchRounds;
    }
    /// <summary>
    /// "state" may be any numeric type that Convert turns into an int. Each element of
    /// "matchRounds" must be a string-keyed dictionary, or the loop's cast throws
    /// InvalidCastException, and a missing key throws KeyNotFoundException.
    /// </summary>
    public static MatchGame FromDictionary(Dictionary<string,object> dict)
    {
        var playersDict = dict["players"] as Dictionary<string,object>;
        Dictionary<string,PlayerInfo> players = new Dictionary<string, PlayerInfo>();
        foreach (KeyValuePair<string, object> kvp in playersDict)
        {
            Dictionary<string,object> playerDict = kvp.Value as Dictionary<string,object>;
            players.Add(kvp.Key, PlayerInfo.FromDictionary(playerDict));
        }
        var state = (State)System.Convert.ToInt32(dict["state"]);
        var listMatchRounds = dict["matchRounds"] as List<object>;
        var matchRounds = new List<MatchRound>();
        foreach (Dictionary<string, object> dictMatchRound in listMatchRounds)
        {
            matchRounds.Add(MatchRound.FromDictionary(dictMatchRound));
        }
        return new MatchGame(players,state,matchRounds);
    }
    /// <summary>
    /// Rounds are keyed by their index as a string ("0", "1", ...), and state is stored as its int
    /// value.
    /// </summary>
    public Dictionary<string,object> ToDictionary()
    {
        var dict = new Dictionary<string,object>();
        var dictPlayers = new Dictionary<string,object>();
        foreach (KeyValuePair<string, PlayerInfo> kvp in players)
        {
            dictPlayers.Add(kvp.Key,kvp.Value.ToDictionary());
        }
        var dictMatchRounds = new Dictionary<string,object>();
        for(int i = 0; i < matchRounds.Count; i++)
        {
            dictMatchRounds[i.ToString()] = matchRounds[i].ToDictionary();
        }
        dict.Add("players",dictPlayers);
        dict.Add("matchRounds",dictMatchRounds);
        dict.Add("state",(int)state);
        return dict;
    }
    /// <summary>
    /// State and the joiner's type change before Add runs, so a repeated id throws after those two
    /// writes have already happened.
    /// </summary>
    public void AddJoiner(PlayerInfo joiner)
    {
        state = State.Joined;
        joiner.type = PlayerInfo.PlayerType.Joiner;
        players.Add(joiner.userId,joiner);
    }
    /// <summary>
    /// Returns the first entry whose key is not playerId, which is the other player when there are
    /// two. It returns null when no other player is present.
    /// </summary>
    public PlayerInfo EnemyInfo(string playerId)
    {
        foreach(var playerEntry in players)
        {
            if(playerEntry.Key != playerId)
            {
                return playerEntry.Value;
            }
        }
        return null;
    }
    
    public PlayerInfo pInfo(Player.Type playerType)
    {
        return (playerType == Player.Type.Player)? playerInfo : enemyInfo;
    }
    public MatchRound CurrentMatchRound()
    {
        return matchRounds[currentRound];
    }
    /// <summary>
    /// Either condition is enough: the side's index has passed the current round's last circle, or
    /// its totalTime lies strictly between 0 and 9999.
    /// </summary>
    public bool IsPlayerFinish(Player.Type playerType)
    {
        var data = pInfo(playerType).data;
        bool didIndexEnd = data.index >= CurrentMatchRound().circles.Count;
        bool hasTotalTime = data.totalTime > 0 && data.totalTime < 9999;
        return hasTotalTime || didIndexEnd;
    }
    /// <summary>
    /// The side's index must still be inside the round's circles. An index equal to the count makes
    /// the list lookup throw ArgumentOutOfRangeException.
    /// </summary>
    public bool IsRightCircleForPlayer(CircleBoxType circleType,Player.Type playerType)
    {
        return IsRightCircle(circleType,pInfo(playerType).data.index);
    }
    private bool IsRightCircle(CircleBoxType circleType, int index)
    {
        return (CurrentMatchRound().circles[index] == circleType);
    }
    public void IncreasePlayerTime(float time,Player.Type playerType)
    {
        pInfo(playerType).data.IncreaseTime(time);
    }
    /// <summary>
    /// An unfinished side gets the round's failTime. A finished side gets its summed times plus
    /// fails × penaltyTime, so times 1.2 and 0.8 with 2 fails at 0.5 give 3.0.
    /// </summary>
    public float TotalTimePlayer(Player.Type playerType)
    {
        if(!IsPlayerFinish(playerType))
            return DidNotFinishTime();
        return (float)Math.Round(pInfo(playerType).data.TotalTime(PenaltyTime()),3);
    }
    public float TimeFailsPlayer(Player.Type playerType)
    {
        return pInfo(playerType).data.fails * PenaltyTime();
    }
    public void AddPlayerWin(Player.Type playerType)
    {
        pInfo(playerType).data.AddWin();
    }
    /// <summary>
    /// The lower time wins. Unfinished sides are both scored with failTime, so two unfinished sides
    /// tie and give Draw.
    /// </summary>
    public Result MatchRoundResult()
    {
        float playerTime = (IsPlayerFinish(Player.Type.Player))? TotalTimePlayer(Player.Type.Player) : DidNotFinishTime();
        float enemyTime = (IsPlayerFinish(Player.Type.Enemy))? TotalTimePlayer(Player.Type.Enemy) : DidNotFinishTime();
        if(playerTime < enemyTime)
        {
           return Result.Win;
        }
        if(enemyTime < playerTime)
        {
            return Result.Lose;
        }
        return Result.Draw;
    }
    public float TotalMatchTime(Player.Type playerType)
    {
        return (IsPlayerFinish(playerType))? TotalTimePlayer(playerType) : DidNotFinishTime();
    }
    struct Constants{
        public static int totalMatchModes = 3;
    }
    public static int SoloMatchRounds()
    {
        return 1;
    }
    public static int MultiMatchRounds()
    {
        return 3;
    }
    /// <summary>
    /// In a single-round match, equal wins also end the game. Otherwise a side's numWins must equal
    /// winsToFinish exactly.
    /// </summary>
    public bool IsGameFinished()
    {
        if(matchRounds.Count == 1 && GameResult() == Result.Draw)
        {
            return true;
        }
        return (playerInfo.data.numWins == winsToFinish) || (enemyInfo.data.numWins == winsToFinish);
    }
    /// <summary>
    /// The result is from the local player's side: more wins is Win, fewer is Lose, and equal is
    /// Draw.
    /// </summary>
    public Result GameResult()
    {
        if(playerInfo.data.numWins == enemyInfo.data.numWins)
        {
            return Result.Draw;
        }
        if(playerInfo.data.numWins > enemyInfo.data.numWins)
        {
            return Result.Win;
        }
        if(playerInfo.data.numWins < enemyInfo.data.numWins)
        {
            return Result.Lose;
        }
        return Result.Draw;
    }
    /// <summary>
    /// Check IsGameFinished first. Once currentRound reaches the round count, CurrentMatchRound and
    /// everything built on it throws until Reset.
    /// </summary>
    public void MoveToNextRound()
    {
        currentRound++;
    }
    public enum Result 
    { 
        Win,
        Lose,
        Draw,
    }
    public enum State
    {
        Open,            //Host joined to the match
        Joined,          //Guest joined to the match
        Start,           //State created to detect and hide joiners.
        StartingShoting,//The match is starting
        StartingNextRound,//New match Round
        Finish,          //Match Round has finish
        Removing,        //Only when a creator remove the room
    }
    /// <summary>
    /// PenaltyTime, DuelTime and DidNotFinishTime all read the current round, so their values
    /// change as currentRound advances.
    /// </summary>
    public float PenaltyTime()
    {
        return CurrentMatchRound().penaltyTime;
    }
    public float DuelTime()
    {
        return CurrentMatchRound().duelTime;
    }
    public float DidNotFinishTime()
    {
        return CurrentMatchRound().failTime;
    }
    /// <summary>
    /// Reopens the match for a new opponent. It keeps the round count but draws fresh random types,
    /// sets the counter back to 0, clears the local player's round data, and removes the opponent
    /// from players.
    /// </summary>
    public void Reset()
    {
        state = State.Open;
        currentRound = 0;
        matchRounds = CreateMatchRounds(matchRounds.Count);
        playerInfo.Reset();
        players.Remove(enemyInfo.userId);
    }
    /// <summary>
    /// Clears per-round data for both sides. MultiplayerData.Reset keeps numWins, so wins keep
    /// counting across rounds.
    /// </summary>
    public void ResetData()
    {
        playerInfo.Reset();
        enemyInfo.Reset();
    }
    /// <summary>
    /// A duelTime of 10 and a total of 4 leave a gap of 6, giving 6 × 10.5 = 63. A total at or
    /// above duelTime gives 0.
    /// </summary>
    public int ScoreAward()
    {
        float timeDifference = DuelTime() - TotalTimePlayer(Player.Type.Player);
        return (timeDifference > 0)? (int)(timeDifference*10.5f) : 0;
    }
     /// <summary>
     /// Uses the same gap times 3, so a gap of 6 gives 18. The int cast truncates toward zero.
     /// </summary>
     public int CoinsAward()
    {
        float timeDifference = DuelTime() - TotalTimePlayer(Player.Type.Player);
        return (timeDifference > 0)? (int)(timeDifference*3) : 0;
    }
}
