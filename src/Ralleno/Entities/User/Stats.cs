/*
 * Serializable player counters: coins is the only long, every other value is an int, and all names
 * are lower camel case except MobileTutorialStep. No ranges are enforced, so negative values pass
 * through.
 */
using System;
using Ralleno.Common;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Stats
    {
        public int credit { get; set; }
        public long coins { get; set; }
        public int coinBalance { get; set; }
        public int spins { get; set; }
        public int tokens { get; set; }
        public int energy { get; set; }
        public int experience { get; set; }
        public int deliverySlots { get; set; }
        public int specialUnlocks { get; set; }
        public int premiumUnlocks { get; set; }
        public int regularUnlocks { get; set; }
        public int tutorialStep { get; set; }
        public int MobileTutorialStep { get; set; }
    }
}
