/*
 * UI version of the in-game face blink: the same two quick closings and 3-second pause, shown on
 * an Image and off until StartBlink. Call SetupFaces first, because it only loads the sprites and
 * shows neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIBlink : MonoBehaviour {
	public Image faceImage;
	Sprite currentFaceSprite;
	Sprite currentFaceBlinkSprite;
	int blinkCount, maxBlink = 2;
	const float blinkTime = 3f, blinkDuration = 0.1f;
	float nextDefaultTime, nextBlinkTime, gameTime;
	bool blinkOn,isBlinkDisabled = true;
	public void StartBlink()
	{
		isBlinkDisabled = false;
	}
	public void StopBlink()
	{
		// Restores the open face, so stopping never leaves the closed sprite showing.
		isBlinkDisabled = true;
		ChangeFaceToDefault();
	}
	public void SetupFaces(int index)
	{
		currentFaceSprite = FacesManager.Manager.SpriteFace(index);
		currentFaceBlinkSprite = FacesManager.Manager.SpriteFaceBlink(index);
	}
	void Update () {
		if(isBlinkDisabled)
		{
            return;
		}
		// Both timers start at 0, so the first StartBlink makes the face blink on the very next
		// frame.
		gameTime = (Time.time + Time.deltaTime);
		if(gameTime > nextBlinkTime && !blinkOn)
		{
			ChangeFaceToBlink();
			nextDefaultTime = gameTime + blinkDuration;
			blinkOn = true;
			blinkCount++;
		}
		if(gameTime > nextDefaultTime  && blinkOn)
		{
			ChangeFaceToDefault();
			nextBlinkTime = gameTime + blinkDuration;
			blinkOn = false;
		}
		if(blinkCount >= maxBlink && !blinkOn)
		{
			nextBlinkTime  = gameTime + blinkTime;
			nextDefaultTime = nextBlinkTime + blinkDuration;
			blinkCount = 0;
		}
	}
	void ChangeFaceToDefault()
	{
		faceImage.sprite = currentFaceSprite;
	}
	void ChangeFaceToBlink()
	{
		faceImage.sprite = currentFaceBlinkSprite;
	}
	/// <summary>
	/// Unlike StopBlink, DisableBlink leaves the face as it is; EnableBlink resets it to its default
	/// sprite.
	/// </summary>
	void DisableBlink()
	{
		isBlinkDisabled = true;
	}
	void EnableBlink()
	{
		isBlinkDisabled = false;
		ChangeFaceToDefault();
	}

}
