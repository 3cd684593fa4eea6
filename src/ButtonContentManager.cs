/*
 * Gives a button a pressed look by shifting its content down by diffYPos while the pointer is down
 * or over it, and back on release or exit. Start finds the content (a "Content" child, or else a
 * "Text" child moved directly), records its resting position, then registers pointer entries on
 * the button's EventTrigger. A non-interactable Button ignores every one of them. SetText changes
 * the label only if one was found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonContentManager : MonoBehaviour {
    private GameObject content;
    private Text label;

    private Vector2 contentPos;
    public float diffYPos = 10;
    
    void Start() {
        if (this.transform.Find("Content") != null) {
            content = this.transform.Find("Content").gameObject;

            if (content.transform.Find("Text") != null)
            {
                label = content.transform.Find("Text").gameObject.GetComponent<Text>();
            }
        }
        else {
            // Without a "Content" child, the "Text" child itself is the part that moves and holds
            // the label.
            content = this.transform.Find("Text").gameObject;
            label = content.GetComponent<Text>();
        }
        
        if (content != null) {
            // The resting position is read once here; both handlers offset from or restore this
            // stored value, not the current position.
            contentPos = content.transform.localPosition;
            AddEventTriggerEntries();
        }
    }

    private void AddEventTriggerEntries() {
        // Needs an EventTrigger on the same object; these entries are appended after any already
        // set on it.
        EventTrigger eventTrigger = GetComponent<EventTrigger>();
        
        EventTrigger.Entry PointerDown = new EventTrigger.Entry();
        PointerDown.eventID = EventTriggerType.PointerDown;
        PointerDown.callback.AddListener((eventData) => { OnPointerDown(); });

        EventTrigger.Entry PointerUp = new EventTrigger.Entry();
        PointerUp.eventID = EventTriggerType.PointerUp;
        PointerUp.callback.AddListener((eventData) => { OnPointerUp(); });

        EventTrigger.Entry PointerEnter = new EventTrigger.Entry();
        PointerEnter.eventID = EventTriggerType.PointerEnter;
        // Enter and exit reuse the press and release handlers, so hovering also shows the pressed
        // offset.
        PointerEnter.callback.AddListener((eventData) => { OnPointerDown(); });

        EventTrigger.Entry PointerExit = new EventTrigger.Entry();
        PointerExit.eventID = EventTriggerType.PointerExit;
        PointerExit.callback.AddListener((eventData) => { OnPointerUp(); });

        eventTrigger.triggers.Add(PointerDown);
        eventTrigger.triggers.Add(PointerUp);
        eventTrigger.triggers.Add(PointerEnter);
        eventTrigger.triggers.Add(PointerExit);
    }

    private void OnPointerDown() {
        if (!GetComponent<Button>().interactable) { return; }

        // For example, with contentPos.y 0 and diffYPos 10, the content sits at y -10 while
        // pressed.
        content.transform.localPosition = new Vector2(contentPos.x, contentPos.y - diffYPos);
    }

    private void OnPointerUp() {
        if (!GetComponent<Button>().interactable) { return; }
        
        content.transform.localPosition = contentPos;
    }

    public void SetText(string text) {
        if (label == null) { return; }
        
        label.text = text;
    }
}
