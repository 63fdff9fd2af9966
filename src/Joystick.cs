using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A touch joystick. PlayerCtrl and CamCtrl read inputVector every frame.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float radius = 100f;
    /// <summary>
    /// A floating joystick moves to where the pointer goes down.
    /// </summary>
    public bool floating = false;

    /// <summary>
    /// The pointer's offset from the joystick divided by radius, at most 1 long. Zero while no
    /// pointer holds it.
    /// </summary>
    [HideInInspector] public Vector2 inputVector;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (floating)
        {
            transform.position = eventData.position;
        }
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        inputVector = (eventData.position - (Vector2)transform.position) / radius;
        if (inputVector.magnitude > 1f)
        {
            inputVector = inputVector.normalized;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        inputVector = Vector2.zero;
    }
}
