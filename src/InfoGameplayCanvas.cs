/*
 * Drives the solo gameplay info bar: animated score and coin labels, the best score text, an
 * optional multiplier label, and an animator whose named states show the panel, hide the best
 * score and show or hide the multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoGameplayCanvas : MonoBehaviour
{

    public ValueAnimLabel coinsLabel, scoreLabel;
    public Text highscoreLabel;
    public CustomOutline scoreLabelOutline;
    public Text multiplierLabel;
    public CustomOutline multiplierLabelOutline;
    public Animator animator;

    /// <summary>
    /// Resets score to 0 and loads coins and best score; the multiplier label is optional and is
    /// themed only when present.
    /// </summary>
    public void Setup(Color color, int coins, int highScore)
    {
        scoreLabelOutline.effectColor = color;
        scoreLabel.SetValue(0);
        coinsLabel.SetValue(coins);
        highscoreLabel.text = highScore.ToString();
        if (multiplierLabel != null)
        {
            multiplierLabel.color = Color.white;
            multiplierLabelOutline.effectColor = color;
        }
    }

    public void SetScore(int score)
    {
        scoreLabel.SetValue(score);
    }

    public void AddScore(int score)
    {
        scoreLabel.AddValue(score);
    }

    public void SetCoins(int coins)
    {
        coinsLabel.SetValue(coins);
    }

    public void AddCoins(int coins)
    {
        coinsLabel.AddValue(coins);
    }

    public void RemoveCoins(int coins)
    {
        coinsLabel.SubtractValue(coins);
    }

    public void SetHighscore(int score)
    {
        highscoreLabel.text = score.ToString();
    }

    public void Show()
    {
        animator.Play("GameplaySoloInfoPanel_Show");
    }

    public void HideBestScore()
    {
        animator.Play("GameplaySoloInfoPanel_HideBestScore");
    }

    /// <summary>
    /// Custom format with a literal x and one decimal: 1.5 shows as x1.5, and 2 as x2.0.
    /// </summary>
    public void SetMultiplier(float value)
    {
        multiplierLabel.text = value.ToString("x0.0");
    }

    public void ShowMultiplier()
    {
        animator.Play("GameplaySoloInfoPanel_ShowMulti");
    }

    public void HideMultiplier()
    {
        animator.Play("GameplaySoloInfoPanel_HideMulti");
    }
}
