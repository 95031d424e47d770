/*
 * Keeps one persistent instance, which survives scene loads and starts with an empty Friends list.
 * Get fetches the user-scoped friends URL through ServerRequest as a coroutine on this object. It
 * then replaces Friends with the response's data list and calls onSuccess if one is given.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Ralleno.Entities.User;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ralleno.Controllers
{
    /// <summary>
    /// Persistent holder of the player's neighbours, Facebook friends and neighbour requests.
    /// </summary>
    public class FriendController : MonoBehaviour
    {
        public static FriendController Instance { get; private set; }

        public List<Friend> Friends { get; private set; }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
            Friends = new List<Friend>();
        }

        public void Get(UnityAction onSuccess)
        {
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Get(ServerRequest.UserUrl(UrlManager.Friends)), body =>
            {
                // The list is replaced as a whole, and it becomes null if the body has no data
                // field.
                Friends = JsonConvert.DeserializeObject<Response>(body).data;
                if (onSuccess != null) onSuccess();
            }, null));
        }

        private class Response
        {
            public List<Friend> data;
        }
    }
}
