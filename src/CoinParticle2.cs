/*
 * One coin that waits, flies to a target, reports arrival through particleDidFinish, hides its
 * image and destroys itself after a sound. Setup must be called once after creation; it starts the
 * scale animation and schedules the flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinParticle2 : MonoBehaviour {
    public UnityEngine.Events.UnityAction particleDidFinish;
    public Animator animator;
    
    private Vector3 destiny;
    public AudioSource audioSource;
    public AudioClip appearClip;
    public AudioClip disappearClip;

    public void Setup(Vector2 destiny, float timeToStartAnim, UnityEngine.Events.UnityAction callback) {
        this.destiny = destiny;
        // The callback is added rather than assigned, so each Setup call adds another subscriber.
        particleDidFinish += callback;

        // ? Animation's state setup
        animator.Play("CoinParticle2_Scale");
        // Adds the length of the animator's current state on layer 0 to the requested delay.
        timeToStartAnim = animator.GetCurrentAnimatorStateInfo(0).length + timeToStartAnim;

        // A random offset of up to 0.25 s either way staggers coins; with a 0.75 s base each
        // starts between 0.5 and 1.0 s, then moves for 0.15 s.
        StartCoroutine(MoveToPosition(this.gameObject.transform, destiny, 0.15f, UnityEngine.Random.Range(timeToStartAnim - 0.25f, timeToStartAnim + 0.25f)));
    }

    private IEnumerator MoveToPosition(Transform transform, Vector3 position, float timeToMove, float timeToStartAnim) {
        yield return new WaitForSeconds(timeToStartAnim);

        Vector3 currentPos = transform.position;
        float t = 0f;

        while (t < 1) {
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(currentPos, position, t);
            yield return null;
        }

        // Invoked without a null check, so particleDidFinish needs a subscriber by this point.
        particleDidFinish();

        this.GetComponent<Image>().enabled = false;
        
        StartCoroutine(PlaySoundAndDestroy());
    }

    private IEnumerator PlaySoundAndDestroy() {
        audioSource.clip = disappearClip;
        // Destruction waits the clip's full length so the sound plays out; disappearClip must be
        // assigned.
        float timeToDestroy = audioSource.clip.length;
        audioSource.Play();
        
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(this.gameObject);
    }
}
