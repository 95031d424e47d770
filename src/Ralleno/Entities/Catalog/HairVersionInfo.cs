/*
 * Serializable record for one hair version: number, name, type, cost, hex string and URL; Item
 * maps string keys to these.
 */
using System;

namespace Ralleno.Entities.Catalog
{
    [Serializable]
    public class HairVersionInfo
    {
        public int Version { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Cost { get; set; }
        public string Hex { get; set; }
        public string Url { get; set; }
    }
}
