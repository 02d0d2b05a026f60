/*
 * Resets the game's static state before every test and gives tests helpers to load scenes and look
 * up objects by name. Tests run one at a time because they all share that static state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh, with its save in a new temp folder, and loads a scene of the example.</summary>
public abstract class Scene
{
    protected Scene()
    {
        Application.Quit();
        // A new GUID folder per test keeps one test's save file from reaching the next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Application.platform = RuntimePlatform.LinuxPlayer;
        Input.held.Clear();
        DataHandler.Instance.Data = null;
        ConsoliAds.Instance = new ConsoliAds();
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Time.Frame();
    }

    protected static T Named<T>(string name) => Scenes.named[name].GetComponent<T>();
    protected static bool On(string name) => Scenes.named[name].activeSelf;
    protected static string Text(string name) => Named<UnityEngine.UI.Text>(name).text;
    /// <summary>
    /// Returns the first object whose name matches exactly, or null when none does.
    /// </summary>
    protected static GameObject Find(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
}
