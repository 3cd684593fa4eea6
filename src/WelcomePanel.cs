/*
 * Shows a welcome panel whose texts are read one per continue press; after the last one it hides
 * itself and raises WelcomeDidFinish so the listener can start the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WelcomePanel : MonoBehaviour
{
    public UnityEngine.Events.UnityAction WelcomeDidFinish;

    public MrTutoManager mrTutoManager;
    public Text tutoText;
    public Animator animator;
    public GameObject continueButton;

    private string[] tutoTexts;
    private int currentText = 0;

    void Start()
    {
        tutoTexts = new string[]
        {
            "WeLcome to DueLito!\n\nIt's TapFight time..."
        };
    }

    IEnumerator StartWelcome()
    {
        yield return new WaitForSeconds(.5f);
        NextTutoText();
    }

    private void NextTutoText()
    {
        // The continue button is shown with every text and is hidden only once all texts are done.
        continueButton.GetComponent<ButtonShowHideManager>().Show();
        string text = tutoTexts[currentText];
        tutoText.text = text;

        mrTutoManager.ReadTutorialText(text, MrTutoManager.SpeechType.Welcome);

        currentText++;
    }

    public void SelectContinueButton()
    {
        // With the single text here, the first continue press already ends the welcome.
        if (currentText < tutoTexts.Length) 
        {
            NextTutoText();
        }
        else
        {
            continueButton.GetComponent<ButtonShowHideManager>().Hide();
            mrTutoManager.StopTalking();
            HideUI();

            // Checked for null because the event may have no subscriber.
            if (WelcomeDidFinish != null)
            {
                WelcomeDidFinish();
            }
        }
    }

    public void ShowUI()
    {
        animator.Play("WelcomePanel_Show");
        StartCoroutine(StartWelcome());
    }

    public void HideUI()
    {
        animator.Play("WelcomePanel_Hide");
    }
}
