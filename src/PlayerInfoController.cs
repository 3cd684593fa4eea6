using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using VoxelBusters.NativePlugins;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

/// <summary>
/// Asset name: Player
/// Description: Manage user data, setting data, items in game
/// </summary>
public class PlayerInfoController : MonoBehaviour
{
	#region Declaration Attributes
	public static PlayerInfoController Controller;

	#region  Events

	public static event UnityAction PlayerDataDidLoad;
	public static event UnityAction SettingsDidChange;
	#endregion
	#endregion

	#region Private Properties
	private PlayerData playerData;
	#endregion

	#region Unity Methods	
	void Awake()
	{
		// Only the first instance becomes the shared Controller. Later instances do not replace
		// it, but they still initialise the cloud service.
		if (Controller == null)
		{
			Controller = this;
		}

		NPBinding.CloudServices.Initialise();
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable so a disabled or destroyed instance stops receiving
	/// cloud callbacks.
	/// </summary>
	void OnEnable()
	{
		CloudServices.KeyValueStoreDidInitialiseEvent += OnKeyValueStoreInitialised;
		CloudServices.KeyValueStoreDidChangeExternallyEvent += OnKeyValueStoreChanged;
	}

	void OnDisable()
	{
		CloudServices.KeyValueStoreDidInitialiseEvent -= OnKeyValueStoreInitialised;
		CloudServices.KeyValueStoreDidChangeExternallyEvent -= OnKeyValueStoreChanged;
	}

	// Use this for initialization
	void Start()
	{
		SetupPlayerData();
	}
	#endregion

	#region Save & Load PlayerData Methods
	/// <summary>
	/// The userId key alone decides between a first launch and a returning player, so it must be
	/// written whenever the rest of the data is first saved.
	/// </summary>
	void SetupPlayerData()
	{
		bool hasKey = ObscuredPrefs.HasKey(PlayerData.Keys.Info.userId);
		if (hasKey)
		{
			LoadPlayerData();
		}
		else
		{
			playerData = new PlayerData();
			SavePlayerData();
		}
		//save or load player data, depends of the existence of the player data save in ObscuredPrefs
		if (PlayerDataDidLoad != null)
		{
			PlayerDataDidLoad();
		}
	}

	/// <summary>
	/// Characters are stored as one JSON string in the prefs, so they are parsed first and padded
	/// before the PlayerData is built from the other keys.
	/// </summary>
	private void LoadPlayerData()
	{
		// Load all elements of List of CharacterInfo by JSON parser
		string jsonString = ObscuredPrefs.GetString(PlayerData.Keys.Info.characters);
		PlayerData.ListCharacterInfo playerCharacters = JsonUtility.FromJson<PlayerData.ListCharacterInfo>(jsonString);

		// Check if there's new characters ( this situation was necesary in the launch process)
		bool hasNewCharacters = HasNewCharacters(playerCharacters.Items.Count);
		if (hasNewCharacters)
		{
			AddNewCharacters(playerCharacters);
		}

		playerData = new PlayerData(
			ObscuredPrefs.GetString(PlayerData.Keys.Info.userId),
			ObscuredPrefs.GetString(PlayerData.Keys.Info.name),
			ObscuredPrefs.GetBool(PlayerData.Keys.Info.firstTime),
			ObscuredPrefs.GetDouble(PlayerData.Keys.Info.giftTimestamp),
			ObscuredPrefs.GetInt(PlayerData.Keys.Info.numWins),
			ObscuredPrefs.GetInt(PlayerData.Keys.Info.deaths),
			ObscuredPrefs.GetInt(PlayerData.Keys.Info.bestScore),
			ObscuredPrefs.GetInt(PlayerData.Keys.Info.coins),
			ObscuredPrefs.GetInt(PlayerData.Keys.Info.currentCharacter),
			ObscuredPrefs.GetInt(PlayerData.Keys.Info.currentItem),
			playerCharacters.Items,
			ObscuredPrefs.GetBool(PlayerData.Keys.Settings.sfx),
			ObscuredPrefs.GetBool(PlayerData.Keys.Settings.music),
			ObscuredPrefs.GetBool(PlayerData.Keys.Settings.vibration),
			ObscuredPrefs.GetBool(PlayerData.Keys.InAppPurchases.removeAds)
		);
	}

	// Compare current number of characters vs the necessary number of characters
	private bool HasNewCharacters(int listCharactersCount)
	{
		// True only when the stored list is shorter than the current roster, so a longer stored
		// list is left untouched.
		return (listCharactersCount < PlayerData.Info.totalCharacters) ? true : false;
	}

	// This method was necesary only in the launch process
	private void AddNewCharacters(PlayerData.ListCharacterInfo listCharacters)
	{
		// Starts at Count-1 and stops before total-1, so it adds total-Count entries. For example,
		// 3 stored with a total of 5 runs i=2,3 and appends 2 locked entries at level 0. The
		// stored list only grows and is never trimmed.
		for (int i = listCharacters.Items.Count - 1; i < PlayerData.Info.totalCharacters - 1; i++)
		{
			listCharacters.Items.Add(new PlayerData.CharacterInfo(false, 0, 0));
		}
	}

	/// <summary>
	/// Saves the player data.
	/// Method to save the current playerData
	/// </summary>
	public void SavePlayerData()
	{

		// Save list of character by JSON
		PlayerData.ListCharacterInfo newCharactersInfo = new PlayerData.ListCharacterInfo { Items = playerData.info.characters };
		string jsonString = JsonUtility.ToJson(newCharactersInfo);

		ObscuredPrefs.SetString(PlayerData.Keys.Info.userId, playerData.info.userId);
		ObscuredPrefs.SetString(PlayerData.Keys.Info.name, playerData.info.name);
		ObscuredPrefs.SetBool(PlayerData.Keys.Info.firstTime, playerData.info.firstTime);
		ObscuredPrefs.SetDouble(PlayerData.Keys.Info.giftTimestamp, playerData.info.giftTimestamp);
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.numWins, playerData.info.numWins);
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.deaths, playerData.info.deaths);
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.bestScore, playerData.info.bestScore);
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.coins, playerData.info.coins);
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.currentCharacter, playerData.info.currentCharacter);
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.currentItem, playerData.info.currentItem);
		ObscuredPrefs.SetString(PlayerData.Keys.Info.characters, jsonString); //the list of characters are save by Json

		ObscuredPrefs.SetBool(PlayerData.Keys.Settings.sfx, playerData.settings.sfx);
		ObscuredPrefs.SetBool(PlayerData.Keys.Settings.music, playerData.settings.music);
		ObscuredPrefs.SetBool(PlayerData.Keys.Settings.vibration, playerData.settings.vibration);

		ObscuredPrefs.SetBool(PlayerData.Keys.InAppPurchases.removeAds, playerData.inAppPurchases.removeAds);
	}

	/// <summary>
	/// Deletes the player data.
	/// Method to reset the current playerData
	/// </summary>
	public void ResetPlayerData()
	{
		// The prefs are cleared before the defaults are saved, so keys that SavePlayerData does
		// not write are gone as well.
		DeletePlayerData();
		playerData = new PlayerData();
		SavePlayerData();
	}

	/// <summary>
	/// Deletes all PlayerPrefs.
	/// </summary>
	public void DeletePlayerData()
	{
		ObscuredPrefs.DeleteAll();
	}
	#endregion

	#region GET Info Methods

	public PlayerInfo GetPlayerInfo()
	{
		return new PlayerInfo(playerData.info.name, playerData.info.userId, playerData.info.currentCharacter, playerData.info.currentItem, playerData.info.numWins, playerData.info.deaths, playerData.info.coins);
	}

	public void SaveNameAndId(string name, string userId)
	{
		// Every platform other than Android gets the "-IOS" suffix. For example, "abc" on Android
		// is stored as "abc-AND". The name is stored without a suffix.
		string platform = (Application.platform == RuntimePlatform.Android) ? "-AND" : "-IOS";
		playerData.info.name = name;
		playerData.info.userId = userId + platform;
		ObscuredPrefs.SetString(PlayerData.Keys.Info.name, name);
		ObscuredPrefs.SetString(PlayerData.Keys.Info.userId, playerData.info.userId);
	}

	public bool IsFirstTime()
	{
		return playerData.info.firstTime;
	}

	public double GetGiftTimestamp()
	{
		return playerData.info.giftTimestamp;
	}

	public void SetGiftTimestamp(UnityAction<bool> success)
	{
		StartCoroutine(StartSetGiftDate(success));
	}

	IEnumerator StartSetGiftDate(UnityAction<bool> success)
	{
		// A negative result means the online time could not be read. In that case nothing is
		// stored and the callback gets false.
		double now = TimeCheatingDetector.GetOnlineTime("pool.ntp.org");
		yield return now;
		if (now < 0)
		{
			success(false);
		}
		else
		{
			// The timestamp is written to memory, the prefs and the cloud, so all three agree on
			// the last gift.
			playerData.info.giftTimestamp = now;
			ObscuredPrefs.SetDouble(PlayerData.Keys.Info.giftTimestamp, now); //the timestamp was saved in ObscuredPrefs
			NPBinding.CloudServices.SetDouble(PlayerData.Keys.Info.giftTimestamp, now); //the timestamp was saved in Cloud
			success(true);
		}
	}

	public void TimeToGift(UnityAction<bool, double> success)
	{
		StartCoroutine(StartGetTimeToGift(success));
	}

	IEnumerator StartGetTimeToGift(UnityAction<bool, double> success)
	{
		double lastGift = playerData.info.giftTimestamp;
		// The online time is used instead of the device clock, so changing the phone's clock does
		// not move the gift timer.
		double now = TimeCheatingDetector.GetOnlineTime("pool.ntp.org");
		yield return now;
		if (now < 0)
		{
			success(false, -1);
		}
		else
		{
			// The remaining milliseconds equal timeToGift minus the time elapsed since the last gift.
			// For example, 3600 - (5000 - 4000) = 2600. A value of zero or below means the wait is
			// over. On failure the callback gets false and -1.
			success(true, playerData.info.timeToGift - (now - lastGift)); //returns the total time to gift in milliseconds
		}
	}

	public void RemoveFirstTime()
	{
		playerData.info.firstTime = false;
		ObscuredPrefs.SetBool(PlayerData.Keys.Info.firstTime, false);
		// firstTime is also pushed to the cloud, where the merge keeps true once either side holds
		// true.
		NPBinding.CloudServices.SetBool(PlayerData.Keys.Info.firstTime, false);
	}

	public void ResetFirstTime()
	{
		playerData.info.firstTime = true;
		ObscuredPrefs.SetBool(PlayerData.Keys.Info.firstTime, true);
		NPBinding.CloudServices.SetBool(PlayerData.Keys.Info.firstTime, true);
	}

	public bool HasSFX()
	{
		return playerData.settings.sfx;
	}

	public bool HasMusic()
	{
		return playerData.settings.music;
	}

	public bool HasVibration()
	{
		return playerData.settings.vibration;
	}

	public void SaveSoundFXActive(bool active)
	{
		playerData.settings.sfx = active;
		ObscuredPrefs.SetBool(PlayerData.Keys.Settings.sfx, active);
		// Listeners are notified only after both memory and prefs hold the new value.
		if (SettingsDidChange != null)
		{
			SettingsDidChange();
		}
	}

	public void SaveMusicActive(bool active)
	{
		playerData.settings.music = active;
		ObscuredPrefs.SetBool(PlayerData.Keys.Settings.music, active);
		if (SettingsDidChange != null)
		{
			SettingsDidChange();
		}
	}

	public void SaveVibrationActive(bool active)
	{
		playerData.settings.vibration = active;
		ObscuredPrefs.SetBool(PlayerData.Keys.Settings.vibration, active);
		if (SettingsDidChange != null)
		{
			SettingsDidChange();
		}
	}

	public List<PlayerData.CharacterInfo> GetCharacters()
	{
		return playerData.info.characters;
	}

	public List<int> GetLockedCharacters()
	{
		List<int> lockedCharacters = new List<int>();
		for (int i = 0; i < playerData.info.characters.Count; i++)
		{
			if (!playerData.info.characters[i].unlocked)
			{
				lockedCharacters.Add(i);
			}
		}
		return lockedCharacters;
	}

	public List<int> GetUnlockedCharacters()
	{
		List<int> unlockedCharacters = new List<int>();
		for (int i = 0; i < playerData.info.characters.Count; i++)
		{
			if (playerData.info.characters[i].unlocked)
			{
				unlockedCharacters.Add(i);
			}
		}
		return unlockedCharacters;
	}

	public int GetTotalCharacters()
	{
		return playerData.info.characters.Count;
	}
	
	public int GetTotalUnlockedCharacters()
	{
		int total = 0;
		for (int i = 0; i < playerData.info.characters.Count; i++)
		{
			if (playerData.info.characters[i].unlocked)
			{
				total++;
			}
		}
		return total;
	}


	public int GetCurrentCharacter()
	{
		return playerData.info.currentCharacter;
	}

	public int GetCurrentItem()
	{
		return playerData.info.currentItem;
	}

	public int GetCoins()
	{
		return playerData.info.coins;
	}

	public int GetBestScore()
	{
		return playerData.info.bestScore;
	}

	public int GetLevelScore()
	{
		return GetLevelScore(playerData.info.currentCharacter);
	}

	public int GetLevelScore(int index)
	{
		// The index must be inside the character list, or the list indexer throws.
		return playerData.info.characters[index].level;
	}
	#endregion

	#region SET Info Methods

	public void SelectCharacter(int index, int item)
	{
		playerData.info.currentCharacter = index;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.currentCharacter, index);
		playerData.info.currentItem = item;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.currentItem, item);
		// GameController is told about the change before the cloud write.
		GameController.Controller.UserChangeCharacter(index, item);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.currentCharacter, (long)index);
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.currentItem, (long)item);
	}

	public void SelectItem(int index, int item)
	{
		// The item changes only for the character currently selected. Calls for any other index
		// are ignored.
		if (playerData.info.currentCharacter == index)
		{
			playerData.info.currentItem = item;
			ObscuredPrefs.SetInt(PlayerData.Keys.Info.currentItem, item);
			GameController.Controller.UserChangeCharacter(index, playerData.info.currentItem);
			//Save player data in the Cloud
			NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.currentItem, (long)item);
		}
	}

	public void UnlockCharacter(int index)
	{
		// The index must be within the character list.
		playerData.info.characters[index].unlocked = true;

		// Save list of character by JSON
		PlayerData.ListCharacterInfo newCharactersInfo = new PlayerData.ListCharacterInfo { Items = playerData.info.characters };
		string jsonString = JsonUtility.ToJson(newCharactersInfo);
		ObscuredPrefs.SetString(PlayerData.Keys.Info.characters, jsonString); //the list of characters are save by Json
		//Save player data in the Cloud
		NPBinding.CloudServices.SetList(PlayerData.Keys.Info.characters, playerData.info.characters);
	}

	public string GetCharacterFormatPrice(int index)
	{
		return PlayerData.Info.priceCharacters[index];
	}

	public string GetCharacterName(int index)
	{
		return PlayerData.Info.nameCharacters[index];
	}

	public Color GetCharacterBaseColor(int index)
	{
		Color BaseColor = new Color();
		ColorUtility.TryParseHtmlString(PlayerData.Info.primaryColorCharacters[index], out BaseColor);
		return BaseColor;
	}

	public Color GetCharacterSecondColor(int index)
	{
		Color SecondColor = new Color();
		ColorUtility.TryParseHtmlString(PlayerData.Info.secondColorCharacters[index], out SecondColor);
		return SecondColor;
	}

	public Color GetCharacterTextColor(int index)
	{
		Color TextColor = new Color();
		ColorUtility.TryParseHtmlString(PlayerData.Info.textColorCharacters[index], out TextColor);
		return TextColor;
	}


	public void SetCoins(int coins)
	{
		playerData.info.coins = coins;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.coins, playerData.info.coins);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.coins, (long)playerData.info.coins);
	}

	public void SetBestScore(int score)
	{
		// Scores that do not beat the stored best are ignored, so equal or lower scores never
		// write anything.
		if (playerData.info.bestScore >= score)
		{
			return;
		}
		playerData.info.bestScore = score;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.bestScore, playerData.info.bestScore);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.bestScore, (long)playerData.info.bestScore);
	}
	
	public void AddScore(int score)
	{
		// The score is added to the level of the selected character, so currentCharacter must
		// index the list.
		playerData.info.characters[GetCurrentCharacter()].level += score;

		// Save list of character by JSON
		PlayerData.ListCharacterInfo newCharactersInfo = new PlayerData.ListCharacterInfo { Items = playerData.info.characters };
		string jsonString = JsonUtility.ToJson(newCharactersInfo);
		ObscuredPrefs.SetString(PlayerData.Keys.Info.characters, jsonString); //the list of characters are save by Json
		//Save player data in the Cloud
		NPBinding.CloudServices.SetList(PlayerData.Keys.Info.characters, playerData.info.characters);
	}

	public void AddCoins(int coins)
	{
		playerData.info.coins += coins;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.coins, playerData.info.coins);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.coins, (long)playerData.info.coins);
	}

	public void RemoveCoins(int coins)
	{
		// There is no lower bound here, so callers must check the balance or coins can go
		// negative.
		playerData.info.coins -= coins;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.coins, playerData.info.coins);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.coins, (long)playerData.info.coins);
	}

	public void AddDeath()
	{
		playerData.info.deaths += 1;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.deaths, playerData.info.deaths);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.deaths, (long)playerData.info.deaths);
	}

	public void AddWin()
	{
		playerData.info.numWins += 1;
		ObscuredPrefs.SetInt(PlayerData.Keys.Info.numWins, playerData.info.numWins);
		//Save player data in the Cloud
		NPBinding.CloudServices.SetLong(PlayerData.Keys.Info.numWins, (long)playerData.info.numWins);
	}
	#endregion

	public void UserRemoveAds()
	{
		// The ad-free purchase is kept only in the local prefs. It is not sent to the cloud and is
		// not part of the cloud merge.
		playerData.inAppPurchases.removeAds = true;
		ObscuredPrefs.SetBool(PlayerData.Keys.InAppPurchases.removeAds, true);
	}

	public bool HasRemoveAds()
	{
		return playerData.inAppPurchases.removeAds;
	}

	#region MANAGE CLOUD
	/// <summary>
	/// Manage Cloud keys and pick values we need
	/// </summary>
	private void OnKeyValueStoreInitialised(bool _success)
	{
	}

	/// <summary>
	/// This is called whenever store's value is changed externally. 
	/// For example if user initialises store on another device after signing with same account, then 
	/// if cloud has some existing values they will be downloaded and synced locally.
	/// </summary>
	private void OnKeyValueStoreChanged(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys)
	{
		Debug.Log("Cloud key-value store has been changed.");
		Debug.Log(string.Format("Reason: {0}.", _reason));

		// A change event may carry no key list, and then nothing is merged.
		if (_changedKeys != null)
		{
			Debug.Log(string.Format("Total keys changed: {0}.", _changedKeys.Length));
			Debug.Log(string.Format("Pick a value from old and new and set the value to cloud for resolving conflict."));

			foreach (string _changedKey in _changedKeys)
			{
				ManageCloudValue(_changedKey);
			}
			SavePlayerData();
		}
	}

	/// <summary>
	/// Manages the cloud value. Compares the value in the cloud and saves the highest one
	/// Finally the method synchronizes the values locally in PlayerData
	/// </summary>
	/// <param name="_changedKey">The key that the values are identifying.</param>
	private void ManageCloudValue(string _changedKey)
	{
		// The merge keeps the larger value for counters, best score and gift time, and ORs
		// firstTime and unlocks. The cloud value wins outright for the selected character and
		// item. The caller writes the merged values to the prefs.
		if (_changedKey.Equals(PlayerData.Keys.Info.bestScore))
		{
			// The cloud long is narrowed to int before it is compared.
			playerData.info.bestScore = ManageCloudIntValue(playerData.info.bestScore, ((int)NPBinding.CloudServices.GetLong(_changedKey)), _changedKey);
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.characters))
		{
			playerData.info.characters = ManageCloudCharactersValue(playerData.info.characters, (NPBinding.CloudServices.GetList(_changedKey) as List<PlayerData.CharacterInfo>), _changedKey);
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.coins))
		{
			playerData.info.coins = ManageCloudIntValue(playerData.info.coins, ((int)NPBinding.CloudServices.GetLong(_changedKey)), _changedKey);
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.currentCharacter))
		{
			playerData.info.currentCharacter = ((int)NPBinding.CloudServices.GetLong(_changedKey));
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.currentItem))
		{
			playerData.info.currentItem = ((int)NPBinding.CloudServices.GetLong(_changedKey));
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.deaths))
		{
			playerData.info.deaths = ManageCloudIntValue(playerData.info.deaths, ((int)NPBinding.CloudServices.GetLong(_changedKey)), _changedKey);
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.firstTime))
		{
			playerData.info.firstTime = ManageCloudBoolValue(playerData.info.firstTime, (NPBinding.CloudServices.GetBool(_changedKey)), _changedKey);
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.giftTimestamp))
		{
			playerData.info.giftTimestamp = ManageCloudDoubleValue(playerData.info.giftTimestamp, NPBinding.CloudServices.GetDouble(_changedKey), _changedKey);
		}
		else if (_changedKey.Equals(PlayerData.Keys.Info.numWins))
		{
			playerData.info.numWins = ManageCloudIntValue(playerData.info.numWins, ((int)NPBinding.CloudServices.GetLong(_changedKey)), _changedKey);
		}
	}

	/// <summary>
	/// Manages the cloud value.
	/// </summary>
	/// <returns>The highest value.</returns>
	/// <param name="localValue">Local value.</param>
	/// <param name="cloudValue">Cloud value.</param>
	/// <param name="key">Key.</param>
	private int ManageCloudIntValue(int localValue, int cloudValue, string key)
	{
		// The winner is written back to the cloud, so every device converges on the same maximum.
		// For example, local 120 and cloud 90 sets the cloud to 120.
		int highestValue = (cloudValue > localValue) ? cloudValue : localValue;
		NPBinding.CloudServices.SetLong(key, (long)highestValue);
		return highestValue;
	}

	/// <summary>
	/// Manages the cloud value.
	/// </summary>
	/// <returns>The highest value.</returns>
	/// <param name="localValue">Local value.</param>
	/// <param name="cloudValue">Cloud value.</param>
	/// <param name="key">Key.</param>
	private bool ManageCloudBoolValue(bool localValue, bool cloudValue, string key)
	{
		// Once either side is true the result stays true.
		bool highestValue = cloudValue || localValue;
		NPBinding.CloudServices.SetBool(key, highestValue);
		return highestValue;
	}

	/// <summary>
	/// Manages the cloud value.
	/// </summary>
	/// <returns>The highest value.</returns>
	/// <param name="localValue">Local value.</param>
	/// <param name="cloudValue">Cloud value.</param>
	/// <param name="key">Key.</param>
	private double ManageCloudDoubleValue(double localValue, double cloudValue, string key)
	{
		double highestValue = (cloudValue > localValue) ? cloudValue : localValue;
		NPBinding.CloudServices.SetDouble(key, highestValue);
		return highestValue;
	}

	/// <summary>
	/// Manages the cloud value.
	/// </summary>
	/// <returns>The highest value.</returns>
	/// <param name="localCharacterInfos">Local values.</param>
	/// <param name="cloudCharacterInfos">Cloud values.</param>
	/// <param name="key">Key.</param>
	private List<PlayerData.CharacterInfo> ManageCloudCharactersValue(List<PlayerData.CharacterInfo> localCharacterInfos, List<PlayerData.CharacterInfo> cloudCharacterInfos, string key)
	{
		List<PlayerData.CharacterInfo> highestValue = new List<PlayerData.CharacterInfo>();
		// The result always has the local list's length. Extra cloud entries are dropped, and a
		// null or shorter cloud list leaves the remaining local entries unchanged.
		for (int i = 0; i < localCharacterInfos.Count; i++)
		{
			var localValue = localCharacterInfos[i];
			if (cloudCharacterInfos != null && i < cloudCharacterInfos.Count)
			{
				var cloudValue = cloudCharacterInfos[i];
				//Get the highest values to create a new PlayerData.CharacterInfo
				localValue.level = (cloudValue.level > localValue.level) ? cloudValue.level : localValue.level;
				localValue.coins = (cloudValue.coins > localValue.coins) ? cloudValue.coins : localValue.coins;
				// An unlock on either device is kept, and a character is never relocked by the
				// merge.
				localValue.unlocked = localValue.unlocked || cloudValue.unlocked;
			}
			highestValue.Add(localValue);
		}
		// The merged list goes back to the cloud so other devices receive the same result.
		NPBinding.CloudServices.SetList(key, highestValue);
		return highestValue;
	}
	#endregion

}
