/*
 * Enables or disables a button and its title label together; Awake hides both, so the button
 * starts non-interactable until Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonShowHideManager : MonoBehaviour {
    public Text titleLabel;

    private void Awake() {
        this.Hide();
    }

    public void Show() {
        this.GetComponent<Button>().interactable = true;
        titleLabel.enabled = true;
    }

    public void Hide() {
        this.GetComponent<Button>().interactable = false;
        titleLabel.enabled = false;
    }
}
