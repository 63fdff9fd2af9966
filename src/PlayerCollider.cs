/*
 * Routes the player's trigger contacts by tag, and only while the player is active. SPINE disables
 * the player. GRAVITYTRIGGER reverses gravity through the camera controller and activates the
 * trigger. OBJECTIVE activates the objective found on the collider's parent.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour
{
    CamCtrl camCtrl;
    PlayerCtrl playerCtrl;

    void Start()
    {
        camCtrl = GameObject.Find("CamRotation").GetComponent<CamCtrl>();
        playerCtrl = GameObject.Find("Player").GetComponent<PlayerCtrl>();
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.tag == "SPINE")
        {
            if(playerCtrl.isActive)
            {
                // The check reads the PlayerCtrl on the object named Player, but the disable goes
                // to the PlayerCtrl on this object.
                gameObject.GetComponent<PlayerCtrl>().DisablePlayer();
            }
        }
        else if (coll.transform.tag == "GRAVITYTRIGGER")
        {
            if(playerCtrl.isActive)
            {
                camCtrl.ReverseGravity();
                coll.transform.parent.GetComponent<GravityTriggerProperties>().ActivateTrigger();
            }
        }
        else if(coll.transform.tag == "OBJECTIVE")
        {
            if (playerCtrl.isActive)
            {
                coll.transform.parent.GetComponent<ObjectiveProperties>().ActivateObjective();
            }
        }
    }
}
