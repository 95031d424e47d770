/*
 * Serializable UnityEvent passing a GameResourceType and two long values to listeners.
 */
using System;
using Ralleno.Common.Enums;
using UnityEngine.Events;

namespace Ralleno.Events
{
    [Serializable]
    public class ResourceChange : UnityEvent<GameResourceType, long, long> {}
}
