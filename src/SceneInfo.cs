/*
 * Converts between scene name strings and SceneType values, and reports which scenes show a
 * background. Type and Name are inverses over the same fifteen pairs, so Name(Type(n)) returns n
 * for each listed name. Note that "PrizeScreen" pairs with GetPrize. All members are static and
 * the struct holds no state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset name: SceneInfo
/// Description: common information of the scene
/// </summary>
public struct SceneInfo
{

	/// <summary>
	/// Matching is exact and case-sensitive, so "mainscreen" or "Prize" falls through to the
	/// default branch.
	/// </summary>
	public static SceneType Type(string name)
	{
		switch (name)
		{
			case "LoadingScreen":
				return SceneType.Loading;
			case "MainScreen":
				return SceneType.Main;
			case "TutorialScreen":
				return SceneType.Tutorial;
			case "MatchmakingScreen":
				return SceneType.Matchmaking;
			case "MultiGameplayScreen":
				return SceneType.MultiGameplay;
			case "GameplayScreen":
				return SceneType.Gameplay;
			case "GameOverScreen":
				return SceneType.GameOver;
			case "AboutScreen":
				return SceneType.About;
			case "PlayerScreen":
				return SceneType.Player;
			case "UpgradeScreen":
				return SceneType.Upgrade;
			case "PrizeScreen":
				return SceneType.GetPrize;
			case "MultiGameOverScreen":
				return SceneType.MultiGameOver;
			case "VersusGameOverScreen":
				return SceneType.VersusGameOver;
			case "CreditsScreen":
				return SceneType.Credits;
			case "VersusGameplayScreen":
				return SceneType.VersusGameplay;
			// Unknown names resolve to Main, so callers cannot tell a misspelled name from
			// "MainScreen".
			default:
				return SceneType.Main;
		}
	}

	public static string Name(SceneType type)
	{
		switch (type)
		{
			case SceneType.Loading:
				return "LoadingScreen";
			case SceneType.Main:
				return "MainScreen";
			case SceneType.Tutorial:
				return "TutorialScreen";
			case SceneType.Matchmaking:
				return "MatchmakingScreen";
			case SceneType.MultiGameplay:
				return "MultiGameplayScreen";
			case SceneType.Gameplay:
				return "GameplayScreen";
			case SceneType.GameOver:
				return "GameOverScreen";
			case SceneType.About:
				return "AboutScreen";
			case SceneType.Player:
				return "PlayerScreen";
			case SceneType.Upgrade:
				return "UpgradeScreen";
			case SceneType.GetPrize:
				return "PrizeScreen";
			case SceneType.MultiGameOver:
				return "MultiGameOverScreen";
			case SceneType.VersusGameOver:
				return "VersusGameOverScreen";
			case SceneType.Credits:
				return "CreditsScreen";
			case SceneType.VersusGameplay:
				return "VersusGameplayScreen";
			// SceneType values not listed here return string.Empty instead of throwing.
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Takes the name string, not a SceneType; for example, HasBackground(Name(SceneType.Gameplay))
	/// is false.
	/// </summary>
	public static bool HasBackground(string name)
	{
		switch (name)
		{
			case "GameplayScreen":
			case "VersusGameplayScreen":
			case "MultiGameplayScreen":
				return false;
			case "TutorialScreen":
			case "LoadingScreen":
			case "MatchmakingScreen":
			case "MainScreen":
			case "AboutScreen":
			case "PlayerScreen":
			case "UpgradeScreen":
			case "PrizeScreen":
			case "MultiGameOverScreen":
			case "VersusGameOverScreen":
			case "CreditsScreen":
			case "GameOverScreen":
				return true;
			// Unknown names get false here, unlike Type, which maps them to Main; the listed names
			// that return true map to scenes other than Main too.
			default:
				return false;
		}
	}
}
