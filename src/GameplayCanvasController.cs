/*
 * Drives the in-round UI of a gameplay scene. Round events such as countdown, taps, advances,
 * failures and finishes go to the vertical circles canvas. Named animator states show and hide the
 * buttons, enemy poster, continue panel and pause button, and score, coin, highscore and
 * multiplier changes go to the info canvas. The continue offer subscribes three panel events when
 * shown and removes them once the player pays coins, earns a video reward or lets the countdown
 * run out. Pausing toggles the pause panel and Time.timeScale, and an application pause forces it
 * only once the pause button has counted as visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameplayCanvasController : MonoBehaviour
{
    protected GameplayCanvasCallback callback;
    public GameplayController gameplayController;
    public Animator gameplayAnimator;
    public Animator showEnemyAnimator;

    public Color playerColor;
    public Color enemyColor;

    public PlayerUI enemyUI;
    public Text enemyValue;

    public GameObject coinsIcon;
    public GameObject coinsContainer;
    public GameObject coinsExplodeUI;

    public VerticalCirclesCanvas verticalCirclesCanvas;

    public InfoGameplayCanvas infoCanvasController;
    public DuelOverCanvasController canvasEndController;

    public ContinuePanel continuePanel;

    public Animator pauseAnimator;
    public PausePanelManager pausePanelManager;

    /// <summary>
    /// isPaused holds the current toggle state, and isPauseVisible gates OnApplicationPause; the
    /// latter becomes true only half a second after ShowPauseButton.
    /// </summary>
    private bool isPaused = false;
    private bool isPauseVisible;
    private Coroutine pauseVisibleCoroutine;

    /// <summary>
    /// Price of a coin continue and also the threshold for offering it: with 49 coins the coin
    /// option is disabled, with 50 it is enabled.
    /// </summary>
    private int continueCoins = 50;

    public void SetupEnemyPoster(PlayerInfo enemyInfo, Color enemyColor)
    {
        enemyUI.Setup(enemyInfo.character, enemyInfo.item, enemyColor);
        // The "0000" format pads to four digits, so 7 shows as "0007"; values above 9999 keep all
        // their digits.
        enemyValue.text = enemyInfo.deaths.ToString("0000");
    }

    public void Setup(Color playerColor, Color enemyColor, MatchRound.Type roundType)
    {
        this.playerColor = playerColor;
        this.enemyColor = enemyColor;
        verticalCirclesCanvas.gameObject.SetActive(true);
        verticalCirclesCanvas.SetupPlayerColors(playerColor, enemyColor);
    }

    public void StartCountdownAnimation(List<CircleBoxType> circleBoxTypes, float timeToAction, GameplayCanvasCallback callbackGo, MatchRound.Type roundType)
    {
        // ShowButtons is handed over as a callback next to callbackGo; when each one runs is
        // decided by the circles canvas.
        verticalCirclesCanvas.StartCountdownAnimation(circleBoxTypes, timeToAction, ShowButtons, callbackGo);
    }

    public void UpdateTimeScoreText(double time, MatchRound.Type roundType)
    {
        verticalCirclesCanvas.UpdateTimeScoreText(time);
    }

    public void HideRoundCanvas(MatchRound.Type roundType)
    {
        verticalCirclesCanvas.HideUI();
    }

    public void PlayerTapRightButton(int index, CircleBoxType circleBoxType, MatchRound.Type roundType, Player.Type playerType)
    {
        verticalCirclesCanvas.ExplodePlayerButton(index, circleBoxType, playerType);
    }

    public void PlayerFinish(MatchRound.Type roundType, Player.Type playerType)
    {
        verticalCirclesCanvas.HidePlayerArrow(playerType);
    }

    public void PlayerAdvance(int index, MatchRound.Type roundType, Player.Type playerType)
    {
        verticalCirclesCanvas.MovePlayerArrow(index, playerType);
    }

    public void PlayerFail(int index, float penaltyTime, CircleBoxType circleBoxType, MatchRound.Type roundType, Player.Type playerType)
    {
        verticalCirclesCanvas.ShowWrongCircleButtonForPlayer(index, penaltyTime, playerType);
    }

    public void ShowButtons()
    {
        gameplayAnimator.Play("SoloGameplayCanvas_ShowButtons");
    }

    public void ShowEnemyPoster()
    {
        showEnemyAnimator.Play("ShowEnemyPanel_Show");
    }

    public void HideEnemyPoster()
    {
        showEnemyAnimator.Play("ShowEnemyPanel_Hide");
    }

    public void StartCoinsExplodeAnim(int coins, UnityAction callback)
    {
        // Each call spawns a fresh explosion object, parents it under the coins container and
        // zeroes its local position, then aims it at the coins icon's world position.
        GameObject go = Instantiate(coinsExplodeUI);
        CanvasFixer.SetParentAndReset(go, coinsContainer.transform);
        go.transform.localPosition = default(Vector2);
        go.GetComponent<CoinsExplodeManager>().StartExplode(coinsIcon.transform.position, coins, callback);
    }

    public void StartHideUI(GameplayCanvasCallback callback, MatchRound.Type roundType)
    {
        HideRoundCanvas(roundType);
        // The round canvas is hidden at once, while the caller's callback waits for the
        // button-hide clip to finish.
        StartCoroutine(HideUI(gameplayAnimator, callback));
    }

    private IEnumerator HideUI(Animator canvasAnimator, GameplayCanvasCallback callback)
    {
        canvasAnimator.Play("SoloGameplayCanvas_HideButtons");
        // Waits for the hide clip plus half a second; Play takes effect on the next update, so the
        // length is read a frame later.
        yield return null;
        yield return new WaitForSeconds(canvasAnimator.GetCurrentAnimatorStateInfo(0).length + 0.5f);
        callback();
    }

    public void StartShotAnim()
    {
        gameplayAnimator.Play("SoloGameplayCanvas_Shot_Anim");
    }

    public void ShowContinue(Color color, Color playerColor, Color textColor, int faceIndex, int highscore, int coins)
    {
        HidePauseButton();
        isPauseVisible = false;
        // With coins equal to continueCoins the coin option is still offered, since the check is
        // >=.
        continuePanel.Setup(faceIndex, color, playerColor, textColor, highscore, coins >= continueCoins, AdsController.Controller.HasVideoAd());
        // These subscriptions are added on every call; the coin, reward and countdown paths remove
        // them through RemoveContinueHandlers, so the next offer starts with one handler per
        // event.
        continuePanel.UserDidSelectCoins += Handle_UserDidSelectCoins;
        continuePanel.UserDidSelectVideo += Handle_UserDidSelectVideo;
        continuePanel.CountdownDidFinish += Handle_CountdownDidFinish;
        gameplayAnimator.Play("SoloGameplayCanvas_ShowContinue");
    }

    private void Handle_UserDidSelectVideo()
    {
        // The handler is added per video request and removed on its first callback, so repeated
        // video selections do not stack rewards.
        AdsController.Controller.AdsController_UserVideoRewarded += HandleUserVideoRewarded;
        AdsController.Controller.ShowRewardedVideo();
    }

    private void HandleUserVideoRewarded(bool hasReward)
    {
        AdsController.Controller.AdsController_UserVideoRewarded -= HandleUserVideoRewarded;

        // Without a reward the panel resumes and the continue handlers stay attached, so the
        // player can still pay coins or let the countdown end.
        if (hasReward)
        {
            RemoveContinueHandlers();
            continuePanel.Finish();
            gameplayController.ContinueGame();
            gameplayAnimator.Play("SoloGameplayCanvas_HideContinue");
            ShowPauseButton();
        }
        else
        {
            continuePanel.Resume();
        }
    }

    private void Handle_UserDidSelectCoins()
    {
        RemoveContinueHandlers();
        continuePanel.Finish();
        // Both the displayed counter and the stored coin total are reduced by the same price.
        RemoveCoins(continueCoins);
        PlayerInfoController.Controller.RemoveCoins(continueCoins);
        gameplayController.ContinueGame();
        gameplayAnimator.Play("SoloGameplayCanvas_HideContinue");
        ShowPauseButton();
    }

    private void Handle_CountdownDidFinish()
    {
        RemoveContinueHandlers();
        // On this path the pause button is not shown again, unlike the two continue paths.
        gameplayController.CancelContinueGame();
        gameplayAnimator.Play("SoloGameplayCanvas_HideContinue");
    }

    private void RemoveContinueHandlers()
    {
        continuePanel.UserDidSelectCoins -= Handle_UserDidSelectCoins;
        continuePanel.UserDidSelectVideo -= Handle_UserDidSelectVideo;
        continuePanel.CountdownDidFinish -= Handle_CountdownDidFinish;
    }

    public void ShowInfo()
    {
        infoCanvasController.Show();
    }

    public void SetupInfo(Color textColor, int coins, int highscore)
    {
        infoCanvasController.Setup(textColor, coins, highscore);
    }

    public void AddScore(int score)
    {
        infoCanvasController.AddScore(score);
    }

    public void AddCoins(int coins)
    {
        infoCanvasController.AddCoins(coins);
    }

    private void RemoveCoins(int coins)
    {
        infoCanvasController.RemoveCoins(coins);
    }

    public void SetHighscore(int highscore)
    {
        infoCanvasController.SetHighscore(highscore);
    }

    public void HideBestScore()
    {
        infoCanvasController.HideBestScore();
    }

    public void ShowPlayerCircles(List<CircleBoxType> circleBoxTypes)
    {
        verticalCirclesCanvas.ShowPlayerCircles(circleBoxTypes);
    }

    public void SelectPauseButton()
    {
        ChangeToPause(!isPaused);
    }

    private void ChangeToPause(bool pause)
    {
        // Without a pause panel the toggle is ignored entirely and isPaused does not change.
        if (pausePanelManager == null)
        {
            return;
        }

        isPaused = pause;
        pausePanelManager.gameObject.SetActive(pause);
        // A timeScale of 0 also stalls scaled WaitForSeconds coroutines, such as StartPauseVisible
        // and HideUI, until the game is unpaused.
        Time.timeScale = pause ? 0 : 1;
    }

    public void ShowPauseButton()
    {
        pauseAnimator.Play("PauseButton_Show");
        // The handle is kept so HidePauseButton can stop the delay before it marks the button
        // visible.
        pauseVisibleCoroutine = StartCoroutine(StartPauseVisible());
    }

    private IEnumerator StartPauseVisible()
    {
        yield return new WaitForSeconds(0.5f);
        isPauseVisible = true;
    }

    public void HidePauseButton()
    {
        if (pauseVisibleCoroutine != null)
        {
            StopCoroutine(pauseVisibleCoroutine);
        }
        // Cleared even when no delay was running, so a hidden button never triggers the
        // application-pause path.
        isPauseVisible = false;
        pauseAnimator.Play("PauseButton_Hide");
    }

    public void SetupPause(Color textColor, Color bkgColor)
    {
        pausePanelManager.SetupAppearance(textColor, bkgColor);
    }

    void OnApplicationPause(bool pause)
    {
        // The pause argument is ignored: whenever the button is visible, both losing and regaining
        // focus force the game into pause rather than toggling it.
        if (!isPauseVisible)
        {
            return;
        }

        ChangeToPause(true);
    }

    public void SetupMultiplier(float oldValue, float newValue)
    {
        // A rise updates the value, and only a rise from exactly 1 shows the multiplier. For
        // example, 1→2 sets 2 and shows it, 2→3 sets 3 without a second show, 3→1 hides it, and
        // equal values do nothing.
        if (newValue > oldValue)
        {
            infoCanvasController.SetMultiplier(newValue);
        }

        if (oldValue == 1 && newValue > oldValue)
        {
            infoCanvasController.ShowMultiplier();
        }
        else if (newValue < oldValue)
        {
            infoCanvasController.HideMultiplier();
        }
    }
}
