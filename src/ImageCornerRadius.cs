/*
 * Masks a RawImage's texture to a circle around the texture centre. Pixels within cornerRadius of
 * that centre are copied and all others are cleared. Start keeps the original texture as the
 * source and shows a masked copy. Update rebuilds the copy from that source whenever cornerRadius
 * differs from the last value used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCornerRadius : MonoBehaviour
{

    public float cornerRadius;
    float currentCornerRadius;
    Texture2D sourceTexture;

    // Start is called before the first frame update
    void Start()
    {
        RawImage mapImage = GetComponent<RawImage>();
        // A radius of zero or less becomes half the texture width, which for a 256-wide texture is
        // 128.
        if(cornerRadius <= 0){
            cornerRadius = mapImage.texture.width*0.5f;
        }
        currentCornerRadius = cornerRadius;

        // The cast gives null for a texture that is not a Texture2D, and GetPixels needs the
        // texture to be readable.
        Texture2D mapTexture = mapImage.texture as Texture2D;
        sourceTexture = mapTexture;
        Texture2D roundMapTexture = CalculateTexture(mapTexture.height, mapTexture.width, cornerRadius, mapTexture.width/2, mapTexture.height/2, mapTexture);
        mapImage.texture = roundMapTexture;
    }

    void Update()
    {
        if(cornerRadius != currentCornerRadius){
            currentCornerRadius = cornerRadius;
            RawImage mapImage = GetComponent<RawImage>();
            // The source is the original texture, so pixels cleared earlier come back when the
            // radius grows. The texture masked before is no longer shown and is destroyed.
            Texture2D mapTexture = sourceTexture;
            Destroy(mapImage.texture);
            Texture2D roundMapTexture = CalculateTexture(mapTexture.height, mapTexture.width, cornerRadius, mapTexture.width/2, mapTexture.height/2, mapTexture);
            mapImage.texture = roundMapTexture;
        }
    }

    /// <summary>
    /// GetPixels returns rows from bottom to top, so index i maps to x = i mod w and y = i / w:
    /// with w 4, index 6 is (2,1). A pixel is kept when its squared distance from (cx, cy) is at
    /// most r squared, so the edge of the circle is inclusive.
    /// </summary>
    Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex){
        Color[] sourceColorArr = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D newTex = new Texture2D(w, h);

        for (int colorIterator = 0; colorIterator < h*w; colorIterator++){
            int yPos = Mathf.FloorToInt((float)colorIterator / w);
            int xPos = Mathf.FloorToInt(colorIterator - yPos*w);

            if ((r * r) >= ((xPos - cx) * (xPos - cx)) + ((yPos - cy) * (yPos - cy)))
            {
                newTex.SetPixel(xPos, yPos, sourceColorArr[colorIterator]);
            }
            else
            {
                newTex.SetPixel(xPos, yPos, Color.clear);
            }
        }
    
        newTex.Apply();
        return newTex;
    }
}
