using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.Classes
{
    /// <summary>Downloads pictures (into textures) and texts over HTTP, as coroutines.</summary>
    public class Downloader
    {
        public static readonly Downloader Instance = new Downloader();

        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Yields each frame until the download ends, then hands the texture (null on failure)
        /// and the index to onLoaded.
        /// </summary>
        public IEnumerator LoadingResource(string url, int index, Action<Texture2D, int> onLoaded)
        {
            return Loading(url, data =>
            {
                var texture = new Texture2D(2, 2);
                onLoaded(data != null && texture.LoadImage(data) ? texture : null, index);
            });
        }

        /// <summary>Like LoadingResource, for a text (null on failure).</summary>
        public IEnumerator LoadingText(string url, Action<string> onLoaded)
        {
            return Loading(url, data => onLoaded(data == null ? null : Encoding.UTF8.GetString(data)));
        }

        private static IEnumerator Loading(string url, Action<byte[]> onLoaded)
        {
            var download = Client.GetByteArrayAsync(url);
            while (!download.IsCompleted)
            {
                yield return null;
            }

            if (download.Status != TaskStatus.RanToCompletion)
            {
                var reason = download.IsFaulted ? download.Exception.GetBaseException().Message : "cancelled";
                Debug.LogError("[Downloader] " + url + ": " + reason);
                onLoaded(null);
                yield break;
            }

            onLoaded(download.Result);
        }
    }
}
