using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Ralleno.Common;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ralleno.Controllers
{
    /// <summary>
    /// One request to the game's server, answered as the controllers answer theirs: 200 hands the body on; any other
    /// code parses the error, logs out on code 190 (an expired token) and calls the error callback; a network error
    /// calls the error callback too.
    /// </summary>
    public static class ServerRequest
    {
        /// <summary>
        /// The address of an endpoint for the logged-in player (userId and apiToken).
        /// </summary>
        public static string UserUrl(string endpoint)
        {
            return UrlManager.BuildApiUrl(endpoint, new Dictionary<string, string>
            {
                {"userId", Auth.UserId.ToString()},
                {"apiToken", Auth.AccessToken}
            });
        }

        public static IEnumerator Send(UnityWebRequest request, UnityAction<string> onSuccess, UnityAction<Error> onError)
        {
            using (request)
            {
                yield return request.Send();

                if (request.isNetworkError)
                {
                    Debug.Log(request.error);

                    if (onError != null)
                    {
                        onError(new Error { Message = request.error });
                    }
                    yield break;
                }

                Error error = null;

                try
                {
                    if (request.responseCode == 200)
                    {
                        onSuccess(request.downloadHandler.text);
                        yield break;
                    }

                    Debug.Log(request.downloadHandler.text);

                    error = JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text).error;
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);

                    error = new Error { Message = e.Message, Code = 400 };
                }

                if (error.Code == 190)
                {
                    Auth.LogOut();

                    TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
                }

                if (onError != null)
                {
                    onError(error);
                }
            }
        }

        private class ErrorResponse
        {
            public Error error;
        }
    }
}
