/*
 * Shows a signed value on a label, coloring the text and its outline by sign, then plays the
 * notification animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddSubstractValueNotification : MonoBehaviour
{
    public Color positiveColor;
    public Color positiveColorBorder;
    public Color negativeColor;
    public Color negativeColorBorder;
    public Animator animator;
    public Text valueLabel;

    public void StartAnim(int value)
    {
        // Only positive values get a '+', and negatives keep their own minus: 5 gives '+5', -3
        // gives '-3', and 0 gives '0' in the positive colors.
        valueLabel.text = value > 0 ? "+"+value.ToString() : value.ToString();

        if (value >= 0)
        {
            valueLabel.color = positiveColor;
            valueLabel.GetComponent<CustomOutline>().effectColor = positiveColorBorder;
        }
        else
        {
            valueLabel.color = negativeColor;
            valueLabel.GetComponent<CustomOutline>().effectColor = negativeColorBorder;
        }

        animator.Play("ValueNotification_Anim");
    }
}
