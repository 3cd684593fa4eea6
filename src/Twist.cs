/*
 * Spins the object about its own up axis every frame.
 */
using UnityEngine;

[System.Serializable]
public partial class Twist : MonoBehaviour {
    public float twist;

    public Twist() => twist = 10;

    /// <summary>
    /// Multiplying by deltaTime makes twist degrees per second.
    /// </summary>
    public virtual void Update() => this.transform.Rotate(Vector3.up * twist * Time.deltaTime);
}
