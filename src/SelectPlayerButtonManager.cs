/*
 * Switches the select panel between an active select button and a selected marker, showing one and
 * hiding the other.
 */
using UnityEngine;

public class SelectPlayerButtonManager : MonoBehaviour
{
    public GameObject selectButton;
    public GameObject selectedImage;

    public void ShowSelectStyle(){
        selectButton.SetActive(true);
        selectedImage.SetActive(false);
    }

    public void ShowSelectedStyle(){
        selectButton.SetActive(false);
        selectedImage.SetActive(true);
    }
}
