using UnityEngine;

/// <summary>
/// The one hidden object that lives across scene loads so work can be handed to the main thread.
/// </summary>
public class UnityThread : MonoBehaviour
{
    private static UnityThread instance = null;

    public static void initUnityThread(bool visible = false)
    {
        if (instance != null)
        {
            return;
        }

        GameObject threadObject = new GameObject("MainThreadExecuter");
        instance = threadObject.AddComponent<UnityThread>();
        DontDestroyOnLoad(threadObject);
    }
}
