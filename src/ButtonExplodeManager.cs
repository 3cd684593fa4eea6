/*
 * Tints a set of UI fragment objects, pushes each with a random force and spin, and destroys this
 * whole object after timeToDestroy seconds. Both start methods schedule the destruction first,
 * then launch every fragment; the inverted variant also negates each fragment's gravity.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonExplodeManager : MonoBehaviour 
{
	public GameObject[] particles;
	public float timeToDestroy = 3f;

	// Use this for initialization
	void Start () 
	{
	}
	
	IEnumerator DestroyAll()
	{
			yield return new WaitForSeconds(timeToDestroy);
			Destroy(gameObject);
	}

	public void StartExplode(Color color)
	{
		StartCoroutine(DestroyAll());

		foreach(GameObject particle in particles)
		{
			particle.GetComponent<Image>().color = color;

			Rigidbody2D body = particle.GetComponent<Rigidbody2D>();
			Vector2 force = new Vector2(Random.Range(-4000f, 4000f), Random.Range(-1000f, 5000f));
			float torque = Random.Range(20f, 360f);
			
			body.AddForce(force);
			body.AddTorque(torque);
		}
	}

	public void StartExplodeInvert(Color color)
	{
		StartCoroutine(DestroyAll());
		
		foreach(GameObject particle in particles)
		{
			particle.GetComponent<Image>().color = color;

			Rigidbody2D body = particle.GetComponent<Rigidbody2D>();
			// The vertical range is the normal one mirrored, -5000 to 1000, so most fragments are
			// pushed downward.
			Vector2 force = new Vector2(Random.Range(-4000f, 4000f), Random.Range(1000f, -5000f));
			float torque = Random.Range(20f, 360f);
			
			// Negating gravityScale makes the fragment accelerate upward after its initial push.
			body.gravityScale = body.gravityScale * -1f;
			body.AddForce(force);
			body.AddTorque(torque);
		}
	}
}
