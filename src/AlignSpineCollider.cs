using UnityEngine;

/// <summary>
///  X, Y, Z축 총합 3개의 콜라이더로 설치되는 SPINE의 콜라이더들의 위치와 크기를 초기화한다.
///  기본은 모든 시점에서 보이지 않으며, 보이는 시점은 수동으로 활성화한다.
///  SPINE은 총 3개의 콜라이더로 제작되는데, 프리팹이 4개의 콜라이더로 제작된 이유는
///  손쉬운 코딩을 위해 1개의 콜라이더를 응용해 보지 못한 시점의 콜라이더를 작성하기 용이하기 때문이다.
///  <br /> 기본 = 모든 시점에서 비활성화
/// </summary>
public class AlignSpineCollider : MonoBehaviour
{
    /// <summary>
    /// 1 &lt;&lt; 14 means the raycasts only hit physics layer 14.
    /// </summary>
    private LayerMask collisionMask = 1 << 14;
    private Transform ColliderX, ColliderY, ColliderZ;
    private Transform SpineColliderX, SpineColliderZ;
    private MapObjectProperties mapObjectProperties;

    private void Awake()
    {
        ColliderX = transform.GetChild(0);
        ColliderY = transform.GetChild(1);
        ColliderZ = transform.GetChild(2);
        // The prefab must have five children in this order: the X, Y and Z line colliders, then
        // the spine's X group (index 3) and Z group (index 4). AlignCollider reads the spine's
        // line colliders through indices 3 and 4.
        SpineColliderX = transform.GetChild(3);
        SpineColliderZ = transform.GetChild(4);

        //위치를 정렬하기 위해 오브젝트의 위치를 뺀다.
        ColliderX.position -= new Vector3(transform.position.x, 0f, 0f);
        ColliderY.position -= new Vector3(0f, transform.position.y, 0f);
        ColliderZ.position -= new Vector3(0f, 0f, transform.position.z);
        // The spine groups are shifted by the same rule as the line colliders, so that they stay
        // lined up with them.
        SpineColliderX.position -= new Vector3(transform.position.x, 0f, 0f);
        SpineColliderZ.position -= new Vector3(0f, 0f, transform.position.z);

        mapObjectProperties = GetComponent<MapObjectProperties>();
    }

    /// <summary>
    ///  현재 오브젝트가 보이는 시점에 따라 hidden된 콜라이더를 직각으로 활성화하는 함수.
    /// </summary>
    /// <param name="currentViewPosition"></param>
    public void ActivateHiddenCollider(CamCtrl.ViewPosition currentViewPosition)
    {
        RaycastHit hit; //콜라이더들이 공유하는 레이캐스트 hit

        Vector3 rayVector; //콜라이더들이 공유하는 레이캐스트 방향
        int childIndex; //찾을 콜라이더의 인덱스

        //보이는 시점을 기준으로 레이캐스트 진행 방향과 찾을 콜라이더를 결정한다.
        for (int i = 0; i < 4; i++) //위쪽, 아래쪽 시점은 제한 조건에 따라 다르게 결정된다.
        {
            if (mapObjectProperties.IsVisible(i)) //4개의 시점에 대해 보여지는 시점만 조사한다.
            {
                // The loop variable is cast straight to the enum, so this assumes front, back,
                // left and right occupy enum values 0 to 3.
                currentViewPosition = (CamCtrl.ViewPosition)i;
                //앞, 뒤 방향은 콜라이더 방향이 Z축 방향이다.
                if (currentViewPosition == CamCtrl.ViewPosition.front || currentViewPosition == CamCtrl.ViewPosition.back)
                {
                    rayVector = Vector3.forward;
                    childIndex = 2;
                }

                //좌, 우표 방향은 콜라이더 방향이 X축 방향이다.
                else if (currentViewPosition == CamCtrl.ViewPosition.left || currentViewPosition == CamCtrl.ViewPosition.right)
                {
                    rayVector = Vector3.right;
                    childIndex = 0;
                }

                //위, 아래 방향은 콜라이더 방향이 Y축 방향이다.
                else //up, down
                {
                    rayVector = Vector3.up;
                    childIndex = 1;
                }

                //시점 위, 오른쪽, 뒤쪽 방향은 역방향이다.
                if (currentViewPosition == CamCtrl.ViewPosition.back ||
                    currentViewPosition == CamCtrl.ViewPosition.right ||
                    currentViewPosition == CamCtrl.ViewPosition.up)
                {
                    // The back, right and up views look the opposite way, so the ray is flipped
                    // for them. For example, back casts along -Z while front casts along +Z.
                    rayVector *= -1f;
                }

                // The ray reaches up to 200 units and only hits layer 14. When nothing is hit, no
                // neighbour gets its collider changed.
                if (Physics.Raycast(transform.position, rayVector, out hit, 200f, collisionMask))
                {
                    // This call reaches into the block that was hit. That block's own colliders
                    // are resized and it is marked as visible from this view.
                    AlignCollider(hit.transform, childIndex, currentViewPosition);
                }
            }
        }
    }

    public void ActivateHiddenSpineCollider(CamCtrl.ViewPosition currentViewPosition)
    {
        //기본값으로 SPINE의 상하 시점 콜라이더는 항상 활성화 돼 있으므로 생략한다.
        //하나라도 hidden된 콜라이더가 있다면 반드시 좌우 시점이 보인다.
        if (currentViewPosition != CamCtrl.ViewPosition.up && currentViewPosition != CamCtrl.ViewPosition.down)
        {
            RaycastHit hit; //콜라이더들이 공유하는 레이캐스트 hit

            Vector3 rayVector; //콜라이더들이 공유하는 레이캐스트 방향
            int childIndex; //찾을 콜라이더의 인덱스

            //앞, 뒤 방향은 콜라이더 방향이 Z축 방향이다.
            if (currentViewPosition == CamCtrl.ViewPosition.front || currentViewPosition == CamCtrl.ViewPosition.back)
            {
                rayVector = Vector3.forward;
                childIndex = 2;
            }

            //좌, 우표 방향은 콜라이더 방향이 X축 방향이다.
            else if (currentViewPosition == CamCtrl.ViewPosition.left || currentViewPosition == CamCtrl.ViewPosition.right)
            {
                rayVector = Vector3.right;
                childIndex = 0;
            }

            //위, 아래 방향은 콜라이더 방향이 Y축 방향이다.
            else //up, down
            {
                rayVector = Vector3.up;
                childIndex = 1;
            }

            //시점 위, 오른쪽, 뒤쪽 방향은 역방향이다.
            if (currentViewPosition == CamCtrl.ViewPosition.back ||
                currentViewPosition == CamCtrl.ViewPosition.right ||
                currentViewPosition == CamCtrl.ViewPosition.up)
            {
                rayVector *= -1f;
            }

            if (Physics.Raycast(transform.position, rayVector, out hit, 200f, collisionMask))
            {
                AlignCollider(hit.transform, childIndex, currentViewPosition);
            }
        }
    }

    /// <summary>
    ///  콜라이더를 크기와 위치를 시점에 따라 새롭게 활성화한다.
    /// </summary>
    /// <param name="mapObjectTr"></param>
    /// <param name="childIndex"></param>
    private void AlignCollider(Transform mapObjectTr, int childIndex, CamCtrl.ViewPosition viewPosition)
    {
        BoxCollider tempCollider = mapObjectTr.GetChild(childIndex).GetComponent<BoxCollider>();
        // The view is marked visible before any resizing. A later IsVisible loop then picks up the
        // newly visible block.
        mapObjectTr.GetComponent<MapObjectProperties>().CheckVisibleViewPosition(viewPosition); //보이는 시점 체크
        SetColliderProperties(ref tempCollider, viewPosition);
        // The size and center are written back through a new lookup. Because BoxCollider is a
        // reference type, the two objects are the same component.
        mapObjectTr.GetChild(childIndex).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
        mapObjectTr.GetChild(childIndex).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영

        //상, 하 방향 부모 콜라이더는 각각 측면 방향에 콜라이더가 추가로 있다.
        if (mapObjectTr.tag == "UPWARDVIEWTRIGGER" || mapObjectTr.tag == "DOWNWARDVIEWTRIGGER")
        {
            //상단 방향 오브젝트는 하단을 제외한 나머지 시점에 대하여 추가 콜라이더에 대해 보정을 해준다.
            if (mapObjectTr.tag == "UPWARDVIEWTRIGGER" && viewPosition != CamCtrl.ViewPosition.down)
            {
                // On view-trigger blocks, children 3 to 5 mirror the X, Y and Z colliders at
                // index+3. An upward trigger skips the down view, and a downward trigger skips the
                // up view.
                tempCollider = mapObjectTr.GetChild(childIndex + 3).GetComponent<BoxCollider>();
                SetColliderProperties(ref tempCollider, viewPosition);
                mapObjectTr.GetChild(childIndex + 3).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
                mapObjectTr.GetChild(childIndex + 3).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영
            }

            //하단 방향 오브젝트는 상단을 제외한 나머지 시점에 대하여 추가 콜라이더에 대해 보정을 해준다.
            else if (mapObjectTr.tag == "DOWNWARDVIEWTRIGGER" && viewPosition != CamCtrl.ViewPosition.up)
            {
                tempCollider = mapObjectTr.GetChild(childIndex + 3).GetComponent<BoxCollider>();
                SetColliderProperties(ref tempCollider, viewPosition);
                mapObjectTr.GetChild(childIndex + 3).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
                mapObjectTr.GetChild(childIndex + 3).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영
            }
        }

        //SPINE 오브젝트는 앞, 뒤 시점과 좌, 우 시점에 대해 2개의 추가적인 콜라이더에 대해 보정을 해준다.
        else if (mapObjectTr.tag == "SPINE")
        {
            //앞, 뒤 시점일 때 z축 LINE 콜라이더와 수직인 면이 트리거되어야 하므로 z축 LINE 콜라이더 두 개 추가 활성화
            if (viewPosition == CamCtrl.ViewPosition.front || viewPosition == CamCtrl.ViewPosition.back)
            {
                //z축 LINE 하단 콜라이더(기본값 0, -45, 25 // hidden 0, -25, -25)
                tempCollider = mapObjectTr.GetChild(4).GetChild(0).GetComponent<BoxCollider>();
                SetSpineColliderProperties(ref tempCollider, viewPosition);
                mapObjectTr.GetChild(4).GetChild(0).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
                mapObjectTr.GetChild(4).GetChild(0).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영

                //z축 LINE 상단 콜라이더(기본값 0, 45, 25 // hidden 0, -25, 25)
                tempCollider = mapObjectTr.GetChild(4).GetChild(1).GetComponent<BoxCollider>();
                SetSpineColliderProperties(ref tempCollider, viewPosition);
                mapObjectTr.GetChild(4).GetChild(1).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
                mapObjectTr.GetChild(4).GetChild(1).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영
            }

            //좌, 우 시점일 때 x 축 LINE 콜라이더와 수직인 면이 트리거되어야 하므로 x축 LINE 콜라이더 두 개 추가 활성화
            else if (viewPosition == CamCtrl.ViewPosition.left || viewPosition == CamCtrl.ViewPosition.right)
            {
                //x축 LINE 좌측 콜라이더(기본값 -45, 0, 25 / hdden -25, 0, -25)
                tempCollider = mapObjectTr.GetChild(3).GetChild(0).GetComponent<BoxCollider>();
                SetSpineColliderProperties(ref tempCollider, viewPosition);
                mapObjectTr.GetChild(3).GetChild(0).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
                mapObjectTr.GetChild(3).GetChild(0).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영

                //x축 LINE 우측 콜라이더(기본값 45, 0, 25 / hdden -25, 0, 25)
                tempCollider = mapObjectTr.GetChild(3).GetChild(1).GetComponent<BoxCollider>();
                SetSpineColliderProperties(ref tempCollider, viewPosition);
                mapObjectTr.GetChild(3).GetChild(1).GetComponent<BoxCollider>().size = tempCollider.size; //수정 사항 반영
                mapObjectTr.GetChild(3).GetChild(1).GetComponent<BoxCollider>().center = tempCollider.center; //수정 사항 반영
            }

            //SPINE에 대하여 시점에 따른 숨겨진 콜라이더를 추가로 보정해준다.
            mapObjectTr.GetComponent<AlignSpineCollider>().ActivateHiddenSpineCollider(viewPosition);
        }
    }

    /// <summary>
    ///  대부분의 콜라이더가 크기가 1f인 경우는 최대한 크게 늘리고, 크기가 n인 경우 시점에 맞춰서 어디서든 인식 가능하게 크기를 보정해주며,
    ///  1개의 BoxCollider의 크기와 센터 변경만 수행한다.
    ///  시점에 따른 콜라이더 dimension 정리
    ///  <br />front: z = 50, 100, center : -25, 0
    ///  <br />back: z = 50, 100, center : 25, 0
    ///  <br />left: x = 50, 100, center : -25, 0
    ///  <br />right: x = 50, 100, center : 25, 0
    ///  <br />up: y = 50, 100, center : 25, 0
    ///  <br />down: y = 50, 100, center : -25, 0
    /// </summary>
    /// <param name="collider"></param>
    /// <param name="viewPosition"></param>
    private void SetColliderProperties(ref BoxCollider collider, CamCtrl.ViewPosition viewPosition)
    {
        // Size and center are read and changed as copies because they are Vector3 structs. The
        // collider only changes when they are assigned back at the end.
        Vector3 tempSize = collider.size; //반환시키기 위해 크기를 임시 보관하는 변수
        Vector3 tempCenter = collider.center; //반환시키기 위해 센터를 임시 보관하는 변수

        const float min = 50f; //최대로 커질 값들을 상수로 사용하기 위한 변수
        const float max = 100f; //최대로 커질 값들을 상수로 사용하기 위한 변수
        const float displacement = 25f; //센터값 보정을 위해 상수로 사용하기 위한 변수

        switch (viewPosition)
        {
            case CamCtrl.ViewPosition.front:
                // A size of exactly 1 on the view axis means the collider is still at its default.
                // It is stretched to one side, toward the camera. Any other size is widened to 100
                // on both sides.
                if (tempSize.z == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.z = min;
                    tempCenter.z = -displacement;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.z = max;
                    tempCenter.z = 0f;
                }
                break;

            case CamCtrl.ViewPosition.back:
                if (tempSize.z == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.z = min;
                    tempCenter.z = displacement;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.z = max;
                    tempCenter.z = 0f;
                }
                break;

            case CamCtrl.ViewPosition.left:
                if (tempSize.x == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.x = min;
                    tempCenter.x = -displacement;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.x = max;
                    tempCenter.x = 0f;
                }
                break;

            case CamCtrl.ViewPosition.right:
                if (tempSize.x == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.x = min;
                    tempCenter.x = displacement;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.x = max;
                    tempCenter.x = 0f;
                }
                break;

            case CamCtrl.ViewPosition.up:
                if (tempSize.y == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.y = min;
                    tempCenter.y = displacement;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.y = max;
                    tempCenter.y = 0f;
                }
                break;

            case CamCtrl.ViewPosition.down:
                if (tempSize.y == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.y = min;
                    tempCenter.y = -displacement;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.y = max;
                    tempCenter.y = 0f;
                }
                break;
        }

        collider.size = tempSize; //수정 사항 반영
        collider.center = tempCenter; //수정 사항 반영
    }

    /// <summary>
    /// The only difference from SetColliderProperties is that it always adjusts Z, so the left and
    /// right views also stretch along Z and not X. The up and down views fall through unchanged.
    /// </summary>
    private void SetSpineColliderProperties(ref BoxCollider collider, CamCtrl.ViewPosition viewPosition)
    {
        Vector3 tempSize = collider.size; //반환시키기 위해 크기를 임시 보관하는 변수
        Vector3 tempCenter = collider.center; //반환시키기 위해 센터를 임시 보관하는 변수

        switch (viewPosition)
        {
            case CamCtrl.ViewPosition.front:
                if (tempSize.z == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.z = 50f;
                    tempCenter.z = -25f;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.z = 100f;
                    tempCenter.z = 0f;
                }
                break;

            case CamCtrl.ViewPosition.back:
                if (tempSize.z == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.z = 50f;
                    tempCenter.z = 25f;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.z = 100f;
                    tempCenter.z = 0f;
                }
                break;

            case CamCtrl.ViewPosition.left:
                if (tempSize.z == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.z = 50f;
                    tempCenter.z = -25f;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.z = 100f;
                    tempCenter.z = 0f;
                }
                break;

            case CamCtrl.ViewPosition.right:
                if (tempSize.z == 1f) //일반 블록 주쪽을 보고 있을 때
                {
                    tempSize.z = 50f;
                    tempCenter.z = 25f;
                }
                else //목표물이거나 테두리여서 기본값이 1이 아닌 경우
                {
                    tempSize.z = 100f;
                    tempCenter.z = 0f;
                }
                break;
        }

        collider.size = tempSize; //수정 사항 반영
        collider.center = tempCenter; //수정 사항 반영

    }
}
