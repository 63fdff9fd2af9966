using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera rig on the object named "CamRotation". It follows the player, turns between the six
/// views and reverses gravity, and tells the player, the Sphere, the view UI and the triggers.
/// </summary>
public class CamCtrl : MonoBehaviour
{
    /// <summary>
    /// The order is fixed: CurrentViewPositionUI indexes its textures by it, and 0 to 3 are the four
    /// side views.
    /// </summary>
    public enum ViewPosition { front, back, left, right, up, down }

    public static ViewPosition currentViewPosition, previousViewPosition;
    public static bool AntiGravity, isRotating;

    [Header("Camera Properties")]
    public Vector3 gravityOffset = new Vector3(0f, 3f, 0f); // the rig's offset from the player in the side views
    public float RotationTime = 1f; // seconds to turn to a new view
    public float LookRange = 5f; // how far the camera joystick looks around

    public Joystick camJoystick;
    public List<GravityTriggerProperties> gravityTriggers;

    private PlayerCtrl playerCtrl;
    private SphereCtrl sphereCtrl;
    private CurrentViewPositionUI currentViewPositionUI;
    private PlayerMeshCtrl playerMeshCtrl;

    void Awake()
    {
        // The statics outlive the scene reload after a death, so they are reset here.
        currentViewPosition = previousViewPosition = ViewPosition.front;
        AntiGravity = isRotating = false;
    }

    void Start()
    {
        playerCtrl = GameObject.Find("Player").GetComponent<PlayerCtrl>();
        sphereCtrl = GameObject.Find("Sphere").GetComponent<SphereCtrl>();
        currentViewPositionUI = FindObjectOfType<CurrentViewPositionUI>();
        playerMeshCtrl = FindObjectOfType<PlayerMeshCtrl>();
        gravityTriggers = new List<GravityTriggerProperties>(FindObjectsOfType<GravityTriggerProperties>());

        SetMovementProperties();
    }

    void LateUpdate()
    {
        // The rig follows the player, with gravityOffset in the side views and on the player in the
        // top-down views, and the camera joystick looks around.
        if (!isRotating && playerCtrl.isActive)
        {
            transform.position = playerCtrl.transform.position + (IsTopDown() ? Vector3.zero : gravityOffset)
                + (transform.right * camJoystick.inputVector.x + transform.up * camJoystick.inputVector.y) * LookRange;
        }
    }

    public void CamRotate(ViewPosition target)
    {
        StartCoroutine(Rotate(target));
    }

    IEnumerator Rotate(ViewPosition target)
    {
        isRotating = true;
        // PlayerCtrl.CompleteAlignment turns control back on, or kills the player.
        playerCtrl.isActive = false;
        previousViewPosition = currentViewPosition;
        currentViewPosition = target;
        currentViewPositionUI.ChangeTexture(target);
        sphereCtrl.StartCoroutine(sphereCtrl.DisableClamp());
        playerMeshCtrl.FreezeAllRotation();
        playerCtrl.AlignPlayerPosition();

        // The rig turns a step each frame over RotationTime.
        Quaternion from = transform.rotation;
        Quaternion to = ViewRotation(target);
        for (float time = 0f; time < RotationTime; time += Time.deltaTime)
        {
            transform.rotation = Quaternion.Slerp(from, to, time / RotationTime);
            yield return null;
        }
        transform.rotation = to;

        isRotating = false;
        SetMovementProperties();
        playerMeshCtrl.ConstrainRotation();
        RefreshTriggers();
    }

    public void ReverseGravity()
    {
        AntiGravity = !AntiGravity;
        gravityOffset.y *= -1;
        transform.rotation = ViewRotation(currentViewPosition);
        RefreshTriggers();
    }

    /// <summary>
    /// Each view looks at its face from outside; under AntiGravity it is rolled 180 degrees.
    /// </summary>
    Quaternion ViewRotation(ViewPosition view)
    {
        Vector3[] angles =
        {
            new Vector3(0f, 0f), new Vector3(0f, 180f), new Vector3(0f, 90f),
            new Vector3(0f, -90f), new Vector3(90f, 0f), new Vector3(-90f, 0f)
        };
        return Quaternion.Euler(angles[(int)view]) * Quaternion.Euler(0f, 0f, AntiGravity ? 180f : 0f);
    }

    bool IsTopDown()
    {
        return currentViewPosition == ViewPosition.up || currentViewPosition == ViewPosition.down;
    }

    /// <summary>
    /// Copies the side or top-down movement set into the fields PlayerCtrl moves with.
    /// </summary>
    void SetMovementProperties()
    {
        bool topDown = IsTopDown();
        playerCtrl.MoveSpeed = topDown ? playerCtrl.MoveSpeed_TopDown : playerCtrl.MoveSpeed_Side;
        playerCtrl.Acceleration = topDown ? playerCtrl.Acceleration_TopDown : playerCtrl.Acceleration_Side;
        playerCtrl.InverseAcceleration = topDown ? playerCtrl.InverseAcceleration_TopDown : playerCtrl.InverseAcceleration_Side;
        playerCtrl.StaticAcceleration = topDown ? playerCtrl.StaticAcceleration_TopDown : playerCtrl.StaticAcceleration_Side;
    }

    /// <summary>
    /// View triggers set their state from the gravity and the view; gravity triggers can be used
    /// only in the side views.
    /// </summary>
    void RefreshTriggers()
    {
        foreach (ViewTriggerProperties viewTrigger in FindObjectsOfType<ViewTriggerProperties>())
        {
            viewTrigger.SetTriggerState();
        }
        foreach (GravityTriggerProperties gravityTrigger in gravityTriggers)
        {
            gravityTrigger.ChangeTexture(!IsTopDown());
        }
    }
}
