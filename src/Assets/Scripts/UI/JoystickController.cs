/*
 * A draggable joystick knob that follows the mouse while dragged, clamped to maxDragDistance from
 * its parent's origin. On release it snaps back to that origin. isTapping is true from the first
 * drag event until the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoystickController : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public float maxDragDistance = 50f;
    public bool isTapping { get; private set; }

    private Vector3 direction;

    // Use this for initialization
    void Start()
    {
        isTapping = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        isTapping = true;
        // The knob is placed at the mouse position and then clamped in local space; a local
        // position of (60, 80), which is 100 away, becomes (30, 40) at distance 50.
        transform.position = Input.mousePosition;
        if (Vector3.Distance(Vector3.zero, transform.localPosition) > maxDragDistance)
        {
            direction = transform.localPosition - Vector3.zero;
            transform.localPosition = direction.normalized * maxDragDistance;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isTapping = false;
        transform.localPosition = Vector3.zero;
    }
}
