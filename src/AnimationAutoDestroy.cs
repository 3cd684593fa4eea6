using UnityEngine;

public class AnimationAutoDestroy : MonoBehaviour
{
    // Sometimes you need to wait for the particle effect(s) to finish before deleting.
    public float delay;

    // Use this for initialization
    void Start ()
    {
        // The lifetime is the length of the layer-0 state playing at Start, plus delay.
        Destroy (gameObject, GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).length + delay);
    }
}
