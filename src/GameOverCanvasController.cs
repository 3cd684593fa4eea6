/*
 * Runs the game-over screen after a solo game: score, coins, prize buttons and the unlock progress
 * bar, plus buttons that load scenes, share, open leaderboards, open gifts and play rewarded
 * videos. Start fills the screen once; OnEnable subscribes to ad rewards, character selection,
 * progress completion and scene unloads, and OnDisable removes the same handlers. When a scene
 * unloads, Handle_SceneUnloaded refreshes the coins and possibly the prizes, and re-shows the UI
 * if this canvas's scene is current. Coins from gifts or videos are only added when an animated
 * notification's callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class GameOverCanvasController : MonoBehaviour
{
    public Animator animator;
    
    public PrizeButtonsPanel prizeButtonsPanel;
    public ProgressPanel progressPanel;
    public NewItemPanel newItemPanel;

    public GameObject coinsNotification;
    public GameObject coinsIcon;
    public GameObject coinsLabel;
    
	public GameObject scoreLabel;

    public Image separatorTop;
    public Image separatorMiddle;
    public Image separatorBottom;

    public PlayerUI playerButtonUI;
    
    /// <summary>
    /// While false, a scene unload only sets it and skips prizeButtonsPanel.Manage; after that,
    /// every unload re-runs Manage.
    /// </summary>
    bool shouldManagePrizesInSceneUnload = false;
    /// <summary>
    /// Lets the progress bar animate only on the first ShowUI; later re-shows skip it.
    /// </summary>
    bool shouldUpdateProgress = true;
    
    void Start() 
    {
      int numGames = (int)GameController.Controller.numGames;

      // An interstitial appears on games 2, 4, 6 and so on, unless ads were removed; game 0 and
      // odd counts get none.
      if (numGames % 2 == 0 && numGames != 0 && 
					!PlayerInfoController.Controller.HasRemoveAds()) 
      {
				AdsController.Controller.ShowInterstitial();
      }
			
			ShowUI();
			
      scoreLabel.GetComponent<Text>().text = GameController.Controller.score.ToString();
      
			int currentCharacter = PlayerInfoController.Controller.GetCurrentCharacter();
			int currentItem = PlayerInfoController.Controller.GetCurrentItem();
			 
			Color scoreColor = PlayerInfoController.Controller.GetCharacterTextColor(currentCharacter);
			scoreLabel.GetComponent<CustomOutline>().effectColor = scoreColor;
			
			Color separatorColor = PlayerInfoController.Controller.GetCharacterSecondColor(currentCharacter);	
			SetupSeparators(separatorColor);
			
			// Prizes
			prizeButtonsPanel.Manage();
			
			// Progress
			if (GameController.Controller.LevelForPlayer((int)GameController.Controller.score) < GameController.Controller.MaxScoreLevel())
			{
				progressPanel.gameObject.SetActive(true);
				// The bar starts with the stored progress and limit; the new score is added later
				// by UpdateProgress, after the show animation.
				progressPanel.Setup(
					scoreColor,
					GameController.Controller.ScoreRewardForPlayer((int)GameController.Controller.score),
					GameController.Controller.LimitScoreRewardForPlayer((int)GameController.Controller.score),
					GameController.Controller.LevelForPlayer((int)GameController.Controller.score)
				);
			}
			else
			{
			  // A game that started at or past the top level has nothing left to unlock, so the
			  // panel stays hidden.
			  progressPanel.gameObject.SetActive(false);
			}
			
			// Player face
			playerButtonUI.Setup(currentCharacter, currentItem, GameController.playerColor);
			
			// Save logs
			string eventName = "gameOver";
			// Logs the final score and deaths as the "gameOver" analytics event.
			var eventParameters = new Dictionary<string, object> {
				{ "score", GameController.Controller.score },
				{ "deaths", GameController.Controller.deaths },
			};
			
			Analytics.CustomEvent(eventName, eventParameters);
    }
    
    void OnEnable()
    {
        // Each subscription here is removed in OnDisable, so a disabled canvas receives none of
        // these callbacks.
        AdsController.Controller.AdsController_UserVideoRewarded += HandleUserVideoRewarded;
        GameController.UserDidSelectCharacter += Handle_UserDidSelectCharacter;
        progressPanel.ProgressBarDidComplete += HandleProgressBarDidComplete;
        SceneManager.sceneUnloaded += Handle_SceneUnloaded;
    }
    
    void OnDisable()
    {
        AdsController.Controller.AdsController_UserVideoRewarded -= HandleUserVideoRewarded;
        GameController.UserDidSelectCharacter -= Handle_UserDidSelectCharacter;
        progressPanel.ProgressBarDidComplete -= HandleProgressBarDidComplete;
        SceneManager.sceneUnloaded -= Handle_SceneUnloaded;
    }
    
    void RefreshCoins()
    {
        coinsLabel.GetComponent<Text>().text = PlayerInfoController.Controller.GetCoins().ToString();
    }
    
	/// <summary>
	/// ProgressPanel passes the reward number (its level + 1). This shows the new item, equips it
	/// on the current character, and hides the bar once the item reaches MaxScoreLevel, since no
	/// further reward is left.
	/// </summary>
	void HandleProgressBarDidComplete(int item)
	{
		int currentCharacter = PlayerInfoController.Controller.GetCurrentCharacter();
		Color bkgColor = PlayerInfoController.Controller.GetCharacterSecondColor(currentCharacter);
		
		newItemPanel.Show(bkgColor, item, currentCharacter, GameController.playerColor);
		
		// Save item
		PlayerInfoController.Controller.SelectItem(currentCharacter, item);

		if (item >= GameController.Controller.MaxScoreLevel())
		{
			progressPanel.gameObject.SetActive(false);
		}
	}

    public void Handle_SceneUnloaded(Scene scene)
    {
        // Update coins
    		int coins = PlayerInfoController.Controller.GetCoins();
				// The animated label is set to the stored coins, then the text is set to the same
				// value.
				coinsLabel.GetComponent<ValueAnimLabel>().SetValue(coins);
				coinsLabel.GetComponent<Text>().text = coins + "";
        
        if (shouldManagePrizesInSceneUnload)
        {
          prizeButtonsPanel.Manage();
        }
        else
        {
          shouldManagePrizesInSceneUnload = true;
        }
        
        // Unloads of any scene arrive here, so the UI is re-shown only when SceneController
        // reports this canvas's scene as current.
        if (SceneController.Controller.IsCurrentScene(gameObject.scene)) 
        {
          ShowUI();
        }
    }
    
    /// <summary>
    /// After a character change, this recolours the screen and rebuilds the bar with the
    /// parameterless GameController calls instead of the score-based ones.
    /// </summary>
    void Handle_UserDidSelectCharacter(int index, int item)
    {
			Color scoreColor = PlayerInfoController.Controller.GetCharacterTextColor(index);
			scoreLabel.GetComponent<CustomOutline>().effectColor = scoreColor;
			
			// Separators
			Color separatorColor = PlayerInfoController.Controller.GetCharacterSecondColor(index);	
			SetupSeparators(separatorColor);
			
			// Progress
			if (GameController.Controller.LevelForPlayer() < GameController.Controller.MaxScoreLevel())
			{
				progressPanel.gameObject.SetActive(true);
				progressPanel.Setup(
					scoreColor,
					GameController.Controller.ScoreRewardForPlayer(),
					GameController.Controller.LimitScoreRewardForPlayer(),
					GameController.Controller.LevelForPlayer()
				);
			}
			else
			{
			  progressPanel.gameObject.SetActive(false);
			}
			
			playerButtonUI.Setup(index, item, GameController.playerColor);
    }
    
    void SetupSeparators(Color color)
    {
    		separatorTop.color = color;
    		separatorMiddle.color = color;
    		separatorBottom.color = color;
    }
    
    void ShowUI()
    {
        // Shared by Start and the scene-unload handler, so the coins are refreshed on every show.
        animator.Play("GameOver_Show");
        
        RefreshCoins();
        
        // Progress panel
        if (shouldUpdateProgress)
        {
          shouldUpdateProgress = false;
          StartCoroutine(UpdateProgress());
        }
    }
    
	IEnumerator UpdateProgress()
	{
			// Play takes effect on the next update, so the show clip's length is read a frame later.
			yield return null;
			yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
			// The whole score is passed; ProgressPanel clamps it to its limit.
			progressPanel.AddValue((int)GameController.Controller.score);
	}    
    
    void HideUI()
    {
        animator.Play("GameOver_Hide");
    }
    
    public void SelectPlayButton()
    {
        HideUI();
        // Play swaps this scene out with ReplaceScene; the other buttons pass this scene to
        // LoadScene instead.
        SceneController.Controller.ReplaceScene(SceneType.Gameplay, gameObject.scene);
    }
    
    public void SelectVersusButton()
    {
      	HideUI();
				SceneController.Controller.LoadScene(SceneType.VersusGameplay, gameObject.scene);

    }
    
    public void SelectPlayerButton()
    {
        HideUI();
        // Set before loading so that when the loaded scene unloads, the prize buttons are rebuilt.
        shouldManagePrizesInSceneUnload = true;
        SceneController.Controller.LoadScene(SceneType.Player, gameObject.scene);
    }
    
    public void SelectProgressButton()
    {
	      HideUI();
	      // The progress button also dismisses the new-item panel, if it is showing.
	      newItemPanel.Hide();
	      shouldManagePrizesInSceneUnload = true;
	      SceneController.Controller.LoadScene(SceneType.Player, gameObject.scene);
    }

		public void SelectShareButton()
		{
			ShareURLUsingShareSheet();
		}

    public void SelectLeaderboardButton()
    {
        // A user who is not signed in gets a sign-in attempt and an alert instead of the
        // leaderboard.
        bool isLogged = NPBinding.GameServices.LocalUser.IsAuthenticated;
        
        if (isLogged)
        {
          ScoreController.Controller.ShowLeaderboardUI();
        }
        else 
        {
          GameController.Controller.ManageGameServices();
          GameController.Controller.ShowGameServicesAlert();
        }
    }
    
    public void SelectFreeGiftButton()
    {
        // PlayerInfoController.SetGiftTimestamp reports the outcome to UpdateOpenGift.
        prizeButtonsPanel.ShouldOpenGift(UpdateOpenGift);
    }
    
    void UpdateOpenGift(bool success)
    {
        if (success)
        {
          // On success, the gift grants 50 to 79 coins and restarts the full countdown on the gift
          // button.
          ShowCoinsNotification(50 , 80);
          prizeButtonsPanel.ShowStaticGiftCountdown();
        }
        else
        {
          NPBinding.UI.ShowAlertDialogWithSingleButton("Something happen, please try again later", null, "Ok", null);
        }
    }
    
    public void SelectWheelPrizeButton()
    {
      HideUI();
      shouldManagePrizesInSceneUnload = true;
			SceneController.Controller.LoadScene(SceneType.GetPrize, gameObject.scene);
    }
		
		public void SelectVideoAdButton()
		{
			if (AdsController.Controller.HasVideoAd())
			{
				AdsController.Controller.ShowRewardedVideo();
			}
			else
			{
				NPBinding.UI.ShowAlertDialogWithSingleButton("Something happen, please try again later", null, "Ok", null);
			}
		}
    
    void HandleUserVideoRewarded(bool hasReward)
    {
    	// A callback with no reward changes nothing.
    	if (hasReward)
    	{
    	  int coins = ShowCoinsNotification(50 , 80);
    	  prizeButtonsPanel.ShowVideoAdEarnedCoins(coins);
    	}
    }
    
	/// <summary>
	/// Runs when the coin notification finishes: the coins are saved, the label is animated, and
	/// the prizes are re-checked, since the new total can unlock the wheel.
	/// </summary>
	void UpdateCoins(int coins)
	{
    PlayerInfoController.Controller.AddCoins(coins);
		coinsLabel.GetComponent<ValueAnimLabel>().AddValue(coins);
    prizeButtonsPanel.Manage();
	}
	
	int ShowCoinsNotification(int minCoins, int maxCoins)
	{
		// Random.Range with ints excludes the maximum, so (50, 80) gives 50 to 79.
		int coinsValue = Random.Range(minCoins, maxCoins);
        
		GameObject notificationGO = Instantiate(coinsNotification);
		CanvasFixer.SetParentAndReset(notificationGO, transform);
	 
		// The coins are added only when the notification's callback runs; the value returned is
		// the amount promised.
		notificationGO.GetComponent<CoinsNotification>().Setup(
		  coinsValue,
		  coinsIcon.transform.position,
		  () => {
		    UpdateCoins(coinsValue);
		  }
		);

		return coinsValue;
	}
	
    void ShareURLUsingShareSheet()
    {
        string message = "I just scored " + GameController.Controller.score
          + " beating " + GameController.Controller.deaths 
          + " cowboys in #DueLito";
      
        string url = "https://play.google.com/store/apps/details?id=com.example.duelito";

        ShareSheet share = new ShareSheet();
        share.Text = message;
        share.URL = url;
    
        // Anchors the share popover at the last touch, for platforms that show it as a popover.
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(share, null);
    }
}
