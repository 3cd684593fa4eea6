/*
 * Fills the pre-match banner with both names and side colors and shows or hides it through named
 * Animator states.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMatchManager : MonoBehaviour {
    public Image playerPanel;
    public Image enemyPanel;
    public Text playerLabel;
    public Text enemyLabel;

    public Animator animator;

	public void Setup (string playerName, string enemyName, Color playerColor, Color enemyColor) {
        // Alpha is fixed at 100/255, about 0.39, whatever alpha the passed color has.
        playerPanel.color = new Color(playerColor.r, playerColor.g, playerColor.b, 100f / 255f);
        enemyPanel.color = new Color(enemyColor.r, enemyColor.g, enemyColor.b, 100f / 255f);
		playerLabel.text = playerName;
		enemyLabel.text = enemyName;
	}

    public void Show() {
        animator.Play("StartMatch_Show");
    }

    public void Hide() {
        animator.Play("StartMatch_Hide");
    }
}
