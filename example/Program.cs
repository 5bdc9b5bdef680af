/*
 * Drives the game from typed commands. Main registers the scenes, asks for the menu and runs one
 * frame, whose end builds and wakes the menu before the first command is read. Each later line is
 * split on spaces and dispatched by Run, which advances frames, queues input that scripts see from
 * the next frame, calls a script method as a UI event would, reseeds the random source or prints
 * object state. Unknown and malformed lines are reported, and reading goes on until input ends or
 * the game quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part. It registers the scenes, loads the menu, then turns typed lines
/// into frames and input until the input ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set from Application.quitting and checked by both the read loop and wait, so a quit in the
    /// middle of a wait runs no more frames.
    /// </summary>
    static bool _quit;

    public static void Main()
    {
        Application.quitting += () => _quit = true;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        string line;
        while (!_quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing argument surfaces as IndexOutOfRangeException, a bad number as
            // FormatException and an unknown key name as ArgumentException; each is reported as
            // malformed and the loop continues.
            try
            {
                if (words.Length > 0 && !Run(words))
                {
                    Console.WriteLine("Unknown command: " + line);
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException)
            {
                Console.WriteLine("Malformed command: " + line);
            }
        }
    }

    /// <summary>
    /// Invariant culture makes 0.5 parse the same on every machine locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // Seconds become whole frames at the 0.02 step: wait 0.5 runs 25 frames and wait 1
                // runs 50.
                for (int frames = (int)Math.Round(Number(words[1]) / Time.deltaTime); frames > 0 && !_quit; frames--)
                {
                    Engine.Frame();
                }
                break;
            case "key":
                // The key name is matched ignoring case, and GetKeyDown sees the press only during
                // the next frame that runs.
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "axis":
                Input.SetAxis(words[1], Number(words[2]));
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "press":
            case "release":
                // press sets held and release clears it, both from the next frame on, so press
                // followed by wait gives exactly one frame where GetMouseButtonDown is true.
                Input.SetMouseButton(words[0] == "press");
                break;
            case "ui":
                Ui(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(words[1]));
                break;
            case "dump":
                Dump(words.Length > 1 ? words[1] : "");
                break;
            case "gizmos":
                // Lets the Gizmos calls in scripts print their shapes.
                Engine.Broadcast("OnDrawGizmos");
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>What the UI event system does for a wired button or pointer event.</summary>
    static void Ui(string objectName, string method, string[] args)
    {
        GameObject target = GameObject.Find(objectName);
        // Takes the first MonoBehaviour whose type has a public method of that name; GetMethod
        // without binding flags does not see private methods.
        MonoBehaviour script = target?._components.OfType<MonoBehaviour>().FirstOrDefault(s => s.GetType().GetMethod(method) != null);
        if (script == null)
        {
            Console.WriteLine($"No active {objectName} with a script that has {method}");
            return;
        }
        ParameterInfo[] parameters = script.GetType().GetMethod(method).GetParameters();
        // Each word after the method name is converted to its parameter's type in invariant
        // culture; too few words throw IndexOutOfRangeException and are reported as malformed,
        // while extra words are ignored.
        Engine.Send(script, method, parameters.Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    static void Dump(string prefix)
    {
        foreach (GameObject gameObject in Engine.Objects().Where(g => g.activeInHierarchy && g.name.StartsWith(prefix)))
        {
            Quaternion rotation = gameObject.transform.rotation;
            // The z angle is read back as 2·atan2(z, w) in degrees: Euler(0, 0, 90) has z = w ≈
            // 0.707, so 2·45 gives 90.0; this holds only for rotations about z.
            Console.WriteLine($"{gameObject.name} at {gameObject.transform.position} turned {2 * Math.Atan2(rotation.z, rotation.w) * 180 / Math.PI:F1}");
            foreach (Component component in gameObject._components.Where(c => !(c is Transform)))
            {
                List<string> state = new List<string>();
                // Climbs from the actual type to just below Component, adding each level's own
                // fields, so private fields of base scripts are listed and Component's are not.
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    state.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Select(f => f.Name + "=" + Show(f.GetValue(component))));
                }
                Console.WriteLine($"  {component.GetType().Name}: {string.Join(", ", state)}");
            }
        }
    }

    /// <summary>
    /// Case order matters: strings and dictionaries are also IEnumerable, so they are matched
    /// first. A Unity object whose bool test is false, as for a destroyed one, prints missing, and
    /// a dictionary of more than 8 entries prints only its count.
    /// </summary>
    static string Show(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object obj:
                return obj ? obj.name : "missing";
            case string text:
                return text;
            case IDictionary dictionary:
                return dictionary.Count > 8 ? dictionary.Count + " entries" : "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => k + ": " + Show(dictionary[k]))) + "}";
            case IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(Show)) + "]";
            case IFormattable number:
                return number.ToString(null, CultureInfo.InvariantCulture);
            default:
                return value.ToString();
        }
    }
}
