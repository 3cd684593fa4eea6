/*
 * Colors one crowd figure's body, face and head with a single color. It also picks a random body
 * sprite and a happy or sad face sprite from the linked CrowdStateManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrowdCharacter : MonoBehaviour
{
    public Image bodyImage;
    public Image faceImage;
    public Image headImage;
    public CrowdStateManager crowdCelebration;

    public void Setup(bool isHappy, Color color)
    {
        bodyImage.sprite = crowdCelebration.randomBody();
        faceImage.sprite =
            isHappy ? crowdCelebration.randomHappyFace() : crowdCelebration.randomSadFace();

        bodyImage.color = color;
        faceImage.color = color;
        headImage.color = color;
    }

    public void Setup(Color color)
    {
        // Without a given mood, this overload picks happy or sad at random.
        bool isHappy = GARTEVO_Utils.RandomBoolean();

        Setup(isHappy, color);
    }
}
