/*
 * Shows an integer on the sibling Text and animates changes by stepping a float toward the target
 * each frame, writing the rounded number. AddValue and SubtractValue set value to the new target
 * at once, so a new call builds on the last target even mid-animation. Before each new change,
 * ManageCoroutines stops the running animation and snaps the label to its target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ValueAnimLabel:MonoBehaviour {
    

    private Text valueLabel;

    private bool shouldAddValue = false;
    private bool shouldSubtractValue = false;
    float incrementValue = 0f;



    int finalValue;
    float currentValue;
    int value;
    Coroutine AddValueCoroutine;
    Coroutine SubtractValueCoroutine;

    void Awake() {
        valueLabel = GetComponent<Text> ();
    }



    /// <summary>
    /// Sets the number at once with no animation; a later AddValue or SubtractValue starts from
    /// here.
    /// </summary>
    public void SetValue(int value) {
        this.value = value;
        valueLabel.text = value.ToString ();
    }

    /// <summary>
    /// Only one branch runs per call, and the label jumps to the old target so no half-counted
    /// number is left showing.
    /// </summary>
    void ManageCoroutines() {
        if (AddValueCoroutine != null) {
            StopCoroutine (AddValueCoroutine);
            AddValueCoroutine = null;
            shouldAddValue = false;
            valueLabel.text = finalValue.ToString ();
        } else if (SubtractValueCoroutine != null) {
            StopCoroutine (SubtractValueCoroutine);
            SubtractValueCoroutine = null;
            shouldSubtractValue = false;
            valueLabel.text = finalValue.ToString ();
        }
    }

    public void AddValue(int valueToAdd) {
        ManageCoroutines ();
        currentValue = value;
        finalValue = value + valueToAdd;
        value = finalValue;
        // The rate is twice the change per second: adding 100 to 50 gives finalValue 150 and a
        // step of 200 × deltaTime, about 3.3 at 60 fps.
        incrementValue = valueToAdd * 2.0f;
        shouldAddValue = true;
        AddValueCoroutine = StartCoroutine (StartAddingValue ());
    }


    IEnumerator StartAddingValue() {
        while (currentValue < finalValue) {
            float incValue = Time.deltaTime * incrementValue;
            currentValue = currentValue + incValue;
            if (currentValue > finalValue) {
                currentValue = finalValue;
                shouldAddValue = false;
            }
            // Convert.ToInt32 rounds to nearest with ties to even, so 2.5 shows as 2 and 3.5 as 4.
            valueLabel.text = Convert.ToInt32 (currentValue).ToString ();
            yield return null;
        }
    }

    public void SubtractValue(int valueToSubtract) {
        ManageCoroutines ();
        currentValue = value;
        finalValue = value - valueToSubtract;
        value = finalValue;
        incrementValue = valueToSubtract * 2.0f;
        shouldSubtractValue = true;
        SubtractValueCoroutine = StartCoroutine (StartSubtractingValue());
    }


    IEnumerator StartSubtractingValue() {
        while (currentValue > finalValue) {
            float incValue = Time.deltaTime * incrementValue;
            currentValue = currentValue - incValue;
            if (currentValue < finalValue) {
                currentValue = finalValue;
                value = finalValue;
                shouldSubtractValue = false;
            }
            valueLabel.text = Convert.ToInt32 (currentValue).ToString ();
            yield return null;
        }
    }


    /// <summary>
    /// Steps currentValue by the same clamp-at-target rule as the coroutines while shouldAddValue
    /// or shouldSubtractValue is true.
    /// </summary>
    void Update() {
        if (shouldAddValue) {
            float incValue = Time.deltaTime * incrementValue;
            currentValue = currentValue + incValue;
            if (currentValue > finalValue) {
                currentValue = finalValue;
                value = finalValue;
                shouldAddValue = false;
            }
            valueLabel.text = Convert.ToInt32 (currentValue).ToString ();
        } else if (shouldSubtractValue) {
            float incValue = Time.deltaTime * incrementValue;
            currentValue = currentValue - incValue;
            if (currentValue < finalValue) {
                currentValue = finalValue;
                value = finalValue;
                shouldSubtractValue = false;
            }
            valueLabel.text = Convert.ToInt32 (currentValue).ToString ();
        }
    }
}
