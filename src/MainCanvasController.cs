/*
 * Drives the main screen UI: it fills two player previews and the coin and death counters from
 * player info, plays the screen's show and hide animations, and forwards to the settings and
 * loading panels. Setup applies the character and item to both previews, using the shared
 * GameController.playerColor for each.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainCanvasController : MonoBehaviour
{
	public Animator canvasAnimator;
	public PlayerUI playerUI;
	public Text coinsValue;
	public Text deathsValue;

	public SettingsManager settingsPanel;

    public PlayerUI playerButtonUI;

	public LoadingIndicatorPanel loadingPanel;

	public GameObject noAdsButton;
	public GameObject shareButton;

	public void Setup(PlayerInfo playerInfo)
	{
		SetupPlayer(playerInfo.character, playerInfo.item);
		SetupInfo(playerInfo.coins, playerInfo.deaths);
	}

	public void SetupPlayer(int index, int item)
	{
		playerUI.Setup(index, item, GameController.playerColor);
        playerButtonUI.Setup(index, item, GameController.playerColor);
	}

	public void SetupInfo(int coins, int deaths)
	{
		// Pads to at least four digits, so 42 shows as 0042; values above 9999 print in full.
		coinsValue.text = coins.ToString("0000");
		deathsValue.text = deaths.ToString("0000");
	}

	public void ShowUI()
	{
		canvasAnimator.Play("MainScreen_Show_Anim");
	}

	public void HideUI()
	{
		canvasAnimator.Play("MainScreen_Hide_Anim");
	}

	public void SelectSettings()
	{
		settingsPanel.Show();
	}

	public void ShowLoading()
	{
		loadingPanel.Show();
	}

	public void HideLoading()
	{
		loadingPanel.Hide();
	}

	/// <summary>
	/// Exactly one of the two buttons is visible: when hasRemoveAds is true the share button takes
	/// the no-ads button's place.
	/// </summary>
	public void ManageBottomButton(bool hasRemoveAds)
	{
		noAdsButton.SetActive(!hasRemoveAds);
		shareButton.SetActive(hasRemoveAds);
	}
}
