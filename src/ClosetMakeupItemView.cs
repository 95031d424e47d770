/*
 * Declares an empty component with no fields or behaviour.
 */
using Ralleno.Controllers;
using UnityEngine;

public class ClosetMakeupItemView : MonoBehaviour
{

}
