/*
 * Drives a character's states and visuals. Idle and shot play animations with gun smoke and sound,
 * and death hides the live character while a separate dummy plays the break-apart effect. The
 * dummy is held in playerDummy until DestroyDummy shows the character again and destroys it.
 */
using UnityEngine;

public class PlayerStateManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip audioShotClip;
    public PlayerState state;
    public GameObject player, playerDummyPrefab;
    GameObject playerDummy;
    public GameObject gunSmoke;
    public Animator smokeTrailAnimator;
    void Start()
    {
        state = PlayerState.Idle;
    }
    public bool IsDead()
    {
        return state == PlayerState.Dead;
    }
    private void HidePlayer()
    {
        player.SetActive(false);
    }
    /// <summary>
    /// The dummy becomes a sibling at the character's position. When the character is flipped on x,
    /// the dummy's whole scale is negated, and PlayerDeathManager reads that as inverted. The face
    /// and item sprites are copied from the live character so the flying head matches.
    /// </summary>
    public void PlayDeadByPieces(Color color, int faceIndex)
    {
        HidePlayer();
        playerDummy = Instantiate(playerDummyPrefab);
        playerDummy.transform.parent = player.transform.parent;
        playerDummy.transform.position = player.transform.position;
        playerDummy.transform.localScale = (player.transform.localScale.x < 0) ? playerDummy.transform.localScale * -1 : playerDummy.transform.localScale;
        var deathManager = playerDummy.GetComponent<PlayerDeathManager>();
        deathManager.StartAnimation(color,player.GetComponent<Player>().faceGO.GetComponent<SpriteRenderer>().sprite,player.GetComponent<Player>().itemGO.GetComponent<SpriteRenderer>().sprite,FacesManager.Manager.SpriteFaceChangeColor(faceIndex));
    }
    public void DestroyDummy()
    {
        player.SetActive(true);
        Destroy(playerDummy);
        playerDummy = null;
    }
    public enum PlayerState
    {
        Idle,
        Moving, 
        Shot, 
        Dead  
    };
    /// <summary>
    /// Does nothing, and leaves the state as it is, while this object is inactive.
    /// </summary>
    public void StartIdleAnim()
    {
        if (!gameObject.activeSelf)
            return;

        state = PlayerState.Idle;
        GetComponent<Animator>().Play("Player_Idle_Anim");
        gunSmoke.SetActive(false);
    }
    public void StartDead(Color color, int faceIndex)
    {
        state = PlayerState.Dead;
        PlayDeadByPieces(color, faceIndex);
    }
    /// <summary>
    /// Calls made while already in Shot are ignored. The animation, sound and smoke replay only
    /// after something else changes the state.
    /// </summary>
    public void PlayShot()
    {
        if (state == PlayerState.Shot)
        {
            return;
        }
        state = PlayerState.Shot;
        GetComponent<Animator>().Play("Player_Shot_Anim");
        PlayShotSound();
        gunSmoke.SetActive(true);
        gunSmoke.GetComponent<Animator>().Play("Floor_Shot_Animation");
        smokeTrailAnimator.Play("SmokeTrailAnim");
    }
    /// <summary>
    /// Spawns the "Hit" resource as a sibling at this object's local position. It is destroyed
    /// after the length of its animator's current base-layer state.
    /// </summary>
    private void CreateHit()
    {
        Vector3 position = gameObject.transform.localPosition;
        GameObject sparkle = Instantiate(Resources.Load("Hit")) as GameObject;
        sparkle.transform.parent = gameObject.transform.parent;
        sparkle.transform.localPosition = new Vector3(position.x, position.y, position.z);

        Destroy(sparkle, sparkle.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
    }
    private void PlayShotSound()
    {
        audioSource.clip = audioShotClip;
        audioSource.Play();
    }
}
