/*
 * Tracks the blocks whose triggers this detector is inside and passes up and down view triggers to
 * their ViewTriggerProperties. An allowed entry into a trigger for another view starts a rotation,
 * resets the list to that block and turns detection off. An entry into a trigger for the view
 * already shown marks that trigger inactive. Other triggers, except gravity triggers, are appended
 * while detection is on, and exits remove them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundDetector : MonoBehaviour
{
    public List<Transform> currentCollidingBlocks;
    [HideInInspector] public bool detectionActive;

    CamCtrl camCtrl;
    PlayerCtrl playerCtrl;

    void Start()
    {
        camCtrl = GameObject.Find("CamRotation").GetComponent<CamCtrl>();
        playerCtrl = GameObject.Find("Player").GetComponent<PlayerCtrl>();
        detectionActive = true;
    }

    void OnTriggerEnter(Collider coll)
    {
        if ((coll.tag == "UPWARDVIEWTRIGGER" || coll.tag == "DOWNWARDVIEWTRIGGER")
            && detectionActive && !CamCtrl.isRotating && playerCtrl.isActive && coll.transform.parent.GetComponent<ViewTriggerProperties>().isAvailable && coll.transform.parent.GetComponent<ViewTriggerProperties>().isActive)
        {
            // The trigger's target view decides the case: a different view starts a rotation, and
            // the same view only deactivates the trigger.
            if (CamCtrl.currentViewPosition != coll.transform.parent.GetComponent<ViewTriggerProperties>().TargetViewPosition)
            {
                currentCollidingBlocks.Clear();
                currentCollidingBlocks.Add (coll.transform.parent.transform);
                coll.transform.parent.GetComponent<ViewTriggerProperties>().ActivateTrigger();
                detectionActive = false;
            }
            else
            {
                coll.transform.parent.GetComponent<ViewTriggerProperties>().DeactivateTrigger();
            }
        }
        else if(detectionActive && coll.tag != "GRAVITYTRIGGER")
        {
            // List.Add does not check for duplicates, and each exit removes only the first
            // matching entry.
            currentCollidingBlocks.Add (coll.transform.parent.transform); 
        }
    }

    void OnTriggerExit (Collider coll)
    {
        try
        {
        // A collider with no parent throws NullReferenceException here, and the catch leaves the
        // list unchanged.
        currentCollidingBlocks.Remove(coll.transform.parent.transform);
        }
        catch(System.NullReferenceException)
        {

        }
    }
}
