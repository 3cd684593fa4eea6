/*
 * Runs the tutorial as a fixed sequence of steps, where each call to NextTutoStep moves to the
 * next enum value, shows its line of text and has the character read it. Steps that need scene
 * changes call back into TutorialController, which in turn triggers further steps when the player
 * presses continue or reaches gameplay milestones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialPanel : MonoBehaviour
{
    private enum TutoStep
    {
        None,
        Init,
        Buttons,
        Circles,
        MatchRandom,
        NiceDone,
        GreatDone,
        ShotTime,
        FailAdvice,
        End
    }

    private TutoStep currentTutoStep = TutoStep.None;

    public TutorialController tutorialController;
    public MrTutoManager mrTutoManager;
    public Text tutoText;
    public Animator animator;

    private string[] tutoTexts;
    /// <summary>
    /// Index of the next text to show; it advances in step with currentTutoStep, so Init shows text
    /// 0 and End shows text 8.
    /// </summary>
    private int currentText = 0;

    void Start()
    {
        tutoTexts = new string[]{
            "In DueLito, you must be FASTER than your Enemy",
            "These are your BUTTONS...",
            "And this is the LIST you must Complete to SHOT",
			"TAP your BUTTONS following the LIST from TOP to BOTTOM",
			"NICE!",
			"GREAT!!",
			"FASTER than your ENEMY!! Look at the TIME you taken to finish",
            "Don't FAIL tapping some BUTTON\nor you'll get a <color=#CE1414>PENALTY TIME</color>",
            "YOU ARE READY!!!!...\nIt's time to PLAY"
        };
    }

    public void StartTuto()
    {
        StartCoroutine(StartTutorial());
    }

    IEnumerator StartTutorial()
    {
        // The first step comes half a second after StartTuto.
        yield return new WaitForSeconds(.5f);
        NextTutoStep();
    }

	public void NextTutoStep()
	{
		// Steps follow enum order; GreatDone and ShotTime get the happy speech, and all others get
		// the talking one.
		TutoStep tutoStep = (TutoStep)((int)currentTutoStep + 1);

		switch (tutoStep)
		{
			case TutoStep.GreatDone:
			case TutoStep.ShotTime:
				StartNextTutoText(MrTutoManager.SpeechType.Happy, tutoStep);
				break;
            default:
                StartNextTutoText(MrTutoManager.SpeechType.Talking, tutoStep);
                break;
		}
	}

    void StartNextTutoText(MrTutoManager.SpeechType speechType, TutoStep tutoStep)
    {
		// The step's controller callback runs before its text is shown.
		ChangeToStep(tutoStep);

        string text = tutoTexts[currentText];
        tutoText.text = text;

        mrTutoManager.ReadTutorialText(text, speechType);

        currentText++;
    }

    public void ShowUI()
    {
        animator.Play("TutoPanel_Show");
    }

    public void HideUI()
    {
        animator.Play("TutoPanel_Hide");
    }

	void ChangeToStep(TutoStep tutoStep)
	{
        // A repeat of the current step is ignored. Init, NiceDone and GreatDone have no callback
        // and only change the text.
        if (tutoStep == currentTutoStep) { return; }

        currentTutoStep = tutoStep;

        switch (tutoStep)
        {
            case TutoStep.Buttons:
                tutorialController.ShowTutoButtons();
                break;
            case TutoStep.Circles:
                tutorialController.ShowTutoVerticalCircles();
                break;
            case TutoStep.MatchRandom:
                tutorialController.ShowStartMatch();
                break;
            
            case TutoStep.ShotTime:
                tutorialController.ShowShotTime();
                break;
            case TutoStep.FailAdvice:
                tutorialController.ShowFailAdvice();
                break;

            case TutoStep.End:
                tutorialController.ShowTutoEnd();
                break;

            default:
                break;
        }
    }
}
