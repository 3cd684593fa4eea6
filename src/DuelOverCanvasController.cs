/*
 * Fills and animates the end-of-duel screen: both players' times and fail counts, an optional
 * score panel, and crowd reactions chosen from the MatchGame result. Each public Setup variant
 * fills the time labels through FillTimes or FillVersusTimes, then the crowds through FillCrowds;
 * only the score variant also fills the score panel. The Show and Hide methods only play named
 * animator states and toggle the crowds, so they are called apart from filling. Crowd work is
 * skipped unless both crowds are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuelOverCanvasController : MonoBehaviour
{
    public Animator dueloverAnimator;


    // Times results panel
    public Text playerTimeText;
    public Text enemyTimeText;
    public Text playerFailsText;
    public Text enemyFailsText;

    public CrowdCelebration crowdLeft;
    public CrowdCelebration crowdRight;
    
    // Score reward panel
    public ScoreSoloPanel scorePanel;

    /// <summary>
    /// Score-mode setup: the totals come from the match itself, and this is the only variant that
    /// fills the score panel.
    /// </summary>
    public void Setup(
			MatchGame matchGame, 
			Color playerColor, 
			Color enemyColor,
			int score,
			bool isHighscore)
	{
		FillTimes(
			matchGame,
			playerColor, 
			enemyColor
		);
     
		FillResult(
			score,
			isHighscore
		);
		
        FillCrowds(
			matchGame.GameResult(),
			playerColor, 
			enemyColor
		);
    }
    
    /// <summary>
    /// Uses the caller's totals instead of the match's sums; finish state and fail counts still
    /// come from matchGame.
    /// </summary>
    public void Setup(
			float playerTotalTime,
			float enemyTotalTime,
			MatchGame matchGame, 
			Color playerColor, 
			Color enemyColor)
			
	{
		FillTimes(
			playerTotalTime,
			enemyTotalTime,
			matchGame,
			playerColor, 
			enemyColor
		);

        FillCrowds(
			matchGame.GameResult(),
			playerColor, 
			enemyColor
		);
    }
    
    /// <summary>
    /// Same inputs as the overload above, but FillVersusTimes also repositions the enemy time
    /// label.
    /// </summary>
    public void SetupVersus(float playerTotalTime,
			float enemyTotalTime,
			MatchGame matchGame, 
			Color playerColor, 
			Color enemyColor)
			
	{
		FillVersusTimes(
			playerTotalTime,
			enemyTotalTime,
			matchGame,
			playerColor, 
			enemyColor
		);

        FillCrowds(
			matchGame.GameResult(),
			playerColor, 
			enemyColor
		);
    }
    
    public void Setup(MatchGame matchGame, Color playerColor, Color enemyColor)
	{
		FillTimes(
			matchGame,
			playerColor, 
			enemyColor
		);
			
        FillCrowds(
			matchGame.GameResult(),
			playerColor, 
			enemyColor
		);
    }
    
    void FillTimes(
			MatchGame matchGame, 
			Color playerColor, 
			Color enemyColor)
	{
		// Sums each side through TotalTimePlayer, then uses the totals-based overload.
		FillTimes(
			matchGame.TotalTimePlayer(Player.Type.Player),
			matchGame.TotalTimePlayer(Player.Type.Enemy),
			matchGame,
			playerColor, 
			enemyColor
		);
	}
	
    void FillTimes(
			float playerTotalTime,
			float enemyTotalTime,
			MatchGame matchGame, 
			Color playerColor, 
			Color enemyColor)
	{
        playerTimeText.color = playerColor;
        enemyTimeText.color = enemyColor;
        
        // A side that has not finished shows "NotFinish" even if a total is passed; a finished
        // total of 12.3456 shows "12.346".
        playerTimeText.text = matchGame.IsPlayerFinish(Player.Type.Player) ? 
			playerTotalTime.ToString("0.000") : "NotFinish";
			
        enemyTimeText.text = matchGame.IsPlayerFinish(Player.Type.Enemy) ? 
			enemyTotalTime.ToString("0.000") : "NotFinish";
    
				int playerFails = matchGame.playerInfo.data.fails;
        int enemyFails = matchGame.enemyInfo.data.fails;
        
        // Zero fails leaves the label empty; 1 gives "1 fail", 3 gives "3 fails".
        playerFailsText.text = playerFails == 0 ? string.Empty : 
			playerFails + " " + (playerFails == 1 ? "fail" : "fails");
			
        enemyFailsText.text = enemyFails == 0 ? string.Empty : 
			enemyFails + " " + (enemyFails == 1 ? "fail" : "fails");

        // With no fails line, the time label sits 28 units lower, at -185 instead of -157.
        playerTimeText.gameObject.GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(0, playerFails == 0 ? -185f : -157f); 
    }
    
    void FillVersusTimes(
			float playerTotalTime,
			float enemyTotalTime,
			MatchGame matchGame, 
			Color playerColor, 
			Color enemyColor)
	{
        playerTimeText.color = playerColor;
        enemyTimeText.color = enemyColor;
        
        playerTimeText.text = matchGame.IsPlayerFinish(Player.Type.Player) ? 
			playerTotalTime.ToString("0.000") : "NotFinish";
			
        enemyTimeText.text = matchGame.IsPlayerFinish(Player.Type.Enemy) ? 
			enemyTotalTime.ToString("0.000") : "NotFinish";
    
				int playerFails = matchGame.playerInfo.data.fails;
        int enemyFails = matchGame.enemyInfo.data.fails;
        
        playerFailsText.text = playerFails == 0 ? string.Empty : 
			playerFails + " " + (playerFails == 1 ? "fail" : "fails");
			
        enemyFailsText.text = enemyFails == 0 ? string.Empty : 
			enemyFails + " " + (enemyFails == 1 ? "fail" : "fails");

        playerTimeText.gameObject.GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(0, playerFails == 0 ? -185f : -157f); 
        // The enemy label uses the same offsets with positive y: 185 with no fails, otherwise 157.
        enemyTimeText.gameObject.GetComponent<RectTransform>().anchoredPosition = 
					new Vector2(0, enemyFails == 0 ? 185f : 157f); 
    }
    
    void FillResult(int score, bool isHighscore)
    {
        if (scorePanel != null)
        {
          scorePanel.Setup(score, isHighscore);
        }
    }
    
    void FillCrowds(MatchGame.Result matchResult, Color playerColor, Color enemyColor)
    {
        // If either crowd is missing, neither is set up.
        if (crowdLeft == null || crowdRight == null) {return;}

        // There is no default case, so any other result value leaves both crowds as they were.
        switch (matchResult)
        {
            case MatchGame.Result.Win:
                crowdLeft.Setup(true, playerColor, enemyColor);
                crowdRight.Setup(true, playerColor, enemyColor);
                break;
                
            case MatchGame.Result.Lose:
                crowdLeft.Setup(false, playerColor, enemyColor);
                crowdRight.Setup(false, playerColor, enemyColor);
                break;
                
            case MatchGame.Result.Draw:
                // A draw uses the colour-only Setup overload, with no win or lose flag.
                crowdLeft.Setup(playerColor, enemyColor);
                crowdRight.Setup(playerColor, enemyColor);
                break;
        }
    }
    
    // Update tha UI
    public void ShowGameOver()
    {
        dueloverAnimator.Play("DuelOver_Show_Anim");
    }
    
    public void ShowFinalScore()
    {
				scorePanel.Show();
    }
    
    public void ShowShot()
    {
        dueloverAnimator.Play("DuelOver_Shot_Anim");
    }
    
    public void HideGameOver()
    {
        dueloverAnimator.Play("DuelOver_Hide_Anim");
    }
    
    public void HideFinalScore()
    {
				scorePanel.Hide();
    }
    
    public void ShowEndDuel()
    {
        dueloverAnimator.Play("DuelOver_ShowEndDuel");
        // The crowds are shown only when both are assigned; the animation plays either way.
        if (crowdLeft != null && crowdRight != null)
        {
            crowdLeft.Show();
            crowdRight.Show();
        }
    }
    
    public void HideEndDuel()
    {
        dueloverAnimator.Play("DuelOver_HideEndDuel");
        if (crowdLeft != null && crowdRight != null)
        {
            crowdLeft.Hide();
            crowdRight.Hide();
        }
    }
}
