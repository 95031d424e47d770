/*
 * Serializable mall record using lower-case property names; status and the credit, coin and token
 * budgets are strings, order is an int, and closed and overlay are flags.
 */
using System;

namespace Ralleno.Entities
{
    [Serializable]
    public class Mall
    {
        public long id { get; set; }
        public string name { get; set; }
        public string asset { get; set; }
        public string bundle { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string creditBudget { get; set; }
        public string coinsBudget { get; set; }
        public string tokensBudget { get; set; }
        public bool closed { get; set; }
        public int order { get; set; }
        public bool overlay { get; set; }
    }
}
