using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns every AudioSource on this object on or off to follow the SFX setting.
/// </summary>
public class SFXOnOffController : MonoBehaviour
{
	private AudioSource[] audioSources;

	void Start ()
	{
		// Subscribes in Start and unsubscribes in OnDestroy, so it hears setting changes while
		// disabled too.
		PlayerInfoController.SettingsDidChange += HandleSettingsDidChange;

		// Only sources on this object are read, and only once; sources added later are not
		// toggled.
		this.audioSources = GetComponents<AudioSource> ();
		ActivateAudioSource (PlayerInfoController.Controller.HasSFX ());
	}

	void ActivateAudioSource(bool activate) {
		foreach (AudioSource audioSource in audioSources) {
			audioSource.enabled = activate;
		}
	}

	public void HandleSettingsDidChange() {
		ActivateAudioSource (PlayerInfoController.Controller.HasSFX ());
	}

	void OnDestroy() {
		PlayerInfoController.SettingsDidChange -= HandleSettingsDidChange;
	}
}
