/*
 * Singleton MonoBehaviour that sends store requests to a server and reports each result through
 * callbacks supplied by the caller. Each public method only starts a coroutine. That coroutine
 * gets or posts the URL, waits for the response, and on status 200 calls the success callback with
 * the arguments it was given, plus data parsed from the body for add-furniture and sell. Non-200
 * bodies are parsed as an ErrorResponse and stored in the shared Error property, and code 190 logs
 * the user out and loads the Login scene. A failed store fetch always ends the session, while the
 * other operations hand failures to an optional error callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using Ralleno.Common;
using Ralleno.Managers;
using Ralleno.Entities.Catalog;
using Ralleno.Entities;

namespace Ralleno.Controllers {
	public class StoreController : MonoBehaviour {

		/// <summary>
		/// Set by the first instance to reach Awake; later copies destroy their GameObject, so
		/// callers reach the controller through this property.
		/// </summary>
		public static StoreController Instance { get; private set; }

		void Awake() {

			// A second controller, for example one in a scene loaded later, removes itself and
			// returns early so Instance keeps pointing at the surviving object.
			if (Instance != null && Instance != this) {

				Destroy(gameObject);
				return;
			}

			Instance = this;
			// Keeps the controller, and any request coroutines running on it, alive across scene
			// loads.
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Last store parsed by GetCoroutine; it is replaced only on a 200 response, so after a
		/// failed fetch it still holds the previous value, or null before any success.
		/// </summary>
		public Store Store { get; set;}
		/// <summary>
		/// Last server error parsed from a non-200 response by any coroutine; network errors and
		/// caught exceptions go to callbacks but are never stored here.
		/// </summary>
		public Error Error { get; set;}

		/// <summary>
		/// Takes no error callback: every failure of this fetch ends the session instead.
		/// </summary>
		public void Get(string url, UnityAction<Store> callback) {

			StartCoroutine(GetCoroutine(url, callback));
		}

		/// <summary>
		/// The item, shelf and slot are not sent by this method; they are handed back unchanged to
		/// the callback on success, so the form must already carry whatever the server needs.
		/// </summary>
		public void AddGoodOnFurniture(string url, WWWForm form, Item item, MWShelf shelf, int shelfSlot, UnityAction<Item, MWShelf, int> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(AddGoodOnFurnitureCoroutine(url, form, item, shelf, shelfSlot, callback, errorCallback));
		}

		public void DeleteGoodFromFurniture(string url, WWWForm form, MWStoreItem storeItem, UnityAction<MWStoreItem> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(DeleteGoodFromFurnitureCoroutine(url, form, storeItem, callback, errorCallback));
		}

		public void RestockGoodOnFurniture(string url, WWWForm form, UnityAction callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(RestockGoodOnFurnitureCoroutine(url, form, callback, errorCallback));
		}

		public void AddFurniture(string url, WWWForm form, Item item, Position position, UnityAction<Item, Position, int> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(AddFurnitureCoroutine(url, form, item, position, callback, errorCallback));
		}

		/// <summary>
		/// identifier and entity travel only to the callback; the form gets an action of move added
		/// before posting.
		/// </summary>
		public void MoveFurniture(string url, WWWForm form, Item item, Position position, int identifier, IStockroomEntity entity, UnityAction<Item, Position, int, IStockroomEntity> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(MoveFurnitureCoroutine(url, form, item, position, identifier, entity, callback, errorCallback));
		}

		public void MoveGood(string url, WWWForm form, MWStoreItem item, MWShelf targetItem, int shelfSlot, UnityAction<MWStoreItem, MWShelf, int> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(MoveGoodCoroutine(url, form, item, targetItem, shelfSlot, callback, errorCallback));
		}

		/// <summary>
		/// Unlike the other furniture calls, the success callback also receives stats parsed from
		/// the changeItems field of the response.
		/// </summary>
		public void SellFurniture(string url, WWWForm form, Item item, int identifier, UnityAction<Item, int, Entities.User.Stats> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(SellFurnitureCoroutine(url, form, item, identifier, callback, errorCallback));
		}

		public void RemoveFurniture(string url, WWWForm form, Item item, int identifier, UnityAction<Item, int> callback, UnityAction<Error> errorCallback = null) {

			StartCoroutine(RemoveFurnitureCoroutine(url, form, item, identifier, callback, errorCallback));
		}

		/// <summary>
		/// Every failure path here, whether a network error, a non-200 status, or an exception
		/// while parsing or inside the callback, logs the user out and loads the Login scene
		/// without any further report.
		/// </summary>
		IEnumerator GetCoroutine(string url, UnityAction<Store> callback) {

			using (UnityWebRequest request = UnityWebRequest.Get(url)) {

				// Yields until the request finishes; the using block disposes the request after
				// whichever branch runs.
				yield return request.Send();

				// isNetworkError covers transport failures such as having no connection; HTTP
				// error statuses arrive in the else branch with a body.
				if (request.isNetworkError) {

					Debug.Log(request.error);

					Auth.LogOut();

					TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);

				} else {

					try {

						// Only exactly 200 counts as success; any other status, including other
						// 2xx codes, is handled as an error.
						if (request.responseCode == 200) {

							// Store is assigned before the callback so the callback and later
							// readers see the same object.
							Store = Newtonsoft.Json.JsonConvert.DeserializeObject<Store>(request.downloadHandler.text);

							if (callback != null) {

								callback(Store);
							}

						} else {

							Debug.Log(request.downloadHandler.text);

							// Expects the error body to be JSON with an error member; if parsing
							// throws, the catch below gives the same logout outcome.
							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							Auth.LogOut();

							TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
						}

					} catch (Exception e) {

						Debug.Log(e.Message);

						Auth.LogOut();

						TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
					}
				}
			}
		}

		/// <summary>
		/// All write coroutines below follow this pattern: add an operation field to the caller's
		/// form, post it, then route the outcome to callback or errorCallback.
		/// </summary>
		IEnumerator AddGoodOnFurnitureCoroutine(string url, WWWForm form, Item item, MWShelf shelf, int shelfSlot, UnityAction<Item, MWShelf, int> callback, UnityAction<Error> errorCallback = null) {

			// Adds to the caller's WWWForm, so passing the same form to another call sends a
			// second method field.
			form.AddField("method", "add");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						// Network failures produce an Error with only Message set; Code keeps its
						// default and the Error property is not updated.
						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							// callback runs inside the try, so an exception it throws is caught
							// below and reported to errorCallback as a code 400 error.
							if (callback != null) {

								callback(item, shelf, shelfSlot);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							// Code 190 triggers the same logout and Login scene load as a failed
							// store fetch, and errorCallback still runs afterwards.
							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						// Covers unparseable error bodies and exceptions thrown by either
						// callback; the shared Error property is left unchanged and no logout
						// happens on this path.
						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		IEnumerator DeleteGoodFromFurnitureCoroutine(string url, WWWForm form, MWStoreItem storeItem, UnityAction<MWStoreItem> callback, UnityAction<Error> errorCallback = null) {

			// Uses the key method, like the add-goods call; the furniture and move coroutines
			// below use action.
			form.AddField("method", "delete");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							if (callback != null) {

								callback(storeItem);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		IEnumerator RestockGoodOnFurnitureCoroutine(string url, WWWForm form, UnityAction callback, UnityAction<Error> errorCallback = null) {

			// No operation field is added, so the form is posted exactly as the caller built it.
			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							if (callback != null) {

								callback();
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		IEnumerator AddFurnitureCoroutine(string url, WWWForm form, Item item, Position position, UnityAction<Item, Position, int> callback, UnityAction<Error> errorCallback = null) {

			form.AddField("action", "add");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							// The success body is read as an object with an integer identifier,
							// which goes to the callback with the original item and position; if
							// parsing throws, the catch reports code 400 and the success callback
							// is skipped.
							IdentifierResponse identifierResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<IdentifierResponse>(request.downloadHandler.text);

							if (callback != null) {

								callback(item, position, identifierResponse.identifier);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		IEnumerator MoveFurnitureCoroutine(string url, WWWForm form, Item item, Position position, int identifier, IStockroomEntity entity, UnityAction<Item, Position, int, IStockroomEntity> callback, UnityAction<Error> errorCallback = null) {

			// Same action value as MoveGoodCoroutine; the two requests differ only by the url and
			// whatever fields the caller put in the form.
			form.AddField("action", "move");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							if (callback != null) {

								callback(item, position, identifier, entity);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		/// <summary>
		/// targetItem is the destination shelf, returned to the callback together with the moved
		/// item and the slot.
		/// </summary>
		IEnumerator MoveGoodCoroutine(string url, WWWForm form, MWStoreItem item, MWShelf targetItem, int shelfSlot, UnityAction<MWStoreItem, MWShelf, int> callback, UnityAction<Error> errorCallback = null) {

			form.AddField("action", "move");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							if (callback != null) {

								callback(item, targetItem, shelfSlot);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		IEnumerator SellFurnitureCoroutine(string url, WWWForm form, Item item, int identifier, UnityAction<Item, int, Entities.User.Stats> callback, UnityAction<Error> errorCallback = null) {

			form.AddField("action", "sell");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							// changeItems is passed to the callback as parsed, alongside the item
							// and identifier supplied by the caller.
							ChangeResponse changeResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ChangeResponse>(request.downloadHandler.text);

							if (callback != null) {

								callback(item, identifier, changeResponse.changeItems);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		IEnumerator RemoveFurnitureCoroutine(string url, WWWForm form, Item item, int identifier, UnityAction<Item, int> callback, UnityAction<Error> errorCallback = null) {

			// Like SellFurniture but reads no body on success; the callback gets back only the
			// item and identifier it was given.
			form.AddField("action", "remove");

			using (UnityWebRequest request = UnityWebRequest.Post(url, form)) {

				yield return request.Send();

				if (request.isNetworkError) {

					Debug.Log(request.error);

					if (errorCallback != null) {

						errorCallback(new Error { Message = request.error });
					}

				} else {

					try {

						if (request.responseCode == 200) {

							if (callback != null) {

								callback(item, identifier);
							}

						} else {

							ErrorResponse errorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);

							Error = errorResponse.error;

							if (Error.Code == 190) {

								Auth.LogOut();

								TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
							}

							if (errorCallback != null) {

								errorCallback(Error);
							}
						}

					} catch (Exception e) {

						var err = new Error {
							Message = e.Message,
							Code = 400
						};

						if (errorCallback != null) {

							errorCallback(err);
						}

						Debug.Log(err.Message);
					}
				}
			}
		}

		/// <summary>
		/// Shape of a successful add-furniture body; Json.NET matches the JSON key to this field by
		/// name, case-insensitively by default.
		/// </summary>
		class IdentifierResponse {

			public int identifier;
		}

		/// <summary>
		/// Parsed only by SellFurnitureCoroutine; the JSON key changeItems maps to user stats.
		/// </summary>
		class ChangeResponse {

			public Entities.User.Stats changeItems;
		}

		/// <summary>
		/// Wrapper for every non-200 body, which the code expects to be an object with an error
		/// member.
		/// </summary>
		class ErrorResponse {

			public Error error;
		}
	}
}
