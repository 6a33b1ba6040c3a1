using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.Classes
{
    /// <summary>Downloads pictures over HTTP into textures, as coroutines.</summary>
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
            var download = Client.GetByteArrayAsync(url);
            while (!download.IsCompleted)
            {
                yield return null;
            }

            if (download.Status != TaskStatus.RanToCompletion)
            {
                var reason = download.IsFaulted ? download.Exception.GetBaseException().Message : "cancelled";
                Debug.LogError("[Downloader] " + url + ": " + reason);
                onLoaded(null, index);
                yield break;
            }

            var texture = new Texture2D(2, 2);
            onLoaded(texture.LoadImage(download.Result) ? texture : null, index);
        }
    }
}
