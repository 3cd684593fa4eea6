using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game on the stand-in engine: builds the boot scene, runs two seconds of frames and
/// prints what the game did. An optional argument names the data folder.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            Host.DataPath = Path.GetFullPath(args[0]);
        }

        string firstScene = null;
        SceneManager.sceneLoaded += (scene, mode) => {
            if (firstScene == null && scene.name != Boot.SceneName)
            {
                firstScene = scene.name;
            }
        };

        Boot.Build();
        Host.Run(2f);

        MusicManager music = SceneController.Controller.musicManager;
        string song = music.audioSource != null && music.audioSource.AudioSource.isPlaying ? music.audioSource.AudioSource.clip.name : "none";
        Console.WriteLine("First scene: " + (firstScene ?? "none"));
        Console.WriteLine("Song: " + song);
        Console.WriteLine("Target frame rate: " + Application.targetFrameRate);
        Console.WriteLine("Player data: " + Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
    }
}
