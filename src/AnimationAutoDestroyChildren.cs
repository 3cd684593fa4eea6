using UnityEngine;

public class AnimationAutoDestroyChildren : MonoBehaviour
{
    // Sometimes you need to wait for the particle effect(s) to finish before deleting.
    public float delay;

    // Use this for initialization
    void Start ()
    {
        // Same as above, but using the first Animator found on this object or its children.
        Destroy (gameObject, GetComponentInChildren<Animator> ().GetCurrentAnimatorStateInfo (0).length + delay);
    }
}
