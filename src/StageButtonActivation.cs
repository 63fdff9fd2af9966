using UnityEngine;

/// <summary>
///  클리어한 스테이지 수에 따라 스테이지 버튼을 비활성화한다.
/// </summary>
public class StageButtonActivation : MonoBehaviour
{
    public int StageNum; //Object number
    public GameObject Botton; //activation object

    void Start()
    {
        // A stage button stays visible only while StageNum is at most the clear count. For
        // example, with a clear count of 2, stages 0 to 2 are shown and stage 3 is hidden.
        if (StageNum > (ClearSave.clearCount))
        {
            Botton.SetActive(false);
        }
    }
}
