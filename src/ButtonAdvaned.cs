// SKELETON: signatures from the callers; the last issue (fashion show) writes its behaviour.
using UnityEngine;

public class ButtonAdvaned : MonoBehaviour
{
    public float Distance;
    public bool Enabled;
}
