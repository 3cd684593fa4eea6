/*
 * Builds a score message from the game controller's current score and opens the native share sheet
 * with that text and the game link. The Facebook and Twitter entry points both run this same path,
 * so they show an identical sheet.
 */
using UnityEngine;
using UnityEngineInternal;
using System.IO;
using VoxelBusters;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using UnityEngine.UI;

public class ShareManager : MonoBehaviour
{
	public static string titleGame = "PortalTrap by @SampleStudio";
	public static string urlGame = "http://appstore.com/portaltrap";
	public static string urlDev = "http://studio.example";
	public static string hashtagGame = "#PortalTrap";
	public static string hashtagDev = "#SampleStudio";
	public static string filename = "screenshot.png";

	public string imagePath;

	private void Awake() {
		// Resolved once in Awake under the app's persistent data folder.
		imagePath = Path.Combine(Application.persistentDataPath, filename);
	}

	public void SelectFacebookShare() {
		SelectShare();
	}

	public void SelectTwitterShare() {
		SelectShare();
	}

	public void CheckImageShare() {

	}

	/// <summary>
	/// The score is truncated to an int for the message text.
	/// </summary>
	public void SelectShare() {
		int score = (int)GameController.Controller.score;

		string text = "I just got " + score + " points in " + ShareManager.hashtagGame + "! Can you beat my score? " + ShareManager.hashtagDev;

		ShareSheet _shareContent = new ShareSheet();
		_shareContent.Text = text;
		_shareContent.URL = ShareManager.urlGame;

		// The popover anchor is set before ShowView so that it applies to this sheet.
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		// No completion callback is passed, so the outcome of sharing is not reported back.
		NPBinding.Sharing.ShowView(_shareContent, null);
	}
}
