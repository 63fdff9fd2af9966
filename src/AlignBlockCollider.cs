using UnityEngine;

/// <summary>
///  일반 블록의 콜라이더 위치를 초기화한다.
/// </summary>
public class AlignBlockCollider : MonoBehaviour
{
    private Transform ColliderX, ColliderY, ColliderZ;

    // Start is called before the first frame update
    void Start()
    {
        // The child order must be X, Y, Z.
        ColliderX = transform.GetChild(0);
        ColliderY = transform.GetChild(1);
        ColliderZ = transform.GetChild(2);

        //위치를 정렬하기 위해 오브젝트의 위치를 뺀다.
        ColliderX.position -= new Vector3(transform.position.x, 0f, 0f);
        // Each child is shifted back along its own axis by the parent's position, so every line
        // collider sits at world 0 on that axis. For example, a block at x=7 moves ColliderX from
        // x=7 to x=0.
        ColliderY.position -= new Vector3(0f, transform.position.y, 0f);
        ColliderZ.position -= new Vector3(0f, 0f, transform.position.z);
    }
}
