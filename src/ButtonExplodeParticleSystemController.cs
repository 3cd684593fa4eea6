/*
 * Waits, from Start, for the ParticleSystem on the same object to run its duration plus its
 * constant start lifetime plus delay, then destroys the object. SetupParticles, called in the
 * meantime, moves the object and sets the start color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonExplodeParticleSystemController : MonoBehaviour
{
	public float delay;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (DestroyAll ());
	}

	IEnumerator DestroyAll() {
		ParticleSystem particleSystem = this.gameObject.GetComponent<ParticleSystem> ();
		yield return new WaitForSeconds (particleSystem.main.duration + particleSystem.main.startLifetime.constant + delay);
		Destroy (this.gameObject);
	}

	public void SetupParticles(Color color, Vector3 position) {
		ParticleSystem particlesSystem = this.gameObject.GetComponent<ParticleSystem> ();
		particlesSystem.gameObject.transform.position = position;
		ParticleSystem.MainModule settings = particlesSystem.gameObject.GetComponent<ParticleSystem> ().main;
		settings.startColor = color;
	}
}
