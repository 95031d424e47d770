/*
 * Downloads one image per call into a sprite, on a coroutine run by a single object kept across
 * scenes. Download only starts DownloadCoroutine; the callback runs later, when the request ends,
 * after Download has returned.
 */
using System.Collections;
using Ralleno.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Ralleno.Managers
{
    /// <summary>
    /// Persistent downloader of single images (CDN art, profile pictures): the callback gets the sprite, or null when
    /// the download fails.
    /// </summary>
    public class TextureLoader : MonoBehaviour
    {
        public static TextureLoader Instance { get; private set; }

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

        public void Download(string url, UnityAction<Sprite> callback, Vector2 pivot)
        {
            StartCoroutine(DownloadCoroutine(url, callback, pivot));
        }

        private IEnumerator DownloadCoroutine(string url, UnityAction<Sprite> callback, Vector2 pivot)
        {
            using (UnityWebRequest request = UnityWebRequest.GetTexture(url))
            {
                yield return request.Send();

                Sprite sprite = null;

                // Any answer other than 200, a 404 for example, counts as a failure just like a
                // network error, and the callback then gets null.
                if (request.isNetworkError || request.responseCode != 200)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    var texture = DownloadHandlerTexture.GetContent(request);
                    // The sprite covers the whole texture; a pivot of (0.5, 0.5) centres it.
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot);
                }

                if (callback != null)
                {
                    callback(sprite);
                }
            }
        }
    }
}
