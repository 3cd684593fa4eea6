/*
 * Wraps the AudioSource on a given script's object as a looping track whose volume eases toward
 * TargetVolume. The owner must call Update every frame; it moves the volume part of the way each
 * frame and stops playback once the volume is exactly 0. When allowSound is false, Play and
 * PlayWithIncrease do nothing.
 */
using UnityEngine;

public class LoopAudioSource {
    public AudioSource AudioSource { get; private set; }
    public float TargetVolume { get; private set; }

    public bool AllowSound { get; private set; }

    public LoopAudioSource(MonoBehaviour script, AudioClip clip, bool allowSound) {
        this.AudioSource = script.gameObject.GetComponent<AudioSource>();

        this.AudioSource.loop = true;
        this.AudioSource.clip = clip;
        this.AudioSource.playOnAwake = false;
        this.AudioSource.volume = 0;
        this.AudioSource.Stop();

        this.TargetVolume = 1.0f;
        this.AllowSound = allowSound;
    }

    public void Play(float targetVolume) {
        if (!this.AllowSound) return;

        if(!this.AudioSource.isPlaying) {
            // Play jumps to the volume only when starting; if already playing, the new target is
            // reached by easing in Update.
            this.AudioSource.volume = targetVolume;
            this.AudioSource.Play();
        }

        this.TargetVolume = targetVolume;
    }

    public void Stop() {
        // Silences at once while the source keeps playing; the next Update then stops it because
        // the volume is 0.
        this.AudioSource.volume = 0;
        this.TargetVolume = 0;
    }

    public void Pause() {
        this.AudioSource.Pause();
    }

    public void UnPause() {
        this.AudioSource.UnPause();
    }

    public void PlayWithIncrease(float targetVolume) {
        if (!this.AllowSound) return;

        if(!this.AudioSource.isPlaying) {
            // Starts from silence so Update fades in.
            this.AudioSource.volume = 0;
            this.AudioSource.Play();
        }

        this.TargetVolume = targetVolume;
    }

    public void StopWithDecrease() {
        this.TargetVolume = 0;
    }

    public void Update() {
        if(this.AudioSource.isPlaying) {
            // Each frame closes a deltaTime fraction of the gap, e.g. about a sixtieth at 60 fps.
            float volume = Mathf.Lerp(this.AudioSource.volume, this.TargetVolume, Time.deltaTime);
            this.AudioSource.volume = volume;

            if(volume == 0) {
                this.AudioSource.Stop();
            }
        }
    }
}
