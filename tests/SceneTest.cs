using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes through the engine stand-in, as on a first run, and acts as the
/// player or the engine would.
/// </summary>
public abstract class SceneTest
{
    static SceneTest() => Scenes.Register();

    /// <summary>Loads the scene with fresh prefs and statics, then runs its first frame.</summary>
    protected static void Load(string scene, int level = 0)
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = AudioListener.volume = 1;
        Input.keys.Clear();
        Input.buttons.Clear();
        Application.platform = RuntimePlatform.Android;
        Application.quit = false;
        LevelSelcectionScript.selectedLevelNumber = level;
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    protected static GameObject Find(string name) => Engine.Find(name);

    protected static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();

    protected static bool Shown(string name) => Engine.Find(name).activeInHierarchy;

    /// <summary>What the game printed while it ran.</summary>
    protected static string Output(Action run)
    {
        var console = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return text.ToString();
    }

    protected static void Until(Func<bool> done)
    {
        for (int i = 0; i < 5000 && !done(); i++)
            Engine.Frame();
        Assert.True(done());
    }
}
