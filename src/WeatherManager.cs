/*
 * Spawns clouds and winds on self-rescheduling timers. Setup starts either chain; each spawn
 * instantiates a prefab, hands it this transform and the height limit, then starts a coroutine
 * that waits a random delay and spawns the next, so a chain keeps going while this component's
 * coroutines run. Calling Setup again starts additional chains alongside the existing ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : MonoBehaviour
{
	public GameObject[] windPrefabs;
	public GameObject cloudPrefab;

	/// <summary>
	/// Height limit passed to every cloud and wind.
	/// </summary>
	private const float maxYPos = 2.7f;

	/// <summary>
	/// Clouds come every 12 to 48 s and winds every 3 to 21 s; float Range includes both ends.
	/// </summary>
	private const float cloudsMinTime = 12f;
	private const float cloudsMaxTime = 48f;
	private const float windsMinTime = 3f;
	private const float windsMaxTime = 21f;

	public void Setup(bool hasClouds, bool hasWinds, Color color)
	{
		if (hasClouds)
			ManageClouds(maxYPos);

		if (hasWinds)
			ManageWinds(maxYPos, color);
	}

	public void ManageClouds(float maxYPos)
	{
		CreateCloud(maxYPos);

	}

	private void CreateCloud(float maxYPos)
	{
		GameObject cloud = Instantiate(cloudPrefab);

		cloud.GetComponent<CloudPathManager>().Show(transform, maxYPos);

		float timeToNext = Random.Range(cloudsMinTime, cloudsMaxTime);
		StartCoroutine(StartNextCloud(timeToNext, maxYPos));

	}

	IEnumerator StartNextCloud(float timeToNext, float maxYPos)
	{
		yield return new WaitForSeconds(timeToNext);
		CreateCloud(maxYPos);
	}

	public void ManageWinds(float maxYPos, Color color)
	{
		CreateWind(maxYPos, color);
	}

	private void CreateWind(float maxYPos, Color color)
	{
		// A wind prefab is picked at random each time; int Range excludes Length, so the index
		// stays in range, though an empty array throws.
		GameObject wind = Instantiate(windPrefabs[Random.Range(0, windPrefabs.Length)]);

		wind.GetComponent<WindPathManager>().Show(transform, maxYPos, color);

		float timeToNext = Random.Range(windsMinTime, windsMaxTime);

		StartCoroutine(StartNextWind(timeToNext, maxYPos, color));
	}

	IEnumerator StartNextWind(float timeToNext, float maxYPos, Color color)
	{
		yield return new WaitForSeconds(timeToNext);
		CreateWind(maxYPos, color);
	}
}
