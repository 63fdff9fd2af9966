using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The touch jump button. PlayerCtrl reads the three flags and clears buttonDown and buttonUp once
/// it has used them.
/// </summary>
public class JoyButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [HideInInspector] public bool pressed; // held down
    [HideInInspector] public bool buttonDown; // went down
    [HideInInspector] public bool buttonUp; // went up

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
        buttonDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
        buttonUp = true;
    }
}
