/*
 * Serializable catalog asset record: item and asset ids, a display type, piece id, version and an
 * X and Y float offset, with no logic.
 */
using System;
using Ralleno.Common;

namespace Ralleno.Entities.Catalog
{
    [Serializable]
    public class Asset {
        public long ItemId { get; set; }
        public int Id { get; set; }
        public string DisplayType { get; set; }
        public int PieceId { get; set; }
        public int Version { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
    }
}
