namespace UnityEngine.UI.Extensions.Examples
{
    /// <summary>
    /// Drives the SoftMaskScript cutoff from a CooldownButton's progress.
    /// </summary>
    [RequireComponent(typeof(SoftMaskScript))]
    public class CooldownEffect_SAUIM : MonoBehaviour
    {
        /// <summary>
        /// The cooldown component to subscribe to
        /// </summary>
        public CooldownButton cooldown;

        /// <summary>
        /// This affect, SoftAlphaUIMask
        /// </summary>
        private SoftMaskScript sauim;

        // Use this for initialization
        private void Start()
        {
            // A missing button is only logged here.
            if (cooldown == null)
            {
                Debug.LogError("Missing Cooldown Button assignment");
            }

            // Cached once for Update. Lerp clamps the ratio to 0..1, so 2 s of a 4 s cooldown
            // gives 0.5.
            sauim = GetComponent<SoftMaskScript>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Update the cutoff based on time remaining in the cooldown
            // thus having the UIMask animate accross the underlying canvas widget
            sauim.CutOff = Mathf.Lerp(0, 1, cooldown.CooldownTimeElapsed / cooldown.CooldownTimeout);
        }
    }
}
