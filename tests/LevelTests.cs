/*
 * Drives stage 0 through the shared Game helpers. Each test starts from a fresh launch because
 * scene objects and the scripts' statics persist between tests. Time advances only in fixed 1/60 s
 * frames, so frame counts stand for durations: 60 frames is one second. Most tests place or walk
 * the player, step frames, then read the names, textures, colliders and statics that the stage
 * scripts leave behind. The last test calls ViewTriggerProperties directly to tabulate its states.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>Stage 0's objects: objectives, the view trigger, the fragile block and the alignment at load.</summary>
public class LevelTests
{
    [Fact]
    public void CollectingBothObjectivesClearsTheStage()
    {
        Stage();
        // This front-face spot overlaps ObjectiveA, so one frame is enough for the pickup: the
        // counter drops to 1 and GameObject.Find, which skips inactive and destroyed objects, no
        // longer returns it.
        Place(-2f, 1f);
        Frames(1);
        Assert.Equal("1 Remaining", Get<Text>("ObjectiveCounter").text);
        Assert.Null(GameObject.Find("ObjectiveA"));
        Assert.False(GameManager.stageClear);

        // A one-frame tap starts the jump toward the remaining objective, and the loop allows up
        // to 60 frames for the clear before checking the counter, the removed touch controls, the
        // hidden objective and the saved clearCount of 1.
        Hold(KeyCode.Space, 1);
        for (int i = 0; i < 60 && !GameManager.stageClear; i++) Frames(1);
        Assert.True(GameManager.stageClear);
        Assert.Equal("0 Remaining", Get<Text>("ObjectiveCounter").text);
        Assert.Null(GameObject.Find("Control_UI"));
        Assert.False(Get<Renderer>("ObjectiveB").enabled);
        Assert.Contains("\"clearCount\":1", File.ReadAllText(SaveFile("ClearInfo.dat")));
        Assert.Equal(1, ClearSave.clearCount);
        // The clear screen is delayed: ObjectiveB still stands with ClearUI off 36 frames after
        // the clear, and ClearUI is on by 42 frames.
        Frames(36);
        Assert.NotNull(GameObject.Find("ObjectiveB"));
        Assert.False(Find("ClearUI").activeSelf);
        Frames(6);
        Assert.True(Find("ClearUI").activeSelf);
        // The player falls back through the hidden last objective, which counts only once.
        Frames(90);
        // A count of 0 rather than -1 shows that passing through the hidden objective again
        // subtracts nothing.
        Assert.True(Player.isGrounded);
        Assert.Equal("0 Remaining", Get<Text>("ObjectiveCounter").text);
        Assert.Equal(0, GameManager.currentObjectiveCount);
    }

    [Fact]
    public void TheUpwardViewTriggerTakesThePlayerToTheTopFace()
    {
        Stage();
        // A distinct top-down speed makes it visible below that the turn copies MoveSpeed_TopDown
        // into MoveSpeed.
        Player.MoveSpeed_TopDown = 7f;
        TouchViewTrigger();
        Assert.Equal(CamCtrl.ViewPosition.up, CamCtrl.currentViewPosition);
        Assert.Equal(CamCtrl.ViewPosition.front, CamCtrl.previousViewPosition);
        Assert.Equal("Up", Get<RawImage>("ViewUI").texture.name);
        Assert.False(Player.isActive);
        Assert.False(Get<GroundDetector>("GroundDetector").detectionActive);

        // The rotation ends within 65 frames, but the player is placed on the top face at height
        // 50.5 above x -6, and reactivated, only after a second 65-frame wait.
        Frames(65);
        Assert.False(CamCtrl.isRotating);
        Assert.Equal(7f, Player.MoveSpeed);
        Assert.Equal("Up_Inactive", Texture("Sign").name);
        Assert.Equal("Gravity_Unavailable", Texture("GravityTrigger").name);
        Frames(65);
        Assert.Equal(new Vector3(-6f, 50.5f, 0f), Player.transform.position);
        Assert.True(Player.isActive);
        Assert.True(Get<GroundDetector>("GroundDetector").detectionActive);

        // No jump from above; Up walks along +z.
        Hold(KeyCode.Space, 10);
        Assert.Equal(50.5f, Player.transform.position.y, 3);
        Hold(KeyCode.UpArrow, 20);
        Assert.True(Player.transform.position.z > 0.5f);
        Assert.True(Player.isActive);
    }

    [Fact]
    public void ABlockAboveTheLandingSpotKillsThePlayerInsteadOfTheTurn()
    {
        Stage();
        // Moving Hidden high above x -6 puts a block over the spot where the top-face test lands
        // the player; 140 frames covers both 65-frame waits.
        Find("Hidden").transform.position = new Vector3(-6f, 20f, 0f);
        TouchViewTrigger();
        Frames(140);

        Assert.False(Player.isActive);
        Assert.Equal(1f, Player.transform.position.y, 3);
        Assert.NotNull(GameObject.Find("DeathParticle(Clone)"));
    }

    [Fact]
    public void TheFragileBlockBreaksAfterItsLifeTimeAndRevealsTheBlockBehind()
    {
        Stage();
        // Standing on Fragile, which the ground detector lists, starts its countdown: the block
        // survives 50 frames but is gone by 65.
        Place(-4f, 1f);
        Frames(50);
        Assert.NotNull(GameObject.Find("Fragile"));
        Assert.Contains(Find("Fragile").transform, Get<GroundDetector>("GroundDetector").currentCollidingBlocks);

        Frames(15);
        Assert.Null(GameObject.Find("Fragile"));
        Assert.NotNull(GameObject.Find("BreakParticle(Clone)"));
        Assert.DoesNotContain(Get<GroundDetector>("GroundDetector").currentCollidingBlocks, block => block.name == "Fragile");
        // With Fragile gone, Hidden counts as visible from the front, and its z line, 50 long and
        // centred at -25, spans local z -50 to 0. After 30 more frames the player rests at height
        // 1 on that block.
        Assert.True(Get<MapObjectProperties>("Hidden").IsVisible((int)CamCtrl.ViewPosition.front));
        BoxCollider line = Find("Hidden").transform.GetChild(2).GetComponent<BoxCollider>();
        Assert.Equal(new Vector3(1f, 1f, 50f), line.size);
        Assert.Equal(new Vector3(0f, 0f, -25f), line.center);
        Frames(30);
        Assert.Equal(1f, Player.transform.position.y, 2);
    }

    /// <summary>
    /// Relies on the children's order in the scene, since it picks by index.
    /// </summary>
    static Transform Child(string name, int index) => Find(name).transform.GetChild(index);

    [Fact]
    public void TheLineCollidersAreAlignedAtLoad()
    {
        Stage();
        // The children act as axis lines through each block, placed with one coordinate zeroed:
        // Wall's first child keeps only y and its second only x.
        Assert.Equal(new Vector3(0f, 1f, 0f), Child("Wall", 0).position);
        Assert.Equal(new Vector3(3f, 0f, 0f), Child("Wall", 1).position);
        Assert.Equal(new Vector3(-4f, 0f, 0f), Child("Hidden", 2).position);

        BoxCollider objectiveY = Child("ObjectiveB", 1).GetComponent<BoxCollider>();
        Assert.Equal(new Vector3(0f, 4f, 0f), Child("ObjectiveB", 0).position);
        Assert.Equal(new Vector3(125f, 1f, 1f), Child("ObjectiveB", 0).GetComponent<BoxCollider>().size);
        Assert.Equal(new Vector3(-2f, 0f, 0f), Child("ObjectiveB", 1).position);
        // ObjectiveB's y line is shorter than its 125-long x and z lines: it is 63.5 long and
        // centred at 31.25, so it spans local y -0.5 to 63.
        Assert.Equal(new Vector3(1f, 63.5f, 1f), objectiveY.size);
        Assert.Equal(new Vector3(0f, 31.25f, 0f), objectiveY.center);
        Assert.Equal(new Vector3(1f, 1f, 125f), Child("ObjectiveB", 2).GetComponent<BoxCollider>().size);

        Assert.Equal(0f, Child("Spine", 0).position.x);
        Assert.Equal(0f, Child("Spine", 3).position.x);

        Assert.Equal(new Vector3(0f, 4f, 0f), Child("GravityTrigger", 0).position);
        Assert.Equal(new Vector3(-4f, 0f, 0f), Child("GravityTrigger", 1).position);
        Assert.Equal(new Vector3(1f, 125f, 1f), Child("GravityTrigger", 1).GetComponent<BoxCollider>().size);
        Assert.Equal(new Vector3(1f, 1f, 125f), Child("GravityTrigger", 2).GetComponent<BoxCollider>().size);
        Assert.Equal("Gravity_Available", Texture("GravityTrigger").name);

        Assert.Equal(Vector3.zero, Child("ViewTrigger", 3).position);
    }

    [Fact]
    public void AViewTriggersStateFollowsGravityAndTheView()
    {
        Stage();
        Assert.Equal("Up_Available", Texture("Sign").name);
        // State sets the trigger's tag, the gravity static and the current view, recomputes the
        // trigger, and returns the sign texture name with isActive.
        ViewTriggerProperties trigger = Get<ViewTriggerProperties>("ViewTrigger");
        (string, bool) State(string tag, bool antiGravity, CamCtrl.ViewPosition view)
        {
            trigger.tag = tag;
            CamCtrl.AntiGravity = antiGravity;
            CamCtrl.currentViewPosition = view;
            trigger.SetTriggerState();
            return (Texture("Sign").name, trigger.isActive);
        }

        // An upward trigger works only with normal gravity and a downward one only under reversed
        // gravity, and either works only on the front view. The sign keeps its Up_ texture names
        // for both tags.
        Assert.Equal(("Up_Unavailable", false), State("UPWARDVIEWTRIGGER", true, CamCtrl.ViewPosition.front));
        Assert.Equal(("Up_Available", true), State("UPWARDVIEWTRIGGER", false, CamCtrl.ViewPosition.front));
        Assert.Equal(("Up_Unavailable", false), State("UPWARDVIEWTRIGGER", false, CamCtrl.ViewPosition.down));
        Assert.Equal(("Up_Unavailable", false), State("DOWNWARDVIEWTRIGGER", false, CamCtrl.ViewPosition.front));
        Assert.Equal(("Up_Available", true), State("DOWNWARDVIEWTRIGGER", true, CamCtrl.ViewPosition.front));
        Assert.Equal(("Up_Unavailable", false), State("DOWNWARDVIEWTRIGGER", true, CamCtrl.ViewPosition.up));

        // Once deactivated, the trigger stays inactive and shows Up_Inactive, even in a case that
        // was available before.
        trigger.DeactivateTrigger();
        Assert.Equal(("Up_Inactive", false), State("DOWNWARDVIEWTRIGGER", true, CamCtrl.ViewPosition.front));
    }
}
