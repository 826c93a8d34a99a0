/*
 * The host's part for the first scene, as Unity would do it: makes Loading the active scene,
 * creates its root object (LoadingScene with its two title objects, blank placeholders) and runs
 * frames until the scene changes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRPlayer.MedaiPlayer;
using VRPlayer.Scenes;

public static class Program
{
    public static int Main()
    {
        SceneManager.LoadScene("Loading");
        Host.RunFrames();

        var root = new GameObject("LoadingScene");
        root.SetActive(false);
        var title = new GameObject("Title");
        title.transform.SetParent(root.transform);
        var chinaTitle = new GameObject("China Title");
        chinaTitle.transform.SetParent(root.transform);
        LoadingScene scene = root.AddComponent<LoadingScene>();
        scene.moonplayerTitle = title;
        scene.moonplayerChinaTitle = chinaTitle;
        root.SetActive(true);
        Console.WriteLine("Title shown: " + (title.activeSelf ? title.name : chinaTitle.name));

        for (int frame = 0; frame < 600 && SceneManager.GetActiveScene().name == "Loading"; frame++)
        {
            Host.RunFrames();
        }
        VideoSourceManager manager = VideoSourceManager.Instance;
        Console.WriteLine("Browse style: " + manager.VideoBrowseStyle + "; data services: " + string.Join(", ",
            Array.ConvertAll(manager.GetComponents<MonoBehaviour>(), c => c.GetType().Name)));
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00") + " s");
        return SceneManager.GetActiveScene().name == "MainMenu" ? 0 : 1;
    }
}
