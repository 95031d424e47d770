/*
 * Lists the board's slot objects and gives each slot's world position, moved down 20 units, for
 * placing boxes.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBSlotsContainer : MonoBehaviour
{
    public List<GameObject> Slots;

    private int _slotsCount;

    public int SlotsCount
    {
        get 
        {
            // Zero means not counted yet, so an empty list is counted again on every read.
            if(_slotsCount == 0)
                _slotsCount = Slots.Count;

            return _slotsCount;
        }
    }

    public void Start()
    {

    }

    public Vector3 PositionForSlot(int slotIndex)
    {
        // Out of range indexes fall back to (0, 0, 1).
        if(slotIndex<0 || slotIndex > Slots.Count-1)
            return new Vector3(0, 0, 1);
        
        var slot = Slots[slotIndex];
        Vector3 position = new Vector3();
        position.x = slot.transform.position.x;
        // For example, a slot at world (100, 200) gives (100, 180, 1).
        position.y = slot.transform.position.y - 20;
        position.z = 1f;

        return position;
    }

}
