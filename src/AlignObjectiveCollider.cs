using UnityEngine;

/// <summary>
///  목표물의 콜라이더의 위치와 크기를 초기화한다.
///  기본은 모든 시점에서 보이지 않으며, 보이는 시점은 수동으로 활성화한다.
///  <br /> 기본 = 모든 시점에서 비활성화
/// </summary>
public class AlignObjectiveCollider : MonoBehaviour
{
    /// <summary>
    /// 1 &lt;&lt; 14 means the raycasts only hit physics layer 14.
    /// </summary>
    private LayerMask collisionMask = 1 << 14;
    private Transform ColliderX, ColliderY, ColliderZ;
    private BoxCollider boxColliderX, boxColliderY, boxColliderZ;
    private MapObjectProperties mapObjectProperties;

    private void Awake()
    {
        ColliderX = transform.GetChild(0);
        ColliderY = transform.GetChild(1);
        ColliderZ = transform.GetChild(2);

        boxColliderX = ColliderX.GetComponent<BoxCollider>();
        boxColliderY = ColliderY.GetComponent<BoxCollider>();
        boxColliderZ = ColliderZ.GetComponent<BoxCollider>();

        //위치를 정렬하기 위해 오브젝트의 위치를 뺀다.
        ColliderX.position -= new Vector3(transform.position.x, 0f, 0f);
        ColliderY.position -= new Vector3(0f, transform.position.y, 0f);
        ColliderZ.position -= new Vector3(0f, 0f, transform.position.z);

        //라인 역할을 하는 콜라이더들은 전부 길이를 125로 통일한다.
        boxColliderX.size = new Vector3(125f, 1f, 1f);
        // Only the X and Z line colliders get the 125 length here. The Y collider is sized instead
        // by AlignYCollider below.
        boxColliderZ.size = new Vector3(1f, 1f, 125f);

        mapObjectProperties = GetComponent<MapObjectProperties>();

        // The up check runs before the down check. The down branch reads the Y size that the up
        // branch may already have changed.
        AlignYCollider(CamCtrl.ViewPosition.up);
        AlignYCollider(CamCtrl.ViewPosition.down);
    }

    public void AlignHiddenCollider(CamCtrl.ViewPosition viewPosition)
    {

    }

    /// <summary>
    ///  현재 오브젝트가 보이는 시점이 위를 보는 시점이나, 아래를 보는 시점일 때, 
    ///  오브젝트와 다른 오브젝트 간의 간격을 인식해 콜라이더 크기를 보정하는 함수.
    ///  Awake() 함수에서 호출된다.
    /// </summary>
    /// <param name="currentViewPosition"></param>
    private void AlignYCollider(CamCtrl.ViewPosition currentViewPosition)
    {
        RaycastHit yHit; //현재 오브젝트로부터 진행 방향에 따라 Raycast의 hit값을 얻을 변수

        //위쪽 방향으로 1, 아래쪽 방향으로 -1
        Vector3 rayVector = Vector3.up * ((currentViewPosition == CamCtrl.ViewPosition.up) ? 1 : -1);

        //hit 오브젝트가 없을 때
        if (!Physics.Raycast(transform.position, rayVector, out yHit, 150f, collisionMask))
        {
            //그리고 맵 위쪽을 볼 때
            if (currentViewPosition == CamCtrl.ViewPosition.up)
            {
                //이전에 피격된 오브젝트가 있었을 때
                if (boxColliderY.size.y == 1f)
                {
                    //콜라이더 크기를 0~63.5f 로 보정한다.
                    boxColliderY.size = new Vector3(1f, 63.5f, 1f);
                    // The center is 31.25 rather than 31.75, so this box spans from -0.5 to 63 and
                    // not the full 0 to 63.5 range described above.
                    boxColliderY.center = new Vector3(0f, 31.25f, 0f);
                }

                //이전에 피격된 오브젝트가 없었을 때
                else
                {
                    //콜라이더 크기를 -63.5f~63.5f로 보정한다.
                    boxColliderY.size = new Vector3(1f, 127f, 1f);
                    // The full span is 127, centered at 0, which gives -63.5 to 63.5. This is the
                    // result when both the up and the down rays miss.
                    boxColliderY.center = new Vector3(0f, 0f);
                }
            }

            //그리고 맵 아래쪽을 볼 때
            else if (currentViewPosition == CamCtrl.ViewPosition.down)
            {
                //이전에 피격된 오브젝트가 있었을 때
                if (boxColliderY.size.y == 1f)
                {
                    //콜라이더 크기를 -63.5f~0f로 보정한다.
                    boxColliderY.size = new Vector3(1f, 63.5f, 1f);
                    boxColliderY.center = new Vector3(0f, -31.25f, 0f);
                }

                //이전에 피격된 오브젝트가 없었을 때
                else
                {
                    //콜라이더 크기를 -63.5f~63.5f로 보정한다.
                    boxColliderY.size = new Vector3(1f, 127f, 1f);
                    boxColliderY.center = new Vector3(0f, 0, 0f);
                }
            }
        }
    }
}
