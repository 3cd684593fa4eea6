/*
 * Lets panel buttons ask the TutorialController to show either the buttons tutorial or the
 * vertical circles tutorial.
 */
using UnityEngine;

public class TutoHelpPanel : MonoBehaviour
{
    public TutorialController tutorialController;
    public GameObject arrowPanel;

    public void ShowButtonsPanel()
    {
        tutorialController.ShowTutoButtons();
    }   

    public void ShowVerticalCirclesPanel()
    {
        tutorialController.ShowTutoVerticalCircles();
    }
}
