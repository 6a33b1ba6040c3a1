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
        private const string Manifest = "{\"version\": 3, \"apps\": ["
            + "{\"title\": \"Fishing\", \"package\": \"com.acme.fish\", \"link\": \"https://acme.test/fish\", \"picture\": \"fish\"},"
            + "{\"title\": \"Boats\", \"package\": \"com.acme.boats\", \"picture\": \"boats\"}]}";

        private readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();

        private void Serve(HttpListener server)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = server.GetContext();
                }
                catch
                {
                    return;
                }
                var path = context.Request.Url.AbsolutePath;
                _requests.Enqueue(path);
                var body = path == "/crosspromo/manifest.json" ? Encoding.UTF8.GetBytes(Manifest)
                    : path == "/crosspromo/fish.png" ? new Texture2D(64, 32).EncodeToPNG()
                    : path == "/crosspromo/boats.png" ? new Texture2D(16, 16).EncodeToPNG() : null;
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.OutputStream.Write(body ?? new byte[0]);
                context.Response.Close();
            }
        }

        private static CrossPromoManager Loaded()
        {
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
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            Task.Run(() => Serve(server));
            var address = GameScene.CrossPromoAddress;
            GameScene.CrossPromoAddress = "http://127.0.0.1:" + port + "/crosspromo/";
            try
            {
                StartScene();
                var promo = Loaded();
                Assert.Equal(2, promo.GetCount());
                Assert.Equal("Boats", promo.GetTitle(1));
                Assert.Equal(64, promo.GetPicture(0).texture.width);
                Assert.Equal(16, promo.GetPicture(1).texture.width);
                promo.OpenAppLink(0);
                Assert.Equal("https://acme.test/fish", Application.LastOpenedUrl);
                promo.OpenAppLink(1);
                Assert.EndsWith("details?id=com.acme.boats", Application.LastOpenedUrl);
                Engine.Quit();

                StartScene();
                promo = Loaded();
                Assert.Equal(32, promo.GetPicture(0).texture.height);
                Assert.Equal("Fishing", promo.GetTitle(0));
                Assert.Equal(new[] { "manifest.json", "fish.png", "boats.png", "manifest.json" },
                    System.Linq.Enumerable.Select(_requests, p => p.Substring(12)));
            }
            finally
            {
                server.Stop();
                GameScene.CrossPromoAddress = address;
            }
        }
    }
}
