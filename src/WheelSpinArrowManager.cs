using UnityEngine;

public class WheelSpinArrowManager : MonoBehaviour {
    bool shouldCheckCollision;
    float controlAngle;
    int count = 1;
    float angleLimit;

    AudioSource audioSource;

    /// <summary>
    /// On every piece boundary the arrow is set to the negated lower hinge limit.
    /// </summary>
    void Awake() {
        angleLimit = -GetComponent<HingeJoint2D>().limits.min;
    }
    void Start() {
        audioSource = GetComponent<AudioSource>();
    }

    public void ManageCollision(float angle) {
        if (!shouldCheckCollision) {
            return;
        }
        if (angle < 0) {
            angle = 180f + (180f - Mathf.Abs(angle));
        }
        if (angle < controlAngle && count > 1) {
            count = 0;
        }
        // count is the next multiple of controlAngle to cross. With 60° pieces and count 2, the
        // tick fires past 120°. Angles below one piece reset count once per lap.
        if (Mathf.Abs(angle) > count * controlAngle) {
            ++count;
            transform.eulerAngles = new Vector3(0, 0, angleLimit);
            audioSource.Stop();
            audioSource.Play();
        }
    }
    public void SetupArrow(float controlAngle, float initAngle) {
        this.controlAngle = controlAngle;
        // Skips boundaries already behind the start. For example, 150° / 60° gives count 3, so the
        // first tick comes at 180°.
        count = (int)(initAngle/controlAngle)+1;
        shouldCheckCollision = true;
    }
    public void StopArrow() {
        shouldCheckCollision = false;
    }
    public int Index(float angle) {
        if (angle < 0) {
            angle = 180f + (180f - Mathf.Abs(angle));
        }
        // The extra degree keeps an angle just short of a boundary in the next slot: 119.5° gives
        // 120.5 / 60 = 2, and 359.5° wraps to slot 0.
        return (int)(((angle+1f)%360f)/controlAngle);
    }
}
