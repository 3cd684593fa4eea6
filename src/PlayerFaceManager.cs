/*
 * Shows a character's face sprite and blinks it by itself each frame: two closings of 0.1 seconds
 * each, then a 3-second pause, repeating. UpdateCurrentFace loads the open and closed sprites from
 * FacesManager and shows the open one. DisableBlink freezes the cycle wherever it is.
 */
using UnityEngine;

public class PlayerFaceManager : MonoBehaviour {
	public SpriteRenderer faceSpriteRenderer;
	Sprite currentFaceSprite;
	Sprite currentFaceBlinkSprite;
	int blinkCount, maxBlink = 2;
	const float blinkTime = 3f, blinkDuration = 0.1f;
	float nextDefaultTime, nextBlinkTime, gameTime;
	bool blinkOn,isBlinkDisabled;
	public Sprite GetFaceSprite()
	{
		return currentFaceSprite;
	}
	public void UpdateCurrentFace(int index)
	{
		currentFaceSprite = FacesManager.Manager.SpriteFace(index);
		currentFaceBlinkSprite = FacesManager.Manager.SpriteFaceBlink(index);
		ChangeFaceToDefault();
	}
	void Update () {
		if(isBlinkDisabled)
		{
            return;
		}
		// Both timers start at 0, so the first blink happens on the first frame. The count check
		// runs after both toggles, so the pause starts only once the second blink has reopened.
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
		faceSpriteRenderer.sprite = currentFaceSprite;
	}
	void ChangeFaceToBlink()
	{
		faceSpriteRenderer.sprite = currentFaceBlinkSprite;
	}
	public void DisableBlink()
	{
		isBlinkDisabled = true;
	}
	public void EnableBlink()
	{
		isBlinkDisabled = false;
	}
}
