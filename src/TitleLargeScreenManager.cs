/*
 * Shows the managed object only when the width-to-height ratio at Start is at least 0.5525.
 */
using UnityEngine;

public class TitleLargeScreenManager : MonoBehaviour {

	public GameObject gameObjectToManage;

	void Start ()
	{
		float largeThresold = 0.5525f;
		float screenAspect = (float)Screen.width / (float)Screen.height;
		gameObjectToManage.SetActive(screenAspect >= largeThresold ? true : false);
	}
}
