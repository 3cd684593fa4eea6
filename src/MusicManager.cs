/*
 * Chooses background music per scene. PlaySong maps a SceneType to one of two clips or to silence,
 * and it restarts playback only when that mapping changes. The music setting from
 * PlayerInfoController is cached in musicActive when data loads. On a settings change the cache is
 * updated, which plays or stops the current song. Pause and resume are ignored while music is off,
 * and Update ticks the current LoopAudioSource each frame.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{

	public LoopAudioSource audioSource;

	public AudioClip mainTheme;

	public AudioClip secondMusic;

	private bool musicActive = false;

	/// <summary>
	/// Starts as None, so a first PlaySong for a scene mapped to None returns early without calling
	/// StopPlaying.
	/// </summary>
	private SongType currentSongType = SongType.None;

	private enum SongType{
		None,
		Main,
		Second
	}

	private SongType SongTypeForScene(SceneType type){
		switch (type) {
		case SceneType.Loading:
		case SceneType.Gameplay:
		case SceneType.MultiGameplay:
		case SceneType.VersusGameplay:
			return SongType.None;
		case SceneType.Main:
		case SceneType.Matchmaking:
		case SceneType.VersusGameOver:
		case SceneType.GameOver:
		case SceneType.About:
		case SceneType.MultiGameOver:
		case SceneType.Credits:
			return SongType.Main;
		case SceneType.Tutorial:
		case SceneType.Player:
		case SceneType.Upgrade:
		case SceneType.GetPrize:
			return SongType.Second;
		default:
			return SongType.None;	
		}
	}

	private void OnEnable(){
		PlayerInfoController.PlayerDataDidLoad += HandlePlayerDataDidLoad;
		PlayerInfoController.SettingsDidChange += HandleSettingsDidChange;
	}

	private void OnDisable(){
		PlayerInfoController.PlayerDataDidLoad -= HandlePlayerDataDidLoad;
		PlayerInfoController.SettingsDidChange -= HandleSettingsDidChange;
	}

	public void HandlePlayerDataDidLoad(){
		musicActive = PlayerInfoController.Controller.HasMusic ();
	}

	public void HandleSettingsDidChange(){
		var hasMusic = PlayerInfoController.Controller.HasMusic ();
		// Returns early when nothing has played yet or the music setting did not change, so
		// changing other settings does not restart the song.
		if (audioSource == null || musicActive == hasMusic) {
			return;
		}
		musicActive = hasMusic;

		if (PlayerInfoController.Controller.HasMusic ()) {
			PlayCurrentSong ();
		} else {
			audioSource.Stop ();
		}
	}

	public void PlaySong(SceneType sceneType)
	{
		var songType = SongTypeForScene (sceneType);
		// Moving between scenes that share a song keeps it playing without a restart.
		if (currentSongType == songType) {
			return;
		}
		currentSongType = songType;

		switch (songType) {
		case SongType.None:
			StopPlaying ();
			break;
		case SongType.Main:
			PlayMainTheme ();
			break;
		case SongType.Second:
			PlaySecondMusic ();
			break;
		default:
			break;
		}
	}

	private void PlayCurrentSong(){
		switch (currentSongType) {
		case SongType.None:
			StopPlaying ();
			break;
		case SongType.Main:
			PlayMainTheme ();
			break;
		case SongType.Second:
			PlaySecondMusic ();
			break;
		default:
			break;
		}
	}

	public void PauseSong()
	{
		if (musicActive) {
			audioSource.Pause();
		}
	}

	public void ResumeSong()
	{
		if (musicActive) {
			audioSource.UnPause ();
		}
	}

	private void PlayMainTheme(){
		// Each play builds a new LoopAudioSource for the clip, passing whether music is currently
		// enabled.
		audioSource = new LoopAudioSource (this, mainTheme, PlayerInfoController.Controller.HasMusic ());
		audioSource.Play (0.6f);
	}

	private void PlaySecondMusic(){
		audioSource = new LoopAudioSource (this, secondMusic, PlayerInfoController.Controller.HasMusic ());
		audioSource.Play (0.6f);
	}

	private void StopPlaying(){
		audioSource.Stop ();
	}

	void Update ()
	{
		if (audioSource == null)
			return;

		audioSource.Update ();
	}
}
