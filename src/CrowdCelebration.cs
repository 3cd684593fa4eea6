/*
 * A crowd of characters shown after a round. The Setup overloads give each character a color and a
 * happy or sad face. Show plays a celebration or negative clip chosen by the crowd-level isHappy,
 * then the show animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrowdCelebration : MonoBehaviour
{
    public CrowdCharacter[] crowCharacters;
    private AudioSource audioSource;

    /// <summary>
    /// Picks the clip group in ManageSound. Only the overloads that take a bool set it.
    /// </summary>
    private bool isHappy;
    
    public AudioClip[] celebrationClips; 
    public AudioClip[] negativeClips;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Each character gets the player or enemy color at random, and a random mood through
    /// CrowdCharacter.Setup(Color). isHappy is left unchanged, so Show uses whatever was set last,
    /// or false.
    /// </summary>
    public void Setup(Color playerColor, Color enemyColor)
    {
        foreach (CrowdCharacter crowdCharacter in crowCharacters)
        {
            Color color = playerColor;

            if (!GARTEVO_Utils.RandomBoolean()) {
                color = enemyColor;
            }

            crowdCharacter.Setup(color);
    
        }
    }

    public void Setup(bool playerWin, Color playerColor, Color enemyColor)
    {
        this.isHappy = playerWin;
        foreach (CrowdCharacter crowdCharacter in crowCharacters)
        {
            Color color = playerColor;

            if (!GARTEVO_Utils.RandomBoolean()) {
                color = enemyColor;
            }

            // Characters in the player's color share the player's result, and enemy-colored ones
            // get the opposite. With playerWin false, player-colored characters are sad and
            // enemy-colored ones are happy.
            bool isHappy = color == playerColor ? playerWin : !playerWin;

            crowdCharacter.Setup(isHappy, color);
        }
    }

    /// <summary>
    /// Every character gets the player's color and a happy face.
    /// </summary>
    public void SetupHappy(Color playerColor)
    {
        Setup(true, playerColor);
    }

    public void SetupSad(Color playerColor)
    {
        Setup(false, playerColor);
    }

    public void Setup(bool isHappy, Color playerColor)
    {
        this.isHappy = isHappy;
        foreach (CrowdCharacter crowdCharacter in crowCharacters)
        {
            crowdCharacter.Setup(isHappy, playerColor);
        }
    }

    public void Show()
    {
        // The AudioSource is cached in Start, so Show must come after Start has run.
        ManageSound();
        this.GetComponent<Animator>().Play("Crowd_Show_UI");
    }

    public void Hide()
    {
        this.GetComponent<Animator>().Play("Crowd_Hide");
    }

    private void ManageSound()
    {
        // Both clip arrays must be non-empty. The int Random.Range excludes its upper bound, so
        // the index stays within 0..Length-1.
        audioSource.clip =
            isHappy
                ? celebrationClips[Random.Range(0, celebrationClips.Length)]
                : negativeClips[Random.Range(0, negativeClips.Length)];
        audioSource.Play();
    }
}
