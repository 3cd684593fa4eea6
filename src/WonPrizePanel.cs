/*
 * Presents the won prize. Setup copies the prize onto the wonPrize section and chooses which
 * caption shows, with coins getting the amount after a plus sign. Show plays the show clip and
 * runs the callback at once, except for coins. For coins, the callback goes to a coin burst that
 * is spawned over the prize.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class WonPrizePanel : MonoBehaviour {
    public GameObject   wonPrize;
    public GameObject   characterWonText;
    public GameObject   coinsWonText;
    public Animator     animator;

    public GameObject   coinsIcon;
    public GameObject   coinsNotification;

    public void Show(PrizeType prizeType, UnityAction callback) {
        animator.Play("WonPrizePanel_Show");
        if (prizeType == PrizeType.Coins) {
            StartCoroutine(StartCoinsExplode(callback));
        }
        else {
            callback();
        }
    }

    public void Hide() {
        animator.Play("WonPrizePanel_Hide");
    }

    public void Setup(PrizeType prizeType, int prizeValue) {
        wonPrize.GetComponent<PrizeSectionManager>().Setup(prizeType, prizeValue);
        if (prizeType == PrizeType.Character) {
            coinsWonText.SetActive(false);
            characterWonText.SetActive(true);
        }
        else if(prizeType == PrizeType.Coins) {
            characterWonText.SetActive(false);
            coinsWonText.SetActive(true);
            coinsWonText.GetComponent<Text>().text = "+" + prizeValue.ToString();
        }
        else {
            coinsWonText.SetActive(false);
            characterWonText.SetActive(false);
        }
    }

    public IEnumerator StartCoinsExplode(UnityAction callback) {
        // The burst waits the show clip's length minus 0.1 s; Play takes effect on the next
        // update, so the length is read a frame later.
        yield return null;
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length - 0.1f);
        // The burst is a copy of coinsNotification, parented to this panel at the prize's local
        // position and placed one sibling before it. It gets 30, the coin icon's position and the
        // callback, so a coin prize is awarded only through it.
        GameObject coinsExplode = Instantiate(coinsNotification);
        coinsExplode.transform.SetParent(transform);
        coinsExplode.transform.localPosition = wonPrize.transform.localPosition;
        coinsExplode.transform.SetSiblingIndex(wonPrize.transform.GetSiblingIndex() - 1);
        coinsExplode.GetComponent<CoinsNotification>().SetupBasic(30, coinsIcon.transform.position, callback);
    }
}
