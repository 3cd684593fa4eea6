/*
 * Sets up the duel backdrop: shows one random place, tints the borders and place groups, and gives
 * the weather random flags and the content color.
 */
using UnityEngine;

public class PlaceController : MonoBehaviour {

    public GameObject[] places;
    public PlaceGroupController[] placeGroups;
    public SpriteRenderer borderRender, bkgBorderRender, bkgTopBorderRender;
    public WeatherManager weatherManager;

    /// <summary>
    /// Integer Random.Range excludes the maximum, so with three places the index is 0, 1 or 2 and
    /// exactly one place is active.
    /// </summary>
    public void RandomPlace(){
        int index = Random.Range(0, places.Length);
        for (int i = 0; i < places.Length; i++)
        {
            places[i].SetActive(index == i);
        }
    }

    public void Setup(Color primaryColor, Color secondaryColor, Color contentColor)
    {
        borderRender.color = secondaryColor;
        bkgBorderRender.color = secondaryColor;
        bkgTopBorderRender.color = secondaryColor;
        foreach (var placeGroup in placeGroups)
        {
            placeGroup.Setup(primaryColor, contentColor);
        }
        SetupWeather(contentColor);
    }

    void SetupWeather(Color color) {
        weatherManager.Setup(GARTEVO_Utils.RandomBoolean(), GARTEVO_Utils.RandomBoolean(), color);
    }
}
