/*
 * Acts as the game-wide hub. It waits for PlayerInfoController to report loaded player data, then
 * opens the tutorial on a first run, or signs in to game services and opens the main scene. It
 * holds the level curve that turns a cumulative level score into a level number, the points earned
 * within that level and that level's reward cap. Character selection and the no-ads upgrade are
 * rebroadcast through static events so scenes such as the menu can react.
 */
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Assigned by the first instance in Awake; other code reaches the game state through it.
    /// </summary>
    public static GameController Controller;

    public static Color playerColor = new Color32(255, 135, 68, 255);
    public static Color enemyColor = new Color32(133, 192, 180, 255);

    public ObscuredInt score;
    public ObscuredInt deaths;

    public ObscuredInt numGames;
    public ObscuredInt wheelSpinValue = 200;

    public bool doTransition = true;

    /// <summary>
    /// Raised by UserChangeCharacter with the character index and item; MainController uses them to
    /// recolor settings and redraw the player.
    /// </summary>
    public static event UnityAction<int, int> UserDidSelectCharacter;

    public static event UnityAction UserDidUpgrade;

    private MatchGame matchGame;

    void Awake()
    {
        if (Controller == null)
            Controller = this;

        // Subscribed in Awake so the handler exists before loading finishes; ShowFirstScene
        // removes itself, so the first scene is loaded once.
        PlayerInfoController.PlayerDataDidLoad += ShowFirstScene;
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        UnityThread.initUnityThread(false);
    }

    private void ShowFirstScene()
    {
        PlayerInfoController.PlayerDataDidLoad -= ShowFirstScene;
        if (PlayerInfoController.Controller.IsFirstTime())
        {
            SceneController.Controller.LoadFirstScene(SceneType.Tutorial);
        }
        else
        {
            ManageGameServices();
            SceneController.Controller.LoadFirstScene(SceneType.Main);
        }
    }

    public void UserFinishTutorial()
    {
        PlayerInfoController.Controller.RemoveFirstTime();
        ManageGameServices();
    }

    public void ResetFinishTutorial()
    {
        PlayerInfoController.Controller.ResetFirstTime();
    }

    public void ManageGameServices()
    {

        var gameServicesCanStart = NPBinding.GameServices.IsAvailable();
        // Sign-in is attempted only when the service is available and the user is not already
        // authenticated, so repeated calls from menu buttons do nothing once signed in.
        if (gameServicesCanStart)
        {
            var isAlreadyAuthenticated = NPBinding.GameServices.LocalUser.IsAuthenticated;
            if (!isAlreadyAuthenticated)
            {
                AuthenticateUserOnGameServices();
            }
        }
    }

    private void AuthenticateUserOnGameServices()
    {
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) => {
            if (_success)
            {
                Debug.Log("Sign-In Successfully: " + NPBinding.GameServices.LocalUser);
                var user = NPBinding.GameServices.LocalUser;
                // Stores the signed-in alias and identifier with the player data; a failure is
                // only logged.
                PlayerInfoController.Controller.SaveNameAndId(user.Alias, user.Identifier);
            }
            else
            {
                Debug.Log("Sign-In Failed with error " + _error);
            }
        });
    }

    public void ShowGameServicesAlert()
    {
        string platformName = "GooglePlay";
        NPBinding.UI.ShowAlertDialogWithSingleButton("Authenticating in " + platformName + "...", "You need to be login in "+platformName, "Ok", null);
    }

    public void SetMatchGame(MatchGame matchGame)
    {
        this.matchGame = matchGame;
    }

    public MatchGame GetMatchGame()
    {
        return matchGame;
    }

    //--------- Global methods 

    public int MaxScoreLevel()
    {
        return 4;
    }

    public int LimitScoreRewardForPlayer()
    {
        return LimitScoreRewardForPlayer(0);
    }

    /// <summary>
    /// lastScore is subtracted from the stored level score first, so passing the points just earned
    /// gives the level before them. The overloads without it pass 0.
    /// </summary>
    public int LimitScoreRewardForPlayer(int lastScore)
    {
        int rewardLevel = LevelForPlayer(lastScore);
        return LimitScoreRewardForLevel(rewardLevel);
    }

    public int LevelForPlayer()
    {
        return LevelForPlayer(0);
    }

    public int LevelForPlayer(int lastScore)
    {
        int score = PlayerInfoController.Controller.GetLevelScore() - lastScore;
        return LevelForLevelScore(score);
    }

    public int ScoreRewardForPlayer()
    {
        return ScoreRewardForPlayer(0);
    }

    public int ScoreRewardForPlayer(int lastScore)
    {
        int score = PlayerInfoController.Controller.GetLevelScore() - lastScore;
        return ScoreRewardForLevelScore(score);
    }

    /// <summary>
    /// Cap per level: 500, 1000, 1200 and 1500 for levels 0 to 3, and 2000 for level 4, every level
    /// above and any other value.
    /// </summary>
    public int LimitScoreRewardForLevel(int rewardLevel)
    {
        switch (rewardLevel)
        {
            case 0:
                return 500;
            case 1:
                return 1000;
            case 2:
                return 1200;
            case 3:
                return 1500;
            default:
                return 2000;
        }
    }

    /// <summary>
    /// Thresholds are cumulative: 500, 1500, 2700, 4200 and 6200. From 6200 on, each further 2000
    /// points adds a level counted from 4200. For example, 9000 gives (9000-4200)/2000 = 2, so
    /// level 6, and 6200 gives level 5. A negative score, where lastScore exceeded the stored
    /// score, falls into level 0.
    /// </summary>
    public int LevelForLevelScore(int score)
    {
        if (score < 500)
        {
            return 0;
        }
        else if (score < 1500)
        {
            return 1;
        }
        else if (score < 2700)
        {
            return 2;
        }
        else if (score < 4200)
        {
            return 3;
        }
        else if (score < 6200)
        {
            return 4;
        }
        int limitScore = 4200;
        int remainingScore = score - limitScore;
        int fifthLevels = remainingScore / 2000;
        return 4 + fifthLevels;
    }

    /// <summary>
    /// Returns the points inside the current level, meaning the score minus that level's lower
    /// threshold. The thresholds match LevelForLevelScore. In the endless range it is the remainder
    /// above 4200 modulo 2000; for example, 9000 gives 4800 - 2000*2 = 800. A negative score is
    /// returned unchanged.
    /// </summary>
    public int ScoreRewardForLevelScore(int score)
    {
        if (score < 500)
        {
            // level 0
            return score;
        }
        else if (score < 1500)
        {
            // level 1
            return score - 500;
        }
        else if (score < 2700)
        {
            // level 2
            return score - 1500;
        }
        else if (score < 4200)
        {
            // level 3
            return score - 2700;
        }
        else if (score < 6200)
        {
            // level 4
            return score - 4200;
        }
        else
        {
            // level endless
            int limitScore = 4200;
            int remainingScore = score - limitScore;
            int fifthLevels = remainingScore / 2000;
            return score - limitScore - 2000 * fifthLevels;
        }
    }

    public void UserChangeCharacter(int index, int item)
    {
        if (UserDidSelectCharacter != null)
        {
            UserDidSelectCharacter(index, item);
        }
    }

    public void UserRemoveAds()
    {
        // Persists the purchase before notifying UserDidUpgrade listeners, so they already see
        // HasRemoveAds as true.
        PlayerInfoController.Controller.UserRemoveAds();
        if (UserDidUpgrade != null)
        {
            UserDidUpgrade();
        }
    }

    public bool HasRemoveAds()
    {
        return PlayerInfoController.Controller.HasRemoveAds();
    }
}
