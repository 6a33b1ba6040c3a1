/*
 * Serves a cross-promo manifest and two PNG pictures from a local HttpListener, points
 * GameScene.CrossPromoAddress at it, and checks titles, picture sizes and opened links once the
 * manager reports it has loaded. A second scene start reuses the same manifest version from disk,
 * and the order of requested names in _requests proves that only the manifest went over the
 * network again.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Host;
using Plugins.Extensions.CrossPromoModule;
using UnityEngine;
using Xunit;

namespace Game.Tests.Ads
{
    public class CrossPromoTests : SceneTest
    {
        /// <summary>
        /// Single quotes keep the literal readable; Serve turns them into double quotes before
        /// sending, so the client receives valid JSON.
        /// </summary>
        private const string Manifest = "{'version': 3, 'apps': [{'title': 'Fishing', 'package': 'com.acme.fish', 'link': 'https://acme.test/fish', "
            + "'picture': 'fish'}, {'title': 'Boats', 'package': 'com.acme.boats', 'picture': 'boats'}]}";

        /// <summary>
        /// A concurrent queue, because Serve runs on a pool thread while the test thread reads the
        /// recorded names.
        /// </summary>
        private readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();

        private void Serve(HttpListener server)
        {
            while (server.IsListening)
            {
                // GetContext blocks until a request arrives; stopping the server in the test's
                // finally ends that wait with an exception inside this task.
                var context = server.GetContext();
                // For example "/crosspromo/fish.png" becomes "fish.png", which is both the logged
                // name and the key for choosing the body.
                var name = context.Request.Url.AbsolutePath.Replace("/crosspromo/", "");
                _requests.Enqueue(name);
                // The fish picture is 64 wide and every other picture is 16, so the test can tell
                // which image landed at which index.
                var body = name == "manifest.json" ? Encoding.UTF8.GetBytes(Manifest.Replace('\'', '"'))
                    : new Texture2D(name == "fish.png" ? 64 : 16, 32).EncodeToPNG();
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        }

        private static CrossPromoManager Loaded()
        {
            // Polls for up to 500 steps with 10 ms sleeps, roughly five seconds, stepping the
            // engine each time so the loader's completion is handled on the main loop.
            for (var i = 0; i < 500 && !CrossPromoManager.Instance.IsLoaded; i++)
            {
                Engine.Step();
                Thread.Sleep(10);
            }
            Assert.True(CrossPromoManager.Instance.IsLoaded);
            return CrossPromoManager.Instance;
        }

        [Fact]
        public void LoadsTheManifestAndPicturesThenTheSameVersionFromDisk()
        {
            // Binding port 0 makes the OS pick a free port, which is then released and handed to
            // the HttpListener.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(address);
            server.Start();
            Task.Run(() => Serve(server));
            // The previous address is restored in finally so later tests see the default.
            var host = GameScene.CrossPromoAddress;
            GameScene.CrossPromoAddress = address + "crosspromo/";
            try
            {
                StartScene();
                var promo = Loaded();
                Assert.Equal("Boats", promo.GetTitle(1));
                Assert.Equal(new[] { 64, 16 }, new[] { promo.GetPicture(0).texture.width, promo.GetPicture(1).texture.width });
                promo.OpenAppLink(0);
                Assert.Equal("https://acme.test/fish", Application.LastOpenedUrl);
                promo.OpenAppLink(1);
                // An app without a link opens a store details page built from its package name.
                Assert.EndsWith("details?id=com.acme.boats", Application.LastOpenedUrl);
                Engine.Quit();

                StartScene();
                Assert.Equal(64, Loaded().GetPicture(0).texture.width);
                // The expected order is manifest, both pictures, then only the manifest: on the
                // second start the pictures of the same version come from disk.
                Assert.Equal(new[] { "manifest.json", "fish.png", "boats.png", "manifest.json" }, _requests);
            }
            finally
            {
                server.Stop();
                GameScene.CrossPromoAddress = host;
            }
        }
    }
}
