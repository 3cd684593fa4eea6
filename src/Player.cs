/*
 * Applies a chosen face, item and color to the in-game character and remembers the color. The face
 * sprite is tinted white, keeping its own colors, unless FacesManager reports that this face takes
 * the color.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public GameObject bodyGO, headGO,faceGO, itemGO,shadowGO; 
	public SpriteRenderer bodySprite,headSprite,faceSprite;
	Color color;
	public void ManageAppearance(int faceIndex, int item,Color color)
	{
		this.color = color;
		GetComponent<PlayerFaceManager>().UpdateCurrentFace(faceIndex);
		itemGO.GetComponent<SpriteRenderer>().sprite = FacesManager.Manager.SpriteItem(item);
		SetColor(color,FacesManager.Manager.SpriteFaceChangeColor(faceIndex));
	}
	public Color GetColor()
	{
		return color;
	}
	public void SetColor(Color color, bool faceHasColor)
	{
		bodySprite.color = color;
		headSprite.color = color;
		faceSprite.color = (faceHasColor) ? color : new Color(1f,1f,1f);
	}
	
	public enum Type 
	{ 
		Player,
		Enemy
	}

}
