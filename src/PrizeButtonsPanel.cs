/*
 * Chooses which prize buttons the game-over screen shows. The wheel spin appears once the coins
 * reach the wheel cost; otherwise the coins still needed are shown. A second slot offers either a
 * rewarded video or a free gift. Gift timing comes back asynchronously from PlayerInfoController
 * and drives a countdown coroutine that ticks once a second; countdownCoroutine holds the running
 * one, so a new countdown stops the old one first.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class PrizeButtonsPanel : MonoBehaviour 
{
	public GameObject wheelPrizeGO;
	public GameObject freeGiftGO;
	public GameObject videoAdGO;
	
	// Wheel prize
	public GameObject wheelPrizeButton;
	public GameObject wheelPrizeInfo;
	public GameObject wheelPrizeCoinsToInfo;
	public Text wheelPrizeCoinsToLabel;
	
	// Free gift
	public GameObject giftButton;
	public GameObject giftInfo;
	public Text giftTimeTo;
	
	// Video Ad
	public GameObject videoAdButton;
	public GameObject videoAdLabel;
	public GameObject videoAdCoinsInfo;
	public Text videoAdCoinsLabel;
	
	Coroutine countdownCoroutine;
	/// <summary>
	/// Nonzero after a video reward, from then on the second slot keeps showing the coins earned.
	/// </summary>
	int videoRewardCoins; 
	
	
	public void Manage()
	{
		ManageCoinsToWheelPrize();
		ManageSecondPrize();
	}
	
	void ManageCoinsToWheelPrize()
	{
		int wheelValue = (int)GameController.Controller.wheelSpinValue;
		int currentCoins = PlayerInfoController.Controller.GetCoins();
		// With a wheel cost of 100 and 70 coins, the label shows 30; with 100 or more coins, the
		// spin button appears.
		int diffCoins = wheelValue - currentCoins;
		
		if (diffCoins <= 0)
		{
			wheelPrizeButton.SetActive(true);
			wheelPrizeInfo.SetActive(true);
			wheelPrizeCoinsToInfo.SetActive(false);
		}
		else
		{
			wheelPrizeButton.SetActive(false);
			wheelPrizeInfo.SetActive(false);
			wheelPrizeCoinsToInfo.SetActive(true);
			wheelPrizeCoinsToLabel.text = diffCoins + "";
		}
	}
	
	void ManageSecondPrize()
	{
		int numGames = (int)GameController.Controller.numGames;

		// The video is offered only on even game counts with an ad loaded; otherwise the gift slot
		// shows "checking" until the time lookup answers.
		if (videoRewardCoins != 0)
		{
			ShowVideoAdEarnedCoins(videoRewardCoins);
		}
		else if (numGames % 2 == 0 && AdsController.Controller.HasVideoAd())
		{
			videoAdGO.SetActive(true);
			freeGiftGO.SetActive(false);
		}
		else
		{
			videoAdGO.SetActive(false);
			freeGiftGO.SetActive(true);
			
			giftTimeTo.text = "checking for gift...";
			giftButton.SetActive(false);
			giftInfo.SetActive(false);
			giftTimeTo.gameObject.SetActive(true);
			
			ManageGiftCountdown();
		}
	}
	
	public void ShouldOpenGift(UnityAction<bool> success)
	{
	    PlayerInfoController.Controller.SetGiftTimestamp(success);
	}
	
	public void ShowStaticGiftCountdown()
	{
	    giftTimeTo.text = "checking for gift...";
	    giftButton.SetActive(false);
	    giftInfo.SetActive(false);
	    giftTimeTo.gameObject.SetActive(true);
	    
	    // The gift was just opened, so the time left is the full 8 h from its timestamp
	    double diffTime = 8f * 3600f * 1000;
	    
	    // Stops the previous countdown so that two coroutines never write the label at once.
	    if (countdownCoroutine != null)
	    {
	      StopCoroutine(countdownCoroutine);
	    }
	    
	    countdownCoroutine = StartCoroutine(CountdownToGift(diffTime));
	}
	
	public void ManageGiftCountdown()
	{
	    PlayerInfoController.Controller.TimeToGift(UpdateGiftCountdown);
	}
    
    /// <summary>
    /// A failed lookup leaves the "checking for gift..." text in place.
    /// </summary>
    void UpdateGiftCountdown(bool success, double timeToGift)
    {
        if (success)
        {
            if (timeToGift < 0f) // if negative show button
            {
                giftButton.SetActive(true);
                giftInfo.SetActive(true);
                giftTimeTo.gameObject.SetActive(false);
            }
            else
            {
                giftTimeTo.text = "checking for gift...";
                
                if (countdownCoroutine != null)
                {
                  StopCoroutine(countdownCoroutine);
                }
                
                countdownCoroutine = StartCoroutine(CountdownToGift(timeToGift));
            }
        }
    }
    
    public void ShowVideoAdEarnedCoins(int coins)
    {
      videoRewardCoins = coins;
      videoAdCoinsLabel.text = coins + "";
      videoAdLabel.SetActive(false);
      videoAdButton.SetActive(false);
      videoAdCoinsInfo.SetActive(true);
    }

       
	IEnumerator CountdownToGift(double diffTime)
	{
        double milliseconds = diffTime;
        
        // Each tick subtracts a second before formatting, so 3,600,000 ms first shows "0:59:59".
        // Only hours, minutes and seconds are shown, so whole days are dropped.
        while (milliseconds > 0)
        {
            milliseconds -= 1000;
                
          TimeSpan time = TimeSpan.FromMilliseconds(milliseconds);
          string countdown = string.Format("{0:D1}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
          giftTimeTo.text = countdown + " to FREE Gift";
            
			    // At zero, ManageSecondPrize is run again, which looks up the gift time anew so
			    // the gift button can appear, and the loop then ends.
			    if (milliseconds <= 0f) 
			    {
			        ManageSecondPrize();
			    }
	            
			    yield return new WaitForSeconds(1);
        }
	}
}
