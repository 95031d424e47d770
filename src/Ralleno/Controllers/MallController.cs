/*
 * Keeps one persistent instance, which survives scene loads and starts with an empty Malls list.
 * Get requests the user-scoped malls URL through ServerRequest as a coroutine on this object. It
 * then swaps in the response's data list and calls onSuccess when it is non-null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ralleno.Controllers
{
    /// <summary>
    /// Persistent holder of the malls the player can visit.
    /// </summary>
    public class MallController : MonoBehaviour
    {
        public static MallController Instance { get; private set; }

        public List<Mall> Malls { get; private set; }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
            Malls = new List<Mall>();
        }

        public void Get(UnityAction onSuccess)
        {
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Get(ServerRequest.UserUrl(UrlManager.Malls)), body =>
            {
                // The list is replaced as a whole, and it becomes null if the body lacks a data
                // field.
                Malls = JsonConvert.DeserializeObject<Response>(body).data;
                if (onSuccess != null) onSuccess();
            }, null));
        }

        private class Response
        {
            public List<Mall> data;
        }
    }
}
