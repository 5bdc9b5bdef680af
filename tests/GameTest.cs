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

    /// <summary>The dungeon, generated, with the player facing up.</summary>
    protected static PlayerController StartDungeon()
    {
        Input.mousePosition = new Vector3(400, 600, 0);
        Load("DungeonScene");
        Wait(0.2f);
        return Find<PlayerController>("Player");
    }

    /// <summary>Hands the player a weapon as SlotManager does.</summary>
    protected static void Give(PlayerController player, int weapon)
    {
        player._whichweapon = weapon;
        player.ChangeWeapon();
    }

    /// <summary>Mouse button 0 down for one frame, then up for one.</summary>
    protected static void Click()
    {
        Input.SetMouseButton(true);
        Engine.Frame();
        Input.SetMouseButton(false);
        Engine.Frame();
    }

    /// <summary>Puts an enemy at a place; speed 0 keeps it there.</summary>
    protected static Enemy Place(string name, float x, float y, float speed = 2)
    {
        GameObject enemy = GameObject.Find(name);
        enemy.transform.position = new Vector3(x, y, 0);
        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = speed;
        return enemy.GetComponent<Enemy>();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

    static FieldInfo Field(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    protected static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    protected int Printed(string text) => Regex.Matches(Output.ToString(), Regex.Escape(text)).Count;
}
