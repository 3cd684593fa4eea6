/*
 * Pools of crowd sprites. Each method returns a random element, because the int Random.Range
 * excludes Length. Each array must be non-empty, or the index is out of range.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrowdStateManager : MonoBehaviour
{
    public Sprite[] bodySprites;
    public Sprite[] happyFaceSprites;
    public Sprite[] sadFaceSprites;

    public Sprite randomBody()
    {
        return bodySprites[Random.Range(0, bodySprites.Length)];
    }

    public Sprite randomHappyFace()
    {
        return happyFaceSprites[Random.Range(0, happyFaceSprites.Length)];
    }

    public Sprite randomSadFace()
    {
        return sadFaceSprites[Random.Range(0, sadFaceSprites.Length)];
    }
}
