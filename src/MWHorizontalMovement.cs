/*
 * Drags a set of transforms horizontally with the mouse and springs them back inside the borders
 * after release. The first target drives everything: its position sets the drag offset and its
 * local x decides the limits, while all targets get the same world x.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Common;

public class MWHorizontalMovement : MonoBehaviour
{

    public Camera Camera;

    public float LeftBorderX;
    public float RightBorderX = 100f;

    /// <summary>
    /// Must hold at least one transform, because Targets[0] is read every frame.
    /// </summary>
    public List<Transform> Targets;

    bool _isMouseDownNow;
    Vector2 _worldStartPoint;

    Vector3 _screenPoint;
    Vector3 _offset;

    bool _isInertion;
    Vector3 _prevPos;

    void Update()
    {
        if (_isMouseDownNow)
        {
            // The pointer is projected at the depth recorded on press, so the world x matches the
            // target's plane.
            Vector3 currentMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z);
            Vector3 currentPos = Camera.main.ScreenToWorldPoint(currentMousePos) + _offset;

            // Dragging is allowed up to 100 units past either border, measured on the first
            // target's local x. Outside that range the targets stop following the pointer.
            if (Targets[0].localPosition.x > LeftBorderX - 100)
            {
                if (Targets[0].localPosition.x < RightBorderX + 100)
                {
                    foreach (var targetTransform in Targets)
                    {
                        MoveTargets(currentPos.x, false);
                    }
                }
            }
        }

        // When the mouse button is first clicked, we must find the difference 
        // between the center of the draggable and wherever on the object we 
        // actually clicked
        if (Input.GetMouseButtonDown(0))
        {
            _screenPoint = Camera.WorldToScreenPoint(Targets[0].position);
            _offset = Targets[0].position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z));

            _isMouseDownNow = true;
            _isInertion = false;
        }

        // Inertion
        if (_isInertion)
        {
        }

        if (Input.GetMouseButtonUp(0))
        {
            _isInertion = true;
            _isMouseDownNow = false;
        }

        if (!_isMouseDownNow)
        {
            if (Targets[0].localPosition.x < LeftBorderX)
            {
                // Each frame closes a tenth of the gap: with LeftBorderX 0, a local x of -50 moves
                // by 5, then by 4.5, easing back.
                MoveTargets((LeftBorderX - Targets[0].localPosition.x) / 10.0f, true);
            }
            else if (Targets[0].localPosition.x > RightBorderX)
            {
                MoveTargets((RightBorderX - Targets[0].localPosition.x) / 10.0f, true);
            }
        }
    }

    void MoveTargets(float toX, bool isDiff = false)
    {
        foreach (var targetTransform in Targets)
        {
            var currentPos = targetTransform.position;
            if (isDiff)
            {
                // When isDiff is true, toX is added to the world x; otherwise toX replaces it.
                currentPos.x += toX;
            }
            else
            {
                currentPos.x = toX;
            }

            targetTransform.position = currentPos;
        }
    }
}
