/*
 * Serializable wheel reward: a Choice number, item id, type string and float Mojo.
 */
using System;

namespace Ralleno.Entities.Wheel
{
    [Serializable]
    public class Reward
    {
        public int Choice { get; set; }
        public long Item { get; set; }
        public string Type { get; set; }
        public float Mojo { get; set; }
    }
}
