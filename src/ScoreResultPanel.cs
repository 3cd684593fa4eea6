/*
 * Shows the grade for a finished round and keeps a streak multiplier across rounds. Setup grades
 * the round from its fail count and timing, updates the count of consecutive perfect rounds and
 * the multiplier, then Manage sets the grade text, multiplier and strike labels and the one- and
 * two-streak panels. Any non-perfect round shows the multiplier it is losing and then resets the
 * streak to 0 and the multiplier to 1. GetMultiplier returns the value left by the latest Setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreResultPanel : MonoBehaviour
{
	public Animator animator;
	public Text resultLabel;

	public Text multiplierLabel;
	public Text strikeLabel;

	public GameObject oneDeathPanel;
	public GameObject twoDeathsPanel;

	/// <summary>
	/// Counts consecutive perfect rounds; it cycles 0, 1, 2 and goes back to 0 on the third perfect
	/// or on any other grade.
	/// </summary>
	private int perfectDeaths = 0;
	private float multiplier = 1;

	private enum ScoreResultType
	{
		Nothing,
		Good,
		Nice,
		Great,
		Perfect
	}
		
	private static float MultiplierDiff()
	{
		float diff = RemoteSettings.GetFloat("multiplierDiff");
		// A value of 0 or below falls back to 0.5, so a completed streak always raises the
		// multiplier.
		return diff <= 0 ? 0.5f : diff;
	}

	public void SetupAppearance(Color textColor, Color outlineColor)
	{
		resultLabel.color = textColor;
		multiplierLabel.color = textColor;
		strikeLabel.color = outlineColor;

		resultLabel.gameObject.GetComponent<CustomOutline>().effectColor = outlineColor;
		multiplierLabel.gameObject.GetComponent<CustomOutline>().effectColor = outlineColor;
		strikeLabel.gameObject.GetComponent<CustomOutline>().effectColor = textColor;
	}

	public void Setup(int numFails, float time, float duelTime)
	{
		ScoreResultType scoreType = ScoreResultType.Nothing;
		bool shouldIncrementMultiplier = false;

		if (numFails == 0)
		{
			scoreType = ScoreResultType.Perfect;
			perfectDeaths++;

			// Every third perfect in a row raises the multiplier: with the 0.5 default, perfects
			// 3, 6 and 9 give 1.5, 2 and 2.5.
			if (perfectDeaths == 3)
			{
				shouldIncrementMultiplier = true;
				perfectDeaths = 0;
				multiplier += MultiplierDiff();
			}
		}
		else if (numFails == 1)
		{
			scoreType = ScoreResultType.Great;
		}
		else
		{
			float timeResult = duelTime - time;
			// timeResult < duelTime - 1 reduces to time > 1, so taking over one second gives NICE
			// and otherwise GOOD; with duelTime 5 and time 3, timeResult is 2, below 4, so NICE.
			scoreType = timeResult < (duelTime - 1) ? ScoreResultType.Nice : ScoreResultType.Good;
		}

		Manage(scoreType, multiplier, shouldIncrementMultiplier);
	}


	private void Manage(ScoreResultType scoreResultType, float multiplier, bool shouldIncrementMultiplier)
	{
		string resultLabelText = string.Empty;

		switch (scoreResultType)
		{
			case ScoreResultType.Perfect:
				resultLabelText = "PERFECT";
				ManagePerfect(multiplier, shouldIncrementMultiplier);
				break;

			case ScoreResultType.Great:
				resultLabelText = "GREAT";
				ManageNoPerfect(multiplier);
				break;

			case ScoreResultType.Nice:
				resultLabelText = "NICE";
				ManageNoPerfect(multiplier);
				break;

			case ScoreResultType.Good:
				resultLabelText = "GOOD";
				ManageNoPerfect(multiplier);
				break;
		}

		ManageDeaths();

		resultLabel.text = resultLabelText;
	}

	private void ManageNoPerfect(float multiplier)
	{
		// The strike shows only when a multiplier above 1 is being lost, displaying the value that
		// was in effect before the reset.
		bool showStrike = multiplier > 1;
		ShowStrike(showStrike);
		ShowMultiplier(showStrike, multiplier);
		perfectDeaths = 0;
		this.multiplier = 1;
	}

	private void ManagePerfect(float multiplier, bool shouldIncrement)
	{
		// The multiplier label appears only on the perfect round that raised it; other perfect
		// rounds hide it.
		if (shouldIncrement)
			ShowMultiplier(true, multiplier);
		else
			ShowMultiplier(false, 0);
		
		ShowStrike(false);
	}

	private void ManageDeaths()
	{
		// One panel shows after the first perfect in a row, the other after the second, and
		// neither when the count is 0.
		oneDeathPanel.SetActive(perfectDeaths == 1);
		twoDeathsPanel.SetActive(perfectDeaths == 2);
	}

	private void ShowMultiplier(bool show, float newValue)
	{
		multiplierLabel.enabled = show;
		// The x is a literal, so 1.5 prints as x1.5 and 2 as x2.
		multiplierLabel.text = newValue.ToString("x0.#");
	}

	private void ShowStrike(bool show)
	{
		strikeLabel.enabled = show;
	}

	public float GetMultiplier()
	{
		return multiplier;
	}

	public void Show()
	{
		animator.Play("ScoreResult_Show");
	}

	public void Hide()
	{
		animator.Play("ScoreResult_Hide");
	}



}
