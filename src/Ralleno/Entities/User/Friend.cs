/*
 * Serializable friend entry; IsNew is a public field defaulting to false, while id, name, level,
 * rank and button type are properties.
 */
using System;
using Ralleno.Common.Enums;

namespace Ralleno.Entities.User
{
    [Serializable]
    public class Friend
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int Level { get; set; }
        public string Rank { get; set; }
        public NeighborsSceneActionButtonType Type { get; set; }
        public bool IsNew = false;
    }
}
