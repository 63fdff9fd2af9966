/*
 * Exercises the player on stage 0. Each test holds keys, sends pointer events or sets statics and
 * lists directly, then steps 1/60 s frames and reads positions, flags and statics. Tests that
 * involve a death keep the first PlayerCtrl, because the reload brings in a new one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game;

/// <summary>The player on stage 0: moving, jumping, dying, gravity, alignment and what follows it.</summary>
public class PlayerTests
{
    [Fact]
    public void WalkingRightStopsAtTheWall()
    {
        Stage();
        Hold(KeyCode.RightArrow, 30);
        Assert.True(Player.transform.position.x > 1f);

        Input.SetKey(KeyCode.RightArrow, true);
        Frames(60);
        float stopped = Player.transform.position.x;
        // A blocked frame zeroes x, so the next one moves nothing and tests no side.
        bool blocked = false;
        // Two frames are checked so that one of them is a blocked frame that reports the
        // right-side collision.
        for (int i = 0; i < 2; i++)
        {
            Frames(1);
            blocked |= Player.GetComponent<PlayerController>().collisions.right;
        }
        Input.SetKey(KeyCode.RightArrow, false);

        Assert.InRange(stopped, 1.95f, 2f);
        Assert.Equal(stopped, Player.transform.position.x, 3);
        Assert.True(blocked);
    }

    /// <summary>The highest point of a jump whose key is held for the given frames.</summary>
    static float Jump(int heldFrames)
    {
        // The 240 frames (four seconds) cover the whole rise and the landing. Space is released at
        // frame heldFrames, and the result is the highest y seen.
        float top = 0f;
        Input.SetKey(KeyCode.Space, true);
        for (int i = 0; i < 240; i++)
        {
            if (i == heldFrames) Input.SetKey(KeyCode.Space, false);
            Frames(1);
            top = System.Math.Max(top, Player.transform.position.y);
        }
        return top;
    }

    [Fact]
    public void JumpingRisesAndLandsAndHoldingRisesHigher()
    {
        Stage();
        // A tap peaks between 5 and 6.5, and holding for 60 frames peaks more than one unit
        // higher. Both jumps land back at height 1 to 1.02.
        float tapped = Jump(1);
        Assert.InRange(Player.transform.position.y, 1f, 1.02f);
        Assert.True(Player.isGrounded);
        float held = Jump(60);

        Assert.InRange(tapped, 5f, 6.5f);
        Assert.True(held > tapped + 1f);
        Assert.InRange(Player.transform.position.y, 1f, 1.02f);
    }

    [Fact]
    public void FallingBelowTheStageDisablesThePlayerAndReloadsASecondLater()
    {
        Stage();
        // Holding right and Space runs the player off the stage within at most 600 frames.
        PlayerCtrl dead = Player;
        Input.SetKey(KeyCode.RightArrow, true);
        Input.SetKey(KeyCode.Space, true);
        for (int i = 0; i < 600 && dead.isActive; i++) Frames(1);
        Input.SetKey(KeyCode.RightArrow, false);
        Input.SetKey(KeyCode.Space, false);

        Assert.False(dead.isActive);
        Assert.True(dead.transform.position.y < 0f);
        Assert.NotNull(GameObject.Find("DeathParticle(Clone)"));
        Assert.False(dead.GetComponent<MeshRenderer>().enabled);
        Assert.False(Get<MeshRenderer>("Sphere").enabled);
        // The reload comes between 50 and 65 frames after death, with a new player at the start
        // spot (0, 1, -49.5).
        Frames(50);
        Assert.Same(dead, Player);
        Frames(15);
        Assert.NotSame(dead, Player);
        Assert.True(Player.isActive);
        Assert.Equal(new Vector3(0f, 1f, -49.5f), Player.transform.position);
    }

    [Fact]
    public void TheSpineKillsUnlessTheStageIsCleared()
    {
        Stage();
        // From x -7, walking left meets the spine while still above height 0, so this death is not
        // a fall.
        Place(-7f, 1f);
        Hold(KeyCode.LeftArrow, 40);
        Assert.False(Player.isActive);
        Assert.True(Player.transform.position.y > 0f);

        Stage();
        GameManager.stageClear = true;
        Place(-7f, 1f);
        Hold(KeyCode.LeftArrow, 40);
        Assert.True(Player.isActive);
        Assert.Null(GameObject.Find("DeathParticle(Clone)"));
    }

    /// <summary>Jumps from the fragile block into the gravity trigger and rises to rest under the ceiling.</summary>
    static void RiseToTheCeiling()
    {
        // Jumps from Fragile, holding Space until the gravity trigger sets AntiGravity or 60
        // frames pass, then allows 120 frames for the player to settle.
        Place(-4f, 1f);
        Input.SetKey(KeyCode.Space, true);
        for (int i = 0; i < 60 && !CamCtrl.AntiGravity; i++) Frames(1);
        Input.SetKey(KeyCode.Space, false);
        Frames(120);
    }

    [Fact]
    public void TheGravityTriggerReversesGravityAndThePlayerFallsUpToTheCeiling()
    {
        Stage();
        CamCtrl camCtrl = Get<CamCtrl>("CamRotation");
        RiseToTheCeiling();

        // Reversed gravity flips the rig's y offset from 3 to -3 and turns the rig upside down.
        // The used trigger is gone from the scene, the camera's list and the detector, and the
        // player rests grounded at height 7.
        Assert.True(CamCtrl.AntiGravity);
        Assert.Equal(-3f, camCtrl.gravityOffset.y);
        Assert.Equal(-1f, camCtrl.transform.up.y, 3);
        Assert.Null(GameObject.Find("GravityTrigger"));
        Assert.Empty(camCtrl.gravityTriggers);
        Assert.DoesNotContain(Get<GroundDetector>("GroundDetector").currentCollidingBlocks, block => block.name == "GravityTrigger");
        Assert.Equal(7f, Player.transform.position.y, 2);
        Assert.True(Player.isGrounded);
        Assert.True(Player.isActive);
    }

    [Fact]
    public void UnderReversedGravityRisingPastTheHighestBlockKillsAndTheReloadResetsTheStatics()
    {
        Stage();
        // Collecting ObjectiveA first lowers the count to 1, so the return to 2 after the reload
        // shows the statics are reset.
        Place(-2f, 1f);
        Frames(1);
        Assert.Equal(1, GameManager.currentObjectiveCount);
        RiseToTheCeiling();
        PlayerCtrl dead = Player;
        Input.SetKey(KeyCode.RightArrow, true);
        for (int i = 0; i < 120 && dead.isActive; i++) Frames(1);
        Input.SetKey(KeyCode.RightArrow, false);
        Assert.False(dead.isActive);
        Assert.True(dead.transform.position.y > 8f);

        // 65 frames let the reload happen; AntiGravity and the offset return to their normal
        // values.
        Frames(65);
        Assert.Equal(2, GameManager.currentObjectiveCount);
        Assert.False(CamCtrl.AntiGravity);
        Assert.Equal(3f, Get<CamCtrl>("CamRotation").gravityOffset.y);
        Assert.True(Player.isActive);
    }

    /// <summary>Coming onto a face, the player goes one unit above the outermost detected block.</summary>
    [Theory]
    [InlineData(CamCtrl.ViewPosition.front, CamCtrl.ViewPosition.up, -2f, 4f)]
    [InlineData(CamCtrl.ViewPosition.front, CamCtrl.ViewPosition.down, -7f, 0f)]
    [InlineData(CamCtrl.ViewPosition.front, CamCtrl.ViewPosition.right, 3f, 2f)]
    [InlineData(CamCtrl.ViewPosition.front, CamCtrl.ViewPosition.left, -7f, 0f)]
    [InlineData(CamCtrl.ViewPosition.back, CamCtrl.ViewPosition.up, -2f, 4f)]
    [InlineData(CamCtrl.ViewPosition.back, CamCtrl.ViewPosition.down, -7f, 0f)]
    public void AlignPlayerPositionPicksTheOutermostBlockFromThePreviousFace(CamCtrl.ViewPosition view, CamCtrl.ViewPosition previous, float x, float y)
    {
        Stage();
        Transform[] blocks = Object.FindObjectsOfType<MapObjectProperties>().Select(block => block.transform).ToArray();
        Transform At(float bx, float by) => blocks.First(block => block.position.Equals(new Vector3(bx, by, 0f)));
        GroundDetector groundDetector = Get<GroundDetector>("GroundDetector");
        // Only these four blocks stay in the list. From the front, coming from up picks the
        // highest (-2, 4), from right the rightmost (3, 2), and from down or left (-7, 0). From
        // the back, up and down pick the same blocks. The player lands one unit above the pick, at
        // z 0.
        groundDetector.currentCollidingBlocks.Clear();
        groundDetector.currentCollidingBlocks.AddRange(new[] { At(-2f, 1f), At(3f, 2f), At(-7f, 0f), At(-2f, 4f) });
        CamCtrl.currentViewPosition = view;
        CamCtrl.previousViewPosition = previous;

        Player.AlignPlayerPosition();

        Assert.Equal(new Vector3(x, y + 1f, 0f), Player.transform.position);
    }

    [Fact]
    public void TheSphereAndTheMeshFollowThePlayer()
    {
        Stage();
        Transform player = Player.transform, sphere = Find("Sphere").transform, mesh = Find("PlayerMesh").transform;
        Input.SetKey(KeyCode.RightArrow, true);
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            // While walking, the sphere stays within 0.18 of the player and the mesh sits exactly
            // on it every frame.
            Assert.True(Gap(sphere, player) <= 0.18f);
            Assert.Equal(player.position, mesh.position);
        }
        Input.SetKey(KeyCode.RightArrow, false);
        Stage();
        player = Player.transform;
        sphere = Find("Sphere").transform;
        Rigidbody meshBody = Get<Rigidbody>("PlayerMesh");

        TouchViewTrigger();
        // During a turn the clamp is off and the mesh freezes all rotation; 40 frames in, the
        // sphere is more than 0.5 away.
        Assert.False(Get<SphereCtrl>("Sphere").clampFlag);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, meshBody.constraints);
        Frames(40);
        Assert.True(Gap(sphere, player) > 0.5f);
        Frames(120);
        // After the turn the clamp is back, the sphere returns within 0.18, and only y rotation
        // stays frozen.
        Assert.True(Get<SphereCtrl>("Sphere").clampFlag);
        Assert.True(Gap(sphere, player) <= 0.18f);
        Assert.Equal(RigidbodyConstraints.FreezeRotationY, meshBody.constraints);
    }

    [Fact]
    public void TheRigFollowsThePlayerAndTheCameraJoystickLooksAround()
    {
        Stage();
        Transform rig = Find("CamRotation").transform;
        Hold(KeyCode.RightArrow, 20);
        // The rig stays 3 above the player. A press on the camera joystick at (2240, 200) shifts
        // it 5 along x within one frame.
        Assert.Equal(Player.transform.position + new Vector3(0f, 3f, 0f), rig.position);

        ExecuteEvents.Pointer(Find("CamJoystick"), "down", new Vector2(2240f, 200f));
        Frames(1);
        Assert.Equal(Player.transform.position + new Vector3(5f, 3f, 0f), rig.position);
        ExecuteEvents.Pointer(Find("CamJoystick"), "up", new Vector2(2240f, 200f));

        Stage();
        rig = Find("CamRotation").transform;
        TouchViewTrigger();
        Frames(180);
        // After a turn to the top face and 180 frames, the rig sits exactly on the player with no
        // offset.
        Assert.Equal(Player.transform.position, rig.position);
    }

    [Fact]
    public void TheProbesReportGroundContact()
    {
        Stage();
        // With PlayerCtrl off, nothing else sets isGrounded or clears the collision flags.
        Player.enabled = false;
        Player.isGrounded = false;
        // A frame at height 3 clears any ground contact, so the frame at height 1 that sets
        // isGrounded shows the probes set it.
        Place(0f, 3f);
        Frames(1);
        Place(0f, 1f);
        Frames(1);
        Assert.True(Player.isGrounded);

        PlayerController controller = Get<PlayerController>("Player");
        // At 0.4 the player overlaps the stage enough that all six collision flags are set.
        Place(0f, 0.4f);
        Frames(1);
        Assert.True(controller.collisions.left && controller.collisions.right && controller.collisions.front
                    && controller.collisions.back && controller.collisions.above && controller.collisions.below);
    }
}
