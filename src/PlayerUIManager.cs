/*
 * Controls one character panel in the selection scroll: a lock overlay plus a Default or
 * Highlighted state. Highlighting starts a blink, plays a random clip from playerAudios and runs
 * the scale-up animation. Returning to default stops the blink and scales the panel down. Both
 * switches do nothing when the panel is already in that state, so repeated scroll events don't
 * replay the sound or animation.
 */
using UnityEngine;

public class PlayerUIManager : MonoBehaviour
{
    enum State
    {
        Default,
        Highlighted
    }

    /// <summary>
    /// Starts as Default, the enum's zero value, so the first ShowDefault does nothing.
    /// </summary>
    State state;

    public GameObject lockGO;
    public PlayerUI playerUI;
    public PlayerUIBlink playerUIBlink;
    public AudioSource audioSource;
    public AudioClip[] playerAudios;

    public void ShowLock(bool show){
        lockGO.SetActive(show);
    }

    public void ShowHighlight(){
        if(state == State.Highlighted){
            return;    
        }
        state = State.Highlighted;
        playerUIBlink.StartBlink();
        // The integer Random.Range excludes its upper bound, so any index in playerAudios can be
        // picked.
        int index = Random.Range(0, playerAudios.Length);
        audioSource.clip = playerAudios[index];
        audioSource.Play();
        playerUI.gameObject.GetComponent<Animator>().Play("PlayerUI_ScaleUp");
    }

    public void ShowDefault(){
        if(state == State.Default){
            return;
        }        
        state = State.Default;
        playerUIBlink.StopBlink();
        playerUI.gameObject.GetComponent<Animator>().Play("PlayerUI_ScaleDown");
    }

    public void SetupCharacter(int index, int item){
        playerUI.Setup(index, item, Color.white);
        playerUIBlink.SetupFaces(index);
    }

    public void SetupItem(int item){
        playerUI.SetupItem(item);
    }

    public void ManageScale(float x, float y){
        transform.localScale = new Vector3(x, y, 1f);
    }
}
