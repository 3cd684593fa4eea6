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
		// Subscribes in Start but unsubscribes in OnDisable, so after the object is re-enabled it
		// no longer hears setting changes.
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

	void OnDisable() {
		PlayerInfoController.SettingsDidChange -= HandleSettingsDidChange;
	}
}
