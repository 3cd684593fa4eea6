/*
 * A single shared holder of face, blink and item sprites and per-face color-change flags, kept
 * across scene loads. Later copies destroy themselves in Awake. The lookups index the arrays
 * directly, so an index must be valid in the array it reads.
 */
using UnityEngine;

public class FacesManager : MonoBehaviour
{
    public static FacesManager Manager;

    public Sprite[] faces;

    public Sprite[] facesBlink;

    public Sprite[] items;

    public bool[] facesChangeColor;

    void Awake() {
        // The first instance to wake wins and survives scene changes. Any later one removes its
        // whole GameObject.
        if (Manager != null)
            Destroy(this.gameObject);
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Manager = this;
        }
    }

    public Sprite SpriteFace(int index) {
        return faces[index];
    }

    public Sprite SpriteFaceBlink(int index) {
        return facesBlink[index];
    }

    public Sprite SpriteItem(int index) {
        return items[index];
    }

    public bool SpriteFaceChangeColor(int index) {
        return facesChangeColor[index];
    }
}
