/*
 * Enables one of two button panels by screen aspect: 1080x2340 gives 0.46, under 0.5525, so the
 * large panel; 1080x1920 gives 0.5625, so the default.
 */
using UnityEngine;

public class ButtonPanelManager : MonoBehaviour 
{
	public GameObject defaultButtonsPanel;
	public GameObject largeScreenButtonsPanel;

	// Use this for initialization
	public void Start () 
	{
		float ratio = 0.5525f;
		float screenRatio = (float)Screen.width / (float)Screen.height;
		bool shouldUseLargePanel = screenRatio < ratio;
		
		defaultButtonsPanel.SetActive(!shouldUseLargePanel);
		largeScreenButtonsPanel.SetActive(shouldUseLargePanel);
	}
}
