/*
 * A coin sprite that is flung by a random physics push. After a jittered delay it slides to a
 * target in 0.4 s and notifies its listener. It then hides its image, plays its sound, and
 * destroys itself once the clip ends. The AudioSource is cached in Start, which must run before
 * the slide finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoinParticle : MonoBehaviour
{
    public UnityAction particleDidFinish;

    private Vector3 destiny;
    private AudioSource audioSource;

    void Start() {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The Vector2 target becomes a Vector3 with z = 0. The start delay is jittered by ±0.25 s, so
    /// 0.75 gives a delay between 0.5 and 1.0 s.
    /// </summary>
    public void Setup(Vector2 destiny, float timeToStartAnim, UnityAction callback)
    {
        this.destiny = destiny;
        // Listeners are added with +=, so each Setup call adds one more callback.
        particleDidFinish += callback; 
        
        Rigidbody2D rb = GetComponent<Rigidbody2D>();

        Vector2 randomForce = new Vector2(UnityEngine.Random.Range(-1000, 1000), UnityEngine.Random.Range(-1000, 1000));
        float randomTorque = UnityEngine.Random.Range(20f, 360f);

        rb.AddForce(randomForce); rb.AddTorque(randomTorque);
        StartCoroutine(MoveToPosition(gameObject.transform, destiny, 0.4f, UnityEngine.Random.Range(timeToStartAnim - 0.25f, timeToStartAnim + 0.25f)));
    }

    private IEnumerator MoveToPosition(Transform transform, Vector3 position, float timeToMove, float timeToStartAnim)
    {
        yield return new WaitForSeconds(timeToStartAnim);

        var currentPos = transform.position;
        var t = 0f;
        
        // t grows by deltaTime / 0.4 each frame, starting from the position captured after the
        // delay. Vector3.Lerp clamps t, so an overshoot on the last frame still lands exactly on
        // the target.
        while (t < 1f)
        {
            t += Time.deltaTime / timeToMove;
            transform.position = Vector3.Lerp(currentPos, position, t);
            yield return null;
        }

        // This is invoked without a null check and relies on Setup having added a callback.
        particleDidFinish();
        GetComponent<Image>().enabled = false;
        StartCoroutine(PlaySound());
    }

    private IEnumerator PlaySound() {
        // The clip length is read before playing, so the object is destroyed after one full
        // playback.
        float timeToDestroy = audioSource.clip.length;
        audioSource.Play();

        yield return new WaitForSeconds(timeToDestroy);
        Destroy(this.gameObject);
    }
}
