/*
 * Drives the main menu scene. On start it colors the background and settings from the chosen
 * character and sets up the canvas. The button handlers hide the menu UI and load or replace
 * scenes through SceneController. While enabled it listens for character changes, store
 * transaction results and scene unloads, and it shows the UI again when an unloaded scene leaves
 * the menu's scene current. The online and leaderboard buttons need an authenticated game services
 * user; otherwise they start sign-in and show an alert.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;

public class MainController : MonoBehaviour
{

	public MainCanvasController canvasController;

	public SettingsManager settingsManager;

	void Start(){
		var playerInfo = PlayerInfoController.Controller.GetPlayerInfo ();

		Color baseColor = PlayerInfoController.Controller.GetCharacterBaseColor (playerInfo.character);
		SceneController.Controller.SetupBackground (baseColor);
		settingsManager.Setup (baseColor);
		canvasController.Setup (playerInfo);
		canvasController.ManageBottomButton (PlayerInfoController.Controller.HasRemoveAds ());
	}

	void OnEnable(){
		GameController.UserDidSelectCharacter += MainController_UserDidSelectCharacter;
		StoreController.Controller.OnDidCompleteTransaction += OnDidCompleteTransaction;
		// Every subscription here is removed in OnDisable, so a disabled menu stops receiving
		// events from the static controllers.
		SceneManager.sceneUnloaded += MainController_SceneUnloaded;
	}

	void OnDisable(){
		GameController.UserDidSelectCharacter -= MainController_UserDidSelectCharacter;
		StoreController.Controller.OnDidCompleteTransaction -= OnDidCompleteTransaction;
		SceneManager.sceneUnloaded -= MainController_SceneUnloaded;
	}

	public void MainController_SceneUnloaded(Scene scene){
		if (scene.name == "TutorialScreen") {
			return; //manage by Tutorial Controller
		}

		// The UI is restored only if SceneController reports the menu's own scene as current.
		if (SceneController.Controller.IsCurrentScene (gameObject.scene)) {
			canvasController.ShowUI ();
		}
	}

	private void MainController_UserDidSelectCharacter(int index, int item) 
	{
		settingsManager.Setup (PlayerInfoController.Controller.GetCharacterBaseColor(index));
		canvasController.SetupPlayer (index, item);
	}

	public void SelectPlayButton()
	{
		canvasController.HideUI ();
		// Play uses ReplaceScene with the menu's scene. The other buttons use LoadScene and leave
		// MainController_SceneUnloaded to show the UI again.
		SceneController.Controller.ReplaceScene (SceneType.Gameplay, gameObject.scene);
	}

    public void SelectOnlineButton()
    {
        var isAlreadyAuthenticated = NPBinding.GameServices.LocalUser.IsAuthenticated;
        if (isAlreadyAuthenticated)
        {
            canvasController.HideUI();
            SceneController.Controller.LoadScene(SceneType.Matchmaking, gameObject.scene);
        }
        else
        {
            GameController.Controller.ManageGameServices();
            GameController.Controller.ShowGameServicesAlert();
        }
    }

	public void SelectVersusButton()
	{
		canvasController.HideUI ();
		SceneController.Controller.LoadScene (SceneType.VersusGameplay, gameObject.scene);
	}

	public void SelectNoAds()
	{
		// The loading indicator stays visible until OnDidCompleteTransaction hides it.
		canvasController.ShowLoading ();
		StoreController.Controller.BuyNoAds ();
	}

	public void SelectShare()
	{
		ShareURLUsingShareSheet ();
	}

	public void SelectPlayerButton()
	{
		canvasController.HideUI ();
		SceneController.Controller.LoadScene (SceneType.Player, gameObject.scene);
	}

	public void SelectLeaderboard(){
        var isAlreadyAuthenticated = NPBinding.GameServices.LocalUser.IsAuthenticated;
		if (isAlreadyAuthenticated) {
			ScoreController.Controller.ShowLeaderboardUI();
		} else {
			GameController.Controller.ManageGameServices();
            GameController.Controller.ShowGameServicesAlert();
		}
	}

	public void SelectCreditsButton(){
		canvasController.HideUI ();
		settingsManager.Hide ();
		SceneController.Controller.LoadScene (SceneType.Credits, gameObject.scene);
	}

	private void OnDidCompleteTransaction(bool completed){
		// A transaction completed while another scene is over the menu is not the menu's own
		// No-ads purchase.
		if (!SceneController.Controller.IsCurrentScene (gameObject.scene)) {
			return;
		}
		canvasController.HideLoading ();
		// Only a completed purchase records no-ads and updates the bottom button; otherwise the
		// loading indicator is just hidden.
		if (completed) {
			PlayerInfoController.Controller.UserRemoveAds ();
			canvasController.ManageBottomButton (true);
		}
	}

	private void ShareURLUsingShareSheet(){
		int totalDeaths = PlayerInfoController.Controller.GetPlayerInfo ().deaths;
		int bestScore = PlayerInfoController.Controller.GetBestScore ();

		// The message is built from the player's total deaths and best score, and the share view
		// is anchored at the last touch position.
		string text = "I beat " + totalDeaths + " cowboys in #DueLito - My HighScore: " + bestScore;
		string url = "https://play.google.com/store/apps/details?id=com.example.duelgame";

		ShareSheet shareSheet = new ShareSheet();
		shareSheet.Text  = text;
		shareSheet.URL   = url;

		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		NPBinding.Sharing.ShowView(shareSheet, null);
	}

}
