/*
 * Drives a row of circle boxes on a UI panel. It tints the boxes and the arrow, assigns each box a
 * type from a list, and spawns failure and explosion effects at a box's screen position. The
 * effects are spawned from prefabs and parented either to this panel or to the Canvas on the
 * hierarchy root. The arrow movement and the circle reveal play named Animator states. Callers
 * address boxes by their position in circleBoxesGO.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CirclePanelController : MonoBehaviour
{
    /// <summary>
    /// Boxes in display order. Every method indexes this list and expects each entry to carry a
    /// CircleBox component.
    /// </summary>
    public List<GameObject> circleBoxesGO;
    public Animator panelAnimator;
    public Image arrowImage;

    public bool isFlip;

    public GameObject failScoreTextPrefab;

    public GameObject hitFXUIPrefab;

    public GameObject particlesUIPrefab;

    public void ManageArrowColor(Color color)
    {
        arrowImage.color = color;
    }

    public void ManageCirclesColor(Color color) {
        foreach (GameObject cb in circleBoxesGO) {
            cb.GetComponent<CircleBox>().Setup(color);
        }
    }

    /// <summary>
    /// Pairs boxes and types by index. With 5 boxes and 3 types, boxes 3 and 4 are set to the empty
    /// type. Types past the number of boxes are ignored.
    /// </summary>
    public void FillCircleBoxes(List<CircleBoxType> circleBoxTypes) {
        for (int i = 0; i < circleBoxesGO.Count; i++) {
            if (i < circleBoxTypes.Count) {            
                circleBoxesGO[i].GetComponent<CircleBox>().SetCircleBoxType(circleBoxTypes[i]);
            } else {
                circleBoxesGO[i].GetComponent<CircleBox>().SetEmptyCircleBoxType();
            }
        }
    }

    /// <summary>
    /// The isFlip parameter hides the field of the same name, so the argument is what reaches
    /// FillValue.
    /// </summary>
    public void ShowWrongCircle(int index, float value, bool isFlip) {
        GameObject circleBoxGO = circleBoxesGO[index];
        circleBoxGO.GetComponent<CircleBox>().ShowWrongCircle();

        GameObject failScoreText = Instantiate(failScoreTextPrefab);
        // The top of this panel's hierarchy must have a Canvas, so the text renders above the
        // panel and not inside it.
        failScoreText.transform.SetParent(transform.root.GetComponent<Canvas>().transform);
        // SetParent keeps world transform by default, which can alter local scale under a scaled
        // Canvas, so scale is reset to 1.
        failScoreText.transform.localScale = new Vector3(1, 1, 1);
        failScoreText.transform.position = circleBoxGO.transform.position;

        failScoreText.GetComponent<FailScoreManager>().FillValue(value, isFlip);
    }

    /// <summary>
    /// A short flash in the type's color is placed under this panel, and a particle burst is placed
    /// under the root Canvas, both at the box position.
    /// </summary>
    public void ExplodeButton(int index, CircleBoxType circleBoxType) {
        GameObject circleBoxGO = circleBoxesGO[index];
        circleBoxGO.GetComponent<CircleBox>().PlayExplode();
    
        Color color = circleBoxType.GetColor();
        Vector3 position = circleBoxGO.transform.position;

        GameObject hitFXObject = Instantiate(hitFXUIPrefab);
        hitFXObject.transform.SetParent(this.transform);
        hitFXObject.GetComponent<Image>().color = color; 
        hitFXObject.transform.position = position;

        GameObject particleExploreFX = Instantiate(particlesUIPrefab);
        CanvasFixer.SetParentAndReset(particleExploreFX, transform.root.GetComponent<Canvas>().transform);
        particleExploreFX.transform.position = position;
        particleExploreFX.GetComponent<ButtonExplodeManager>().StartExplode(color);
    }

    /// <summary>
    /// Same steps as ExplodeButton, except the particle burst uses StartExplodeInvert.
    /// </summary>
    public void ExplodeButtonInvert(int index, CircleBoxType circleBoxType) {
        GameObject circleBoxGO = circleBoxesGO[index];
        circleBoxGO.GetComponent<CircleBox>().PlayExplode();
    
        Color color = circleBoxType.GetColor();
        Vector3 position = circleBoxGO.transform.position;

        GameObject hitFXObject = Instantiate(hitFXUIPrefab);
        hitFXObject.transform.SetParent(this.transform);
        hitFXObject.GetComponent<Image>().color = color; 
        hitFXObject.transform.position = position;

        GameObject particleExploreFX = Instantiate(particlesUIPrefab);
        CanvasFixer.SetParentAndReset(particleExploreFX, transform.root.GetComponent<Canvas>().transform);
        particleExploreFX.transform.position = position;
        particleExploreFX.GetComponent<ButtonExplodeManager>().StartExplodeInvert(color);
    }

    public void MoveArrow(int index) {
        // The state name is built from the index, so index 2 plays "ArrowPosition_2_Anim". The
        // Animator needs one such state per position.
        this.panelAnimator.Play("ArrowPosition_" + index + "_Anim");
    }

    public void HideArrow() {
        panelAnimator.Play("ArrowHide_Anim");
    }

    public void ShowCircles() {
        panelAnimator.Play("CirclePanel_ShowCircles");
    }

    public void Reset() {
        
    }
}
