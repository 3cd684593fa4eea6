/*
 * Shows one prize section of the wheel and remembers what it holds. Setup turns on only the child
 * object for the given prize type, stores the value and works out a display color. Other scripts
 * read these back through GetColorPrize, GetPrizeType and PrizeValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeSectionManager : MonoBehaviour {
    public GameObject characterGO;
    public Image		faceImage;
    public GameObject coinsGO;
    public GameObject spinGO;
    public GameObject skullGO;
    /// <summary>
    /// These fields hold the last values passed to Setup and keep their default values until Setup
    /// runs.
    /// </summary>
    PrizeType	prizeType;
    int			value;
    Color		color;

    void HideAll() {
        characterGO.SetActive(false);
        coinsGO.SetActive(false);
        spinGO.SetActive(false);
        skullGO.SetActive(false);
    }
    /// <summary>
    /// The Character color comes from the player's data for that character index. Coins and Spin
    /// use fixed colors built from 0–255 components divided by 255. Skull, and any type not listed,
    /// is black.
    /// </summary>
    Color ColorPrize(PrizeType prizeType, int value) {
        switch (prizeType) {
            case PrizeType.Character:
                return PlayerInfoController.Controller.GetCharacterBaseColor(value);
            case PrizeType.Coins:
                return new Color(252f / 255f, 222f / 255f, 66f / 255f);
            case PrizeType.Spin:
                return new Color(248f / 255f, 149f / 255f, 47f/255f);
            case PrizeType.Skull:
                return Color.black;
            default:
                return Color.black;
        }
    }
    public Color GetColorPrize() {
        return color;
    }
    public PrizeType GetPrizeType() {
        return prizeType;
    }
    /// <summary>
    /// For Character, value is the character index and picks the face sprite before the character
    /// object is shown. A type with no case leaves every child as it was, but its value, color and
    /// type are still recorded.
    /// </summary>
    public void Setup(PrizeType prizeType, int value) {
        switch (prizeType) {
            case PrizeType.Character:
                SetupCharacter(value);
                characterGO.SetActive(true);
                coinsGO.SetActive(false);
                spinGO.SetActive(false);
                skullGO.SetActive(false);
                break;
            case PrizeType.Coins:
                characterGO.SetActive(false);
                coinsGO.SetActive(true);
                spinGO.SetActive(false);
                skullGO.SetActive(false);
                break;
            case PrizeType.Spin:
                characterGO.SetActive(false);
                coinsGO.SetActive(false);
                spinGO.SetActive(true);
                skullGO.SetActive(false);
                break;
            case PrizeType.Skull:
                characterGO.SetActive(false);
                coinsGO.SetActive(false);
                spinGO.SetActive(false);
                skullGO.SetActive(true);
                break;
            default:
                break;
        }
        this.value = value;
        color = ColorPrize(prizeType, value);
        this.prizeType = prizeType;
    }
    void SetupCharacter(int index) {
        faceImage.sprite = FacesManager.Manager.SpriteFace(index);
    }
    public int PrizeValue() {
        return value;
    }
}
