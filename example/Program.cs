// The start: plays the Unity engine's part for the scripts in src/, through the stand-in in
// stubs/UnityEngine. It loads the title as Unity does at launch, then reads one command a line from
// standard input: frames of 1/60 s, held keys, touches, button clicks and status reports.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces still give the same words and a blank
            // line gives none.
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                Console.WriteLine("not understood: " + line);
            if (Application.quitRequested)
            {
                Console.WriteLine("quit");
                return;
            }
        }
    }

    static bool Run(string[] words)
    {
        // A blank line counts as understood and does nothing.
        if (words.Length == 0) return true;
        int count;
        switch (words[0])
        {
            // Only build indexes 0 and 1 are accepted; anything else is reported as not
            // understood.
            case "scene" when words.Length == 2 && int.TryParse(words[1], out int index) && index >= 0 && index <= 1:
                SceneManager.LoadScene(index);
                return true;
            case "frames" when words.Length == 2 && int.TryParse(words[1], out count):
                Frames(count);
                return true;
            case "hold" when words.Length == 3 && int.TryParse(words[2], out count):
                // Keys join with '+', so "hold Left+Space 10" holds both keys for ten frames.
                KeyCode[] keys = words[1].Split('+').Select(Key).ToArray();
                // One unknown name rejects the whole command before any key is pressed.
                if (keys.Contains((KeyCode)(-1))) return false;
                foreach (KeyCode key in keys) Input.SetKey(key, true);
                Frames(count);
                // Keys are released after the frames, so none stays held into the next command.
                foreach (KeyCode key in keys) Input.SetKey(key, false);
                return true;
            // GameObject.Find sees only active objects, so a click on an inactive button is not
            // understood.
            case "click" when words.Length == 3 && GameObject.Find(words[1]) is GameObject button:
                return Click(button, words[2]);
            // Coordinates parse with the invariant culture, so "1.5" reads the same under every
            // locale.
            case "touch" when words.Length == 5 && GameObject.Find(words[1]) is GameObject control
                                                && new[] { "down", "drag", "up" }.Contains(words[2])
                                                && float.TryParse(words[3], CultureInfo.InvariantCulture, out float x)
                                                && float.TryParse(words[4], CultureInfo.InvariantCulture, out float y):
                ExecuteEvents.Pointer(control, words[2], new Vector2(x, y));
                return true;
            case "show" when words.Length == 1:
                Status();
                return true;
            case "show" when words.Length == 2:
                // Unlike GameObject.Find, this also finds inactive objects, so hidden ones can be
                // inspected.
                GameObject shown = Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g.name == words[1]);
                if (shown == null) return false;
                Show(shown);
                return true;
        }
        return false;
    }

    static void Frames(int count)
    {
        // Each frame is passed 1/60 s, so "frames 60" is one second, and a quit request ends the
        // run early.
        for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Frame(1f / 60f);
    }

    /// <summary>Left, Right, Up and Down are the arrows; Space and Escape are themselves.</summary>
    static KeyCode Key(string name) =>
        Enum.TryParse(name + "Arrow", out KeyCode key) || (name is "Space" or "Escape" && Enum.TryParse(name, out key)) ? key : (KeyCode)(-1);

    /// <summary>What a UI button's click does: calls that public method on the object's scripts.</summary>
    static bool Click(GameObject button, string method)
    {
        bool found = false;
        foreach (MonoBehaviour script in button.GetComponents<MonoBehaviour>())
        {
            // Only a parameterless public method declared on the script's own class matches; an
            // inherited one does not.
            MethodInfo call = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (call == null) continue;
            // Every script on the object that declares the method is called, not just the first.
            found = true;
            try
            {
                call.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the method is logged, and the remaining scripts still
                // run.
                Debug.LogException(e.InnerException);
            }
        }
        // Returns false, which is reported as not understood, when no script declares the method.
        return found;
    }

    static void Status()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}: view {CamCtrl.currentViewPosition} (previous {CamCtrl.previousViewPosition}), " +
                          $"AntiGravity {CamCtrl.AntiGravity}, isRotating {CamCtrl.isRotating}, timeScale {Time.timeScale}");
        if (GameObject.Find("Player") is GameObject player)
            Console.WriteLine($"Player {player.transform.position}, isActive {player.GetComponent<PlayerCtrl>().isActive}");
        if (GameObject.Find("ObjectiveCounter") is GameObject counter)
            Console.WriteLine($"ObjectiveCounter \"{counter.GetComponent<Text>().text}\", currentObjectiveCount {GameManager.currentObjectiveCount}, stageClear {GameManager.stageClear}");
        Console.WriteLine($"clearCount {ClearSave.clearCount}, Mute {AudioSave.Mute}, JoystickRock {JoystickSave.JoystickRock}, Screen {Screen.width}x{Screen.height}");
    }

    static void Show(GameObject shown)
    {
        Console.WriteLine($"{shown.name}: active {shown.activeInHierarchy}, position {shown.transform.position}");
        foreach (Component component in shown.GetComponents<Component>())
        {
            string held = component switch
            {
                Renderer renderer => $"{component.GetType().Name} enabled {renderer.enabled}, texture {renderer.material.mainTexture?.name ?? "none"}",
                Text text => $"Text \"{text.text}\"",
                RawImage image => $"RawImage texture {image.texture?.name ?? "none"}",
                BoxCollider box => $"BoxCollider center {box.center}, size {box.size}",
                _ => null,
            };
            // Components of any other kind print nothing.
            if (held != null) Console.WriteLine("  " + held);
        }
    }
}
