/*
 * Serializable wheel cell pairing a reward string with a value string.
 */
using System;

namespace Ralleno.Entities.Wheel
{
    [Serializable]
    public class Cell
    {
        public string Reward { get; set; }
        public string Value { get; set; }
    }
}
