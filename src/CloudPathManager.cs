/*
 * Sends one cloud along a PathMagic path with a random height, size and speed, then destroys the
 * object once the path position reaches 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jacovone;


public class CloudPathManager : MonoBehaviour {
    public PathMagic pathMagic;
    public GameObject cloud;

    private const float minCloudScale = 0.7f;
    private const float maxCloudScale = 1.0f;

    private const float minCloudVel = 0.02f;
    private const float maxCloudVel = 0.04f;

    public void Show(Transform parent, float maxYPos) {
        // ? Setup position
        gameObject.transform.SetParent(parent);
        // Centred horizontally under the parent and placed at a random height between -maxYPos and
        // maxYPos.
        gameObject.transform.localPosition = new Vector2(0, UnityEngine.Random.Range(-maxYPos, maxYPos));


        // ? Setup scale
        float scale = UnityEngine.Random.Range(minCloudScale, maxCloudScale);
        cloud.transform.localScale = new Vector2(scale, scale);

        // ? Setup velocity
        pathMagic.velocityBias = UnityEngine.Random.Range(minCloudVel, maxCloudVel);

        pathMagic.Rewind();
        pathMagic.Play();
    }

    private void Update() {
        // Checked every frame, so each Show gives a single pass before the object is destroyed.
        if (pathMagic.currentPos >= 1) {
            Destroy(this.gameObject);
        }
    }
}
