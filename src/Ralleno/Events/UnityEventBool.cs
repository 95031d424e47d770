/*
 * Concrete UnityEvent type whose listeners receive a single bool.
 */
using UnityEngine.Events;

namespace Ralleno.Events
{
    public class UnityEventBool : UnityEvent<bool> {}
}
