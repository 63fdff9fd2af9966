using UnityEngine;
using System.Collections;

/// <summary>
///  밑에 플레이어가 놓이면 LifeTime 후에 파괴되는 블록을 관리한다.
///  FragileBlock 스크립트에서 호출한다.
/// </summary>
public class FragileBlockProperties : MonoBehaviour
{
    public GameObject BreakParticle;

    public float LifeTime = 2f;

    private LayerMask collisionMask;
    private MapObjectProperties mapObjectProperties;
    private GroundDetector groundDetector;

    private void Awake()
    {
        // 1 << 14 means the raycasts only hit physics layer 14.
        collisionMask = 1 << 14;
        mapObjectProperties = GetComponent<MapObjectProperties>();
        // This needs an object named "GroundDetector" in the scene, or Awake throws an exception.
        groundDetector = GameObject.Find("GroundDetector").GetComponent<GroundDetector>();
    }

    /// <summary>
    ///  FragileBlock 프리팹에서 OnTriggerEnter()함수에 대해 호출된다.
    /// </summary>
    public IEnumerator Activate()
    {
        // LifeTime is counted in scaled seconds. Nothing else happens until it runs out, so the
        // block keeps working normally during that time.
        yield return new WaitForSeconds(LifeTime); //LifeTime만큼 기다린 후 실행된다.
        // The starting value is always replaced inside the loop before it is used.
        CamCtrl.ViewPosition currentViewPosition = CamCtrl.currentViewPosition; //감지된 시점

        // All six views are checked here, unlike AlignSpineCollider, which only checks four. That
        // means the up and down views also pass the block's exposure on to its neighbours.
        for (int i = 0; i < 6; i++)
        {
            if (mapObjectProperties.IsVisible(i)) //6개의 시점에 대해 보여지는 시점만 조사한다.
            {
                // The cast assumes that enum values 0 to 5 are exactly the six views.
                currentViewPosition = (CamCtrl.ViewPosition)i;
                Vector3 rayVector; //콜라이더들이 공유하는 레이캐스트 방향
                int childIndex; //찾을 콜라이더의 인덱스

                //보이는 시점을 기준으로 레이캐스트 진행 방향과 찾을 콜라이더를 결정한다.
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

                RaycastHit hit;
                // The first ray only hits layer 14. It reveals the next block behind this one, now
                // that this block is going away.
                if (Physics.Raycast(transform.position, rayVector, out hit, 200f, collisionMask))
                {
                    AlignCollider(hit.transform, childIndex, currentViewPosition);
                }

                //해재할 콜라이더를 찾는다.
                if (Physics.Raycast(transform.position, rayVector, out hit, 200f, (1 << 15) | collisionMask))
                {
                    if (hit.transform.tag == "OBJECTIVE")
                    {
                        // Child 1 of the objective is its Y line collider. Only the up and down
                        // views resize it, and every other view leaves it alone.
                        BoxCollider tempCollider = hit.transform.GetChild(1).GetComponent<BoxCollider>();

                        //콜라이더 크기를 범위 0~63.5f로 보정한다.
                        if (currentViewPosition == CamCtrl.ViewPosition.up)
                        {
                            // A size of 1 means the collider is still at its default and grows on
                            // one side only. Any other size is widened to the full 127.
                            if (tempCollider.size.y == 1f)
                            {
                                tempCollider.size = new Vector3(1f, 63.5f, 1f);
                                // The center is 31.25, not 31.75, so this box spans -0.5 to 63.
                                // That matches the value AlignObjectiveCollider uses.
                                tempCollider.center = new Vector3(0f, 31.25f, 0f);
                            }
                            else
                            {
                                tempCollider.size = new Vector3(1f, 127f, 1f);
                                tempCollider.center = new Vector3(0f, 0f);
                            }
                        }

                        //콜라이더 크기를 범위 -63.5f~0f로 보정한다.
                        else if (currentViewPosition == CamCtrl.ViewPosition.down)
                        {
                            if (tempCollider.size.y == 1f)
                            {
                                tempCollider.size = new Vector3(1f, 63.5f, 1f);
                                tempCollider.center = new Vector3(0f, -31.25f, 0f);
                            }
                            else
                            {
                                tempCollider.size = new Vector3(1f, 127f, 1f);
                                tempCollider.center = new Vector3(0f, 0f);
                            }
                        }
                    }
                }
            }
        }

        //플레이어가 올라가 있는 상태가 아니긴 하지만 Fragile Block을 currentCollidingBlocks 리스트에서 제거한다.
        try
        {
            // The block is removed from the ground detector's list before it is destroyed, so the
            // list no longer refers to this block after it is gone.
            groundDetector.currentCollidingBlocks.Remove(this.transform);
        }
        catch (System.Exception)
        {
        }

        //블록을 파괴한다.
        Instantiate(BreakParticle, transform.position, Quaternion.identity);
        Object.Destroy(this.gameObject);
    }

    /// <summary>
    ///  콜라이더를 크기와 위치를 시점에 따라 새롭게 활성화한다.
    /// </summary>
    /// <param name="mapObjectTr"></param>
    /// <param name="childIndex"></param>
    private void AlignCollider(Transform mapObjectTr, int childIndex, CamCtrl.ViewPosition viewPosition)
    {
        BoxCollider tempCollider = mapObjectTr.GetChild(childIndex).GetComponent<BoxCollider>();
        mapObjectTr.GetComponent<MapObjectProperties>().CheckVisibleViewPosition(viewPosition); //보이는 시점 체크
        // This edits the component on the block that was hit. The size and center written back
        // below go to the same component.
        SetColliderProperties(ref tempCollider, viewPosition);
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
        // Size and center are Vector3 copies. Nothing reaches the collider until they are assigned
        // back at the end.
        Vector3 tempSize = collider.size; //반환시키기 위해 크기를 임시 보관하는 변수
        Vector3 tempCenter = collider.center; //반환시키기 위해 센터를 임시 보관하는 변수

        const float min = 50f; //최대로 커질 값들을 상수로 사용하기 위한 변수
        const float max = 100f; //최대로 커질 값들을 상수로 사용하기 위한 변수
        const float displacement = 25f; //센터값 보정을 위해 상수로 사용하기 위한 변수

        switch (viewPosition)
        {
            case CamCtrl.ViewPosition.front:
                // A size of 1 is the default and gets a 50-long box covering 0 to -50 from the
                // block. Any other size becomes 100, centered at 0.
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
    /// The left and right views also adjust Z here, not X. The up and down views leave the collider
    /// unchanged.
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
