/*
 * Loads one neighbour's user record from the server and posts the accept, decline and delete
 * actions on a relation. Get builds the neighbor endpoint's address from the logged-in player's id
 * and token plus the neighbour's id, and on success replaces User with the parsed response before
 * calling back. The three actions share Act, which tags the caller's form with an action name and
 * posts it to the given address. All requests run as coroutines on this object through
 * ServerRequest.Send, so the object must stay active until they answer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Ralleno.Common;
using Ralleno.Entities;
using Ralleno.Entities.User;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ralleno.Controllers
{
    /// <summary>
    /// Persistent holder of the neighbour whose store is visited, and of the requests that change a relation.
    /// </summary>
    public class NeighborController : MonoBehaviour
    {
        public static NeighborController Instance { get; private set; }

        public User User { get; private set; }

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

        public void Get(long neighborId, UnityAction onSuccess)
        {
            var url = UrlManager.BuildApiUrl(UrlManager.Neighbor, new Dictionary<string, string>
            {
                {"userId", Auth.UserId.ToString()},
                {"neighborId", neighborId.ToString()},
                {"apiToken", Auth.AccessToken}
            });

            // No error callback is passed, so a failed request leaves User as it was and onSuccess
            // never runs.
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Get(url), body =>
            {
                User = JsonConvert.DeserializeObject<User>(body);
                if (onSuccess != null) onSuccess();
            }, null));
        }

        public void Accept(string url, WWWForm form, Friend friend, UnityAction<Friend> onSuccess, UnityAction<Error> onError)
        {
            Act("accept", url, form, () => onSuccess(friend), onError);
        }

        public void Decline(string url, WWWForm form, Friend friend, UnityAction<Friend> onSuccess, UnityAction<Error> onError)
        {
            Act("decline", url, form, () => onSuccess(friend), onError);
        }

        public void Delete(string url, WWWForm form, UnityAction onSuccess, UnityAction<Error> onError)
        {
            Act("delete", url, form, onSuccess, onError);
        }

        private void Act(string action, string url, WWWForm form, UnityAction onSuccess, UnityAction<Error> onError)
        {
            // The field is added to the form the caller passed in, so the same form sent twice
            // carries it twice.
            form.AddField("action", action);
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Post(url, form), body => onSuccess(), onError));
        }
    }
}
