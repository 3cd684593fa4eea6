/*
 * Shows a character in the UI with a face, item and color, and can fade the head, face and item
 * toward gray. SetColor and the gray methods null-check their images, so layouts without some of
 * them still work.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour {
	public Image bodyImage;
	public Image headImage;
	public Image faceImage;
	public Image itemImage;				
	public void Setup(int faceIndex,int itemIndex,Color color)
	{
        faceImage.sprite = FacesManager.Manager.SpriteFace(faceIndex);
        if(itemImage != null)
        {
	        itemImage.sprite = FacesManager.Manager.SpriteItem(itemIndex);			
        }
		SetColor(color, FacesManager.Manager.SpriteFaceChangeColor(faceIndex));
	}
	/// <summary>
	/// Keeps each image's own alpha. The face takes the color only when FacesManager reports that
	/// the face is colorable, and is white otherwise.
	/// </summary>
	public void SetColor(Color color, bool faceHasColor)
	{
		if(bodyImage != null){
			bodyImage.color = new Color(color.r,color.g,color.b,bodyImage.color.a);	
		}
		if(headImage != null){
			headImage.color = new Color(color.r,color.g,color.b,headImage.color.a);	
		}
		if(faceImage != null){
			faceImage.color = (faceHasColor) ? new Color(color.r,color.g,color.b,faceImage.color.a): Color.white;
		}
	}
	public void SetupItem(int item)
	{
		itemImage.sprite = FacesManager.Manager.SpriteItem(item);
	}
	public void ColorizeHeadToGray()
	{
		if(headImage == null)
		{
			return;
		}
		Color color = new Color(140f/255f,140f/255f,140f/255f,255f/255f);
		AnimImageToColor(color,headImage);
	}
	public void ColorizeFaceToGray(int index)
	{
		if(faceImage == null ||  !FacesManager.Manager.SpriteFaceChangeColor(index))
		{
			return;
		}
		Color color = new Color(140f/255f,140f/255f,140f/255f,255f/255f);
		AnimImageToColor(color,faceImage);
	}
	public void ColorizeItemToGray()
	{
		if(itemImage == null)
		{
			return;
		}
		Color color = new Color(120f/255f,120f/255f,120f/255f,255f/255f);
		AnimImageToColor(color,itemImage);
	}
	void AnimImageToColor(Color color, Image image)
	{			
		StartCoroutine(ChangeColor(color,image));
	}
	/// <summary>
	/// At speed 5, lerpTime reaches 1 after about 0.2 seconds. Color.Lerp clamps its factor, so the
	/// last frame lands on the target. Alpha is forced to 1 throughout.
	/// </summary>
	IEnumerator ChangeColor(Color color, Image image)
	{
		float lerpTime = 0,speed = 5;
		Color currentColor = image.color;
		while(lerpTime < 1f)
		{
			lerpTime += Time.deltaTime*speed;
			Color newColor = Color.Lerp(currentColor,color,lerpTime);
			image.color = new Color(newColor.r,newColor.g,newColor.b,1f);
			yield return null;
		}
	}
}
