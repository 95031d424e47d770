/*
 * A slot component whose Start and Update do nothing.
 */
using UnityEngine;

public class MBSlot : MonoBehaviour
{
    void Start()
    {
    }
    
    void Update()
    {   
    }
}
