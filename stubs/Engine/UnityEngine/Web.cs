// Stand-in for the Unity engine: UnityWebRequest, WWW and WWWForm doing real HTTP (and file:// or plain paths for
// local files; the Graph API's addresses go to the Facebook stand-in) on a background task, and AssetBundle in the stand-in's own format: a first line "AssetBundle", then
// the name of each asset the bundle holds, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName ?? "", value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            }
        }
    }

    /// <summary>One transfer on a background task: the HTTP client, or the file system for local paths.</summary>
    internal sealed class Transfer
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int _inFlight;

        static readonly System.Threading.AutoResetEvent _finished = new System.Threading.AutoResetEvent(false);

        /// <summary>Blocks until a transfer finishes or the time runs out.</summary>
        public static void WaitForOne(int milliseconds) { _finished.WaitOne(milliseconds); }

        /// <summary>How many transfers have not finished yet.</summary>
        public static int InFlight { get { return System.Threading.Volatile.Read(ref _inFlight); } }

        public volatile bool done;
        public long status;
        public string error;
        public byte[] body = new byte[0];

        public Transfer(string method, string url, byte[] upload, string contentType, Dictionary<string, string> headers)
        {
            System.Threading.Interlocked.Increment(ref _inFlight);
            Task.Run(async () =>
            {
                try
                {
                    if (Facebook.Unity.FB.AnswerGraph(url, out status, out body)) { }
                    else if (url.StartsWith("file://") || !url.Contains("://"))
                    {
                        var path = url.StartsWith("file://") ? url.Substring(7) : url;
                        if (File.Exists(path)) { body = File.ReadAllBytes(path); status = 200; }
                        else error = "Cannot connect to destination host";
                    }
                    else
                    {
                        using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                        {
                            if (upload != null)
                            {
                                request.Content = new ByteArrayContent(upload);
                                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                            }
                            if (headers != null)
                                foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            using (var response = await _client.SendAsync(request))
                            {
                                status = (long)response.StatusCode;
                                body = await response.Content.ReadAsByteArrayAsync();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e.InnerException?.Message ?? e.Message;
                    status = 0;
                }
                finally
                {
                    done = true;
                    System.Threading.Interlocked.Decrement(ref _inFlight);
                    _finished.Set();
                }
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transfer _transfer;
        Texture2D _texture;

        public WWW(string url) { this.url = url; _transfer = new Transfer("GET", url, null, null, null); }

        public string url { get; }
        public bool isDone { get { return _transfer.done; } }
        public override bool keepWaiting { get { return !_transfer.done; } }

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (_transfer.error != null) return _transfer.error;
                return _transfer.status >= 400 ? _transfer.status + " " + Encoding.UTF8.GetString(_transfer.body) : null;
            }
        }

        public byte[] bytes { get { return isDone ? _transfer.body : new byte[0]; } }

        public Texture2D texture
        {
            get
            {
                if (_texture == null && isDone)
                {
                    _texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url) };
                    _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        readonly HashSet<string> _assets = new HashSet<string>();
        readonly Dictionary<string, Sprite> _loaded = new Dictionary<string, Sprite>();
        static readonly byte[] Header = Encoding.ASCII.GetBytes("AssetBundle");

        internal static AssetBundle Parse(byte[] data)
        {
            if (data == null || data.Length < Header.Length || !data.Take(Header.Length).SequenceEqual(Header)) return null;
            var bundle = new AssetBundle();
            var lines = Encoding.UTF8.GetString(data).Split('\n').Skip(1);
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0)) bundle._assets.Add(line);
            return bundle;
        }

        /// <summary>A blank sprite of that name when the bundle holds it, null otherwise.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed || !_assets.Contains(name)) return null;
            if (!_loaded.TryGetValue(name, out var sprite))
            {
                var texture = new Texture2D(64, 64) { name = name };
                sprite = Sprite.Create(texture, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                _loaded[name] = sprite;
            }
            if (type.IsAssignableFrom(typeof(Sprite))) return sprite;
            if (type.IsAssignableFrom(typeof(Texture2D))) return sprite.texture;
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var s in _loaded.Values) s.destroyed = true;
            _loaded.Clear();
            destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        /// <summary>
        /// The request is finished as soon as it is made, with the asset already loaded, while
        /// Unity's AssetBundleRequest finishes on a later frame.
        /// </summary>
        internal AssetBundleRequest(Object asset) { this.asset = asset; isDone = true; }
        public Object asset { get; }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone { get { return request.isDone; } }
    }

    public class DownloadHandler : IDisposable
    {
        internal UnityWebRequest request;
        internal byte[] body { get { return request != null && request.isDone ? request.transfer.body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(body); } }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle _bundle;
        /// <summary>
        /// The url, version and crc are ignored, so nothing is cached and no CRC is checked; Unity
        /// caches by version and rejects a bundle whose CRC does not match a non-zero crc.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public AssetBundle assetBundle { get { return _bundle ?? (_bundle = request != null && request.responseCode == 200 ? AssetBundle.Parse(body) : null); } }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D _texture;
        public DownloadHandlerTexture() { }

        public Texture2D texture
        {
            get
            {
                if (_texture == null && request != null && request.responseCode == 200)
                {
                    _texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(new Uri(request.url).AbsolutePath) };
                    _texture.LoadImage(body);
                }
                return _texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        Transfer _transfer;
        DownloadHandler _download;
        /// <summary>
        /// Nothing in this stub adds entries here, so requests go out without custom headers; in
        /// Unity, SetRequestHeader fills them.
        /// </summary>
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public UnityWebRequest() { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler
        {
            get { return _download; }
            set { _download = value; if (value != null) value.request = this; }
        }

        internal Transfer transfer { get { return _transfer; } }
        public bool isDone { get { return _transfer != null && _transfer.done; } }
        public bool isNetworkError { get { return isDone && _transfer.error != null; } }
        public long responseCode { get { return isDone ? _transfer.status : -1; } }

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (_transfer.error != null) return _transfer.error;
                return _transfer.status >= 400 ? "HTTP/1.1 " + _transfer.status : null;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second send only returns a new operation on the running transfer, while Unity
            // throws InvalidOperationException when a request is sent twice.
            if (_transfer == null)
            {
                if (_download == null) downloadHandler = new DownloadHandlerBuffer();
                // Every transfer here gives up after 30 seconds, ending with status 0 and an
                // error; a Unity request has no time limit unless its timeout is set.
                _transfer = new Transfer(method, url, uploadHandler?.data, uploadHandler?.contentType, _headers);
            }
            return new UnityWebRequestAsyncOperation { request = this };
        }

        [Obsolete("Use SendWebRequest")]
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        /// <summary>
        /// Dispose does nothing in this stub; in Unity it aborts a request still in progress and
        /// frees its resources.
        /// </summary>
        public void Dispose() { }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var upload = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null);
        }

        public static UnityWebRequest GetTexture(string uri) { return UnityWebRequestTexture.GetTexture(uri); }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null); }
    }
}
