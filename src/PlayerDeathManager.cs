/*
 * Plays a character's break-apart effect. The object is activated, each piece is tinted and pushed
 * with a random force, and the head, showing the given face and item, is launched. A negative x
 * scale marks the object as inverted, which negates the vertical forces and each rigidbody's
 * gravity.
 */
using UnityEngine;

public class PlayerDeathManager : MonoBehaviour {
	public AudioSource audioSource;
	public AudioClip deathClip;
	public GameObject[] pieces;
	public GameObject head, shadow;
	public SpriteRenderer faceSpriteRenderer, itemSpriteRenderer;
	
	public void StartAnimation(Color color, Sprite faceSprite, Sprite item, bool faceHasColor)
	{
		gameObject.SetActive(true);
		bool isInvert = transform.localScale.x < 0;
		StartPiecesAnimation(color,isInvert);
		StartHeadAnimation(color, faceSprite, item, faceHasColor,isInvert);

		PlayDeathSound();
	}
	private void StartPiecesAnimation(Color color,bool isInvert)
	{
		float minx = -400, maxx = 400;
		// Each piece gets a horizontal push between -400 and 400 and a vertical push between 175
		// and 225, negated when inverted.
		float yMin = (isInvert)? -175 : 175,yMax = (isInvert) ? -225 : 225;
		foreach(var piece in pieces)
		{	
			piece.GetComponent<SpriteRenderer>().color = color;

			var force = new Vector2(Random.Range(minx,maxx),Random.Range(yMin,yMax));
			var rb = piece.GetComponent<Rigidbody2D>();
			rb.gravityScale = (isInvert) ? rb.gravityScale*-1f : rb.gravityScale;
			rb.AddForce(force);
		}
	}
	private void StartHeadAnimation(Color color, Sprite faceSprite, Sprite item,bool faceHasColor,bool isInvert)
	{
		// The head moves only vertically, with a push of 350 to 500, stronger than the pieces get.
		float yMin = (isInvert) ? -350 : 350, yMax = (isInvert) ? -500 : 500;
		//Add sprite.
		faceSpriteRenderer.sprite = faceSprite;
		if(faceHasColor)
		{
			faceSpriteRenderer.color = color;
		}
		itemSpriteRenderer.sprite = item;
		head.GetComponent<SpriteRenderer>().color = color;
		var rb = head.GetComponent<Rigidbody2D>();
		rb.gravityScale = (isInvert) ? rb.gravityScale*-1f : rb.gravityScale;
		rb.AddForce(new Vector2(0,Random.Range(yMin,yMax)));
	}
	private void PlayDeathSound()
	{
	}
}
