/*
 * Builds the end-of-match screen for a duel from the MatchGame stored on GameController. Start
 * reads the result once and drives every step from it. Both sides' figures, names and four-digit
 * death counts are filled, the winner labels and the win or death objects are switched, and the
 * losing side is grayed (both sides on a draw). Then the show animation plays. The back button
 * plays the hide animation and unloads this scene through SceneController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class VersusGameOverController : MonoBehaviour {

    public Text winnerText;
    public Text winnerEnemyText;

    public GameObject playerWinGO;
    public GameObject enemyWinGO;
    public GameObject playerDeathGO;
    public GameObject enemyDeathGO;

    public PlayerUI player;
    public PlayerUI enemy;
    public PlayerUI playerDeath;
    public PlayerUI enemyDeath;

    public Text playerValue;
    public Text enemyValue;

    public Text playerName;
    public Text enemyName;

    public Image playerPoster;
    public Image enemyPoster;

    public Animator animator;


    void Start () {
        MatchGame matchGame = GameController.Controller.GetMatchGame();
        // The result is read once here and passed to the three setup steps so they all agree.
        MatchGame.Result matchResult = matchGame.GameResult();
        PlayerInfo playerInfo = matchGame.playerInfo;
        PlayerInfo enemyInfo = matchGame.enemyInfo;
        SetupPlayers(playerInfo, enemyInfo);
        SetupWinner(matchResult);
        SetupPlayersState(matchResult);
        // Graying runs after SetupPlayers has handed each PlayerUI its side color, so the gray
        // calls come last on the loser's figure.
        SetupLoserColor(matchResult, matchGame.playerInfo.character, matchGame.enemyInfo.character);
        ShowUI();
	}

    void SetupPlayers(PlayerInfo playerInfo, PlayerInfo enemyInfo) {
        FillPlayer(playerInfo, GameController.playerColor);
        FillEnemy(enemyInfo, GameController.enemyColor);
    }


    void FillPlayer(PlayerInfo playerInfo, Color color) {
        player.Setup(playerInfo.character, playerInfo.item, color);
        playerDeath.Setup(playerInfo.character, playerInfo.item, color);
        playerName.text = playerInfo.displayName;
        // The format pads to four digits: 7 deaths shows as 0007, while 12345 stays 12345.
        playerValue.text = playerInfo.deaths.ToString("0000");
    }

    void FillEnemy(PlayerInfo enemyInfo, Color color) {
        enemy.Setup(enemyInfo.character, enemyInfo.item, color);
        enemyDeath.Setup(enemyInfo.character, enemyInfo.item, color);
        enemyName.text = enemyInfo.displayName;
        enemyValue.text = enemyInfo.deaths.ToString("0000");
    }


    /// <summary>
    /// Both labels take the same color: the player color on a win, the enemy color on a loss, white
    /// on a draw; winnerEnemyText carries the opposite message.
    /// </summary>
    void SetupWinner(MatchGame.Result matchResult) {
        switch(matchResult) {
            case MatchGame.Result.Win:
                winnerText.text = "You WIN!";
                winnerText.color = GameController.playerColor;
                winnerEnemyText.text = "You Lose!";
                winnerEnemyText.color = GameController.playerColor;
            break;
            case MatchGame.Result.Lose:
                winnerText.text = "You Lose!";
                winnerText.color = GameController.enemyColor;
                winnerEnemyText.text = "You WIN!";
                winnerEnemyText.color = GameController.enemyColor;
            break;
            case MatchGame.Result.Draw:
                winnerText.text = "DRAW!";
                winnerText.color = Color.white;
                winnerEnemyText.text = "DRAW!";
                winnerEnemyText.color = Color.white;
            break;
        }
    }


    /// <summary>
    /// Exactly one of each side's win and death objects is active; a draw turns on both death
    /// objects and neither win object.
    /// </summary>
    void SetupPlayersState(MatchGame.Result matchResult) {
        switch(matchResult) {
            case MatchGame.Result.Win:
                playerWinGO.SetActive(true);
                playerDeathGO.SetActive(false);
                enemyWinGO.SetActive(false);
                enemyDeathGO.SetActive(true);
            break;
            case MatchGame.Result.Lose:
                playerWinGO.SetActive(false);
                playerDeathGO.SetActive(true);
                enemyWinGO.SetActive(true);
                enemyDeathGO.SetActive(false);
            break;
            case MatchGame.Result.Draw:
                playerWinGO.SetActive(false);
                playerDeathGO.SetActive(true);
                enemyWinGO.SetActive(false);
                enemyDeathGO.SetActive(true);
            break;
        }
    }

    /// <summary>
    /// The index arguments are the character values from PlayerInfo, passed on to
    /// ColorizeFaceToGray; the poster fade targets gray 160/255 on each channel.
    /// </summary>
    void SetupLoserColor(MatchGame.Result matchResult, int playerIndex, int enemyIndex) {
        switch(matchResult) {
            case MatchGame.Result.Win:
                enemyDeath.ColorizeHeadToGray();
                enemyDeath.ColorizeFaceToGray(enemyIndex);
                enemyDeath.ColorizeItemToGray();
                AnimImageToColor(new Color(160f/255f,160f/255f,160f/255f), enemyPoster);
            break;
            case MatchGame.Result.Lose:
                playerDeath.ColorizeHeadToGray();
                playerDeath.ColorizeFaceToGray(playerIndex);
                playerDeath.ColorizeItemToGray();
                AnimImageToColor(new Color(160f/255f,160f/255f,160f/255f), playerPoster);
            break;
            case MatchGame.Result.Draw:
                enemyDeath.ColorizeHeadToGray();
                enemyDeath.ColorizeFaceToGray(enemyIndex);
                enemyDeath.ColorizeItemToGray();
                playerDeath.ColorizeHeadToGray();
                playerDeath.ColorizeFaceToGray(playerIndex);
                playerDeath.ColorizeItemToGray();
                AnimImageToColor(new Color(160f/255f,160f/255f,160f/255f), playerPoster);
                AnimImageToColor(new Color(160f/255f,160f/255f,160f/255f), enemyPoster);
            break;
        }
    }



    /// <summary>
    /// Plays the hide animation and asks SceneController to unload the scene this object lives in,
    /// passing 0.5.
    /// </summary>
    public void SelectBackButton() {
        HideUI();
        SceneController.Controller.UnloadScene(gameObject.scene, 0.5f);
    }

    void ShowUI() {
        animator.Play("VersusGameOver_Show");
    }

    public void HideUI() {
        animator.Play("VersusGameOver_Hide");
    }

    void AnimImageToColor(Color color, Image image) {
        StartCoroutine(ChangeColor(color, image));
    }

    /// <summary>
    /// Lerps from the image's starting color at speed 5, so the fade takes about 0.2 s; Color.Lerp
    /// clamps t to 1, so the frame that passes 1 lands exactly on the target.
    /// </summary>
    IEnumerator ChangeColor(Color color, Image image)  {
        float lerpTime = 0;
        float speed = 5;
        Color currentColor = image.color;
        while(lerpTime < 1)
        {
            lerpTime += Time.deltaTime*speed;
            Color newColor = Color.Lerp(currentColor, color, lerpTime);
            // Alpha is forced to 1 on every frame, whatever alpha the start or target color has.
            image.color = new Color(newColor.r, newColor.g, newColor.b, 1f);
            yield return null;
        }
    }
}
