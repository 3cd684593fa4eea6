/*
 * Places a wind streak at a random spot inside a parent, colors its trail and replays a PathMagic
 * path from the start. Update polls the path position; once it reaches 1, Update calls
 * WindDidFinish if set and destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;
using Jacovone;

public class WindPathManager : MonoBehaviour {

    public PathMagic pathMagic;
    public TrailRenderer trailRenderer;
    public UnityAction WindDidFinish;
    float maxXPos = 0.9f;


    public void Show(Transform parent, float maxYPos, Color color) {
        gameObject.transform.SetParent(parent);
        // Float Random.Range includes both ends: x falls within ±0.9 and y within ±maxYPos of the
        // parent.
        gameObject.transform.localPosition = new Vector2(Random.Range(-maxXPos, maxXPos), Random.Range(-maxYPos, maxYPos));
        Color trailColor = new Color(color.r, color.g, color.b, 0.3f);
        Gradient gradient = new Gradient();
        gradient.colorKeys = new GradientColorKey[]{new GradientColorKey(trailColor, 0.0f), new GradientColorKey(trailColor, 1.0f) };
        gradient.alphaKeys = new GradientAlphaKey[]{new GradientAlphaKey(trailColor.a, 0.0f), new GradientAlphaKey(trailColor.a, 1.0f) };
        trailRenderer.colorGradient = gradient;
        pathMagic.Rewind();
        pathMagic.Play();
    }




    void Update() {
        if (pathMagic.currentPos >= 1){
            if (WindDidFinish != null) {
                WindDidFinish();
            }
            Destroy(gameObject);
        }
    }




    
}
