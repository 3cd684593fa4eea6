/*
 * Runs scene changes as a stack of additively loaded scenes whose top name is the current scene.
 * Each public change first disables the EventSystem, updates the stack and starts the target
 * scene's music. It then picks a path by whether the old and new scenes have a background: show
 * the background tables then load, load then hide them, or load straight away. Scene loaded and
 * unloaded callbacks re-enable input half a second later, and selecting a character recolors the
 * background tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

public class SceneController : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later instances leave it as it is.
	/// </summary>
	public static SceneController Controller;

	/// <summary>
	/// Stack of scene names with the last entry current: LoadFirstScene and LoadScene push,
	/// UnloadScene pops, LoadSceneWithBkg overwrites the top, and ReplaceScene removes the old name
	/// wherever it first appears and pushes the new one.
	/// </summary>
	private List<string> sceneNames = new List<string>();

	[Header("Managers")]
	public MusicManager musicManager;
	public BackgroundTablesManager backgroundTablesManager;
	public EventSystem eventSystem;

	[Header("Setup")]
	public Animator backgroundAnimator;

	/// <summary>
	/// Raised by UnloadScene with the type of the scene that is leaving, before the stack is
	/// popped.
	/// </summary>
	public UnityAction<SceneType> SceneWillUnloaded;

	#region Initialization
	void Awake()
	{
		if (Controller == null) {
			Controller = this;
		}

		SceneManager.sceneUnloaded += Handle_SceneUnloaded;
		SceneManager.sceneLoaded += Handle_SceneLoaded;
	}

	void Handle_SceneUnloaded(Scene scene) {
		StartCoroutine (EnableEventSystem());
	}

	void Handle_SceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
		StartCoroutine (EnableEventSystem());
	}

	/// <summary>
	/// Each load or unload event starts its own timer, so input returns 0.5 s after the first such
	/// event, even if more follow.
	/// </summary>
	IEnumerator EnableEventSystem() {
		yield return new WaitForSeconds (0.5f);
		eventSystem.enabled = true;
	}

	void Start()
	{
	}

	public bool IsCurrentScene(Scene scene) {
		// Throws ArgumentOutOfRangeException if the stack is empty.
		return sceneNames[sceneNames.Count - 1] == scene.name;
	}

	public void LoadSceneWithBkg(SceneType sceneType, Scene fromScene)
	{
		eventSystem.enabled = false;

		string sceneTo = SceneInfo.Name (sceneType);
		// The top entry is swapped, so the stack depth is unchanged; unlike the other paths, no
		// music change is started here.
		sceneNames.RemoveAt (sceneNames.Count - 1);
		sceneNames.Add (SceneInfo.Name (sceneType));
		UnloadAndLoadScenes (fromScene.name, sceneTo);
	}

	public void LoadFirstScene(SceneType sceneType) {
		eventSystem.enabled = false;

		string sceneTo = SceneInfo.Name (sceneType);
		sceneNames.Add (sceneTo);

		musicManager.PlaySong (sceneType);

		LoadScene (sceneTo);
	}

	public void LoadScene(SceneType sceneType, Scene fromScene)
	{
		eventSystem.enabled = false;

		sceneNames.Add(SceneInfo.Name (sceneType));

		string sceneTo = SceneInfo.Name (sceneType);

		#region Background
		bool hasBackFrom = SceneInfo.HasBackground (fromScene.name);
		bool hasBackTo = SceneInfo.HasBackground (sceneTo);

		musicManager.PlaySong (sceneType);

		// Example: going from a scene with a background to one without, the new scene loads first
		// and the tables hide once it is done; the reverse shows the tables, waits out their
		// animation, then loads.
		if (hasBackFrom && !hasBackTo) {
			LoadSceneHideBackUI (sceneTo);
		} else if (!hasBackFrom && hasBackTo) {
			LoadSceneShowBackUI (sceneTo);
		} else {
			LoadScene (sceneTo);
		}
		#endregion
	}

	public void ReplaceScene(SceneType sceneType, Scene fromScene) {
		eventSystem.enabled = false;

		// List.Remove drops the first entry equal to the old name, which need not be the top.
		sceneNames.Remove (fromScene.name);
		sceneNames.Add (SceneInfo.Name (sceneType));

		string sceneTo = SceneInfo.Name (sceneType);

		#region Background
		bool hasBackFrom = SceneInfo.HasBackground (fromScene.name);
		bool hasBackTo = SceneInfo.HasBackground (sceneTo);

		musicManager.PlaySong (sceneType);

		if (hasBackFrom && !hasBackTo) {
			ReplaceSceneHideBackUI (sceneTo, fromScene.name);
		} else if (!hasBackFrom && hasBackTo) {
			ReplaceSceneShowBackUI (sceneTo, fromScene.name);
		} else {
			// Same background rule as LoadScene, but the old scene is unloaded as well.
			ReplaceScene (sceneTo, fromScene.name);
		}
		#endregion
	}

	public void UnloadScene(Scene scene, float delay)
	{
		eventSystem.enabled = false;

		if (SceneWillUnloaded != null) {
			SceneWillUnloaded (SceneInfo.Type (scene.name));
		}

		// Pops the leaving scene and reads the new top, so the stack needs at least two entries;
		// with only one it throws.
		sceneNames.RemoveAt (sceneNames.Count - 1);
		string sceneTo = sceneNames [sceneNames.Count - 1];

		#region Background
		bool hasBackFrom = SceneInfo.HasBackground (scene.name);
		bool hasBackTo = SceneInfo.HasBackground (sceneTo);
		musicManager.PlaySong (SceneInfo.Type (sceneTo));

		if (hasBackFrom && !hasBackTo) {
			UnloadSceneHideBackUI (scene.name);
		} else if (!hasBackFrom && hasBackTo) {
			UnloadSceneShowBackUI (scene.name);
		} else {
			// Only this plain path honours delay; the background paths wait for the animation
			// length instead.
			UnloadScene (scene.name, delay);
		}
		#endregion
	}

	public void HideBackgroundUI() {
		backgroundAnimator.Play ("Tables_Hide_Anim");
	}

	public void ShowBackgroundUI() {
		backgroundAnimator.Play ("Tables_Show_Anim");
	}

	#region Unload Scene
	void UnloadScene(string scene, float secondsTo) {
		StartCoroutine (StartUnload (scene, secondsTo));
	}

	IEnumerator StartUnload(string scene, float secondsTo) {
		yield return new WaitForSeconds (secondsTo);
		SceneManager.UnloadSceneAsync (scene);
	}

	void UnloadSceneShowBackUI(string scene) {
		StartCoroutine (StartUnloadShowScene (scene));
	}

	IEnumerator StartUnloadShowScene(string scene) {
		ShowBackgroundUI ();
		// Play takes effect on the next update, so the length of the new state is read a frame
		// later.
		yield return null;
		yield return new WaitForSeconds (this.backgroundAnimator.GetCurrentAnimatorStateInfo (0).length);
		SceneManager.UnloadSceneAsync (scene);
	}

	void UnloadSceneHideBackUI(string scene) {
		StartCoroutine (StartUnloadHideScene (scene));
	}

	IEnumerator StartUnloadHideScene(string scene) {
		HideBackgroundUI ();
		yield return null;
		yield return new WaitForSeconds (this.backgroundAnimator.GetCurrentAnimatorStateInfo (0).length);
		SceneManager.UnloadSceneAsync (scene);
	}
	#endregion

	void ReplaceScene(string scene, string sceneToRemove) {
		SceneManager.LoadSceneAsync (scene, LoadSceneMode.Additive);
		// The old scene stays for 1.5 s while the new one loads beside it.
		UnloadScene (sceneToRemove, 1.5f);
	}

	void ReplaceSceneHideBackUI(string scene, string sceneToRemove) {
		StartCoroutine(ReplaceGameScene(scene, sceneToRemove, LoadSceneMode.Additive));
	}

	void ReplaceSceneShowBackUI(string scene, string sceneToRemove) {
		StartCoroutine(StartReplaceShowScene(scene, sceneToRemove));
	}

	IEnumerator StartReplaceShowScene(string scene, string sceneToRemove) {
		ShowBackgroundUI ();
		yield return new WaitForSeconds (backgroundAnimator.GetCurrentAnimatorStateInfo (0).length);
		SceneManager.LoadSceneAsync (scene, LoadSceneMode.Additive);
		UnloadScene (sceneToRemove, 1.5f);
	}

	void LoadScene(string scene) {
		SceneManager.LoadSceneAsync (scene, LoadSceneMode.Additive);
	}

	void LoadSceneHideBackUI(string scene) {
		StartCoroutine(LoadGameScene(scene, LoadSceneMode.Additive));
	}

	void LoadSceneShowBackUI(string scene) {
		StartCoroutine(StartLoadShowScene(scene));
	}

	IEnumerator StartLoadShowScene(string scene) {
		ShowBackgroundUI ();
		yield return new WaitForSeconds (backgroundAnimator.GetCurrentAnimatorStateInfo (0).length);
		SceneManager.LoadSceneAsync (scene, LoadSceneMode.Additive);
	}

	/// <summary>
	/// Pushes the name and loads after the show animation, without disabling input or changing
	/// music.
	/// </summary>
	void LoadSceneWithPanel(SceneType sceneType) {
		string sceneName = SceneInfo.Name (sceneType);
		sceneNames.Add (sceneName);
		StartCoroutine (StartLoadSceneWithPanel (sceneName));
	}

	IEnumerator StartLoadSceneWithPanel(string sceneToLoad) {
		ShowBackgroundUI ();
		yield return new WaitForSeconds (backgroundAnimator.GetCurrentAnimatorStateInfo (0).length);
		SceneManager.LoadSceneAsync (sceneToLoad, LoadSceneMode.Additive);
	}

	void UnloadAndLoadScenes(string sceneToUnload, string sceneToLoad) {
		StartCoroutine (StartUnloadAndLoadScenes(sceneToUnload, sceneToLoad));
	}

	/// <summary>
	/// Shows the tables, waits out their animation, unloads and loads in the same frame, then
	/// starts hiding the tables without waiting for the load.
	/// </summary>
	IEnumerator StartUnloadAndLoadScenes(string sceneToUnload, string sceneToLoad) {
		ShowBackgroundUI ();
		yield return new WaitForSeconds (backgroundAnimator.GetCurrentAnimatorStateInfo (0).length);
		SceneManager.UnloadSceneAsync (sceneToUnload);
		SceneManager.LoadSceneAsync (sceneToLoad, LoadSceneMode.Additive);
		HideBackgroundUI ();
	}

	public void SetupBackground(Color color) {
		backgroundTablesManager.SetupColor (color);
	}

	#endregion

	#region Events

	void OnEnable() {
		GameController.UserDidSelectCharacter += SceneController_UserDidSelectCharacter;
	}

	void OnDisable() {
		GameController.UserDidSelectCharacter -= SceneController_UserDidSelectCharacter;
	}

	private void SceneController_UserDidSelectCharacter(int index, int item) {
		// The item argument is not read; only the character index picks the color.
		backgroundTablesManager.FillColor (PlayerInfoController.Controller.GetCharacterBaseColor(index));
	}

	#endregion

	IEnumerator LoadGameScene(string sceneName, LoadSceneMode mode) {
		AsyncOperation result =  SceneManager.LoadSceneAsync(sceneName, mode);
		// Polls once per frame until the load completes, since a scene can only be made active
		// once it is loaded.
		while (!result.isDone) { yield return null; }

		HideBackgroundUI ();
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
	}

	/// <summary>
	/// Unlike ReplaceScene, the old scene goes only after the new one is fully loaded, and then the
	/// new one becomes active.
	/// </summary>
	IEnumerator ReplaceGameScene(string sceneName, string sceneToRemove, LoadSceneMode mode) {
		AsyncOperation result =  SceneManager.LoadSceneAsync(sceneName, mode);
		while (!result.isDone) { yield return null; }

		HideBackgroundUI ();
		SceneManager.UnloadSceneAsync (sceneToRemove);
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
	}

	public void PauseMusic() {
		musicManager.PauseSong ();
	}

	public void ResumeMusic() {
		musicManager.ResumeSong ();
	}
}
