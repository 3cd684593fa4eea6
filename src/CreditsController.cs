/*
 * The credits screen. It shows the app version, plays the show animation on Start, and opens
 * external links from the buttons. On back it plays the hide animation and asks SceneController to
 * unload this scene, passing 0.3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsController : MonoBehaviour
{
    public Text versionText;
    public Animator animator;

    void Start() {
        // Application.version is the version string set in the player settings.
        versionText.text = "v " + Application.version;
        Show();
    }

    /// <summary>
    /// Each Select handler opens one fixed link with Application.OpenURL, which hands it to the
    /// platform's default handler.
    /// </summary>
    public void SelectMailButton() {
        Application.OpenURL("mailto:hello@studio.example?subject=DueLito");
    }

    public void SelectTwitterXButton() {
        Application.OpenURL("http://www.twitter.com/examplestudio");
    }

    public void SelectWebsiteButton() {
        Application.OpenURL("http://www.studio.example");
    }

    public void SelectAppsButton() {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void SelectCountdownSFXButton() {
        Application.OpenURL("https://freesound.org/people/examplesounds/sounds/151268/");
    }

    public void SelectTickTockSFXButton() {
        Application.OpenURL("http://www.freesfx.co.uk/sfx/tick%20tock");
    }

    public void SelectBackButton() {
        // The hide animation starts before the unload request is made.
        Hide();
        SceneController.Controller.UnloadScene(this.gameObject.scene, 0.3f);
    }

    private void Show() {
        animator.Play("Credits_Show");
    }

    private void Hide() {
        animator.Play("Credits_Hide");
    }
}
