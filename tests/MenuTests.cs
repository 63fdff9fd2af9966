/*
 * Checks the settings saves in a fresh temporary save folder, the touch controls driven by pointer
 * events, and the pause, escape, title and screen behaviour. Save tests reset a static before
 * reloading, so a passing assertion can only come from the file.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game;

/// <summary>The saves, the touch controls, the buttons and the screen.</summary>
public class MenuTests
{
    [Fact]
    public void MuteTogglesTheAudioAndIsReadOnTheNextLoad()
    {
        Launch();
        // On an empty save folder, loading the title writes AudioInfo.dat with Mute false.
        Load(0);
        AudioSave audio = Get<AudioSave>("AudioSave");
        Assert.True(audio.Audio.activeSelf);
        Assert.Contains("\"Mute\":false", File.ReadAllText(SaveFile("AudioInfo.dat")));

        audio.AudioMute();
        Assert.False(audio.Audio.activeSelf);
        Assert.True(AudioSave.Mute);
        Assert.Contains("\"Mute\":true", File.ReadAllText(SaveFile("AudioInfo.dat")));

        // Clearing the static first proves that the reload reads true back from the file.
        AudioSave.Mute = false;
        Load(0);
        Assert.True(AudioSave.Mute);
        Assert.False(Get<AudioSave>("AudioSave").Audio.activeSelf);

        // An empty file loads as unmuted and is written back with Mute false.
        File.WriteAllText(SaveFile("AudioInfo.dat"), "");
        Load(0);
        Assert.False(AudioSave.Mute);
        Assert.Contains("\"Mute\":false", File.ReadAllText(SaveFile("AudioInfo.dat")));
    }

    [Fact]
    public void TheSavedJoystickIsTheOneThePlayerReads()
    {
        Stage();
        Assert.Same(Get<Joystick>("FixedJoystick"), Player.joystick);
        Assert.False(Find("FloatingJoystick").activeSelf);

        Get<JoystickSave>("JoystickSave").JoystickChange();
        Assert.Same(Get<Joystick>("FloatingJoystick"), Player.joystick);
        Assert.True(Find("FloatingJoystick").activeSelf);
        Assert.False(Find("FixedJoystick").activeSelf);
        Assert.Contains("\"JoystickRock\":false", File.ReadAllText(SaveFile("JoyStickInfo.dat")));

        // Resetting the static before reloading stage 0 shows that the floating joystick is chosen
        // from JoyStickInfo.dat.
        JoystickSave.JoystickRock = true;
        Load(1);
        Assert.Same(Get<Joystick>("FloatingJoystick"), Player.joystick);
    }

    [Fact]
    public void TheJoystickMovesAndTheJumpButtonJumps()
    {
        Stage();
        GameObject joystick = Find("FixedJoystick");
        // A press at (250, 200), dragged 50 pixels right and held for 20 frames, moves the player
        // past x 0.5.
        ExecuteEvents.Pointer(joystick, "down", new Vector2(250f, 200f));
        ExecuteEvents.Pointer(joystick, "drag", new Vector2(300f, 200f));
        Frames(20);
        ExecuteEvents.Pointer(joystick, "up", new Vector2(300f, 200f));
        Assert.True(Player.transform.position.x > 0.5f);

        ExecuteEvents.Pointer(Find("JumpButton"), "down", Vector2.zero);
        Frames(20);
        ExecuteEvents.Pointer(Find("JumpButton"), "up", Vector2.zero);
        Assert.True(Player.transform.position.y > 3f);
    }

    [Fact]
    public void TheTitleShowsTheStagesUpToTheSavedClearCount()
    {
        Launch();
        // With a saved clearCount of 1, the title shows Stage0 and Stage1 but not Stage2.
        File.WriteAllText(SaveFile("ClearInfo.dat"), "{\"clearCount\":1}");
        Load(0);

        Assert.True(Find("Stage0").activeSelf);
        Assert.True(Find("Stage1").activeSelf);
        Assert.False(Find("Stage2").activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndRestartResumesIt()
    {
        Stage();
        BOTTON pause = Get<BOTTON>("Pause");
        Place(-4f, 1f);
        Frames(1);
        // While paused, the held key moves nothing, and Fragile survives 120 frames although it
        // otherwise breaks within 65 frames of contact.
        pause.pause();
        Hold(KeyCode.LeftArrow, 120);
        Assert.Equal(-4f, Player.transform.position.x);
        Assert.NotNull(GameObject.Find("Fragile"));

        // After restart, Fragile breaks within 60 frames and walking works again.
        pause.restart();
        Frames(60);
        Assert.Null(GameObject.Find("Fragile"));
        Hold(KeyCode.LeftArrow, 10);
        Assert.True(Player.transform.position.x < -4f);
    }

    [Fact]
    public void EscapeQuitsOrShowsThePanelAndTheSixthEasterEggShowsIt()
    {
        Stage();
        // In a stage, Escape hides the controls and shows the Paused panel without requesting
        // quit; on the title, further down, it quits.
        Hold(KeyCode.Escape, 1);
        Assert.False(Find("Control_UI").activeSelf);
        Assert.True(Find("Paused").activeSelf);
        Assert.False(Application.quitRequested);

        Launch();
        Load(0);
        BOTTON menu = Get<BOTTON>("Menu");
        // Five calls leave the title up; only the sixth swaps it for Secret.
        for (int i = 0; i < 5; i++) menu.EasterEgg();
        Assert.True(Find("Title").activeSelf);
        menu.EasterEgg();
        Assert.False(Find("Title").activeSelf);
        Assert.True(Find("Secret").activeSelf);

        Hold(KeyCode.Escape, 1);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheCanvasSetsA16By9ScreenThatNeverSleeps()
    {
        Launch();
        Load(0);
        // Integer division: a width of 1920 expects a height of 1080.
        Assert.Equal(Screen.width * 9 / 16, Screen.height);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }
}
