/*
 * Runs the settings panel: music, SFX and vibration toggles, tutorial and restore-purchases
 * buttons, and its show and hide animations. A toggle press flips a local flag and saves it
 * through PlayerInfoController; the button visuals are redrawn in Start and whenever
 * SettingsDidChange fires, which also resyncs the flags. The static settings event is added in
 * Start and removed in OnDestroy, while the store restore event follows OnEnable and OnDisable.
 * Restoring purchases keeps the loading indicator up until the store reports completion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SettingsManager : MonoBehaviour {

	public Image bkgImage;

	public Image musicButton;
	public Text musicText;
	public Image sfxButton;
	public Text sfxText;
	public Image vibrationButton;
	public Text vibrationText;

	/// <summary>
	/// Local mirrors of the saved settings; each toggle flips these, so ManageButtons keeps them
	/// matched to the saved values.
	/// </summary>
	private bool musicActive;
	private bool sfxActive;
	private bool vibrationActive;

	public Animator animator;
	public MainCanvasController canvasController;

	private void Start()
	{
		// Static event: the matching removal in OnDestroy stops a destroyed panel from staying
		// subscribed.
		PlayerInfoController.SettingsDidChange += HandleSettingsDidChange;

		ManageButtons(PlayerInfoController.Controller.HasMusic(), PlayerInfoController.Controller.HasSFX(), PlayerInfoController.Controller.HasVibration());
	}

	private void OnEnable()
	{
		// Reads the StoreController singleton, so it must exist before this panel is enabled.
		StoreController.Controller.OnDidCompleteRestorePurchases += OnDidCompleteRestorePurchases;
	}

	private void OnDisable()
	{
		StoreController.Controller.OnDidCompleteRestorePurchases -= OnDidCompleteRestorePurchases;
	}

	public void Setup(Color bkgColor)
	{
		// Keeps the given RGB but sets alpha to 0.8, leaving the background partly see-through.
		bkgImage.color = new Color(bkgColor.r, bkgColor.g, bkgColor.b, 0.8f);
	}

	void HandleSettingsDidChange()
	{
		ManageButtons(PlayerInfoController.Controller.HasMusic(), PlayerInfoController.Controller.HasSFX(), PlayerInfoController.Controller.HasVibration());
	}

	private void ManageButtons(bool musicOn, bool sfxOn, bool vibrationOn)
	{
		musicActive = musicOn;
		sfxActive = sfxOn;
		vibrationActive = vibrationOn;

		musicButton.color = musicOn ? Color.white : Color.gray;
		sfxButton.color = sfxOn ? Color.white : Color.gray;
		vibrationButton.color = vibrationOn ? Color.white : Color.gray;
		musicText.text = musicOn ? "Music ON" : "Music OFF";
		sfxText.text = sfxOn ? "SFX ON" : "SFX OFF";
		vibrationText.text = vibrationOn ? "Vibration ON" : "Vibration OFF";
	}

	public void SelectMusicButton()
	{
		// This method does not redraw the button; HandleSettingsDidChange does that from the saved
		// values.
		musicActive = !musicActive;
		PlayerInfoController.Controller.SaveMusicActive(musicActive);
	}

	public void SelectSFXButton()
	{
		sfxActive = !sfxActive;
		PlayerInfoController.Controller.SaveSoundFXActive(sfxActive);
	}

	public void SelectVibrationButton()
	{
		vibrationActive = !vibrationActive;
		PlayerInfoController.Controller.SaveVibrationActive(vibrationActive);
	}

	public void SelectTutorialButton()
	{
		canvasController.HideUI();
		Hide();
		// Both hide animations are started before SceneController replaces this panel's scene with
		// the tutorial.
		SceneController.Controller.ReplaceScene(SceneType.Tutorial, gameObject.scene);
	}

	public void SelectIAPButton()
	{
		// The loading panel stays up until OnDidCompleteRestorePurchases hides it, and that
		// handler is subscribed only while this panel is enabled.
		canvasController.ShowLoading();
		StoreController.Controller.RestorePurchases();
	}

	public void SelectBackButton()
	{
		Hide();
	}

	private void OnDestroy()
	{
		PlayerInfoController.SettingsDidChange -= HandleSettingsDidChange;
	}

	public void Show()
	{
		animator.Play("SettingsPanel_Show");
	}

	public void Hide()
	{
		animator.Play("SettingsPanel_Hide");
	}

	private void OnDidCompleteRestorePurchases()
	{
		canvasController.HideLoading();
		// Rechecks the remove-ads state after the restore, so a restored purchase swaps the no-ads
		// button for the share button.
		canvasController.ManageBottomButton(PlayerInfoController.Controller.HasRemoveAds());
	}

}
