/*
 * Gives the same timed self-destruction as the explode controller, but reads the ParticleSystem
 * assigned in the inspector, which may sit on another object; SetupParticles moves that system's
 * object and tints its start color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonParticleSystemController : MonoBehaviour
{
	public ParticleSystem particlesSystem;
	public float delay;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (DestroyAll ());
	}

	IEnumerator DestroyAll() {
		yield return new WaitForSeconds (particlesSystem.main.duration + particlesSystem.main.startLifetime.constant + delay);
		Destroy (this.gameObject);
	}

	public void SetupParticles(Color color, Vector3 position) {
		particlesSystem.gameObject.transform.position = position;
		ParticleSystem.MainModule settings = particlesSystem.gameObject.GetComponent<ParticleSystem> ().main;
		settings.startColor = color;
	}
}
