using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine state and the scripts' statics are global, as in Unity.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes as a fresh launch on a device with no saves, and reaches into them.
/// </summary>
static class Game
{
    /// <summary>A new launch: an empty save folder, the statics at their start values, no key held.</summary>
    public static void Launch()
    {
        Scenes.Register();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Application.quitRequested = false;
        Time.timeScale = 1f;
        ClearSave.clearCount = 0;
        AudioSave.Mute = false;
        JoystickSave.JoystickRock = true;
        foreach (KeyCode key in System.Enum.GetValues<KeyCode>()) Input.SetKey(key, false);
    }

    public static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Frames(1);
    }

    /// <summary>A launch straight into stage 0.</summary>
    public static void Stage()
    {
        Launch();
        Load(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(1f / 60f);
    }

    public static void Hold(KeyCode key, int frames)
    {
        Input.SetKey(key, true);
        Frames(frames);
        Input.SetKey(key, false);
    }

    public static string SaveFile(string name) => Path.Combine(Application.persistentDataPath, name);

    public static GameObject Find(string name) =>
        Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).First(g => g.name == name);

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    public static PlayerCtrl Player => Get<PlayerCtrl>("Player");

    /// <summary>Puts the player on a spot of the front face, at x and the height y.</summary>
    public static void Place(float x, float y) => Player.transform.position = new Vector3(x, y, -49.5f);

    public static float Gap(Transform a, Transform b) => (a.position - b.position).magnitude;

    public static Texture Texture(string name) => Get<Renderer>(name).material.mainTexture;

    /// <summary>Walks left from the start onto the view trigger, which turns the view up.</summary>
    public static void TouchViewTrigger()
    {
        Input.SetKey(KeyCode.LeftArrow, true);
        for (int i = 0; i < 200 && !CamCtrl.isRotating; i++) Frames(1);
        Input.SetKey(KeyCode.LeftArrow, false);
        Assert.True(CamCtrl.isRotating);
    }
}
