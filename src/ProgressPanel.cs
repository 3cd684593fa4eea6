/*
 * Shows progress toward the next reward as a bar that becomes an unlocked button once full. Setup
 * stores the limit, picks the reward icon and shows the starting state. AddValue animates the bar
 * toward a value clamped to that limit; when the bar completes, ProgressBarDidComplete receives
 * the reward number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ProgressPanel : MonoBehaviour 
{
    public UnityAction<int> ProgressBarDidComplete;
	public Sprite[] rewardIcons;

	public Image rewardImage;
	public FillerBar fillerBar;
	public GameObject unlockedButton;
	
  int currentReward;
	int totalValue;
	
	public void Setup(Color color, int value, int totalValue, int level)
	{
		this.totalValue = totalValue;
		
		int clampedValue = value > totalValue ? totalValue : value;
		fillerBar.Setup(clampedValue, totalValue, "{0} / {1} to Unlock", color);
		
		unlockedButton.GetComponent<Image>().color = color;
		
		// The level is clamped to the last icon: with 5 icons, level 7 uses index 4, and the
		// reward number is 5.
		int rewardLevel = level > rewardIcons.Length - 1 ? rewardIcons.Length - 1 : level;
    currentReward = rewardLevel + 1;
		rewardImage.sprite = rewardIcons[rewardLevel];
		
		if (clampedValue == totalValue)
		{
			fillerBar.gameObject.SetActive(false);
			unlockedButton.SetActive(true);
		}
		else 
		{
			fillerBar.gameObject.SetActive(true);
			unlockedButton.SetActive(false);
		}
	}
	
	public void AddValue(int value)
	{
		int clampedValue = value > totalValue ? totalValue : value;
		// FillerBar reports whether the bar filled up, and only a full bar raises the completion
		// event.
		fillerBar.AddValue(clampedValue, DidFinishAddValue);
	}
	
	void DidFinishAddValue(bool isComplete)
	{
		if (isComplete)
		{
			fillerBar.gameObject.SetActive(false);
			unlockedButton.SetActive(true);
			
			if (ProgressBarDidComplete != null)
			{
        ProgressBarDidComplete(currentReward);
      }
		}
	}
}
