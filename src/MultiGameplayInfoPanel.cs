/*
 * Shows both players' names in their colors, with a row of round-win circles per side tinted the
 * same way. UpdateMatchCircles swaps the first N circles of each row to the filled sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiGameplayInfoPanel : MonoBehaviour {
	public Text playerText;
	public Text enemyText;
	public Image[] playerMatchCircles;
	public Image[] enemyMatchCircles;
	Color playerColor;
	Color enemyColor;
	public Sprite filledCircleSprite;
	public void Setup(string playerName ,string enemyName,Color playerColor, Color enemyColor)
	{
		this.playerColor = playerColor;
		this.enemyColor = enemyColor;
		playerText.text = playerName;
		playerText.color = playerColor;
		enemyText.text = enemyName;
		enemyText.color = enemyColor;
		foreach(var circle in playerMatchCircles)
		{
		    circle.color = playerColor;
		}
		foreach(var circle in enemyMatchCircles)
		{
		    circle.color = enemyColor;
		}
	}
	/// <summary>
	/// This only fills circles and never empties them. A win count above a row's length throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void UpdateMatchCircles(int playerNumWins,int enemyNumWins)
	{
		for(int i = 0; i < playerNumWins;i++)
		{
            playerMatchCircles[i].sprite = filledCircleSprite;
		}
		for(int i = 0; i < enemyNumWins; i++)
		{
			enemyMatchCircles[i].sprite = filledCircleSprite;
		}
	}
}
