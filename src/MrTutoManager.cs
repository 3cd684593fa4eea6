/*
 * Animates a talking tutorial face. Each character of the text sets a mouth sprite and then waits
 * timeForCharacter, while the audio source plays a clip picked by speech type with a fade in and a
 * fade out. ReadTutorialText sets the clip and runs StartReading. StartReading stops the stored
 * talk, waits a quarter second, starts ReadText and raises MrTutoDidTalk as soon as reading
 * begins. StopTalking acts only on the coroutine kept in lastTalkCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class MrTutoManager : MonoBehaviour
{
    public event Action MrTutoDidTalk;

    public enum SpeechType{
        Welcome,
        Talking,
        Happy
    }

    public AudioClip welcomeClip;
    public AudioClip talkingClip;
    public AudioClip happyClip;
    public Sprite mouthCloseSprite;
    public Sprite mouthLowOpenSprite;
    public Sprite[] mouthOpenSprites;
    public Image faceImage;
    public AudioSource audioSource;
    private bool isLowMouth;

    /// <summary>
    /// Matches a string with no ASCII letters or digits, such as a space or punctuation mark.
    /// </summary>
    private readonly Regex nonAlphanumeric = new Regex("^[^a-zA-Z0-9]*$");

    public const float timeForCharacter = 0.05f;
    public const float timeForFinalPause = 1f;

    Coroutine lastTalkCoroutine;
    private int lastSpriteIndex = -1;

    void RaiseMrTutoDidTalk(){
        MrTutoDidTalk?.Invoke();
    }

    public void ReadTutorialText(string tutorialText, SpeechType speechType)
    {
        ManageSpeechType(speechType);
        // The text is doubled and cut to 1.5 times its length, so the mouth moves for longer than
        // the text. For example, "Hello" becomes "HelloHe", since 5*1.5 = 7.5 truncates to 7.
        // Empty text reads nothing.
        string text = string.Concat(tutorialText, tutorialText).Substring(0, (int)(tutorialText.Length * 1.5f));
        StartCoroutine(StartReading(text));
    }

    IEnumerator StartReading(string text){
        StopTalking();
        yield return new WaitForSeconds(0.25f);  
        lastTalkCoroutine = StartCoroutine(ReadText(text));
        // Raised right after ReadText starts, not when it finishes.
        RaiseMrTutoDidTalk();
    }

    IEnumerator ReadText(string text){
        StartCoroutine(AudioFadeScript.FadeIn(audioSource, timeForCharacter));

        for (int i = 0; i < text.Length; i++)
        {
            // The fade-out begins two characters before the end, so a text shorter than two
            // characters gets no fade-out here.
            if(i == text.Length - 2){
                StartCoroutine(AudioFadeScript.FadeOut(audioSource, 0.1f));
            }
            ReadCharacter(text.Substring(i,1));
            yield return new WaitForSeconds(timeForCharacter);      
        }
        FinishRead();
    }

    void FinishRead(){
        isLowMouth = false;
        faceImage.sprite = mouthCloseSprite;
    }

    public void StopTalking(){
        if(lastTalkCoroutine == null){
            return;
        }
        StopCoroutine(lastTalkCoroutine);
        isLowMouth = false;
        faceImage.sprite = mouthCloseSprite;
        StartCoroutine(AudioFadeScript.FadeOut(audioSource, timeForCharacter));
    }

    void ReadCharacter(string character){
        // A wide-open sprite appears only for a non-alphanumeric character that follows a low-open
        // frame. Every other character shows the low-open sprite and sets isLowMouth.
        if(isLowMouth && nonAlphanumeric.IsMatch(character)){
            isLowMouth = false;
            int randomInt = lastSpriteIndex;
            // Picks again until the index differs from the last wide frame. The first pick always
            // succeeds, since lastSpriteIndex starts at -1.
            while(randomInt == lastSpriteIndex){
                randomInt = UnityEngine.Random.Range(0, mouthOpenSprites.Length);
            }
            faceImage.sprite = mouthOpenSprites[randomInt];
            lastSpriteIndex = randomInt;
        }else{
            isLowMouth = true;
            faceImage.sprite = mouthLowOpenSprite;
        }
    }

    /// <summary>
    /// Each enum value maps to its own clip, and the clip stays assigned to audioSource for later
    /// reads.
    /// </summary>
    void ManageSpeechType(SpeechType speechType){
        switch(speechType){
            case SpeechType.Welcome: audioSource.clip = welcomeClip; break;
            case SpeechType.Talking: audioSource.clip = talkingClip; break;
            case SpeechType.Happy: audioSource.clip = happyClip; break;
        }
    }
}
