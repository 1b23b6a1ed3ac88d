using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a freshly loaded scene and plays it with the example's command runner,
/// reading what the player would see and hear.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly CommandRunner runner = new CommandRunner();
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter originalOutput = Console.Out;

    protected GameTest()
    {
        Console.SetOut(output);
        GameScenes.Register();
        PlayerLoop.quitRequested = false;
        Time.timeScale = 1f;
    }

    public void Dispose()
    {
        Console.SetOut(originalOutput);
    }

    protected string Output
    {
        get { return output.ToString(); }
    }

    /// <summary>
    /// Loads the scene; its scripts are awake, and Start runs with the next command's frame.
    /// </summary>
    protected void Load(string sceneName)
    {
        runner.Load(sceneName);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            runner.Execute(command);
        }
    }

    protected static T Get<T>(string name)
    {
        GameObject found = CommandRunner.Find(name);
        Assert.True(found != null, name + " is not active");
        return found.GetComponent<T>();
    }

    protected static bool IsActive(string name)
    {
        return CommandRunner.Find(name) != null;
    }

    protected static string TextOf(string name)
    {
        return Get<TMPro.TMP_Text>(name).text;
    }

    /// <summary>
    /// The commands that set the four ritual parts; a null part is left as it is.
    /// </summary>
    protected static string[] Parts(string item, string name, string symbol, int channel)
    {
        return new[]
        {
            item == null ? "" : "click Slot_" + item,
            item == null ? "" : "click ItemSlot",
            name == null ? "" : "click NameSlot",
            name == null ? "" : "type NameInput " + name,
            name == null ? "" : "click NameConfirmButton",
            symbol == null ? "" : "click SymbolSlot",
            symbol == null ? "" : "click " + symbol + "Button",
            symbol == null ? "" : "click SymbolConfirmButton",
            "slide FrequencySlider " + channel
        };
    }
}
