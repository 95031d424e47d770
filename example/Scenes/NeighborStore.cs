// The NeighborStore scene: a neighbour's store, drawn by MWStore, with the floor button when they have floors.
using Ralleno.Scenes.Neighbors;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("NeighborStore")]
        static void NeighborStore()
        {
            var neighbor = Build.Add<NeighborStore>("NeighborStore");
            var store = VisitedStore(out var canvas);
            store.IsNeighborStore = true;
            neighbor.Store = store;
            neighbor.ButtonFloorObject = FloorButton(canvas).gameObject;
        }
    }
}
