/*
 * Shows the panel's GameObject with the given title text, or hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanelManager : MonoBehaviour
{
    public Text titleLabel;

    public void ShowWithTitle(string text)
    {
        gameObject.SetActive(true);
        titleLabel.text = text;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
