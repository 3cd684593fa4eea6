/*
 * Shows a given price string in this button's value text label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LockPlayerButtonManager : MonoBehaviour {

	public GameObject coinsButton;
	public Text valueText;

	public void SetupPriceButton(string value)
	{
		valueText.text = value;
	}
}
