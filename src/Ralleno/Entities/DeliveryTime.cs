/*
 * Serializable option pairing a quantity with an integer time and float discount.
 */
using System;

namespace Ralleno.Entities
{
    [Serializable]
    public class DeliveryTime
    {
        public int Quantity { get; set; }
        public int Time { get; set; }
        public float Discount { get; set; }
    }
}
