/*
 * Makes this object copy the Player object's position every frame, and sets its Rigidbody's
 * rotation locks either on all axes or on a set chosen from the current camera view.
 */
using UnityEngine;

public class PlayerMeshCtrl : MonoBehaviour
{
    private Transform player;

    private Rigidbody rb;

    private GroundDetector groundDetector;
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Transform>();
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        transform.position = player.position; // 플레이어의 실질적인 포지션 값은 메쉬가 아니므로 메쉬가 따라다니게 하는 로직
    }

    public void FreezeAllRotation() // 모든 축 회전 동결
    {
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    public void ConstrainRotation() // 회전 축 제한
    {
        print("!@#");
        // Each branch assigns the whole constraints mask and replaces earlier locks: front and
        // back leave only Z rotation free, up and down leave X and Z free, right and left leave
        // only X free.
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.front || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.back)
        {
            rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.up || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.down)
        {
            rb.constraints = RigidbodyConstraints.FreezeRotationY;
        }
        if (CamCtrl.currentViewPosition == CamCtrl.ViewPosition.right || CamCtrl.currentViewPosition == CamCtrl.ViewPosition.left)
        {
            rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }
    }
}
