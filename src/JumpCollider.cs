/*
 * Each frame, keeps this object 0.2 units below the PLAYER-tagged object and sets that player's
 * isGrounded when it collides with GROUND.
 */
using UnityEngine;

public class JumpCollider : MonoBehaviour 
{
    PlayerCtrl playerCtrl;
    Transform playerTransform;

    void Start()
    {
        playerCtrl = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<PlayerCtrl>();
        playerTransform = GameObject.FindGameObjectWithTag ("PLAYER").GetComponent<Transform> ();
    }

    void Update()
    {
        // The offset runs along the player's own up axis, so it follows the player's rotation.
        transform.position = playerTransform.position - playerTransform.up * 0.2f;
    }
        
    void OnCollisionEnter(Collision coll)
    {
        if(coll.transform.tag == "GROUND")
        {
            playerCtrl.isGrounded = true;
        }   
    }
}
