/*
 * Lays out items in a row inside a scroll content object and turns the content's offset into a
 * page index. Start takes the spacing from half the width of a reference object, replacing the
 * Inspector value. It then positions each item and extends the content's right edge to fit the
 * row.
 */
using UnityEngine;

public class ScrollContentManager : MonoBehaviour
{
    public RectTransform scrollViewFrame;
    public GameObject contentGO;
    public GameObject referenceDistanceGO;
    public GameObject[] items;
    public float distanceBetweenItems = 140;

    float distanceToEnd;
    bool dragging;

    void Start()
    {
        distanceBetweenItems = referenceDistanceGO.GetComponent<RectTransform>().rect.width*0.5f;
        SetupContent();
    }

    void Update()
    {
    }

    void SetupContent()
    {
        float halfFrameWidth = scrollViewFrame.rect.width*0.5f;
        // Example: spacing 100 and 5 items give distanceToEnd 400. Item i then sits at half the
        // frame width plus 100*i.
        distanceToEnd = distanceBetweenItems*(items.Length-1);

        Vector2 rightOffset = contentGO.GetComponent<RectTransform>().offsetMax;
        rightOffset.x = distanceToEnd;
        rightOffset.y = 0;
        contentGO.GetComponent<RectTransform>().offsetMax = rightOffset;

        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = items[i];
            item.transform.localPosition = new Vector2(halfFrameWidth + distanceBetweenItems * i, item.transform.localPosition.y);
        }
    }

    public int CurrentPage()
    {
        float offset = Mathf.Abs(contentGO.GetComponent<RectTransform>().offsetMax.x);
        // Rounds to the nearest page. With distanceToEnd 400, spacing 100 and an offset of 130,
        // (400-130+50)/100 = 3.2 truncates to page 3.
        return (int) ((distanceToEnd-offset+distanceBetweenItems*0.5f) / distanceBetweenItems);
    }

    void LerpToItem(int index)
    {
        Vector2 currentPosition = contentGO.GetComponent<RectTransform>().anchoredPosition;
        // Each call covers a fraction 5*deltaTime of the remaining distance to centre the item, so
        // the motion eases over several frames.
        float newPosX = Mathf.Lerp(currentPosition.x, currentPosition.x + DistanceToCenterForItem(index), Time.deltaTime * 5f);
        contentGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(newPosX, currentPosition.y);
    }

    public float DistanceToCenterForItem(int index)
    {
        // Positive when the item lies to the left of this object in world space.
        return gameObject.transform.position.x - items[index].transform.position.x;
    }

    public float CenterForItem(int index)
    {
        return distanceToEnd / (index+1);
    }

    public void StartDrag(){
        dragging = true;
    }

    public void EndDrag(){
        dragging = false;
    }
}
