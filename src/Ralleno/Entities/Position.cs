/*
 * Serializable pair of integer grid coordinates, GridX and GridY.
 */
using System;

namespace Ralleno.Entities
{
    [Serializable]
    public class Position
    {
        public int GridX { get; set; }
        public int GridY { get; set; }
    }
}
