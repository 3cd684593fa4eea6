/*
 * Tints a button's image and switches it between unlocked, which is clickable with the lock icon
 * hidden, and locked, which is not clickable with the icon shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonManager : MonoBehaviour {
	public GameObject lockImage;
	public void Setup(Color color)
	{
		GetComponent<Image>().color = color;
	}
	public void Unlocked()
	{
		GetComponent<Button>().interactable = true;
		lockImage.SetActive(false);
	}
	public void Locked()
	{
		GetComponent<Button>().interactable = false;
		lockImage.SetActive(true);
	}
}
