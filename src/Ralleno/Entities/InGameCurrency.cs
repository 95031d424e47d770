/*
 * Serializable currency package with price, amount and bonus, whose Type string is turned into a
 * GameResourceType on demand.
 */
using System;
using Ralleno.Common.Enums;

namespace Ralleno.Entities
{
    [Serializable]
    public class InGameCurrency
    {
        private GameResourceType _resourceType;
        public string Type { get; set; }
        public int Value { get; set; }
        public int Amount { get; set; }
        public int Bonus { get; set; }
        public float Price { get; set; }
        public string Currency { get; set; }
        public string Pdd { get; set; }
        public string Product { get; set; }

        public GameResourceType ResourceType
        {
            get
            {
                // Enum.Parse throws when Type is null or names no member; a parse that yields the
                // default member is not cached, so it reparses on each read.
                if (_resourceType == default(GameResourceType))
                    _resourceType = (GameResourceType)Enum.Parse(typeof(GameResourceType), Type);

                return _resourceType;
            }
        }
    }
}
