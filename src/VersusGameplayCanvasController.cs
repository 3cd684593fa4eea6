/*
 * Thin view layer for the versus duel. It keeps the side colors and forwards gameplay events to
 * the shared VerticalCirclesCanvas and to two MultiGameplayInfoPanel instances, one per side,
 * which get the same data. The button reveal is chained to the countdown, and hiding waits for the
 * hide animation before calling back into the gameplay controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class VersusGameplayCanvasController : MonoBehaviour {

    protected GameplayCanvasCallback callback;

    public VersusGameplayController gameplayController;
    public Animator gameplayAnimator;


    public Color playerColor;
    public Color enemyColor;
    public VerticalCirclesCanvas verticalCirclesCanvas;

    public MultiGameplayInfoPanel infoPanel;
    public MultiGameplayInfoPanel enemyInfoPanel;


    /// <summary>
    /// Activates the circles canvas before configuring it; the gameplay controller calls Setup
    /// again at the start of every later round.
    /// </summary>
    public void Setup(Color playerColor, Color enemyColor, string playerName, string enemyName, MatchRound.Type roundType) {
        this.playerColor = playerColor;
        this.enemyColor = enemyColor;
        verticalCirclesCanvas.gameObject.SetActive(true);
        verticalCirclesCanvas.SetupPlayerColors(playerColor, enemyColor);
        infoPanel.Setup(playerName, enemyName, playerColor, enemyColor);
        enemyInfoPanel.Setup(playerName, enemyName, playerColor, enemyColor);
    }


    public void StartCountdownAnimation(List<CircleBoxType> circleBoxTypes, float timeToAction, GameplayCanvasCallback callbackGo, MatchRound.Type roundType) {
        // ShowButtons goes in as a second callback next to callbackGo, so the button reveal and
        // the hiding of the info panels are driven by the countdown.
        verticalCirclesCanvas.StartCountdownAnimation(circleBoxTypes, timeToAction, ShowButtons, callbackGo);
    }

    public void UpdateTimeScoreText(double time, MatchRound.Type roundType) {
        verticalCirclesCanvas.UpdateTimeScoreText(time);
    }

    public void HideRoundCanvas(MatchRound.Type roundType) {
        verticalCirclesCanvas.HideUI();
    }



    /// <summary>
    /// Player.Type.Player uses ExplodePlayerButton; every other side goes to the Invert variant.
    /// </summary>
    public void PlayerTapRightButton(int index, CircleBoxType circleBoxType, MatchRound.Type roundType, Player.Type playerType) {
        if (playerType == Player.Type.Player) {
            verticalCirclesCanvas.ExplodePlayerButton(index, circleBoxType, playerType);
        } else {
            verticalCirclesCanvas.ExplodePlayerButtonInvert(index, circleBoxType, playerType);
        }
    }

    public void PlayerFinish(MatchRound.Type roundType, Player.Type playerType) {
        verticalCirclesCanvas.HidePlayerArrow(playerType);
    }

    public void PlayerAdvance(int index, MatchRound.Type roundType, Player.Type playerType) {
        verticalCirclesCanvas.MovePlayerArrow(index, playerType);
    }


    public void PlayerFail(int index, float penaltyTime, CircleBoxType circleBoxType, MatchRound.Type roundType, Player.Type playerType) {
        verticalCirclesCanvas.ShowWrongCircleButtonForPlayer(index, penaltyTime, playerType);
    }



    /// <summary>
    /// Hides both info panels as the buttons come in.
    /// </summary>
    void ShowButtons() {
        HideInfo();
        gameplayAnimator.Play("VersusGameplay_ShowButtons");
    }

    public void StartHideUI(GameplayCanvasCallback callback, MatchRound.Type roundType) {
        HideRoundCanvas(roundType);
        StartCoroutine(HideUI(gameplayAnimator, callback));
    }

    /// <summary>
    /// Waits for the length of the animator's current layer-0 state plus 0.5 s, so the callback
    /// runs only after that wait; a null callback just ends the coroutine.
    /// </summary>
    IEnumerator HideUI(Animator canvasAnimator, GameplayCanvasCallback callback)  {
        canvasAnimator.Play("VersusGameplay_HideButtons");
        yield return new WaitForSeconds(canvasAnimator.GetCurrentAnimatorStateInfo(0).length + 0.5f);
        if (callback != null) {
            callback();
        }
    }

    public void StartShotAnim() {
        gameplayAnimator.Play("VersusGameplay_ShotAnim");
    }


    //Game Info;
    public void ShowInfo() {
        infoPanel.GetComponent<Animator>().Play("MultiGameplayInfo_Show");
        enemyInfoPanel.GetComponent<Animator>().Play("MultiEnemyInfo_Show");
    }

    public void HideInfo() {
        infoPanel.GetComponent<Animator>().Play("MultiGameplayInfo_Hide");
        enemyInfoPanel.GetComponent<Animator>().Play("MultiEnemyInfo_Hide");
    }

    /// <summary>
    /// Both panels get the same pair of win counts.
    /// </summary>
    public void UpdateInfo(int playerNumWins, int enemyNumWins) {
        infoPanel.UpdateMatchCircles(playerNumWins, enemyNumWins);
        enemyInfoPanel.UpdateMatchCircles(playerNumWins, enemyNumWins);
    }


}
