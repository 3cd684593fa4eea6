/*
 * Shakes a camera by adding a random offset within shakePower each frame while the shake timer is
 * positive, then snaps back to the position saved in Start. Each start method sets a strength and
 * a duration; with decreaseFactor 1 the timer counts seconds, so a hit shake lasts 0.1 s.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    public Camera mainCamera;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    float shake = 0f;
    float shakePower;
    Vector3 originPosition;

    void Start()
    {
        originPosition = mainCamera.transform.localPosition;
    }

    public void startShotShake()
    {
        shakePower = 0.1f;
        shake = 0.05f;
    }

    public void startSmallShake()
    {
        shakePower = 0.15f;
        shake = 0.05f;
    }

    public void startHitShake()
    {
        shakePower = 0.15f;
        shake = 0.10f;
    }

    void Update()
    {
        if (shake > 0)
        {
            // Offsets are added to the current position rather than the origin, so the camera
            // wanders during the shake until the reset. A start call during a shake replaces both
            // strength and time.
            Vector2 randomShake = (Random.insideUnitCircle * shakePower);
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x + randomShake.x, mainCamera.transform.localPosition.y + randomShake.y, mainCamera.transform.localPosition.z);
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            mainCamera.transform.localPosition = originPosition;
            shake = 0f;
        }
    }
}
