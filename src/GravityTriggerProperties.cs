using UnityEngine;

/// <summary>
///  캐릭터의 위치에 따라 적합한 Layer, 적합한 Scale, 적합한 Collider를 계산해 중력 방향을 정하는 클래스.
///  이 스크립트는 3개의 콜라이더에 분리되고, 콜라이더를 독립시키면서 트리거 감지를 하기 위해 분리된 스크립트다.
///  분리된 후 각각 X, Y, Z 스크립트 클래스에 적용되어 있다.
///  <br /> 기본 = Available 텍스쳐, Size = Center => 캐릭터 위치에 따른 보정값
/// </summary>
public class GravityTriggerProperties : MonoBehaviour
{
    private Transform TriggerX, TriggerY, TriggerZ;
    private GroundDetector groundDetector;
    private new Renderer renderer;
    private CamCtrl camCtrl;

    public Texture Available;
    public Texture Unavailable;

    // Start is called before the first frame update
    void Start()
    {
        TriggerX = transform.GetChild(0);
        TriggerY = transform.GetChild(1);
        TriggerZ = transform.GetChild(2);

        // Each trigger line is moved to world 0 on its own axis and then set to length 125 along
        // that axis. That makes it cross the whole map along the line.
        TriggerX.position -= new Vector3(transform.position.x, 0f, 0f);
        TriggerX.GetComponent<BoxCollider>().size = new Vector3(125f, 1f, 1f);
        TriggerY.position -= new Vector3(0f, transform.position.y, 0f);
        TriggerY.GetComponent<BoxCollider>().size = new Vector3(1f, 125f, 1f);
        TriggerZ.position -= new Vector3(0f, 0f, transform.position.z);
        TriggerZ.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 125f);

        groundDetector = GameObject.Find("GroundDetector").GetComponent<GroundDetector>();
        renderer = GetComponent<Renderer>();

        // The texture is set at Start, so every trigger begins showing the Available texture.
        ChangeTexture(true);
    }

    public void ActivateTrigger()
    {
        // The trigger is removed from both lists before it is destroyed, so neither list keeps a
        // reference to a destroyed object. The lookup needs an object named "CamRotation" that has
        // a CamCtrl.
        groundDetector.currentCollidingBlocks.Remove(this.transform);
        GameObject.Find("CamRotation").GetComponent<CamCtrl>().gravityTriggers.Remove(this);
        Object.Destroy(this.gameObject);
    }

    /// <summary>
    ///  Available에서 Unavailable로, 반대방향으로 텍스쳐를 변경한다.
    /// </summary>
    /// <param name="isAvailable"></param>
    public void ChangeTexture(bool isAvailable)
    {
        //isAvailable가 true면 Available로, 아니면 Unavailable로 material의 텍스쳐를 바꾼다.
        renderer.material.mainTexture = isAvailable ? Available : Unavailable;
    }
}
