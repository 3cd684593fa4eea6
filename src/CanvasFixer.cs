/*
 * Extension that reparents a UI object and resets its local scale to one and local position to
 * zero.
 */
using UnityEngine;

public static class CanvasFixer {
    public static void SetParentAndReset(this GameObject gameObject, Transform parent) {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(parent);
        rectTransform.localScale = Vector3.one;
        rectTransform.localPosition = Vector3.zero;
    }
}
