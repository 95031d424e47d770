/*
 * Holds the JSON payload attached to a friend invite app request.
 */
using UnityEngine;

namespace Ralleno.Scenes.Neighbors
{
    public class NeighborAppRequestData
    {
        public string mwrefcat;
        public string referrer;
    }
}
