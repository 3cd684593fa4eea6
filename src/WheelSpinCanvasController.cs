/*
 * Runs the wheel-spin screen's buttons, coin balance and prize result. Start shows the UI, reads
 * the spin cost and sets the spin button from the player's coins. It colors the wheel and info
 * label from the current character, then spins once by itself after half a second.
 * SelectSpinButton charges the cost and starts the wheel through WheelSpinPanel. When the wheel
 * settles, ShowWonScreen awards the prize and shows the crowds until SelectOkButton puts the wheel
 * back and checks the cost again. The back button is off while a spin is under way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class WheelSpinCanvasController : MonoBehaviour {
    public Animator				animator;
    public WheelSpinPanel		wheelSpinPanel;
    public WonPrizePanel		wonPrizePanel;
    public GameObject			spinButton;
    public GameObject			stopButton;
    public GameObject			okButton;
    public GameObject			infoLabel;
    public Button				backButton;
    public ValueAnimLabel		coinsLabel;
    public AddSubstractValueNotification	valueNotification;

    /// <summary>
    /// This is the cost of one spin, read from GameController in Start and cut to an int.
    /// </summary>
    int spinValue;

    public CrowdCelebration		crowdLeft, crowdRight;
    public bool hasCrowd;

    void Start() {
        ShowUI();
        spinValue = (int)GameController.Controller.wheelSpinValue;
        int coins = PlayerInfoController.Controller.GetCoins();
        coinsLabel.SetValue(coins);
        ManageSpinButton();

        int character = PlayerInfoController.Controller.GetCurrentCharacter();
        Color secondColor = PlayerInfoController.Controller.GetCharacterSecondColor(character);
        Color textColor = PlayerInfoController.Controller.GetCharacterTextColor(character);
        wheelSpinPanel.Setup(textColor, textColor);
        infoLabel.GetComponent<CustomOutline>().effectColor = secondColor;
        // The first spin starts by itself after 0.5 s unless the player has already spun, and is
        // still refused when coins are short.
        StartCoroutine(StartSpin());
    }
    IEnumerator StartSpin() {
        yield return new WaitForSeconds(0.5f);
        if (spinButton.activeSelf) {
            SelectSpinButton();
        }
    }

    /// <summary>
    /// When coins are short, this shows the info label and hides the spin button. Otherwise it only
    /// shows the button and leaves the label as it is.
    /// </summary>
    void ManageSpinButton() {
        int coins = PlayerInfoController.Controller.GetCoins();
        if (coins < spinValue) {
            infoLabel.SetActive(true);
            ShowSpinButton(false);
        }
        else {
            ShowSpinButton(true);
        }
    }

    #region ANIMATIONS
    public void ShowUI() {
        animator.Play("PrizesCanvas_Show");
    }
    /// <summary>
    /// The crowds are hidden only when hasCrowd says they are showing, and the flag is then
    /// cleared.
    /// </summary>
    public void HideUI() {
        if (hasCrowd) {
            crowdLeft.Hide();
            crowdRight.Hide();
            hasCrowd = false;
        }
        animator.Play("PrizesCanvas_Hide");
    }
    #endregion

    #region WON SCREEN
    /// <summary>
    /// The prize is granted through the callback that WonPrizePanel.Show runs. Non-coin prizes get
    /// it at once and coins get it after the coin burst. Both crowds get a flag that is false only
    /// for the skull.
    /// </summary>
    public void ShowWonScreen(PrizeType prizeType, int prizeValue) {
        wonPrizePanel.Setup(prizeType, prizeValue);
        wonPrizePanel.Show(prizeType, delegate { GetPrize(prizeType, prizeValue); });
        ShowOkButton(true);
        backButton.enabled = true;
        crowdLeft.Setup(prizeType != PrizeType.Skull, GameController.playerColor);
        crowdRight.Setup(prizeType != PrizeType.Skull, GameController.playerColor);
        crowdLeft.Show();
        crowdRight.Show();
        hasCrowd = true;
    }

    /// <summary>
    /// Only coins and characters award anything. Skull and Spin pass through with no effect.
    /// </summary>
    void GetPrize(PrizeType prizeType, int value) {
        if (prizeType == PrizeType.Coins) {
            StartCoinsAnim(value);
        }
        else if (prizeType == PrizeType.Character) {
            UnlockBuddy(value);
        }
    }

    void UnlockBuddy(int character) {
        PlayerInfoController.Controller.UnlockCharacter(character);
    }

    void StartCoinsAnim(int coins) {
        AddCoins(coins);
    }

    /// <summary>
    /// Returns the chosen piece to its default clip and checks the spin button again, because the
    /// balance may have changed.
    /// </summary>
    void HideWonScreen() {
        wheelSpinPanel.ShowPrizes();
        wonPrizePanel.Hide();
        crowdLeft.Hide();
        crowdRight.Hide();
        hasCrowd = false;
        ShowOkButton(false);
        ManageSpinButton();
    }
    #endregion

    #region BUTTONS ACTIONS
    /// <summary>
    /// The cost is checked here as well, because both the automatic first spin and the button come
    /// through this method. Coins are taken before the wheel turns, and the notification shows the
    /// cost as a negative number.
    /// </summary>
    public void SelectSpinButton() {
        if (PlayerInfoController.Controller.GetCoins() < spinValue) {
            return;
        }
        SubtractCoins(spinValue);
		valueNotification.StartAnim (-spinValue);
        wheelSpinPanel.SpinWheel();
        backButton.enabled = false;
    }

    public void SelectStopButton() {
        ShowStopButton(false);
        wheelSpinPanel.StopWheel();
    }

    public void SelectOkButton() {
        HideWonScreen();
    }

    public void ShowSpinButton(bool show) {
        spinButton.SetActive(show);
    }

    public void ShowStopButton(bool show) {
        stopButton.SetActive(show);
    }

    public void ShowOkButton(bool show) {
        okButton.SetActive(show);
    }

    /// <summary>
    /// The label and the stored balance change together, so both show the same amount.
    /// </summary>
    void AddCoins(int coins) {
        coinsLabel.AddValue(coins);
        PlayerInfoController.Controller.AddCoins(coins);
    }
    void SubtractCoins(int coins) {
        coinsLabel.SubtractValue(coins);
        PlayerInfoController.Controller.RemoveCoins(coins);
    }

    /// <summary>
    /// Starts the hide clip, then unloads this scene with a 0.5 delay argument.
    /// </summary>
    public void SelectBackButton() {
        HideUI();
		SceneController.Controller.UnloadScene (gameObject.scene, 0.5f);
    }
    #endregion
}
