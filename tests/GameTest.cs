using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start does: a fresh engine with the real scenes, frames and input. What
/// the game printed (the Wwise stand-in's sounds among it) is kept for the asserts.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Output);
        Engine.Reset();
        Scenes.Register();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose() => Console.SetOut(_console);

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static void Wait(float seconds)
    {
        for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--)
        {
            Engine.Frame();
        }
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

    static FieldInfo Field(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    protected static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    protected int Printed(string text) => Regex.Matches(Output.ToString(), Regex.Escape(text)).Count;
}
