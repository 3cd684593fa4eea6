/*
 * Progress bar with a text label that counts up toward a target. Setup gives the start value,
 * maximum, format and colour; AddValue sets a target, and Update then eases the value toward it
 * each frame, replaying the audio source on each whole-number change and calling back once with
 * whether the maximum was reached. Start sets the bar's height to 13% of its width.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillerBar : MonoBehaviour {
    AudioSource audioSource;
    
    public Image containerImage;
    public Image bkgImage;
    public Image fillImage;
    private int totalValue;

    public Text valueLabel;
    private string stringFormat;
    private int finalValue;
    private int currentValue;

    
    UnityEngine.Events.UnityAction<bool> actionCallback;

    private bool shouldAddingValue = false;
    private float currentProgressTime;
    private float incrementalValue;

    

    private float speed = 0.75f;

    void Start() {
        audioSource = GetComponent<AudioSource>();

        float factor = 0.13f;
        RectTransform rectTransform = GetComponent<RectTransform>();
        float width = rectTransform.rect.width;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, width * factor);
    }

    public void Setup(int value, int totalValue, string format, Color color) {
        currentValue = value;
        this.totalValue = totalValue;
        stringFormat = format;
        
        containerImage.color = color;
        fillImage.color = color;

        ManageFillerAndLabel(currentValue);
    }

    private void ManageFillerAndLabel(int value) {
        // Fill is capped at 1 when value exceeds the total, while the label still shows the real
        // numbers, value as {0} and totalValue as {1}.
        float fillAmount = (float)value / (float)totalValue;
        
        fillImage.fillAmount = fillAmount > 1.0f ? 1.0f : fillAmount;
        valueLabel.text = string.Format(stringFormat, value, totalValue);
    }

    // ? callback indicates if users has completed the misions
    public void AddValue(int valueToAdd, UnityEngine.Events.UnityAction<bool> callback) {
        // The target is relative to the current value; a zero or negative valueToAdd leaves Update
        // idle, so the callback never runs.
        finalValue = currentValue + valueToAdd;
        incrementalValue = currentValue;
        actionCallback = callback;
        shouldAddingValue = true;
    }

    void Update() {
        if (shouldAddingValue && currentValue < finalValue) {
            int prevValue = currentValue;
            currentProgressTime += Time.deltaTime * speed;

            // Each frame closes a growing fraction of the remaining gap; the run ends by the time
            // currentProgressTime reaches 1, about 1.33 s from 0 at speed 0.75.
            incrementalValue = Mathf.Lerp(incrementalValue, finalValue, currentProgressTime);

            // Truncation means the shown value, and the sound, only change once the eased value
            // crosses a whole number.
            currentValue = (int)incrementalValue;

            if(currentValue >= finalValue || currentProgressTime >= 1.0f) {
                shouldAddingValue = false;
                currentValue = finalValue;

                if (actionCallback != null)
                {
                    // Passes true when the final value reaches or exceeds totalValue.
                    actionCallback(currentValue >= totalValue);
                }
                
            }

            // ! Check to avoid multiple sounds
            if(prevValue != currentValue) {
                // Stopping first restarts the sound from the beginning on each change.
                audioSource.Stop();
                audioSource.Play();
                ManageFillerAndLabel(currentValue);
            }
        }
    }

    public void ShowComplete(string completeText) {
        valueLabel.text = completeText;
    }

}
