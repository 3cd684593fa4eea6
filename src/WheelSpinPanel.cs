/*
 * Links the canvas controller to WheelSpinManager. It passes on color setup and spin and stop
 * requests. While enabled it plays a prize clip when the wheel stops. ShowPrizes plays the show
 * clip again and resets the highlighted piece.
 */
using UnityEngine;

public class WheelSpinPanel : MonoBehaviour {
    public Animator				animator;
    public WheelSpinCanvasController	canvasController;
    public WheelSpinManager		wheelSpinManager;

    public void Setup(Color wheelColor, Color arrowColor) {
        wheelSpinManager.Setup(wheelColor, arrowColor);
    }
    /// <summary>
    /// Because OnDisable removes this handler, each subscription is paired with its removal.
    /// </summary>
    void OnEnable() {
        wheelSpinManager.WheelSpinDidStop += WheelSpinManager_WheelSpinDidStop;
    }
    void OnDisable() {
        wheelSpinManager.WheelSpinDidStop -= WheelSpinManager_WheelSpinDidStop;
    }

    void WheelSpinManager_WheelSpinDidStop(PrizeType prizeType, int value) {
        animator.Play("WheelSpin_Prize_Anim");
    }
    #region

    public void SpinWheel() {
        wheelSpinManager.StartSpinningWheel();
    }
    public void StopWheel() {
        wheelSpinManager.StartStoppingWheel();
    }

    void ShowInfoPanel() {

    }
    public void ShowPrizes() {
        animator.Play("WheelSpin_Show_Anim");
        wheelSpinManager.ShowPrizes();

    }
    #endregion
}
