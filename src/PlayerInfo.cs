/*
 * Describes one player: name, user id, chosen character and item, totals of wins, deaths and
 * coins, an online flag, a match role and per-match data. It converts to and from a string-keyed
 * dictionary using the same keys, which MatchGame uses to store its players.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
[Serializable]
public class PlayerInfo
{
	public string displayName;
	public string userId;
    public int character;
	public int item;
	public int numWins;
	public int deaths;
	public int coins;
	public bool online = true;
	public PlayerType type;
	public MultiplayerData data;
	/// <summary>
	/// Leaves type at its default value, Creator, and starts with empty match data.
	/// </summary>
	public PlayerInfo(string displayName,string userId,int character, int item, int numWins, int deaths, int coins)
	{
		this.displayName = displayName;
		this.userId = userId;
        this.character = character;
		this.item = item;
		this.numWins = numWins;
		this.coins = coins;
		this.deaths = deaths;
		data = new MultiplayerData();
	}
	public PlayerInfo(string displayName, string userId,int character,int item, int numWins, int deaths, int coins, PlayerType type, bool online,MultiplayerData data)
	{
		this.displayName = displayName;
		this.userId = userId;
        this.character = character;
		this.item = item;
		this.numWins = numWins;
		this.deaths = deaths;
		this.coins = coins;
		this.type = type;
		this.online = online;
		this.data = data;
	}
	/// <summary>
	/// Builds the object through the first constructor, then lets the initializer overwrite type,
	/// online and data. Numbers go through Convert, so any numeric type works, but "online" must be
	/// a boxed bool or the cast throws.
	/// </summary>
	public static PlayerInfo FromDictionary(Dictionary<string,object> dict)
	{
		return new PlayerInfo(dict["displayName"] as string,dict["userId"] as string,Convert.ToInt32(dict["character"]), Convert.ToInt32(dict["item"]),Convert.ToInt32(dict["numWins"]),Convert.ToInt32(dict["deaths"]),Convert.ToInt32(dict["coins"]))
		{
			type = (PlayerType)Convert.ToInt32(dict["type"]),
			online = (bool)dict["online"],
			data = MultiplayerData.FromDictionary(dict["data"] as Dictionary<string,object>)
		};
	}
	public Dictionary<string,object> ToDictionary()
	{
		return new Dictionary<string, object>()
		{
			{"displayName"  , displayName},
			{"userId"       , userId},
            {"character"     , character},
			{"item"         , item},
			{"numWins"		, numWins},
			{"deaths"		, deaths},
			{"coins"		, coins},
			{"type"			, (int)type},
			{"online"		, online},
			{"data"			, data.ToDictionary()}
		};
	}
	public enum PlayerType
	{
		Creator,
		Joiner,
        Bot
	}
	public void SetCreator()
	{
		type = PlayerType.Creator;
	}
	public bool IsCreator()
	{
		return type == PlayerType.Creator;
	}
	/// <summary>
	/// Clears only the match data. The lifetime numWins, deaths and coins stay.
	/// </summary>
	public void Reset()
	{
		data.Reset();
	}
}
