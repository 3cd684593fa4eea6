using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating label for the time added by a fail; it destroys itself after 3 seconds.
/// </summary>
public class FailScoreManager : MonoBehaviour 
{
	public GameObject failScoreTextGO;
	public Text failScoreText;

	public void FillValue(float value, bool isFlip)
	{
		int flip = isFlip ? -1 : 1;
		// The format always shows a plus sign and up to three decimals, for example 0.25 gives
		// "+0.25".
		failScoreText.text = value.ToString("+0.###");
		// The parent is flipped on x and the text on y, so a flipped label still reads the right
		// way.
		gameObject.transform.localScale = new Vector2(flip, 1);
		failScoreTextGO.transform.localScale = new Vector2(1, flip);
		
    Destroy(gameObject, 3f);
  }
}
