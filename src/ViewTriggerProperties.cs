/*
 * Holds the state of a view-change trigger block and paints its marker with one of eighteen
 * textures, picked by target view and one of three states. ActivateTrigger rotates the camera
 * toward TargetViewPosition and then makes the block unavailable. DeactivateTrigger makes it
 * unavailable without rotating. SetTriggerState uses the gravity flag and current view to decide
 * whether an upward or downward trigger can be used. GroundDetector reads isAvailable and isActive
 * before starting a rotation.
 */
using UnityEngine;

public class ViewTriggerProperties : MonoBehaviour
{ 
    [Header("TargetViewPosition")]
    public CamCtrl.ViewPosition TargetViewPosition;
    /// <summary>
    /// Unavailable goes with isActive set to false, and Inactive goes with isAvailable set to
    /// false.
    /// </summary>
    enum TriggerState
    {
        Available,
        Unavailable,
        Inactive
    }

    [Header("Available Texture")]
    public Texture Front_Available;
    public Texture Back_Available;
    public Texture Left_Available;
    public Texture Right_Available; 
    public Texture Up_Available;
    public Texture Down_Available;

    [Header("Unavailable Texture")]
    public Texture Front_Unavailable; 
    public Texture Back_Unavailable;  
    public Texture Left_Unavailable; 
    public Texture Right_Unavailable;  
    public Texture Up_Unavailable;  
    public Texture Down_Unavailable;

    [Header("Inactive Texture")]
    public Texture Front_Inactive;
    public Texture Back_Inactive;
    public Texture Left_Inactive;
    public Texture Right_Inactive;
    public Texture Up_Inactive;
    public Texture Down_Inactive;

    CamCtrl camCtrl;

    Transform TriggerX;
    Transform TriggerY;
    Transform TriggerZ;

    Renderer renderer;

    /// <summary>
    /// Within this class only Start sets isAvailable to true. Once it is cleared,
    /// SetTriggerAvailable and SetTriggerState do nothing.
    /// </summary>
    public bool isAvailable = true;
    public bool isActive = true;

    void Start()
    {
        camCtrl = GameObject.Find ("CamRotation").GetComponent<CamCtrl>();
        // Child 6 holds the marker renderer, and children 3 to 5 are kept as TriggerX, TriggerY
        // and TriggerZ, so the child order in the hierarchy matters.
        renderer = transform.GetChild(6).GetComponent<Renderer>();
        // Both flags are forced true here, whatever the inspector held.
        isAvailable = true;
        isActive = true;
        TriggerX = transform.GetChild (3);
        TriggerY = transform.GetChild (4);
        TriggerZ = transform.GetChild (5);

        // Each child loses the parent's matching world coordinate. Example: with the parent at (2,
        // 3, 4), TriggerX moves by -2 in x, TriggerY by -3 in y and TriggerZ by -4 in z. This
        // shift happens only once, in Start.
        TriggerX.position -= new Vector3(transform.position.x, 0, 0);
        TriggerY.position -= new Vector3(0, transform.position.y, 0);
        TriggerZ.position -= new Vector3(0, 0, transform.position.z);
    }

    /// <summary>
    /// Restores the available look and isActive, but only while the block is still available.
    /// </summary>
    public void SetTriggerAvailable()
    {
        if (isAvailable)
        {
            ChangeTexture(TriggerState.Available);
            isActive = true;
        }
    }

    /// <summary>
    /// Acts only on available blocks tagged as upward or downward view triggers. An upward trigger
    /// is unusable under anti-gravity or in the down view. A downward one is unusable without
    /// anti-gravity or in the up view. Unusable blocks get the Unavailable texture and isActive
    /// false; usable ones are restored.
    /// </summary>
    public void SetTriggerState()
    {
        if (isAvailable)
        {
            if (tag == "UPWARDVIEWTRIGGER")
            {
                if (CamCtrl.AntiGravity || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down)
                {
                    ChangeTexture(TriggerState.Unavailable);
                    isActive = false;
                }
                else
                {
                    SetTriggerAvailable();
                }
            }

            if (tag == "DOWNWARDVIEWTRIGGER")
            {
                if (!CamCtrl.AntiGravity || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up)
                {
                    ChangeTexture(TriggerState.Unavailable);
                    isActive = false;
                }
                else
                {
                    SetTriggerAvailable();
                }
            }
        }
    }

    public void SetTriggerUnAvailable()
    {
        ChangeTexture(TriggerState.Inactive);
        isAvailable = false;
    }

    public void ActivateTrigger ()
    {
        // The camera rotation is requested before the block is marked unavailable.
        camCtrl.CamRotate (TargetViewPosition);
        SetTriggerUnAvailable ();
    }

    /// <summary>
    /// Same effect as SetTriggerUnAvailable: the Inactive texture and isAvailable false, so
    /// GroundDetector ignores the block afterwards.
    /// </summary>
    public void DeactivateTrigger()
    {
        ChangeTexture (TriggerState.Inactive);
        isAvailable = false;
    }

    /// <summary>
    /// The texture set is chosen by TargetViewPosition, not the current view, and then its
    /// Available, Unavailable or Inactive member is taken. Reading renderer.material gives this
    /// renderer its own material instance, so other blocks keep their textures. A view outside the
    /// six cases leaves the texture unchanged.
    /// </summary>
    void ChangeTexture(TriggerState state)
    {
        switch (TargetViewPosition)
        {
            case CamCtrl.ViewPosition.front:
                renderer.material.mainTexture = (state == TriggerState.Available) ? Front_Available : ((state == TriggerState.Unavailable) ? Front_Unavailable : Front_Inactive);
                break;
            case CamCtrl.ViewPosition.back:
                renderer.material.mainTexture = (state == TriggerState.Available) ? Back_Available : ((state == TriggerState.Unavailable) ? Back_Unavailable : Back_Inactive);
                break;
            case CamCtrl.ViewPosition.left:
                renderer.material.mainTexture = (state == TriggerState.Available) ? Left_Available : ((state == TriggerState.Unavailable) ? Left_Unavailable : Left_Inactive);
                break;
            case CamCtrl.ViewPosition.right:
                renderer.material.mainTexture = (state == TriggerState.Available) ? Right_Available : ((state == TriggerState.Unavailable) ? Right_Unavailable : Right_Inactive);
                break;
            case CamCtrl.ViewPosition.up:
                renderer.material.mainTexture = (state == TriggerState.Available) ? Up_Available : ((state == TriggerState.Unavailable) ? Up_Unavailable : Up_Inactive);
                break;
            case CamCtrl.ViewPosition.down:
                renderer.material.mainTexture = (state == TriggerState.Available) ? Down_Available : ((state == TriggerState.Unavailable) ? Down_Unavailable : Down_Inactive);
                break;
        }
    }
}
