/*
 * Draws a reference grid in the editor scene view from MinX..MaxX by MinY..MaxY, spaced by
 * GridScale. The lines are drawn in the object's local space and lie in the XZ plane when
 * TopDownGrid is set. Lines at multiples of GizmoMajorLines use the full colour, other lines use a
 * quarter of its alpha, and the zero lines are whitened.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MWDrawGizmoGrid : MonoBehaviour {

    public float GridScale = 1f;

    public int MinX = -15;
    public int MinY = -15;

    public int MaxX = 15;
    public int MaxY = 15;

    public Vector3 GridOffset = Vector3.zero;

    public bool TopDownGrid = true;

    public int GizmoMajorLines = 5;
    public Color GizmoLineColor = new Color(0.4f, 0.4f, 0.3f, 1.0f);

    void Reset()
    {
        // Reset runs when the component is added or reset, and it renames only the default-named
        // object.
        if (name == "GameObject") name = "~~ GIZMO GRID ~~";
        transform.position = Vector3.zero;
    }
    
    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Color lineColor = new Color(GizmoLineColor.r, GizmoLineColor.g, GizmoLineColor.b, 0.25f * GizmoLineColor.a);
        Color zeroLineColor = Color.Lerp(Color.white, GizmoLineColor, 0.75f);

        // Both bounds are inclusive, so -15..15 draws 31 lines.
        for (int x = MinX; x < MaxX + 1; x++)
        {
            // C#'s % gives 0 for negative multiples too, so -5 and -10 are also major lines.
            Gizmos.color = (x % GizmoMajorLines == 0) ? GizmoLineColor : lineColor;
            if (x == 0) Gizmos.color = zeroLineColor;

            Vector3 from = new Vector3(x, MinY, 0) * GridScale;
            Vector3 to = new Vector3(x, MaxY, 0) * GridScale;

            // The computed y value moves into z, so the lines lie flat on the XZ plane.
            if (TopDownGrid)
            {
                from = new Vector3(from.x, 0, from.y);
                to = new Vector3(to.x, 0, to.y);
            }

            Gizmos.DrawLine(GridOffset + from, GridOffset + to);
        }

        for (int y = MinY; y < MaxY + 1; y++)
        {
            Gizmos.color = (y % GizmoMajorLines == 0) ? GizmoLineColor : lineColor;
            if (y == 0) Gizmos.color = zeroLineColor;

            Vector3 from = new Vector3(MinX, y, 0) * GridScale;
            Vector3 to = new Vector3(MaxX, y, 0) * GridScale;

            if (TopDownGrid)
            {
                from = new Vector3(from.x, 0, from.y);
                to = new Vector3(to.x, 0, to.y);
            }

            Gizmos.DrawLine(GridOffset + from, GridOffset + to);
        }
    }

}
