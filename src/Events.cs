/*
 * Declares UnityEvent subclasses with float, bool, int and string payloads; Events has no members.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventFloat : UnityEvent<float> {}
public class EventBool : UnityEvent<bool> {}
public class EventInt : UnityEvent<int> {}
public class EventString : UnityEvent<string> {}

public class Events
{

}
