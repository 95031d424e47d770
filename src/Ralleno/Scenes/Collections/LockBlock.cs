/*
 * Holds references to the lock overlay's parts: free-unlock title and body, required level, and
 * prices in credits and coins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Entities;

namespace Ralleno.Scenes.Collections
{
    public class LockBlock : MonoBehaviour
    {

        public GameObject FreeUnlockTitle;
        public GameObject FreeUnlockBody;
        public GameObject RequiredLevel;
        public GameObject PriceInCredits;
        public GameObject PriceInCoins;

    }
} // namespace
