/*
 * Tints one place: the background with the primary color, the three border sprites with the
 * secondary color, and every content sprite with the content color.
 */
using UnityEngine;

public class PlaceManager : MonoBehaviour
{
    public SpriteRenderer backgroundRender, borderRender, bkgBorderRender, bkgTopBorderRender;
    public SpriteRenderer[] contentRenders;

    public void Setup(Color primaryColor, Color secondaryColor, Color contentColor)
    {
        backgroundRender.color = primaryColor;
        borderRender.color = secondaryColor;
        bkgBorderRender.color = secondaryColor;
        bkgTopBorderRender.color = secondaryColor;
        foreach (var contentRender in contentRenders)
        {
            contentRender.color = contentColor;
        }
    }
}
