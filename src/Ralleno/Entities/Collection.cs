/*
 * Serializable collection record: id, name, type, required level, force-unlock flag, pose and
 * Avatar; coin and credit costs are strings, so arithmetic needs parsing first.
 */
using System;
using Ralleno.Entities.User;

namespace Ralleno.Entities
{
    [Serializable]
    public class Collection
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int RequiredLevel { get; set; }
        public bool ForceUnlock { get; set; }
        public string CostInCoins { get; set; }
        public string CostInCredits { get; set; }
        public string Pose { get; set; }
        public Avatar Avatar { get; set; }
    }
}
