// SKELETON: signatures from the callers; the Collections issue writes its behaviour.
using Ralleno.Common.Enums;
using UnityEngine;

public class SwipeManager : MonoBehaviour
{
    public static event System.Action<Swipe> OnSwipeDetected;
}
