/*
 * Shows a panel for a newly unlocked item. The full Show tints the background, draws the character
 * with the item, starts blinking and plays a sound. The isVisible flag makes a repeated Show or
 * Hide a no-op.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewItemPanel : MonoBehaviour 
{
	public Image bkgImage;
	public PlayerUI playerUI;
	public PlayerUIBlink playerUIBlink;
	public Animator animator;
	public AudioSource audioSource;
	
	bool isVisible = false;

	public void Show(Color bkgColor, int item, int face, Color playerColor)
	{
		bkgImage.color = bkgColor;
		playerUI.Setup(face, item, playerColor);
		playerUIBlink.SetupFaces(face);
		playerUIBlink.StartBlink();
		
		Show();
		
		audioSource.Play();
	}
	
	public void SelectContinueButton()
	{
		Hide();
	}
	
	public void Show()
	{
		if (isVisible == true) { return; }
		isVisible = true;
		
		animator.Play("NewItemPanel_Show");
	}
	
	public void Hide()
	{
		if (isVisible == false) { return; }
		isVisible = false;
		
		animator.Play("NewItemPanel_Hide");
	}
}
