/*
 * Tints a place group's background with the primary color and each content sprite with the content
 * color.
 */
using UnityEngine;

public class PlaceGroupController : MonoBehaviour {

	public SpriteRenderer bkgRenderer;
	public SpriteRenderer[] contentRenderers;

	public void Setup(Color primaryColor, Color contentColor)
	{
		bkgRenderer.color = primaryColor;
		foreach (var contentRenderer in contentRenderers) {
			contentRenderer.color = contentColor; 
		}
	}
}
