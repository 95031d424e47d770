/*
 * Supplies hair color sprites for requests. When the static asset bundle is marked loaded, the
 * sprite is loaded from it by name; otherwise an image is downloaded from a URL looked up in the
 * makeup catalog by the request's index. Either way, Invoke stores the sprite on the request and
 * hands the request to its callback, with null on a missing URL or a download error.
 */
using UnityEngine;
using UnityEngine.Events;

using Ralleno.Managers;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Helpers;

using System.Collections.Generic;

public class HairColors : MonoBehaviour
{
    public static HairColors Instance { get; private set; }

    public static AssetBundle HairColorsAssetBundle;
    /// <summary>
    /// RequestColorSprite reads HairColorsAssetBundle only when this is true.
    /// </summary>
    public static bool IsLoaded = false;

    public bool IsBusy = false;

    public List<HairColorRequest> Requests = null;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        Requests = new List<HairColorRequest>();
    }

    public void RequestColorSprite(HairColorRequest request)
    {
        if (IsLoaded)
            StartCoroutine(LoadSpriteFromAssetBundle(request));
        else
        {
            string url = GameController.Instance.GetMakeupCatalogValue(MakeupCatalogKey.MOBILE_ASSET_URL_104, request.Index);
            if(!string.IsNullOrEmpty(url))
            {
                request.Url = url;
                StartCoroutine(SpriteRequester(request));
            }
            else
                request.Invoke(null);
        }
    }

    private System.Collections.IEnumerator LoadSpriteFromAssetBundle(HairColorRequest request)
    {
        AssetBundleRequest asyncSpriteRequest = HairColorsAssetBundle.LoadAssetAsync(request.Name, typeof(Sprite));
        yield return asyncSpriteRequest;
        Debug.Log(request.Name + " : loaded sprite from asset bundle" + asyncSpriteRequest.asset);
        request.Invoke((Sprite)asyncSpriteRequest.asset);
        // Only the asset bundle path removes the request from Requests.
        Requests.Remove(request);
    }

    private System.Collections.IEnumerator SpriteRequester(HairColorRequest request)
    {
        string url = UrlManager.BuildCdnUrl(request.Url);
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
            request.Invoke(SpriteHelper.TextureToSprite(www.texture));
        else
        {
            Debug.Log(www.error);
            request.Invoke(null);
        }
        // The request is disposed only after the callback has run.
        www.Dispose();
    }
}

public class HairColorRequest
{
    public string Name;
    public int Index;
    public string Url;
    public UnityAction<HairColorRequest> Callback;

    public Sprite Sprite;

    public HairColorRequest(string _name, UnityAction<HairColorRequest> _callback)
    {
        // Slashes become spaces for the asset name, but the catalog index is looked up with the
        // original name; IndexOf gives -1 when the name is absent.
        Name = _name.Replace("/", " ");
        Callback = _callback;
        Index = GameController.Instance.GetMakeupCatalogValues(MakeupCatalogKey.NAME_104).IndexOf(_name);
    }

    public void Invoke(Sprite _sprite)
    {
        Sprite = _sprite;
        Callback.Invoke(this);
    }
}
