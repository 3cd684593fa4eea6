/*
 * On screens narrower than width/height 0.5525, raises the orthographic camera size to 6, showing
 * more of the scene.
 */
using UnityEngine;

public class LargeScreenCameraManager : MonoBehaviour {
    void Start() {
        float limitRatio = 0.5525f;
        float ratio = (float)Screen.width / (float)Screen.height ;

        bool isLargeScreen = ratio < limitRatio;

        if(isLargeScreen) {
            Camera.main.orthographicSize = 6;
        }
    }
}
