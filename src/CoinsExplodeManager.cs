/*
 * Activates the first num pooled coins toward one target. It forwards the first coin arrival once
 * to the caller's callback and destroys itself 0.1 s after num arrivals.
 */
using UnityEngine;
using UnityEngine.Events;

public class CoinsExplodeManager : MonoBehaviour
{
    /// <summary>
    /// Must hold at least num entries, because StartExplode indexes them directly.
    /// </summary>
    public CoinParticle[] particles;
    public float timeToAnimParticle = 0.75f;

    private int count;
    private int numParticles;
    private UnityAction ExplodeDidFinish;
    private bool callExplodedDidFinish = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    
    public void StartExplode(Vector2 destiny, int num, UnityAction callback) {
        // A null callback is skipped, so the arrival is then counted with no one notified.
        if(callback != null) ExplodeDidFinish += callback;
        numParticles = num;
        
        for (int i = 0; i < num; i++) {
            CoinParticle particle = particles[i];
            particle.gameObject.SetActive(true);
            particle.Setup(destiny, timeToAnimParticle, ParticleDidFinish);
        }
    }

    private void ParticleDidFinish() {
        count++;
        // This flag limits the caller's callback to the first arriving coin, not every coin.
        if (callExplodedDidFinish){
            callExplodedDidFinish = false;
            if(ExplodeDidFinish != null) {
                ExplodeDidFinish();
            }
        }

        // Destruction waits for the num particles that were started.
        if (count >= numParticles) {
            Destroy(this.gameObject, 0.1f);
        }
    }
}
