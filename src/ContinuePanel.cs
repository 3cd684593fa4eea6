/*
 * A continue-offer screen. Setup colors the panel, shows the highscore, dims or enables the coin
 * and video buttons, and starts a 5-second countdown with background audio. The countdown fills
 * circleImage and raises CountdownDidFinish when time runs out. Choosing coins cancels it,
 * choosing video freezes it until Resume, and Finish stops it silently. The button handlers steer
 * the coroutine only through the two flags shouldCancel and shouldPause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class ContinuePanel : MonoBehaviour
{
    public UnityAction UserDidSelectCoins;
    public UnityAction UserDidSelectVideo;

    public UnityAction CountdownDidFinish;

    public AudioSource bkgAudioSource;

    public Image circleImage;

    public Text highscoreLabel;

    public CustomOutline continueOutline;

    public PlayerUI playerUI;

    bool shouldCancel;
    bool shouldPause;

    public GameObject coinsButton;
    public GameObject videoButton;

    public void Setup(int faceIndex, Color color, Color playerColor, Color textColor, int highscore, bool isCoinsEnabled, bool hasVideoAd) {
        this.GetComponent<Image>().color = color;

        playerUI.Setup(faceIndex, 0, playerColor);

        continueOutline.effectColor = textColor;
        highscoreLabel.text = "Highscore: " + highscore.ToString();

        Color coinsButtonColor = coinsButton.GetComponent<Image>().color;
        // A disabled button keeps its RGB at alpha 0.5 and is not interactable. An enabled button
        // goes back to alpha 1.
        if (!isCoinsEnabled) {
            coinsButton.GetComponent<Image>().color = new Color(coinsButtonColor.r, coinsButtonColor.g, coinsButtonColor.b, 0.5f);
            coinsButton.GetComponent<Button>().interactable = false;
        } else {
            coinsButton.GetComponent<Image>().color = new Color(coinsButtonColor.r, coinsButtonColor.g, coinsButtonColor.b, 1f);
            coinsButton.GetComponent<Button>().interactable = true;
        }

        Color videoButtonColor = videoButton.GetComponent<Image>().color;
        if (!hasVideoAd) {
            videoButton.GetComponent<Image>().color = new Color(videoButtonColor.r, videoButtonColor.g, videoButtonColor.b, 0.5f);
            videoButton.GetComponent<Button>().interactable = false;
        } else {
            videoButton.GetComponent<Image>().color = new Color(videoButtonColor.r, videoButtonColor.g, videoButtonColor.b, 1f);
            videoButton.GetComponent<Button>().interactable = true;
        }

        StartCoroutine(Countdown());

        bkgAudioSource.Play();
    }

    IEnumerator Countdown()
    {              
        float totalSeconds = 5f;
        float seconds = 0f;
        // The loop ends once 5 s have elapsed or the offer is cancelled.
        while (seconds < totalSeconds && !shouldCancel)
        {
            if (!shouldPause) {
                seconds += Time.deltaTime;
            }

            // The fill runs from 0 to 1, so 2.5 s gives 0.5. While paused, seconds stays the same,
            // so the fill freezes.
            circleImage.fillAmount = seconds/totalSeconds;

            if (seconds >= totalSeconds) {
                bkgAudioSource.Stop();
                // shouldCancel is set only when a listener exists. Without one, the loop still
                // ends because seconds has reached totalSeconds.
                if (CountdownDidFinish != null) {
                    CountdownDidFinish();
                    shouldCancel = true;
                }
            } 

            yield return null;
        }
    }

    public void SelectVideoAdButton() {
        // With no listener, nothing happens: the countdown is not paused and the audio keeps
        // playing.
        if (UserDidSelectVideo != null) {
            shouldPause = true;
            bkgAudioSource.Pause();

            UserDidSelectVideo();
        }
    }

    public void SelectCoinsButton() {
        // The cancel is set before the listener runs, so the coroutine stops on its next frame
        // either way. Background audio is not stopped here.
        shouldCancel = true;

        if (UserDidSelectCoins != null) {
            UserDidSelectCoins();
        }
    }

    /// <summary>
    /// Clears the pause set by SelectVideoAdButton, so the countdown carries on from where it
    /// froze.
    /// </summary>
    public void Resume() {
        shouldPause = false;
        bkgAudioSource.UnPause();
    }

    /// <summary>
    /// Ends the countdown, paused or not, without raising CountdownDidFinish.
    /// </summary>
    public void Finish() {
        bkgAudioSource.Stop();
        shouldCancel = true;
        shouldPause = false;
    }
}
