/*
 * Shows a floating penalty value that drifts and fades, then destroys its whole object once the
 * text is transparent. ManagePenalScoreText sets the text and can mirror it for the opposite side.
 */
using UnityEngine;
using UnityEngine.UI;

public class PenalScoreController : MonoBehaviour {

    public GameObject penalScoreTextGO;

    private float xValueAnim = 150f;
    private float yValueAnim = 250f;
    private float alphaValueAnim = 1.5f;
    private float zRotationValue = 15f;

    /// <summary>
    /// Formats with a plus sign and up to three decimals, so 0.5 shows +0.5 and 2 shows +2.
    /// Flipping inverts the scale, right-aligns and tilts the text, and moves it at -500 per second
    /// instead of 150.
    /// </summary>
    public void ManagePenalScoreText(bool isFlip, float value) {
        penalScoreTextGO.GetComponent<Text>().text = value.ToString("+0.###");
        if (isFlip) {
            //Loadfliped scale
            transform.GetComponent<RectTransform>().localScale = new Vector3(-1, -1, 0);
            penalScoreTextGO.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
            xValueAnim = -500;
            zRotationValue = -zRotationValue;
            penalScoreTextGO.GetComponent<RectTransform>().Rotate(new Vector3(0f, 0f, -30));
        }
    }

    /// <summary>
    /// Alpha drops 1.5 per second, so from 1 it fades in about 0.67 seconds. The check uses the
    /// alpha read before this frame's change, so destruction comes one frame after it reaches zero.
    /// </summary>
    void Update() {
        if (penalScoreTextGO != null) {
            penalScoreTextGO.transform.Translate(xValueAnim * Time.deltaTime, yValueAnim * Time.deltaTime, 0); // x value, y value
            float alphaValue = penalScoreTextGO.GetComponent<CanvasRenderer>().GetAlpha();
            penalScoreTextGO.GetComponent<CanvasRenderer>().SetAlpha(alphaValue - alphaValueAnim * Time.deltaTime);
            if (alphaValue <= 0) {
                Destroy(gameObject);
            }
        }
    }
}
