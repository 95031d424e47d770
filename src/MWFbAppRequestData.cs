/*
 * Payload that is serialized to JSON and attached to the Facebook gift request.
 */
using System;

[Serializable]
public class MWFbAppRequestData
{
    public string mwrefcat;
    public long giftId;
}
