/*
 * Floats its own UI element while fading it, then destroys the element once it is transparent.
 */
using UnityEngine;

public class PenalScoreText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Same motion and fade rate as PenalScoreController, with no flipped variant.
	/// </summary>
	void Update () {
        transform.Translate(150 * Time.deltaTime, 250 * Time.deltaTime, 0); // x value, y value
        float alphaValue = GetComponent<CanvasRenderer>().GetAlpha();
        GetComponent<CanvasRenderer>().SetAlpha(alphaValue - 1.5f * Time.deltaTime);
        if (alphaValue <= 0) {
            Destroy(this.gameObject);
        }
	}
}
