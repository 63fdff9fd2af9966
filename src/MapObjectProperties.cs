using UnityEngine;

/// <summary>
///  맵 오브젝트가 보이는 시점들을 기록하는 스크립트.
/// </summary>
public class MapObjectProperties : MonoBehaviour
{
    /// <summary>
    /// There is one flag per view, indexed by the ViewPosition enum value. All flags start as
    /// false.
    /// </summary>
    private bool[] visibleViewPositions = new bool[6];

    public void CheckVisibleViewPosition(CamCtrl.ViewPosition viewPosition)
    {
        // Flags are only ever set and never cleared, so marking a view more than once has no extra
        // effect.
        visibleViewPositions[(int)viewPosition] = true;
    }

    /// <summary>
    ///  인덱스에 해당하는 시점에서 보이는지 여부를 반환한다.
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public bool IsVisible(int i)
    {
        // An index outside 0 to 5 throws an exception.
        return visibleViewPositions[i];
    }
}
