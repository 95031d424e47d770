using Ralleno.Common.Enums;
using UnityEngine;

/// <summary>
/// Watches the player's drags (a finger, or the mouse) and reports each one long enough to be a swipe, by its
/// main direction, to whoever listens to OnSwipeDetected.
/// </summary>
public class SwipeManager : MonoBehaviour
{
    public static event System.Action<Swipe> OnSwipeDetected;

    private Vector2 _start;
    private bool _pressed;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _start = Input.mousePosition;
            _pressed = true;
        }
        else if (_pressed && Input.GetMouseButtonUp(0))
        {
            _pressed = false;

            var swipe = GetSwipe((Vector2)Input.mousePosition - _start);

            if (swipe != Swipe.None && OnSwipeDetected != null)
            {
                OnSwipeDetected(swipe);
            }
        }
    }

    private Swipe GetSwipe(Vector2 delta)
    {
        if (delta.magnitude < 100f)
        {
            return Swipe.None;
        }

        if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
        {
            return delta.x < 0 ? Swipe.Left : Swipe.Right;
        }

        return delta.y < 0 ? Swipe.Down : Swipe.Up;
    }
}
