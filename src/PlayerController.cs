/*
 * Moves the player by a velocity vector, stopping it at colliders on layer 8 with raycasts cast
 * from just inside the box collider. Move refreshes the ray origins, clears the flags, clips the
 * horizontal components and then the vertical one, translates, and checks for a fall. The camera's
 * static view position picks the tested axis: x in front and back views, z in left and right
 * views. Up and down views cast no horizontal rays and use a three by three vertical grid.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Rays start this far inside the box and get this much extra length, so a surface already
    /// touching the box is still hit. The hit distance minus this value is the allowed move.
    /// </summary>
    const float skinWidth = 0.015f;
    BoxCollider collider;
    RaycastOrigins raycastOrigins;
    /// <summary>
    /// Public and filled during each Move, so after a Move these flags describe only that move.
    /// </summary>
    public CollisionInfo collisions;
    PlayerCtrl playerCtrl;
    DiagonalCollider diagonalCollider;

    /// <summary>
    /// Only bit 8 is set (value 256), so the raycasts hit only colliders on layer 8.
    /// </summary>
    LayerMask collisionMask = 1 << 8;

    void Start()
    {
        collider = GetComponent<BoxCollider>();
        playerCtrl = GetComponent<PlayerCtrl>();
        diagonalCollider = GameObject.Find("DiagonalCollider").GetComponent<DiagonalCollider>();
    }

    void UpdateRaycastOrigins()
    {
        // Bounds is a struct, so shrinking this copy leaves the collider unchanged. Expanding by
        // -0.03 moves each face in by 0.015.
        Bounds bounds = collider.bounds;
        bounds.Expand(skinWidth * -2);

        // Left and right corners sit at the box's middle z, and front and back points at its
        // middle x. Min z is called front and max z is called back.
        raycastOrigins.bottomLeft = new Vector3(bounds.min.x, bounds.min.y, bounds.center.z);
        raycastOrigins.bottomRight = new Vector3(bounds.max.x, bounds.min.y, bounds.center.z);
        raycastOrigins.topLeft = new Vector3(bounds.min.x, bounds.max.y, bounds.center.z);
        raycastOrigins.topRight = new Vector3(bounds.max.x, bounds.max.y, bounds.center.z);

        raycastOrigins.bottomFront = new Vector3(bounds.center.x, bounds.min.y, bounds.min.z);
        raycastOrigins.bottomBack = new Vector3(bounds.center.x, bounds.min.y, bounds.max.z);
        raycastOrigins.topFront = new Vector3(bounds.center.x, bounds.max.y, bounds.min.z);
        raycastOrigins.topBack = new Vector3(bounds.center.x, bounds.max.y, bounds.max.z);

        raycastOrigins.bottomCenter = new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
        raycastOrigins.topCenter = new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);
    }

    /// <summary>
    /// Horizontal clipping runs before vertical, so the vertical rays in side views are shifted by
    /// the already clipped x or z. They therefore test the spot the player reaches after the
    /// horizontal step.
    /// </summary>
    public void Move(Vector3 velocity)
    {
        // The origins are world positions taken from the current bounds, so they must be rebuilt
        // before any ray is cast.
        UpdateRaycastOrigins();
        collisions.Reset();

        // Mathf.Sign returns 1 for zero, so skipping zero components keeps a zero move from
        // casting rays in the positive direction.
        if(velocity.x != 0 || velocity.z != 0)
        HorizontalCollisions(ref velocity);
        
        if(velocity.y != 0)
        VerticalCollisions(ref velocity);

        if (velocity.x != 0 || velocity.z != 0)
        {
            if (velocity.y != 0)
            {
            }
        }

        // Translate defaults to the object's own space, so the velocity is applied along the same
        // local axes the rays use.
        transform.Translate(velocity);
        // The check runs after the translation, so it sees the new position.
        FallDeathCheck();
    }

    /// <summary>
    /// Casts rays along the player's up axis, each |vy| plus skin long. Each hit shortens both the
    /// allowed vy and the length of later rays, so only closer hits count and the nearest obstacle
    /// wins. Example: vy = -0.5 gives rays 0.515 long; a hit at 0.215 sets vy to -0.2 and later
    /// rays to 0.215.
    /// </summary>
    void VerticalCollisions(ref Vector3 velocity)
    {
        float directionY = Mathf.Sign(velocity.y);
        float rayLength = Mathf.Abs(velocity.y) + skinWidth;

        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.back)
        {
            // Three rays along transform.right, offset 0, 0.265 and 0.53 from the left corner,
            // plus the clipped x.
            for (int i = 0; i < 3; i++)
            {
                
                // Moving down (sign -1) casts from the bottom edge; any other sign casts from the
                // top.
                Vector3 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
                rayOrigin += transform.right * (0.265f * i + velocity.x);
                Debug.DrawRay(rayOrigin, transform.up * directionY * rayLength, Color.red);

                RaycastHit hit;

                if (Physics.Raycast(rayOrigin, transform.up * directionY, out hit, rayLength, collisionMask))
                {   
                    velocity.y = (hit.distance - skinWidth) * directionY;
                    rayLength = hit.distance;

                    collisions.below = (directionY == -1);
                    collisions.above = (directionY == 1);
                }
            }
        }
        else if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.left || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right)
        {
            for (int i = 0; i < 3; i++)
            {
                
                Vector3 rayOrigin = (directionY == -1) ? raycastOrigins.bottomFront : raycastOrigins.topFront;
                // Same pattern as the front and back views, but spread along transform.forward
                // from the front point and shifted by the clipped z.
                rayOrigin += transform.forward * (0.265f * i + velocity.z);
                Debug.DrawRay(rayOrigin, transform.up * directionY * rayLength, Color.red);

                RaycastHit hit;

                if (Physics.Raycast(rayOrigin, transform.up * directionY, out hit, rayLength, collisionMask))
                {   
                    velocity.y = (hit.distance - skinWidth) * directionY;
                    rayLength = hit.distance;

                    collisions.below = (directionY == -1);
                    collisions.above = (directionY == 1);
                }
            }
        }
        else if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down)
        {
            // Up and down views cast a 3x3 grid: forward offsets -0.265, 0 and 0.265 around the
            // left corner, and right offsets 0, 0.265 and 0.53.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Vector3 rayOrigin;
                    // Here the anti-gravity flag picks the bottom or top origin, while the cast
                    // direction still follows the sign of vy.
                    if (!CamCtrl.AntiGravity)
                    {
                        rayOrigin = raycastOrigins.bottomLeft - transform.forward * 0.265f;
                    }
                    else
                    {
                        rayOrigin = raycastOrigins.topLeft - transform.forward * 0.265f;
                    }

                    rayOrigin += transform.forward * (0.265f * i) + transform.right * (0.265f * j);
                    Debug.DrawRay(rayOrigin, transform.up * directionY * rayLength, Color.red);

                    RaycastHit hit;

                    if (Physics.Raycast(rayOrigin, transform.up * directionY, out hit, rayLength, collisionMask))
                    {   
                        velocity.y = (hit.distance - skinWidth) * directionY;
                        rayLength = hit.distance;

                        collisions.below = (directionY == -1);
                        collisions.above = (directionY == 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clips only the horizontal component that the current view uses. Three rays leave the bottom
    /// corner or point on the moving side, stacked at 0, 0.385 and 0.77 along transform.up.
    /// </summary>
    void HorizontalCollisions(ref Vector3 velocity)
    {
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.back)
        {
            float directionX = Mathf.Sign(velocity.x);
            float rayLength = Mathf.Abs(velocity.x) + skinWidth;

            for (int i = 0; i < 3; i++)
            {
                Vector3 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                rayOrigin += transform.up * (0.385f * i);
                Debug.DrawRay(rayOrigin, transform.right * directionX * rayLength, Color.red);

                RaycastHit hit;

                if (Physics.Raycast(rayOrigin, transform.right * directionX, out hit, rayLength, collisionMask))
                {   
                    // As in the vertical test, each hit leaves the gap minus skin as the allowed
                    // move and shortens the rays that follow.
                    velocity.x = (hit.distance - skinWidth) * directionX;
                    rayLength = hit.distance;

                    // Each flag is set only on a hit, and Move cleared all of them first.
                    collisions.left = directionX == -1;
                    collisions.right = directionX == 1;
                }
            }
        }
        else if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.left || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right)
        {   
            
            float directionZ = Mathf.Sign(velocity.z);
            float rayLength = Mathf.Abs(velocity.z) + skinWidth;

            for (int i = 0; i < 3; i++)
            {
                // Moving toward negative z casts from the front (min z) point and sets front;
                // positive z uses back.
                Vector3 rayOrigin = (directionZ == -1) ? raycastOrigins.bottomFront : raycastOrigins.bottomBack;
                rayOrigin += transform.up * (0.385f * i);
                Debug.DrawRay(rayOrigin, transform.forward * directionZ * rayLength, Color.red);

                RaycastHit hit;

                if (Physics.Raycast(rayOrigin, transform.forward * directionZ, out hit, rayLength, collisionMask))
                {   
                    velocity.z = (hit.distance - skinWidth) * directionZ;
                    rayLength = hit.distance;

                    collisions.front = directionZ == -1;
                    collisions.back = directionZ == 1;
                }
            }
        }
    }

    /// <summary>
    /// Works like HorizontalCollisions, with two differences. The front and back branch casts a
    /// single blue ray from the bottom corner. The left and right branch stacks its three rays
    /// 0.265 apart instead of 0.385.
    /// </summary>
    void DiagonalCollisions(ref Vector3 velocity)
    {
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.back)
        {
            float directionX = Mathf.Sign(velocity.x);
            float rayLength = Mathf.Abs(velocity.x) + skinWidth;
            Vector3 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
            Debug.DrawRay(rayOrigin, transform.right * directionX * rayLength, Color.blue);
            
            RaycastHit hit;
            
            if (Physics.Raycast(rayOrigin, transform.right * directionX, out hit, rayLength, collisionMask))
            {   
                velocity.x = (hit.distance - skinWidth) * directionX;
                rayLength = hit.distance;

                collisions.left = directionX == -1;
                collisions.right = directionX == 1;
            }
        }
        else if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.left || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right)
        {
            float directionZ = Mathf.Sign(velocity.z);
            float rayLength = Mathf.Abs(velocity.z) + skinWidth;

            for (int i = 0; i < 3; i++)
            {
                Vector3 rayOrigin = (directionZ == -1) ? raycastOrigins.bottomFront : raycastOrigins.bottomBack;
				rayOrigin += transform.up * (0.265f * i);
                Debug.DrawRay(rayOrigin, transform.forward * directionZ * rayLength, Color.red);

                RaycastHit hit;

                if (Physics.Raycast(rayOrigin, transform.forward * directionZ, out hit, rayLength, collisionMask))
                {   
                    velocity.z = (hit.distance - skinWidth) * directionZ;
                    rayLength = hit.distance;

                    collisions.front = directionZ == -1;
                    collisions.back = directionZ == 1;
                }
            }
        }
    }

    /// <summary>
    /// While the player is active, flags a fall when the height passes the view's limit. The limit
    /// is below 50.35 in the up view and above -50.35 in the down view. Other views use
    /// GameManager's lower map boundary, or its upper one under anti-gravity. A fall disables the
    /// player through PlayerCtrl.
    /// </summary>
    void FallDeathCheck()
    {
        bool FallCondition = false;
        if (playerCtrl.isActive)
        {
            if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up && transform.position.y < 50.35f)
            {
                FallCondition = true;
            }

            else if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down && transform.position.y > -50.35f)
            {
                FallCondition = true;
            }
            else
            {
                if(!CamCtrl.AntiGravity)
                {
                    if (transform.position.y < GameManager.mapBoundaryBelow)
                    {
                        FallCondition = true;
                    }
                }
                else
                {
                    if (transform.position.y > GameManager.mapBoundaryAbove)
                    {
                        FallCondition = true;
                    }
                }

            }

            if(FallCondition)
            {
                playerCtrl.DisablePlayer();
                StartCoroutine(Delay());
            }
        }
    }

    IEnumerator Delay()
    {
        // Yields a one second wait, then the coroutine ends.
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Six direction flags for the latest move; Reset clears all six, and Move calls it before the
    /// tests.
    /// </summary>
    public struct CollisionInfo 
    {
        public bool above, below, left, right, front, back;
     
        public void Reset ()
        {
            above = below = left = right = front = back = false;
        }
    }

    /// <summary>
    /// World-space ray start points, rebuilt from the shrunk bounds at the start of every Move.
    /// </summary>
    private struct RaycastOrigins
    {
        public Vector3 topFront, topBack, topLeft, topRight, topCenter;
        public Vector3 bottomFront, bottomBack, bottomLeft, bottomRight, bottomCenter;
    }
}
