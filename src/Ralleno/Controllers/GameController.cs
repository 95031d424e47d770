using System.Collections.Generic;
using Newtonsoft.Json;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ralleno.Controllers
{
    /// <summary>
    /// Persistent holder of the game's configuration. Get is the first step of the preload: it loads the
    /// configuration, then the player, the malls, the friends and the collections, then calls back.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public static GameController Instance { get; private set; }

        public Game Game { get; private set; }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void Get(UnityAction onSuccess)
        {
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Get(UrlManager.BuildApiUrl(UrlManager.Game)), body =>
            {
                Game = JsonConvert.DeserializeObject<Game>(body);

                UserController.Instance.GetUser(() =>
                    MallController.Instance.Get(() =>
                        FriendController.Instance.Get(() =>
                            CollectionController.Instance.Get(onSuccess))));
            }, null));
        }

        public List<string> GetMakeupCatalogValues(MakeupCatalogKey key)
        {
            List<string> values;
            return Game.Makeup.TryGetValue(key.ToString(), out values) ? values : new List<string>();
        }

        /// <summary>
        /// The value at the index of the makeup catalogue's list, or null past its end.
        /// </summary>
        public string GetMakeupCatalogValue(MakeupCatalogKey key, int index)
        {
            var values = GetMakeupCatalogValues(key);
            return index >= 0 && index < values.Count ? values[index] : null;
        }
    }
}
