using UnityEngine;

/// <summary>
///  FragileBlockProperties 스크립트를 불러오기 위한 클래스
/// </summary>
public class FragileBlock : MonoBehaviour
{
    FragileBlockProperties fragileBlockProperties;//FragileBlockProperties 스크립트를 불러오기 위한 클래스

    void Start()
    {
        // The FragileBlockProperties component must be on this object's parent.
        fragileBlockProperties = transform.parent.GetComponent<FragileBlockProperties>();
    }

    void OnTriggerEnter(Collider coll)//GroundDetector 콜라이더가 닿을 경우, FragileBlockProperties에서 Activate() 실행
    {
        if (coll.gameObject.tag == "GROUNDDETECTOR")
        {
            // Each trigger enter starts a new coroutine. Stepping on the block again before it
            // breaks queues more Activate runs. The coroutine belongs to this child, so it stops
            // when the parent is destroyed.
            StartCoroutine(fragileBlockProperties.Activate());
        }
    }
}
