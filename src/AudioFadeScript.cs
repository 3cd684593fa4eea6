/*
 * Coroutines that fade an AudioSource out to a pause or in from silence, changing the volume a
 * little each frame.
 */
using UnityEngine;
using System.Collections;
public static class AudioFadeScript
{
    public static IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {
        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }

        audioSource.Pause();
        audioSource.volume = startVolume;
    }

    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        float originVolume = audioSource.volume;
        float riseRate = 0.2f;

        audioSource.volume = 0;
        audioSource.Play();

        // The step is 0.2 × deltaTime / FadeTime regardless of the target, so with FadeTime 1,
        // reaching volume 1 takes about five seconds.
        while (audioSource.volume < originVolume)
        {
            audioSource.volume += riseRate * Time.deltaTime / FadeTime;

            yield return null;
        }

        audioSource.volume = originVolume;
    }
}
