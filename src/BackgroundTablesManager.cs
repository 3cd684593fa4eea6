/*
 * Recolours a set of UI cell images, either at once or by fading over a few frames, always with
 * alpha forced to 1. Each call stops the fade stored before it, so only the latest target colour
 * is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundTablesManager : MonoBehaviour {
    public Image[] cellImages;

    private Coroutine changeColorCoroutine;

    public void FillColor(Color color) {
        if (changeColorCoroutine != null) {
            StopCoroutine(changeColorCoroutine);
        }
        
        foreach (Image image in cellImages) {
            image.color = new Color(color.r, color.g, color.b, 1.0f);
        }
    }

    public void SetupColor(Color color) {
        if (changeColorCoroutine != null) {
            StopCoroutine(changeColorCoroutine);
        }
        
        changeColorCoroutine = StartCoroutine(ChangeColor(color));
    }

    private IEnumerator ChangeColor(Color color) {
        float lerpTime = 0.0f;
        float speed = 5.0f;

        // The fade starts from the first cell's colour, so cellImages needs at least one entry;
        // all cells then follow that single colour together.
        Color currentColor = cellImages[0].color;

        while(lerpTime < 1.0f) {
            // At speed 5 the fade ends after about 0.2 s; lerpTime may pass 1 on the last frame,
            // which Color.Lerp clamps.
            lerpTime += Time.deltaTime * speed;

            Color newColor = Color.Lerp(currentColor, color, lerpTime);
            foreach (Image image in cellImages) {
                image.color = new Color(newColor.r, newColor.g, newColor.b, 1.0f);
            }

            yield return null;
        }
    }
}
