using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  현재 시점 값을 받아, UI를 변경한다.
/// </summary>
public class CurrentViewPositionUI : MonoBehaviour
{
    private RawImage rawImage; //현재 UI

    public Texture[] viewPositionUI = new Texture[6]; //Front, Back, Left, Right, Up, Down

    // Start is called before the first frame update
    void Start()
    {
        rawImage = GetComponent<RawImage>();
    }

    public void ChangeTexture(CamCtrl.ViewPosition viewPosition)
    {
        // The texture array is indexed by the enum's integer value, so its order must match the
        // ViewPosition declaration order and hold at least six entries.
        rawImage.texture = viewPositionUI[(int)viewPosition];
    }
}
