/*
 * Holds a player's saveable state in three groups: profile and progress (Info), audio and
 * vibration toggles (Settings) and purchase flags (InAppPurchases). Keys supplies matching string
 * names for each stored value. Either constructor fills all three groups, so none of them is left
 * null. Info also carries static per-character tables that every instance shares. Most values use
 * ObscuredTypes wrappers, which hold the value in masked form in memory, while the per-character
 * records in CharacterInfo stay plain serializable fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerData
{
    // Class saveable data

    public Info info;
    public Settings settings;
    public InAppPurchases inAppPurchases;

    // Keys for saving/loading data clearly

    public class Keys
    {
        public static class Info
        {
            public static readonly string userId = "userId";
            public static readonly string name = "name";
            public static readonly string firstTime = "firstTime";
            public static readonly string giftTimestamp = "giftTimestamp";
            public static readonly string numWins = "numWins";
            public static readonly string deaths = "deaths";
            public static readonly string score = "score";
            public static readonly string bestScore = "bestScore";
            public static readonly string coins = "coins";
            public static readonly string currentCharacter = "currentCharacter";
            public static readonly string currentItem = "currentItem";
            public static readonly string characters = "characters";
        }

        public static class Settings
        {
            public static readonly string sfx = "sfx";
            public static readonly string music = "music";
            public static readonly string vibration = "vibration";

        }

        public static class InAppPurchases
        {
            public static readonly string removeAds = "removeAds";
        }
    }

    /// <summary>
    /// Each group starts from its field defaults: first run true, every sound and vibration toggle
    /// on, removeAds false, and one unlocked character followed by locked ones.
    /// </summary>
    public PlayerData()
    {
        info = new Info();
        settings = new Settings();
        inAppPurchases = new InAppPurchases();
    }

    /// <summary>
    /// new Info() already builds a default character list, but the passed characters list then
    /// replaces it. timeToGift is not a parameter, so it keeps its default.
    /// </summary>
    public PlayerData(string userId, string name, bool firstTime, double giftTimestamp, int numWins, int deaths, int bestScore, int coins, int currentCharacter, int currentItem, List<CharacterInfo> characters, bool sfx, bool music, bool vibration, bool removeAds)
    {
        this.info = new Info();
        this.info.userId = userId;
        this.info.name = name;
        this.info.firstTime = firstTime;
        this.info.giftTimestamp = giftTimestamp;
        this.info.numWins = numWins;
        this.info.bestScore = bestScore;
        this.info.coins = coins;
        this.info.deaths = deaths;
        this.info.currentCharacter = currentCharacter;
        this.info.currentItem = currentItem;
        // This stores the caller's list reference itself, so later changes made through either
        // reference show up in both.
        this.info.characters = characters;

        this.settings = new Settings();
        this.settings.sfx = sfx;
        this.settings.music = music;
        this.settings.vibration = vibration;

        this.inAppPurchases = new InAppPurchases();
        this.inAppPurchases.removeAds = removeAds;
    }

    // Classes of the different info
    public class Info
    {
        // Values

        public static int totalCharacters = 40;

        public static List<string> priceCharacters = new List<string>();

        /// <summary>
        /// The names appear to be looked up by the same index as the characters list.
        /// </summary>
        public static List<string> nameCharacters = new List<string> { "Cornelius", "Calamity", "Rupig", "Reek", "Lash-e", "Monocle", "Mr FYEO", "Fluffy", "F.Loops", "Fezzy", "Kovert", "Peekeeper", "Minime", "MaximunMad", "Pangry", "Crotos", "TuMacho", "Fatete", "JaNin", "Mr Gero", "BoLim", "Papito", "Rocket", "Roger", "CatInFace", "Gossip", "Wonkru", "BadWey", "XP98", "Seku", "D.P.Roberts", "Nutty", "Bandido", "BeWater", "Shombi", "Gustavo", "TwoMuch", "LeChief", "Tonton", "MummyMia" };

        public static List<string> primaryColorCharacters = new List<string> { "#FFDA78", "#FFA278", "#FFFFFF", "#9FD1EE", "#EE9FE5", "#EE9F00", "#00EE95", "#007F5C", "#E7C9B7", "#EB4D83", "#97BF96", "#F0B668", "#405862", "#6F5C72", "#7B6EB6", "#69BACE", "#A8BFC5", "#3B6862", "#D3AE9D", "#8F8F71", "#676767", "#e3e0e5", "#FFDA78", "#FFA278", "#FFFFFF", "#9FD1EE", "#EE9FE5", "#EE9F00", "#00EE95", "#007F5C", "#E7C9B7", "#EB4D83", "#97BF96", "#F0B668", "#405862", "#6F5C72", "#7B6EB6", "#69BACE", "#A8BFC5", "#3B6862", "#D3AE9D", "#8F8F71", "#676767", "#e3e0e5" };
        public static List<string> secondColorCharacters = new List<string> { "#8F7A43", "#915C45", "#7B7B7B", "#526C7B", "#7C5377", "#7E5400", "#007F4F", "#00422F", "#796960", "#7D2946", "#50654F", "#7E5F37", "#212E33", "#3B313D", "#413B61", "#2EA7B6", "#646C7A", "#83A59F", "#6e5950", "#5A5141", "#3b3b3b", "#1b3e22", "#8F7A43", "#915C45", "#7B7B7B", "#526C7B", "#7C5377", "#7E5400", "#007F4F", "#00422F", "#796960", "#7D2946", "#50654F", "#7E5F37", "#212E33", "#3B313D", "#413B61", "#2EA7B6", "#646C7A", "#83A59F", "#6e5950", "#5A5141", "#3b3b3b", "#1b3e22" };
        public static List<string> textColorCharacters = new List<string> { "#76A76E", "#DDC26A", "#767676", "#A77CA2", "#68A179", "#A54C4C", "#AE6C7A", "#686944", "#90725E", "#C19248", "#437647", "#A95B72", "#66929C", "#2F2F2F", "#DF6EA8", "#48D3D5", "#E6F0F7", "#FF384B", "#96383E", "#CECCB0", "#2f2f2f", "#739771", "#76A76E", "#DDC26A", "#767676", "#A77CA2", "#68A179", "#A54C4C", "#AE6C7A", "#686944", "#90725E", "#C19248", "#437647", "#A95B72", "#66929C", "#2F2F2F", "#DF6EA8", "#48D3D5", "#E6F0F7", "#FF384B", "#96383E", "#CECCB0", "#2f2f2f", "#739771" };

        // Variables

        public ObscuredString userId = string.Empty;
        public ObscuredString name = string.Empty;
        public ObscuredBool firstTime = true;
        public ObscuredDouble timeToGift = 28800000d;
        public ObscuredDouble giftTimestamp = 0;
        public ObscuredInt numWins = 0;
        public ObscuredInt deaths = 0;
        public ObscuredInt bestScore = 0;
        public ObscuredInt coins = 0;
        public ObscuredInt currentCharacter = 0;
        public ObscuredInt currentItem = 0;
        public List<CharacterInfo> characters = new List<CharacterInfo>();

        // Constructor
        public Info()
        {
            characters.Add(new CharacterInfo(true, 0, 0));
            // The loop runs totalCharacters-1 times because the first entry is added above. With
            // totalCharacters = 40, that gives 1 unlocked entry plus 39 locked ones, so there are
            // 40 in all.
            for (int i = 0; i < totalCharacters-1; i++)
            {
                characters.Add(new CharacterInfo(false, 0, 0));
            }
        }
    }

    /// <summary>
    /// This wraps a list in an object field. Unity's JsonUtility needs that shape, since it cannot
    /// serialize a bare list as the top-level value.
    /// </summary>
    [Serializable]
    public class ListCharacterInfo
    {
        public List<CharacterInfo> Items;
    }


    /// <summary>
    /// These fields are plain ints and bools rather than Obscured types, so they stay visible to
    /// Unity serialization.
    /// </summary>
    [Serializable]
    public class CharacterInfo
    {
        public bool unlocked;
        public int coins;
        public int level;

        /// <summary>
        /// Callers pass the starting state. The Info constructor uses (unlocked, 0, 0) for the
        /// first entry and (locked, 0, 0) for all the others.
        /// </summary>
        public CharacterInfo(bool unlocked, int coins, int level)
        {
            this.unlocked = unlocked;
            this.coins = coins;
            this.level = level;
        }
    }

    /// <summary>
    /// Every toggle defaults to true, so a new player starts with sound effects, music and
    /// vibration enabled.
    /// </summary>
    public class Settings
    {
        public ObscuredBool sfx = true;
        public ObscuredBool music = true;
        public ObscuredBool vibration = true;
    }

    /// <summary>
    /// Defaults to false, meaning nothing has been purchased until the stored value is loaded or
    /// set.
    /// </summary>
    public class InAppPurchases
    {
        public ObscuredBool removeAds = false;
    }
}
