/*
 * Maps the four CircleBoxType values to a hex color and a letter, which CircleBox uses to paint
 * one UI box. Setup tints the box's own image, while the button child gets the type's color and
 * letter or an empty look. The box also plays a sound, shows or hides the button, and flashes an
 * error image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal static class CircleBoxTypeExtension {
	public static string GetHex(this CircleBoxType circleBoxType)
	{
		switch (circleBoxType)
		{
		case CircleBoxType.A:
			return "#F3AF2E";
		case CircleBoxType.B:
			return "#ED1D29";
		case CircleBoxType.X:
			return "#025AC9";
		case CircleBoxType.Y:
			return "#00A97A";
		// Any value outside A, B, X and Y falls back to black here and, in GetCharacter, to an
		// empty letter.
		default:
			return "#000000";
		}
	}

	public static Color GetColor(this CircleBoxType circleBoxType)
	{
		Color colorLocal = new Color();
		// The hex string is parsed into 0 to 1 channels, e.g. "#ED1D29" gives red 237/255, green
		// 29/255, blue 41/255 and alpha 1.
		ColorUtility.TryParseHtmlString(circleBoxType.GetHex(), out colorLocal);
		return colorLocal;
	}

	public static string GetCharacter(this CircleBoxType circleBoxType)
	{
		switch (circleBoxType)
		{
		case CircleBoxType.A:
			return "A";
		case CircleBoxType.B:
			return "B";
		case CircleBoxType.X:
			return "X";
		case CircleBoxType.Y:
			return "Y";
		default:
			return string.Empty;
		}
	}
}

public class CircleBox : MonoBehaviour
{
	private AudioSource audioSource;
	public GameObject buttonGO;
	public GameObject buttonTextGO;
	public Sprite emptySprite;
	public Sprite emptyCircleSprite;
	public GameObject errorGO;

	public static int numberCircleBoxTypes = 4;

	// Use this for initialization
	void Start ()
	{
		audioSource = GetComponent<AudioSource> ();
	}

	void Awake() {
		// Awake runs before Start, so the error image is hidden as soon as the box is created.
		errorGO.GetComponent<Image> ().enabled = false;
	}

	public void Setup(Color color) {
		GetComponent<Image> ().color = color;
	}

	public void SetCircleBoxType(CircleBoxType circleBoxType) {
		buttonGO.GetComponent<Image> ().color = circleBoxType.GetColor ();
		buttonTextGO.GetComponent<Text> ().text = circleBoxType.GetCharacter ();
	}

	public void SetEmptyCircleBoxType() {
		buttonGO.GetComponent<Image> ().sprite = emptyCircleSprite;
		this.GetComponent<Image> ().sprite = emptySprite;
		buttonGO.GetComponent<Image> ().color = Color.white;
		buttonTextGO.GetComponent<Text> ().text = string.Empty;
	}

	public void PlayExplode() {
		audioSource.Play ();
	}

	public void ShowWrongCircle() {
		StartCoroutine (StartWrongAnimation ());
	}

	public void HideCircle() {
		buttonGO.GetComponent<CanvasGroup> ().alpha = 0;
		buttonGO.GetComponent<Image> ().enabled = false;
	}

	public void ShowCircle() {
		buttonGO.GetComponent<CanvasGroup> ().alpha = 1;
		buttonGO.GetComponent<Image> ().enabled = true;
	}

	IEnumerator StartWrongAnimation() {
		errorGO.GetComponent<Image> ().enabled = true;
		// The error image shows for 0.15 seconds per call; overlapping calls each hide it when
		// their own wait ends.
		yield return new WaitForSeconds (0.15f);
		errorGO.GetComponent<Image> ().enabled = false;
	}
}
