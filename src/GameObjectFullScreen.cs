/*
 * Scales the object in Awake so it covers the orthographic camera view, with xtraScale added to
 * both axes.
 */
using UnityEngine;

public class GameObjectFullScreen : MonoBehaviour
{
    public float xtraScale;
    private void Awake()
    {
        float viewHeight = Camera.main.orthographicSize * 2;
        // Both axes use the long-to-short side ratio: orthographicSize 5 on 1920x1080 gives
        // 10*1920/1080 ≈ 17.8.
        float gameObjectSize = Screen.width > Screen.height ? viewHeight * Screen.width / Screen.height : viewHeight * Screen.height / Screen.width;

        transform.localScale = new Vector3(gameObjectSize + xtraScale, gameObjectSize + xtraScale, 1);
    }
}
