/*
 * Serializable data holder pairing a collection category with its tab, an element count and the
 * collections listed under it.
 */
using Ralleno.Common.Enums;

namespace Ralleno.Scenes.Collections
{
    [System.Serializable]
    public class Group
    {
        public CollectionSceneCategory Type { get; set; }
        public Tab Tab { get; set; }
        public int AmountOfElements { get; set; }
        public System.Collections.Generic.List<Ralleno.Entities.Collection> Collections { get; set; }
    }
} // namespace
