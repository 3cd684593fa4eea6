using UnityEngine;
using UnityEngine.UI;

public class LoadingIndicatorPanel : MonoBehaviour {
    public Image bkgImage;
    public GameObject loadingIndicator;

    public void Show() {
        // ? Disable buttons interaction for any buttons that is behind the panel
        bkgImage.raycastTarget = true;
        // 150/255 is about 59% opacity. Hide drops alpha to 0 but keeps the RGB, so the tint
        // returns unchanged.
        bkgImage.color = new Color(bkgImage.color.r, bkgImage.color.g, bkgImage.color.b, 150.0f / 255.0f);
        loadingIndicator.SetActive(true);
    }

    public void Hide() {
        // ? Enable buttons interaction for any buttons that is behind the panel
        bkgImage.raycastTarget = false;
        bkgImage.color = new Color(bkgImage.color.r, bkgImage.color.g, bkgImage.color.b, 0.0f);
        loadingIndicator.SetActive(false);
    }
}
