/*
 * Loads the user's collections from the server and posts collection changes, each request running
 * as a coroutine on a single persistent instance. Get stores the returned list in Collections and
 * sends the user to login on any failure. Post and PostItems send a form to a caller-given URL and
 * report success or an Error through callbacks. Only server error code 190 also logs the user out.
 * Parse exceptions are turned into an Error with code 400.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using Newtonsoft.Json;
using System;

using Ralleno.Entities;
using Ralleno.Entities.User;
using Ralleno.Managers;
using Ralleno.Common;

namespace Ralleno.Controllers
{
    public class CollectionController : MonoBehaviour
    {
        public static CollectionController Instance { get; private set; }

        public List<Collection> Collections { get; set; }
        public Error Error { get; set; }

        private void Awake()
        {
            // A second instance destroys itself, so Instance and Collections stay on the first
            // controller across scene loads.
            if (CollectionController.Instance != null && CollectionController.Instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            CollectionController.Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        public void Get(UnityAction callback)
        {
            StartCoroutine(GetCoroutine(callback));
        }

        public void Post(string url, WWWForm form, Collection collection, UnityAction<Stats, Collection> callback, UnityAction<Error> errorCallback = null)
        {
            StartCoroutine(PostCoroutine(url, form, collection, callback, errorCallback));
        }

        public void PostItems(string url, WWWForm form, Collection collection, UnityAction<Collection> callback, UnityAction<Error> errorCallback = null)
        {
            StartCoroutine(PostItemsCoroutine(url, form, collection, callback, errorCallback));
        }

        /// <summary>
        /// Requests the collection list for the current platform, lower-cased. The callback runs
        /// only on success, after Collections has been replaced.
        /// </summary>
        private IEnumerator GetCoroutine(UnityAction callback)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "platform", Settings.RuntimePlatform.ToLower() }
            };

            var url = UrlManager.BuildApiUrl(UrlManager.Collections, parameters);
            
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.Send();

                // Unlike the post methods, a network failure here logs the user out rather than
                // reporting an error.
                if (request.isNetworkError) {
                    Debug.Log(request.error);

                    Auth.LogOut();

                    TransitionManager.Scene.Login.LoadScene();
                } else {
                    try
                    {
						if (request.responseCode == 200) {
							var res = JsonConvert.DeserializeObject<SuccessResponse>(request.downloadHandler.text);
							
							Collections = res.data;

							if (callback != null) callback.Invoke();
						} else {
							Debug.Log(request.downloadHandler.text);

							var error = JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);
							this.Error = error.error;

							Auth.LogOut();

							TransitionManager.Scene.Login.LoadScene();
						}
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message);
                        
                        Auth.LogOut();
                        
                        TransitionManager.Scene.Login.LoadScene();
                    }
                }
            }
        }

        /// <summary>
        /// On success the server's ChangeItems stats are passed to the callback along with the
        /// collection the caller passed in.
        /// </summary>
        private IEnumerator PostCoroutine(string url, WWWForm form, Collection collection, UnityAction<Stats, Collection> callback, UnityAction<Error> errorCallback = null)
        {
            using (UnityWebRequest request = UnityWebRequest.Post(url, form))
            {
                yield return request.Send();

                if (request.isNetworkError)
                {
                    Debug.Log(request.error);

                    if (errorCallback != null) errorCallback.Invoke(new Error() { Message = request.error });
                }
                else
                {
                    try
                    {
						if (request.responseCode == 200) {
							var res = JsonConvert.DeserializeObject<ChangeResponse>(request.downloadHandler.text);
							
							if (callback != null) callback.Invoke(res.ChangeItems, collection);
						} else {
							var error = JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);
							this.Error = error.error;

							// Code 190 logs out and loads the login scene. The error callback
							// below still runs afterwards.
							if (this.Error.Code == 190) {
								Auth.LogOut();
								TransitionManager.Scene.Login.LoadScene();
							}

							if (errorCallback != null) errorCallback.Invoke(this.Error);
						}
                    }
                    catch (Exception e)
                    {
						// Exceptions, including bodies that do not parse, reach the caller as an
						// Error with code 400 and the exception message.
						var error = new Error() {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) errorCallback.Invoke(error);

                        Debug.Log(error.Message);
                    }
                }
            }

            yield break;
        }

		/// <summary>
		/// Like PostCoroutine, but a 200 response body is ignored and only the passed collection is
		/// returned.
		/// </summary>
		private IEnumerator PostItemsCoroutine(string url, WWWForm form, Collection collection, UnityAction<Collection> callback, UnityAction<Error> errorCallback = null)
        {
            using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {
                yield return request.Send();

                if (request.isNetworkError)
                {
                    Debug.Log(request.error);

                    if (errorCallback != null) errorCallback.Invoke(new Error() { Message = request.error });
                }
                else
                {
                    try
                    {
						if (request.responseCode == 200) {
							if (callback != null) callback.Invoke(collection);
						} else {
							var error = JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);
							this.Error = error.error;

							if (this.Error.Code == 190) {
								Auth.LogOut();
								TransitionManager.Scene.Login.LoadScene();
							}

							if (errorCallback != null) errorCallback.Invoke(this.Error);
						}
                    }
                    catch (Exception e)
                    {
                        var error = new Error() {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) errorCallback.Invoke(error);

                        Debug.Log(error.Message);
                    }
                }
            }

            yield break;
        }

        private class SuccessResponse
        {
            public List<Collection> data;
        }

        private class ErrorResponse
        {
            public Error error;
        }

        /// <summary>
        /// Success body of PostCoroutine; only its ChangeItems stats are read.
        /// </summary>
        private class ChangeResponse
        {
            public ChangeResponse () {}

            public Stats ChangeItems { get; set; }
        }
    }
}
