/*
 * Scrolls the renderer's texture horizontally at speed texture widths per second, wrapping the
 * offset with modulo 1.
 */
using UnityEngine;

public class ScrollableHorizontally : MonoBehaviour {
    public float speed;
    
    void Update() {
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Time.time * speed % 1, 0);
    }
}
