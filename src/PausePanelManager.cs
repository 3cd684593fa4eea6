/*
 * Tints the pause panel's label and background with the given colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanelManager : MonoBehaviour
{
    public Text pauseLabel;
    public Image pauseBkg;

    public void SetupAppearance(Color textColor, Color bkgColor)
    {
        pauseLabel.color = textColor;
        pauseBkg.color = bkgColor;
    }
}
