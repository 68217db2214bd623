using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh install: its own save folder, the scenes as the start builds them, the menu loaded.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory().FullName);
        Application.platform = RuntimePlatform.Android;
        Scenes.Register();
        Restart();
    }

    /// <summary>Ends the run and starts the program again on the same save folder.</summary>
    protected static void Restart()
    {
        Engine.Quit();
        DOTween.KillAll();
        SceneManager.LoadScene(0);
        Engine.Run(0.1f);
    }

    /// <summary>Typed commands, as the start reads them; returns what they printed.</summary>
    protected static string Run(params string[] lines)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in lines)
            {
                Program.Command(line.Split(' '));
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }
    protected static string Text(string name)
    {
        return Find(name).GetComponent<TextMeshProUGUI>().text;
    }
    protected static DataFile Data => Service.instance.data;

    /// <summary>Loads a game scene from the menu, as the mode button and the play button do.</summary>
    protected static void Play(int scene)
    {
        Run("click MenuController SetSceneToLoad " + scene, "click MenuController StartGame", "wait 0.5");
    }
    protected const string Throw = "drag 300 500 500 200";

    public void Dispose()
    {
        Engine.Quit();
    }
}
