// The host's part: starts the Rooster server stand-in, loads MainGameScene, then runs one command a line
// from standard input and prints the screen after each.
using System;
using System.Linq;
using Rooster;
using UnityEngine;
using Object = UnityEngine.Object;

// The optional first argument picks the starting level before the scene is built; PlayerPrefs is
// held in memory here, so the value lasts only for this run.
if (args.Length > 0) GameSharePref.SetCurrentLevel(int.Parse(args[0]));
// host must be set before MainGameScene.Start, because Build reads it.
MainGameScene.host = RoosterServer.Start();
MainGameScene.Start();
Print();
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    Console.WriteLine("> " + line);
    try
    {
        if (words[0] == "wait")
        {
            MainGameScene.Wait(float.Parse(words[1]));
        }
        else if (words[0] == "press" || words[0] == "release")
        {
            // Buttons are matched by GameObject name, as in "press buttonLeft". A press fires
            // ButtonDownEvent once, and ButtonAutoFireEvent then fires on every Update until the
            // matching release.
            var button = Object.FindObjectsOfType<tk2dButton>().FirstOrDefault(b => b.gameObject.name == words[1]);
            if (button == null) Console.WriteLine("no button " + words[1] + " in the scene");
            else if (words[0] == "press") button.Press();
            else button.Release();
        }
        else
        {
            // Any other command has the form Type.Method followed by its arguments, such as
            // "PlayerController.PutBomb". Each argument is converted to its parameter's type;
            // supplying too few words throws, and that is caught below.
            var parts = words[0].Split('.');
            var type = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]);
            var target = type == null ? null : Object.FindObjectOfType(type);
            var method = parts.Length == 2 ? target?.GetType().GetMethod(parts[1]) : null;
            if (method == null) Console.WriteLine("nothing in the scene answers " + words[0]);
            else method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray());
        }
    }
    catch (Exception e)
    {
        // Reflection wraps a method's exception in TargetInvocationException, so the inner
        // exception is printed to show the script's own message.
        Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
    }
    // Each command is followed by one frame, so Start, Update and coroutines can react before the
    // screen is printed; a LoadLevel requested by the command is applied at the end of this frame.
    Application.Frame();
    Print();
}

static void Print()
{
    Console.WriteLine($"  scene {Application.loadedLevelName}, Time.timeScale {Time.timeScale}");
    // A scene name that has no builder loads with no objects at all.
    if (!Application.scenes.ContainsKey(Application.loadedLevelName))
    {
        Console.WriteLine("  (an empty scene: its scripts are not part of this project)");
        return;
    }
    foreach (var label in Object.FindObjectsOfType<MonoBehaviour>())
        if (label.GetType().GetField("text")?.GetValue(label) is string text) Console.WriteLine($"  {label.gameObject.name}: {text}");
    // The sprites that move or come and go: the player, bombs and explosions.
    foreach (var sprite in Object.FindObjectsOfType<tk2dSpriteAnimator>())
        Console.WriteLine($"  {sprite.gameObject.name} at ({sprite.transform.position.x:0.##}, {sprite.transform.position.y:0.##})");
    // A panel counts as shown only when it sits exactly at the origin, which is where Show moves
    // it.
    var panels = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is PauseManager or PopupWin or PopupLose or RoosterPopupUpdate && b.transform.position == Vector3.zero);
    Console.WriteLine($"  panels at Vector3.zero: {string.Join(", ", panels.Select(b => b.gameObject.name).DefaultIfEmpty("none"))}");
    // Comparing with true makes a missing GameManager print as inactive rather than throw.
    Console.WriteLine($"  UiRoot {(GameManager.Instance?.UiRoot.activeSelf == true ? "active" : "inactive")}");
}
