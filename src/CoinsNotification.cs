using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoinsNotification : MonoBehaviour {
    public UnityEngine.Events.UnityAction CoinsDidFinish;
    public GameObject coinsContainer;
    public GameObject coinParticle;
    public Text valueLabel;
    public Animator animator;
    
    private int totalCoins;
    private int count;
    
    private float xLimit;

    private AudioSource audioSource;

    private bool callCoinsDidFinish = true;

    private float timeToAnimParticle = 0.25f;
    
    void Start() {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Shows "+coinCount", plays the show animation and spawns coinCount coins after 0.15 s. SetupBasic does
    /// the same without the label or animation.
    /// </summary>
    public void Setup(int coinCount, Vector3 destiny, UnityEngine.Events.UnityAction callback) {
        // ? Setup
        xLimit = Screen.width * 0.5f;
        totalCoins = coinCount;

        // ? Setup label
        valueLabel.text = "+" + coinCount.ToString();
        
        // ? Animation
        animator.Play("CoinsNotification_Show");

        // ? Initial Delay
        float timeToBegin = 0.15f;

        if(callback != null) {
            CoinsDidFinish += callback;
        }

        // Coroutines
        StartCoroutine(StartParticles(coinCount, destiny, ParticleDidFinish, timeToBegin));
    }

    public void SetupBasic(int coinCount, Vector3 destiny, UnityEngine.Events.UnityAction callback) {
        // ? Setup
        xLimit = Screen.width * 0.5f;
        totalCoins = coinCount;
        
        // ? Initial Delay
        float timeToBegin = 0.15f;

        if(callback != null) {
            CoinsDidFinish += callback;
        }

        // Coroutines
        StartCoroutine(StartParticles(coinCount, destiny, ParticleDidFinish, timeToBegin));
    }

    /// <summary>
    /// Each coin starts at a random point within half the screen width of the container, in local
    /// units. The spawn sound plays once for the whole batch.
    /// </summary>
    private IEnumerator StartParticles(int coinCount, Vector3 destiny, UnityEngine.Events.UnityAction callback, float timeToStart) {
        yield return new WaitForSeconds(timeToStart);

        for(int i = 0; i < coinCount; i++) {
            // ? Create particles
            GameObject coinObj = Instantiate(coinParticle);

            coinObj.transform.SetParent(coinsContainer.transform);

            coinObj.transform.localPosition = UnityEngine.Random.insideUnitSphere * xLimit;
            coinObj.GetComponent<CoinParticle2>().Setup(destiny, timeToAnimParticle, callback);
        }

        audioSource.Play();
    }

    /// <summary>
    /// The external callback fires only for the first coin to arrive. The notification is destroyed
    /// 0.1 s after totalCoins have arrived. With coinCount 0 no coin spawns, so neither happens.
    /// </summary>
    private void ParticleDidFinish() {
        count++;

        if(callCoinsDidFinish) {
            callCoinsDidFinish = false;
            
            if(CoinsDidFinish != null) {
                CoinsDidFinish();
            }
        }

        if(count >= totalCoins) {
            Destroy(this.gameObject, 0.1f);
        }
    }
}
