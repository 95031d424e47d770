/*
 * Serializable delivery record: item id, quantity, Eta as an integer and Time as a string.
 */
using System;

namespace Ralleno.Entities
{
    [Serializable]
    public class Delivery
    {
        public long ItemId { get; set; }
        public int Quantity { get; set; }
        public string Time { get; set; }
        public int Eta { get; set; }
    }
}
