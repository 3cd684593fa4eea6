/*
 * Shows a solo score, switching the title to "New Highscore" and showing the star only for a new
 * highscore, and plays the panel's show and hide animations.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreSoloPanel : MonoBehaviour {

	public Animator animator;
	public Text scoreLabel;
	public Text scoreTitleLabel;
	public GameObject starIcon;

	public void Setup(int score, bool isHighscore)
	{
		scoreLabel.text = score.ToString();
		scoreTitleLabel.text = isHighscore ? "New Highscore" : "Score";
		starIcon.SetActive(isHighscore);
	}

	public void Show()
	{
		animator.Play("ScoreSolo_Show");
	}

	public void Hide()
	{
		animator.Play("ScoreSolo_Hide");
	}
}
