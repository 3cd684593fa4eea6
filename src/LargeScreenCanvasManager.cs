/*
 * On screens with width/height below 0.5525, sets the CanvasScaler to weigh width and height
 * equally (match 0.5).
 */
using UnityEngine;
using UnityEngine.UI;

public class LargeScreenCanvasManager : MonoBehaviour {
    void Start() {
        float limitRatio = 0.5525f;
        float ratio = (float)Screen.width / (float)Screen.height ;
        
        bool isLargeScreen = ratio < limitRatio;

        if(isLargeScreen) {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
        }
    }
}
