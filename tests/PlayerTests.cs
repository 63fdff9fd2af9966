using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine state and the scripts' statics are global, as in Unity.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests
{
    /// <summary>
    /// The least of a stage that PlayerCtrl runs in: the rig, the player with its probes, the
    /// Sphere, the touch controls and one ground block half a unit under the player.
    /// </summary>
    static void BuildScene()
    {
        Joystick joystick = new GameObject("FixedJoystick").AddComponent<Joystick>();
        new GameObject("JumpButton").AddComponent<JoyButton>();
        new GameObject("CamRotation").AddComponent<CamCtrl>().camJoystick = joystick;

        GameObject player = new GameObject("Player") { tag = "PLAYER" };
        player.transform.position = new Vector3(0f, 1.5f, -49.5f);
        player.AddComponent<PlayerCtrl>().joystick = joystick;
        player.AddComponent<PlayerController>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<MeshRenderer>();
        Child(player, "GroundDetector", new Vector3(0f, -0.5f, 0f)).gameObject.AddComponent<GroundDetector>();
        Child(player, "DiagonalCollider", Vector3.zero).gameObject.AddComponent<DiagonalCollider>();

        GameObject sphere = new GameObject("Sphere");
        sphere.AddComponent<SphereCtrl>();
        sphere.AddComponent<MeshRenderer>();

        GameObject block = new GameObject("Block") { tag = "GROUND" };
        block.transform.position = new Vector3(0f, 0f, -49.5f);
        block.AddComponent<AlignBlockCollider>();
        Child(block, "X", Vector3.zero, 8);
        Child(block, "Y", Vector3.zero, 8);
        Child(block, "Z", Vector3.zero, 8);
    }

    static BoxCollider Child(GameObject parent, string name, Vector3 localPosition, int layer = 0)
    {
        GameObject child = new GameObject(name) { layer = layer };
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        BoxCollider collider = child.AddComponent<BoxCollider>();
        collider.isTrigger = layer == 0;
        return collider;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(1f / 60f);
    }

    [Fact]
    public void PlayerFallsOntoTheGroundAndStays()
    {
        SceneManager.Register(100, BuildScene);
        SceneManager.LoadScene(100);
        Transform player = GameObject.Find("Player").transform;

        Frames(60);
        float landed = player.position.y;
        Frames(60);

        Assert.InRange(landed, 1f, 1.05f);
        Assert.Equal(landed, player.position.y);
        Assert.True(player.GetComponent<PlayerController>().collisions.below);
        Assert.True(player.GetComponent<PlayerCtrl>().isActive);
    }
}
