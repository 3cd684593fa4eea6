/*
 * Turns the prize wheel and reports where it stops. Start sets the wheel and prize ring to the
 * middle of a random piece, fills the prizes and colors the pieces. Spinning is an endless
 * constant-speed coroutine. Stopping waits a random time under a second, then replaces it with a
 * slow-down shaped by spinCurve. Update moves the arrow and prize ring along while the wheel
 * spins. Half a second after the stop, the arrow turns the angle into a piece index, which is
 * animated, sent to the canvas and raised through WheelSpinDidStop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

public class WheelSpinManager : MonoBehaviour {
    /// <summary>
    /// This is raised with the stopped section's prize type and value, and WheelSpinPanel
    /// subscribes to it while enabled.
    /// </summary>
    public UnityAction<PrizeType, int>  WheelSpinDidStop;

    Coroutine spinCoroutine;

    public float spinSpeed = 500f;
    public float curveTimePercent = 0.25f;
    public AnimationCurve spinCurve;

    public WheelSpinArrowManager    arrowManager;
    public GameObject               wheelWodden;
    /// <summary>
    /// These flags block a second spin or stop from starting. Both are cleared together only when
    /// the slow-down ends.
    /// </summary>
    bool                            isSpinning;
    bool                            isStopping;

    public GameObject[]             pieces;
    int                             currentPieceIndex;
    public PrizesManager			prizesManager;

    float			pieceAngle = 60f;

    public WheelSpinCanvasController    canvasController;

    #region FUNCTIONS
    void Start() {
        // With 60° pieces, maxIndex is 6 and Random.Range gives 1 to 6. So degree is one of 30, 90
        // and so on up to 330, always the centre of a piece.
        int maxIndex = (int)(360f / pieceAngle);
        float degree = Random.Range(1, maxIndex + 1) * pieceAngle - pieceAngle * 0.5f;
        transform.eulerAngles = new Vector3(0, 0, degree);
        prizesManager.ManageRotation(degree);
        prizesManager.Setup();
        ColorizePieces(prizesManager.prizeSectionManagers);
    }
    /// <summary>
    /// Piece p takes the color of prize section p, so there must be at least as many sections as
    /// pieces. Coin pieces at odd indexes get a brightness change of -0.04.
    /// </summary>
    void ColorizePieces(PrizeSectionManager[] prizeSectionManagers) {
        for (int p = 0; p < pieces.Length; p++) {
            Color color = prizeSectionManagers[p].GetColorPrize();
            if (prizeSectionManagers[p].GetPrizeType() == PrizeType.Coins) {
                if (p % 2 != 0) {
                    color = GARTEVO_Utils.ChangeColorBrightness(color, -0.04f);
                }
            }
            pieces[p].GetComponent<Image>().color = color;
        }
    }
    public void Setup(Color wheelColor, Color arrowColor) {
        wheelWodden.GetComponent<Image>().color = wheelColor;
        arrowManager.gameObject.GetComponent<Image>().color = arrowColor;
    }
    #endregion

    #region SPIN FUNCTION
    public void StartSpinningWheel() {
        if (isSpinning) {
            return;
        }
        isSpinning = true;
        canvasController.ShowSpinButton(false);
        canvasController.ShowStopButton(true);
        if (spinCoroutine != null) {
            StopCoroutine(spinCoroutine);
        }
        // The arrow's tick count starts from the current angle. At 90° the count is (int)(90/60)+1
        // = 2, so the first tick comes past 120°.
        arrowManager.SetupArrow(pieceAngle, transform.eulerAngles.z);
        spinCoroutine = StartCoroutine(StartSpin());
    }
    IEnumerator StartSpin() {
        float rotation = 0f;

        while (true) {
            rotation = spinSpeed* Time.deltaTime;
            transform.Rotate(0, 0, rotation);
            yield return null;
        }
    }

    public void StartStoppingWheel() {
        if (isStopping) {
            return;
        }
        isStopping = true;
        StartCoroutine(StartStop());
    }
    IEnumerator StartStop() {
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        StopCoroutine(spinCoroutine);
        float curveTime = 0;
        float rotation = 0f;
        while (isSpinning) {
            // Curve time counts seconds but is scaled by curveTimePercent. With 0.25, the curve's
            // 0–1 range is covered in four seconds.
            float value = spinCurve.Evaluate(curveTime * curveTimePercent);
            rotation = spinSpeed * Time.deltaTime * value;
            transform.Rotate(0, 0, rotation);
            curveTime += Time.deltaTime;
            // The spin ends on the first frame whose step is negative, that is, when the curve
            // evaluates below zero. After that the arrow stops and the prize is worked out.
            isSpinning = rotation >= 0;
            if (!isSpinning) {
                arrowManager.StopArrow();
                isStopping = false;
                StartCoroutine(ManageStopIndex());
            }
            yield return null;
        }
    }

    void Update() {
        if (isSpinning) {
            float rotationZ = transform.eulerAngles.z;
            arrowManager.ManageCollision(rotationZ);
            prizesManager.ManageRotation(rotationZ);
        }
    }

    IEnumerator ManageStopIndex() {
        yield return new WaitForSeconds(0.5f);
        // The index picks both the prize section and the piece, so the two arrays must be in the
        // same order.
        int index = arrowManager.Index(transform.eulerAngles.z);
        PrizeSectionManager prizeSectionManager = prizesManager.prizeSectionManagers[index];
        AnimatePiece(prizeSectionManager, index);
        if (WheelSpinDidStop != null) {
            WheelSpinDidStop(prizeSectionManager.GetPrizeType(), prizeSectionManager.PrizeValue());
        }
    }

    void AnimatePiece(PrizeSectionManager prizeSection, int index) {
        currentPieceIndex = index;
        GameObject piece = pieces[index];
        int wheelSiblingIndex = wheelWodden.transform.GetSiblingIndex();
        // Moves the winning piece to the sibling slot just before the wheel frame, which changes
        // its draw order before its highlight clip plays.
        piece.transform.SetSiblingIndex(wheelSiblingIndex-1);
        piece.GetComponent<Animator>().Play("WheelSection_Anim");
        canvasController.ShowWonScreen(prizeSection.GetPrizeType(), prizeSection.PrizeValue());

    }

    /// <summary>
    /// This uses the index saved by AnimatePiece, which is 0 before any stop.
    /// </summary>
    public void ShowPrizes() {
        GameObject selected = pieces[currentPieceIndex];
        selected.GetComponent<Animator>().Play("WheelSection_Default_Anim");
    }

    #endregion

}
