/*
 * Builds the boot scene in code: Build passes BuildContent to Host.BuildScene, which runs it while
 * the scene is being built and then wakes the new scene's scripts. BuildContent creates the game's
 * controllers as separate root objects. It then wires a SceneController to the music manager,
 * background tables, event system and background animator it uses, and fills the faces manager
 * with generated sprites sized by PlayerData.Info.totalCharacters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the boot scene "LoadingScreen" with the game's own controllers, as the
/// scene holds them. Faces, blinks and items are blank placeholder sprites.
/// </summary>
public static class Boot
{
    public const string SceneName = "LoadingScreen";
    /// <summary>
    /// Used as the clip length of both table states, so GetCurrentAnimatorStateInfo reports 0.5 s
    /// while either of them is the current state.
    /// </summary>
    public const float TablesAnimLength = 0.5f;

    public static void Build()
    {
        Host.BuildScene(SceneName, BuildContent);
    }

    /// <summary>
    /// Each call makes a new root object with the given name and returns the single component added
    /// to it.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static void BuildContent()
    {
        Add<GameController>("GameController");
        Add<PlayerInfoController>("PlayerInfoController");
        Add<StoreController>("StoreController");
        Add<AdsController>("AdsController");
        Add<ScoreController>("ScoreController");

        BackgroundTablesManager tables = Add<BackgroundTablesManager>("BackgroundTables");
        // Six cells, each a child object of the tables holding one Image, so the array is filled
        // before any script wakes.
        tables.cellImages = new Image[6];
        for (int i = 0; i < tables.cellImages.Length; i++)
        {
            GameObject cell = new GameObject("Cell" + i);
            cell.transform.SetParent(tables.transform);
            tables.cellImages[i] = cell.AddComponent<Image>();
        }

        Animator backgroundAnimator = Add<Animator>("Background");
        backgroundAnimator.clipLengths["Tables_Show_Anim"] = TablesAnimLength;
        backgroundAnimator.clipLengths["Tables_Hide_Anim"] = TablesAnimLength;

        GameObject sceneObject = new GameObject("SceneController");
        sceneObject.AddComponent<AudioSource>();
        MusicManager music = sceneObject.AddComponent<MusicManager>();
        music.mainTheme = new AudioClip { name = "MainTheme", length = 120f };
        music.secondMusic = new AudioClip { name = "SecondMusic", length = 90f };
        SceneController scenes = sceneObject.AddComponent<SceneController>();
        // These references are assigned straight after AddComponent, which is in time because the
        // scene's scripts wake only after BuildContent has returned.
        scenes.musicManager = music;
        scenes.backgroundTablesManager = tables;
        scenes.eventSystem = Add<EventSystem>("EventSystem");
        scenes.backgroundAnimator = backgroundAnimator;

        FacesManager faces = Add<FacesManager>("FacesManager");
        // One face sprite and one blink sprite per character, plus a per-character flag that
        // starts false; only the item list has a fixed count of five.
        faces.faces = Blanks("Face", PlayerData.Info.totalCharacters);
        faces.facesBlink = Blanks("FaceBlink", PlayerData.Info.totalCharacters);
        faces.items = Blanks("Item", 5);
        faces.facesChangeColor = new bool[PlayerData.Info.totalCharacters];
    }

    /// <summary>
    /// Returns count new sprites named by prefix and index, for example Blanks("Item", 5) gives
    /// Item0 to Item4; a count of 0 gives an empty array.
    /// </summary>
    static Sprite[] Blanks(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = name + i };
        }
        return sprites;
    }
}
