/*
 * Reads leaderboard metadata from the native plugin's settings at Start, then reports scores or
 * deaths to the matching leaderboard and opens the score leaderboard view, logging each outcome.
 * The first instance to wake is kept as Controller.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ScoreController : MonoBehaviour
{
	public static ScoreController Controller;

	private void Awake() {
		if (Controller == null) {
			Controller = this;
		}
	}

	void Start ()
	{
		Setup();
	}

	/// <summary>
	/// Each value is an index into leaderboards, so the settings must list the score board first
	/// and the deaths board second.
	/// </summary>
	private enum LeaderboardType
	{
		Score = 0,
		Deaths = 1
	}

	private LeaderboardMetadata[] leaderboards;

	#region Initialization

	void Setup()
	{
		leaderboards = NPSettings.GameServicesSettings.LeaderboardMetadataCollection;
	}

	private string LeaderboardID(LeaderboardType leaderboardType) {
		return leaderboards [(int)leaderboardType].GetCurrentPlatformID ();
	}

	#endregion

	#region Native Plugins
	public void ReportScore(int value) {
		ReportScore (LeaderboardID(LeaderboardType.Score), value);
	}

	public void ReportDeaths(int value) {
		ReportScore (LeaderboardID(LeaderboardType.Deaths), value);
	}

	void ReportScore (string leaderboardId, int score)
	{
		// The int is widened to long; the callback runs later and only logs success or the error.
		NPBinding.GameServices.ReportScoreWithID(leaderboardId, (long)score, (bool _success, string _error) => {
			// Check if the request to report the score to leaderboard was successful 
			if (_success) {
				Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} finished successfully.", leaderboardId));
				Debug.Log(string.Format("New score= {0}.", score));
			} else {
				Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} failed.", leaderboardId));
				Debug.Log(string.Format("Error= {0}.", _error));
			}
		});
	}

	public void ShowLeaderboardUI()
	{
		// The callback only logs when the view is dismissed.
		NPBinding.GameServices.ShowLeaderboardUIWithID(LeaderboardID(LeaderboardType.Score), eLeaderboardTimeScope.ALL_TIME, (string _error) =>
			{
				Debug.Log ("Leaderboard view dismissed.");
				Debug.Log(string.Format("Error= {0}.", _error));
			});
	}
	#endregion
}
