/*
 * Runs the gameplay canvas for a two-sided circles duel: it builds a player panel and a flipped
 * enemy panel from one prefab, colors them and runs the countdown. SetupPlayerColors must come
 * before the other public methods, which all reach the panels it creates. StartCountdownAnimation
 * fills both panels with the same circle types and starts a coroutine that shows 3, 2, 1, calls
 * callbackStart after the first tick and callbackGo at "Go!", when the circles appear. Other calls
 * go to one panel chosen by Player.Type to explode circles, move or hide arrows, or show wrong
 * presses.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VerticalCirclesCanvas : MonoBehaviour
{
	public Animator animator;

	public GameObject countdownText;
	public GameObject timeScoreText;

	public GameObject circlesContainerPanel;
	public GameObject circlesContainerPanelEnemy;
	public GameObject circlesPanelPrefab;
	private GameObject circlesPanel;
	private GameObject circlesPanelEnemy;

	/// <summary>
	/// Needs at least three clips, played at index 2, 1 and 0 as the count goes down.
	/// </summary>
	public AudioClip[] countdownClips;
	public AudioClip countdownClipGo;

	private int countdown;
	/// <summary>
	/// Indexed by the decremented counter, so index 2 ("3") shows first and index 0 ("1") last.
	/// </summary>
	private string[] countdownTexts = {"1","2","3"};
	private string countdownGoString = "Go!";
	private AudioSource audioSource;

	/// <summary>
	/// Number of ticks; it must not exceed the lengths of countdownTexts and countdownClips.
	/// </summary>
	private int countdownValue = 3;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	public void SetupPlayerColors(Color playerColor, Color enemyColor)
	{
		SetupCirclePanels(playerColor, enemyColor);
	}

	private void SetupCirclePanels(Color playerColor, Color enemyColor)
	{
		// Any earlier panel is destroyed before a new one is built, so calling this again replaces
		// the panels instead of stacking them.
		if (circlesPanel != null)
			Destroy(circlesPanel);
		
		circlesPanel = Instantiate(circlesPanelPrefab);
		// SetParent keeps world position by default, so local position and scale are reset right
		// after to put the panel at the container's origin at unit scale.
		circlesPanel.transform.SetParent(circlesContainerPanel.transform);
		circlesPanel.transform.localPosition = Vector2.zero;
		circlesPanel.transform.localScale = new Vector2(1, 1);
		circlesPanel.GetComponent<CirclePanelController>().isFlip = false;
		
		if (circlesPanelEnemy != null)
			Destroy(circlesPanelEnemy);
		
		circlesPanelEnemy = Instantiate(circlesPanelPrefab);
		circlesPanelEnemy.transform.SetParent(circlesContainerPanelEnemy.transform);
		circlesPanelEnemy.transform.localPosition = Vector2.zero;
		circlesPanelEnemy.transform.localScale = new Vector2(1, 1);
		// Only the enemy copy is marked as flipped.
		circlesPanelEnemy.GetComponent<CirclePanelController>().isFlip = true;

		SetupArrowColors(playerColor, enemyColor);
		SetupCirclePanelColors(playerColor, enemyColor);
	}

	private void SetupArrowColors(Color playerColor, Color enemyColor)
	{
		circlesPanel.GetComponent<CirclePanelController>().ManageArrowColor(playerColor);
		circlesPanelEnemy.GetComponent<CirclePanelController>().ManageArrowColor(enemyColor);
	}

	private void SetupCirclePanelColors(Color playerColor, Color enemyColor)
	{
		circlesPanel.GetComponent<CirclePanelController>().ManageCirclesColor(playerColor);
		circlesPanelEnemy.GetComponent<CirclePanelController>().ManageCirclesColor(enemyColor);
	}

	IEnumerator StartCountdown(Animator countdownAnimator, Animator circlePanelAnimator, Animator circlePanelEnemyAnimator, Animator canvasAnimator, float timeToAction, bool isOneShot, GameplayCanvasCallback callbackStart, GameplayCanvasCallback callbackGo)
	{
		countdown = countdownValue;
		// All four animators return to their starting states, so a repeated countdown starts from
		// the same point.
		circlePanelAnimator.Play("CirclePanel_Orig");
		circlePanelEnemyAnimator.Play("CirclePanel_Orig");
		canvasAnimator.Play("VerticalCircles_Orig");
		countdownAnimator.Play("CountdownText_Orig");

		// Records whether a fixed wait was given, before the loop can overwrite timeToAction.
		var hasTimeToAction = timeToAction != 0;

		while (countdown > 0)
		{
			countdown -- ;
			countdownText.GetComponent<Text>().text = countdownTexts[countdown];

			audioSource.clip = countdownClips[countdown];
			audioSource.Play();

			if (countdown != 0)
			{
				countdownAnimator.Play("CountdownText_Anim");

				// When 0 was passed, timeToAction takes the length read from the countdown
				// animator, which later sets how long the final tick holds.
				timeToAction = !hasTimeToAction ? countdownAnimator.GetCurrentAnimatorStateInfo(0).length : timeToAction;

				// Each of the first two ticks lasts the length read from the animator plus 0.001
				// s.
				yield return new WaitForSeconds(countdownAnimator.GetCurrentAnimatorStateInfo(0).length);
				countdownAnimator.Play("CountdownText_Orig");

				yield return new WaitForSeconds(0.001f);
			}
			else
			{
				countdownAnimator.Play("CountdownText_Anim");

				// The final "1" holds for timeToAction before "Go!": the given value, or the
				// length read from the animator when 0 was passed.
				yield return new WaitForSeconds(timeToAction);

				countdownText.GetComponent<Text>().text = countdownGoString;

				countdownAnimator.Play("CountdownText_Go");
				audioSource.clip = countdownClipGo;
				audioSource.Play();

				ShowCircles();

				callbackGo();
			}

			// countdown is 2 only once the "3" tick has finished, so the start animations and
			// callbackStart run a single time, one tick in.
			if (countdown == 2)
			{
				// Without a fixed action time the arrow start animation plays; with one, the empty
				// variant plays.
				if (!hasTimeToAction)
				{
					circlePanelAnimator.Play("CirclePanel_Arrow_Start");
					circlePanelEnemyAnimator.Play("CirclePanel_Arrow_Start");
				}
				else
				{
					circlePanelAnimator.Play("CirclePanel_Arrow_Start_Empty");
					circlePanelEnemyAnimator.Play("CirclePanel_Arrow_Start_Empty");
				}
				canvasAnimator.Play("VerticalCircles_Start");

				callbackStart();
			}
		}
	}

	public void StartCountdownAnimation(List<CircleBoxType> circleBoxTypes, float timeToAction, GameplayCanvasCallback callbackStart, GameplayCanvasCallback callbackGo)
	{
		circlesPanel.GetComponent<CirclePanelController>().FillCircleBoxes(circleBoxTypes);
		circlesPanelEnemy.GetComponent<CirclePanelController>().FillCircleBoxes(circleBoxTypes);
		// Both panels get the same circle list, so player and enemy face the same sequence.
		StartCoroutine(StartCountdown(countdownText.GetComponent<Animator>(), circlesPanel.GetComponent<Animator>(), circlesPanelEnemy.GetComponent<Animator>(), animator, timeToAction, circleBoxTypes.Count == 1, callbackStart, callbackGo));
	}

	private void ShowCircles()
	{
		circlesPanel.GetComponent<CirclePanelController>().ShowCircles();
		circlesPanelEnemy.GetComponent<CirclePanelController>().ShowCircles();
	}

	public void ExplodePlayerButton(int index, CircleBoxType circleBoxType, Player.Type playerType)
	{
		CirclesPanel(playerType).ExplodeButton(index, circleBoxType);
	}

	public void ExplodePlayerButtonInvert(int index, CircleBoxType circleBoxType, Player.Type playerType)
	{
		CirclesPanel(playerType).ExplodeButtonInvert(index, circleBoxType);
	}

	public void MovePlayerArrow(int index, Player.Type playerType)
	{
		CirclesPanel(playerType).MoveArrow(index);
	}

	public void ShowWrongCircleButtonForPlayer(int index, float penalValue, Player.Type playerType)
	{
		bool isEnemy = playerType == Player.Type.Enemy ? true : false;
		CirclesPanel(playerType).ShowWrongCircle(index, penalValue, isEnemy);
	}

	public void HidePlayerArrow(Player.Type playerType)
	{
		CirclesPanel(playerType).HideArrow();
	}

	private CirclePanelController CirclesPanel(Player.Type playerType)
	{
		// Any type other than Player.Type.Player maps to the enemy panel.
		return (playerType == Player.Type.Player) ? circlesPanel.GetComponent<CirclePanelController>() : circlesPanelEnemy.GetComponent<CirclePanelController>();
	}

	public void UpdateTimeScoreText(double time)
	{
		// Shows three decimals, so 1.23456 displays as 1.235.
		timeScoreText.GetComponent<Text>().text = time.ToString("0.000"); 
	}

	public void HideUI()
	{
		animator.Play("VerticalCircles_HideUI");
	}

	/// <summary>
	/// Fills and animates only the player's panel, leaving the enemy panel as it was.
	/// </summary>
	public void ShowPlayerCircles(List<CircleBoxType> circleBoxTypes)
	{
		circlesPanel.GetComponent<CirclePanelController>().FillCircleBoxes(circleBoxTypes);
		circlesPanel.GetComponent<Animator>().Play("CirclePanel_Arrow_Start");

		animator.Play("VerticalCircles_Start");
	}

}
