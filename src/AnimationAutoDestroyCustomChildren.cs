/*
 * Schedules a staged teardown timed from the child Animator's current state length. The listed
 * objects and the particle emission end after delayForFirst, and the whole object ends after
 * delay.
 */
using UnityEngine;

public class AnimationAutoDestroyCustomChildren : MonoBehaviour
{
    // Sometimes you need to wait for the particle effect(s) to finish before deleting.
    public float delay;
    public float delayForFirst;
    public ParticleSystem[] particleSystems;
    public GameObject[] firstGOToDestroy;

    // Use this for initialization
    void Start ()
    {
        foreach (GameObject GOToDestroy in firstGOToDestroy)
        {
            Destroy (GOToDestroy, GetComponentInChildren<Animator> ().GetCurrentAnimatorStateInfo (0).length + delayForFirst);
        }

        Invoke("StopParticleSystem", GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).length + delayForFirst);

        Destroy (gameObject, GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
    }

    /// <summary>
    /// Sets each system's emission rate to zero, so no new particles spawn while those already
    /// alive can finish before the object itself is destroyed.
    /// </summary>
    public void StopParticleSystem()
    {
        foreach (ParticleSystem ps in particleSystems)
        {
            var emission = ps.emission;
            emission.rate = new ParticleSystem.MinMaxCurve(0);
        }
    }
}
