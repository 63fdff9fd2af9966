// The game's two scenes, built in code as the engine would load them from the scene files, which
// are not here: build index 0, the title, and build index 1, stage 0. Each holds the objects, names,
// tags, layers, children and inspector values that the scripts look up. Textures and particles are
// blank placeholders with names.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register(0, Title);
        SceneManager.Register(1, Stage0);
        SceneManager.sceneLoaded -= Loaded;
        SceneManager.sceneLoaded += Loaded;
    }

    /// <summary>
    /// The spine's hidden colliders are switched on by hand once the level stands.
    /// </summary>
    static void Loaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 1)
            GameObject.Find("Spine").GetComponent<AlignSpineCollider>().ActivateHiddenCollider(CamCtrl.ViewPosition.front);
    }

    static void Title()
    {
        new GameObject("Canvas").AddComponent<CanvasScale>();
        BOTTON menu = new GameObject("Menu").AddComponent<BOTTON>();
        menu.obj = new GameObject("Title");
        menu.obj2 = Inactive("Secret");
        menu.Escape = 1;
        new GameObject("ClearSave").AddComponent<ClearSave>();
        new GameObject("AudioSave").AddComponent<AudioSave>().Audio = new GameObject("Audio");
        for (int i = 0; i < 3; i++)
        {
            StageButtonActivation button = new GameObject("Stage" + i).AddComponent<StageButtonActivation>();
            button.StageNum = i;
            button.Botton = button.gameObject;
        }
    }

    static void Stage0()
    {
        new GameObject("ObjectiveCounter").AddComponent<Text>();

        // The touch controls stand at screen points.
        GameObject controls = new GameObject("Control_UI");
        JoystickSave joysticks = new GameObject("JoystickSave").AddComponent<JoystickSave>();
        joysticks.FixedJoystick = Control(controls, "FixedJoystick", 200f, 200f);
        joysticks.FixedJoystick.AddComponent<Joystick>();
        joysticks.FloatingJoystick = Control(controls, "FloatingJoystick", 200f, 200f);
        joysticks.FloatingJoystick.AddComponent<Joystick>().floating = true;
        joysticks.CamJoystick = Control(controls, "CamJoystick", 2140f, 200f);
        joysticks.CamJoystick.AddComponent<Joystick>();
        joysticks.JumpButton = Control(controls, "JumpButton", 2140f, 500f);
        joysticks.JumpButton.AddComponent<JoyButton>();
        joysticks.SwitchCam = Control(controls, "SwitchCam", 2140f, 900f);
        new GameObject("AudioSave").AddComponent<AudioSave>().Audio = new GameObject("Audio");
        new GameObject("ClearSave").AddComponent<ClearSave>();
        BOTTON pause = new GameObject("Pause").AddComponent<BOTTON>();
        pause.obj = controls;
        pause.obj2 = Inactive("Paused");
        pause.Escape = 2;

        Texture[] views = Textures("Front", "Back", "Left", "Right", "Up", "Down");
        GameObject viewUI = new GameObject("ViewUI");
        viewUI.AddComponent<RawImage>().texture = views[0];
        viewUI.AddComponent<CurrentViewPositionUI>().viewPositionUI = views;
        new GameObject("CamRotation").AddComponent<CamCtrl>();

        // The player stands on the front face, on a layer that the rays skip.
        GameObject player = new GameObject("Player") { tag = "PLAYER", layer = 9 };
        player.transform.position = new Vector3(0f, 1f, -49.5f);
        PlayerCtrl playerCtrl = player.AddComponent<PlayerCtrl>();
        playerCtrl.MoveSpeed_Side = playerCtrl.MoveSpeed_TopDown = 5f;
        playerCtrl.Acceleration_Side = playerCtrl.Acceleration_TopDown = 20f;
        playerCtrl.InverseAcceleration_Side = playerCtrl.InverseAcceleration_TopDown = 40f;
        playerCtrl.StaticAcceleration_Side = playerCtrl.StaticAcceleration_TopDown = 30f;
        playerCtrl.DeathParticle = new GameObject("DeathParticle");
        player.AddComponent<PlayerController>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<PlayerCollider>();
        player.AddComponent<FallDeath>();
        player.AddComponent<MeshRenderer>();
        // The probes: a thin trigger at the feet, a small trigger inside and a box a little below.
        BoxCollider feet = Box(player, "GroundDetector", "GROUNDDETECTOR", 0, true);
        feet.transform.localPosition = new Vector3(0f, -0.5f, 0f);
        feet.size = new Vector3(0.5f, 0.2f, 0.5f);
        feet.gameObject.AddComponent<GroundDetector>();
        BoxCollider inside = Box(player, "DiagonalCollider", "Untagged", 0, true);
        inside.size = new Vector3(0.5f, 0.5f, 0.5f);
        inside.gameObject.AddComponent<DiagonalCollider>();
        BoxCollider below = Box(player, "JumpCollider", "Untagged", 0, false);
        below.transform.localPosition = new Vector3(0f, -0.2f, 0f);
        below.gameObject.AddComponent<JumpCollider>();

        GameObject mesh = new GameObject("PlayerMesh");
        mesh.AddComponent<PlayerMeshCtrl>();
        mesh.AddComponent<Rigidbody>();
        GameObject sphere = new GameObject("Sphere");
        sphere.transform.position = player.transform.position;
        sphere.AddComponent<SphereCtrl>();
        sphere.AddComponent<MeshRenderer>();

        Level();
    }

    /// <summary>
    /// Stage 0 on the front face, seen along z: a floor at y 0 from x -7 to 2 holding the view
    /// trigger at x -6 and the fragile block at x -4, a wall at x 3, a ceiling at y 8 from x -5 to
    /// -3, the spine in the floor's row at x -8, the objectives at (-2, 1) and (-2, 4) and the
    /// gravity trigger at (-4, 4), under which the reversed player comes to rest at y 7. Behind
    /// the fragile block stands a hidden block, and behind the view trigger the top face's blocks.
    /// </summary>
    static void Level()
    {
        for (int x = -7; x <= 2; x++)
            if (x != -6 && x != -4) Ground("Floor", x, 0f, 0f, true, false);
        Ground("Wall", 3f, 1f, 0f, true, false);
        Ground("Wall", 3f, 2f, 0f, true, false);
        for (int x = -5; x <= -3; x++)
            Ground("Ceiling", x, 8f, 0f, true, false);
        Ground("Hidden", -4f, 0f, 5f, false, false);
        Ground("Top", -6f, 0f, 1f, false, true);
        Ground("Top", -6f, 0f, 2f, false, true);

        GameObject spine = MapObject("Spine", "SPINE", 14, -8f, 0f, 0f);
        spine.AddComponent<AlignSpineCollider>();
        Lines(spine, "SPINE", 0, true, true, false);
        foreach (string group in new[] { "SpineX", "SpineZ" })
        {
            GameObject hidden = new GameObject(group) { tag = "SPINE" };
            hidden.transform.parent = spine.transform;
            hidden.transform.localPosition = Vector3.zero;
            Box(hidden, group + "0", "SPINE", 0, true);
            Box(hidden, group + "1", "SPINE", 0, true);
        }

        Objective("ObjectiveA", -2f, 1f);
        Objective("ObjectiveB", -2f, 4f);
        // Placed after the objectives; its execution order still runs its Awake, which zeroes the
        // count, before theirs, which raise it.
        new GameObject("GameManager").AddComponent<GameManager>().ClearUI = Inactive("ClearUI");

        GameObject gravity = new GameObject("GravityTrigger") { tag = "GRAVITYTRIGGER" };
        gravity.transform.position = new Vector3(-4f, 4f, 0f);
        GravityTriggerProperties gravityTrigger = gravity.AddComponent<GravityTriggerProperties>();
        gravityTrigger.Available = new Texture { name = "Gravity_Available" };
        gravityTrigger.Unavailable = new Texture { name = "Gravity_Unavailable" };
        gravity.AddComponent<MeshRenderer>();
        Lines(gravity, "GRAVITYTRIGGER", 0, true, false, false);

        GameObject viewTrigger = MapObject("ViewTrigger", "UPWARDVIEWTRIGGER", 14, -6f, 0f, 0f);
        ViewTriggerProperties view = viewTrigger.AddComponent<ViewTriggerProperties>();
        view.TargetViewPosition = CamCtrl.ViewPosition.up;
        view.Up_Available = new Texture { name = "Up_Available" };
        view.Up_Unavailable = new Texture { name = "Up_Unavailable" };
        view.Up_Inactive = new Texture { name = "Up_Inactive" };
        Lines(viewTrigger, "GROUND", 8, false, true, true);
        Box(viewTrigger, "TriggerX", "UPWARDVIEWTRIGGER", 0, true).size = new Vector3(125f, 1f, 1f);
        Box(viewTrigger, "TriggerY", "UPWARDVIEWTRIGGER", 0, true).size = new Vector3(1f, 125f, 1f);
        Box(viewTrigger, "TriggerZ", "UPWARDVIEWTRIGGER", 0, true).size = new Vector3(1f, 1f, 125f);
        GameObject sign = new GameObject("Sign");
        sign.transform.parent = viewTrigger.transform;
        sign.transform.localPosition = Vector3.zero;
        sign.AddComponent<MeshRenderer>().material.mainTexture = view.Up_Available;

        GameObject fragile = MapObject("Fragile", "GROUND", 14, -4f, 0f, 0f);
        fragile.GetComponent<MapObjectProperties>().CheckVisibleViewPosition(CamCtrl.ViewPosition.front);
        FragileBlockProperties fragileBlock = fragile.AddComponent<FragileBlockProperties>();
        fragileBlock.LifeTime = 1f;
        fragileBlock.BreakParticle = new GameObject("BreakParticle");
        BoxCollider crack = Box(fragile, "FragileBlock", "GROUND", 8, true);
        crack.size = new Vector3(1f, 1f, 50f);
        crack.center = new Vector3(0f, 0f, -25f);
        crack.gameObject.AddComponent<FragileBlock>();
    }

    static void Ground(string name, float x, float y, float z, bool front, bool up)
    {
        GameObject block = MapObject(name, "GROUND", 14, x, y, z);
        block.AddComponent<AlignBlockCollider>();
        Lines(block, "GROUND", 8, false, front, up);
    }

    static void Objective(string name, float x, float y)
    {
        GameObject objective = MapObject(name, "OBJECTIVE", 15, x, y, 0f);
        objective.AddComponent<ObjectiveProperties>();
        objective.AddComponent<AlignObjectiveCollider>();
        objective.AddComponent<MeshRenderer>();
        Lines(objective, "OBJECTIVE", 0, true, false, false);
    }

    /// <summary>
    /// A map object at a point of the cube, with its body collider, which the scripts' rays find.
    /// </summary>
    static GameObject MapObject(string name, string tag, int layer, float x, float y, float z)
    {
        GameObject root = new GameObject(name) { tag = tag, layer = layer };
        root.transform.position = new Vector3(x, y, z);
        root.AddComponent<BoxCollider>();
        root.AddComponent<MapObjectProperties>();
        return root;
    }

    /// <summary>
    /// The X, Y and Z line colliders, which the scripts move to 0 on their own axes. A line seen
    /// from the front reaches the front face (z -50 to 0) and one seen from above the top (y 0 to
    /// 50), with the view marked; the others stay one unit long.
    /// </summary>
    static void Lines(GameObject root, string tag, int layer, bool isTrigger, bool front, bool up)
    {
        Box(root, "X", tag, layer, isTrigger);
        BoxCollider y = Box(root, "Y", tag, layer, isTrigger);
        BoxCollider z = Box(root, "Z", tag, layer, isTrigger);
        if (up)
        {
            y.size = new Vector3(1f, 50f, 1f);
            y.center = new Vector3(0f, 25f, 0f);
            root.GetComponent<MapObjectProperties>().CheckVisibleViewPosition(CamCtrl.ViewPosition.up);
        }
        if (front)
        {
            z.size = new Vector3(1f, 1f, 50f);
            z.center = new Vector3(0f, 0f, -25f);
            root.GetComponent<MapObjectProperties>().CheckVisibleViewPosition(CamCtrl.ViewPosition.front);
        }
    }

    static BoxCollider Box(GameObject parent, string name, string tag, int layer, bool isTrigger)
    {
        GameObject child = new GameObject(name) { tag = tag, layer = layer };
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        BoxCollider collider = child.AddComponent<BoxCollider>();
        collider.isTrigger = isTrigger;
        return collider;
    }

    static GameObject Control(GameObject parent, string name, float x, float y)
    {
        GameObject control = new GameObject(name);
        control.transform.parent = parent.transform;
        control.transform.position = new Vector3(x, y, 0f);
        return control;
    }

    static GameObject Inactive(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    static Texture[] Textures(params string[] names) => names.Select(name => new Texture { name = name }).ToArray();
}
