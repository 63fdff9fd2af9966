/*
 * When this object's trigger touches a collider tagged GROUND, it sets all six collision flags of
 * the PlayerController on the object named Player to true.
 */
using UnityEngine;

public class DiagonalCollider : MonoBehaviour
{
    PlayerController playerController;

    void Start()
    {
        playerController = GameObject.Find("Player").GetComponent<PlayerController>();
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "GROUND")
        {
            // PlayerController.Move clears these flags at its start, so they hold only until the
            // next Move.
            playerController.collisions.front = playerController.collisions.back = true;
            playerController.collisions.left = playerController.collisions.right = true;
            playerController.collisions.above = playerController.collisions.below = true;
        }
    }
}
