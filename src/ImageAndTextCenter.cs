/*
 * Centers an image and a text label together as one row, with the icon to the right or left of the
 * text. Start caches the Text component and lays out once, and Update repeats the layout every
 * frame, so later text changes are picked up. The text width comes from the font's per-character
 * advances, not from the text's RectTransform. The text box is then resized to that measured width
 * before both objects are positioned around the local origin.
 */
using UnityEngine;

public class ImageAndTextCenter : MonoBehaviour
{
    public GameObject imageGO;
    public GameObject textGO;
    public bool iconRight = true;
    public float spaceBetween = 5f;

    UnityEngine.UI.Text text;
    string originalText;
    float totalWidth;

    void Start()
    {
        text = textGO.GetComponent<UnityEngine.UI.Text>();
        totalWidth = GetComponent<RectTransform>().rect.width;
        originalText = text.text;
        LayoutContent(); 
    }

    void Update()
    {
        LayoutContent();    
    }

    float CalculateLengthForText(UnityEngine.UI.Text text)
    {
        // Needs an object tagged Canvas in the scene; the Text font size is divided by its
        // scaleFactor to get the size asked of the font.
        Canvas canvas = GameObject.FindWithTag("Canvas").GetComponent<Canvas>();
        float scaleFactor = canvas.scaleFactor;

        string message = text.text;
        float totalLength = 0;
        Font font = text.font;
        CharacterInfo characterInfo = new CharacterInfo();

        // A dynamic font answers only for characters already in its texture at that size.
        font.RequestCharactersInTexture(message, (int)(text.fontSize/scaleFactor));

        char[] chars = message.ToCharArray();

        foreach (char c in chars)
        {
            // Line breaks add no advance, so a multi-line string is measured as if it were one
            // line.
            if(c == '\n'){
                continue;
            }
            font.GetCharacterInfo(c, out characterInfo, (int)(text.fontSize/scaleFactor));
            totalLength += characterInfo.advance;
        }
        return totalLength;
    }

    void LayoutContent(){
        float spaceBetweenDelimiters = 3;

        float widthImage = imageGO.GetComponent<RectTransform>().rect.width;
        // Three units of padding are added to the measured width before it becomes the text box
        // width.
        float widthText = CalculateLengthForText(text) + spaceBetweenDelimiters;
        textGO.GetComponent<RectTransform>().sizeDelta = new Vector2(widthText, textGO.GetComponent<RectTransform>().sizeDelta.y);

        float contentWidth = widthImage+spaceBetween+widthText;
        // Example with image width 40, spaceBetween 5 and text width 100: content is 145, the
        // image sits at 72.5-20 = 52.5 and the text at 50-72.5 = -22.5. The row then spans -72.5
        // to 72.5 with a 5-unit gap.
        if(iconRight){
            imageGO.transform.localPosition = new Vector2(contentWidth*0.5f-widthImage*0.5f, imageGO.transform.localPosition.y);
            textGO.transform.localPosition = new Vector2(widthText*0.5f-contentWidth*0.5f, textGO.transform.localPosition.y);
        }else{
            imageGO.transform.localPosition = new Vector2(widthImage*0.5f-contentWidth*0.5f, imageGO.transform.localPosition.y);
            textGO.transform.localPosition = new Vector2(contentWidth*0.5f-widthText*0.5f, textGO.transform.localPosition.y);
        }
    }
}
