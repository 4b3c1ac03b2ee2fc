using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    public class AboutTests
    {
        const BindingFlags STATICS = BindingFlags.Static | BindingFlags.NonPublic;

        // serves the four lines of the release information on this machine until disposed
        sealed class ReleaseServer : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();
            public readonly string Url;

            public ReleaseServer(string version)
            {
                // Port 0 lets the system pick a free port. The probe is stopped so HttpListener
                // can bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = $"http://127.0.0.1:{port}/info/release-info.txt";
                _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                _listener.Start();
                // The four lines are the version, a date, the download path relative to the info
                // file, and a Base64 signature.
                var body = Encoding.ASCII.GetBytes($"{version}\n2026-12-01\n../downloads/BeldaTo-{version}.zip\n{Convert.ToBase64String(Encoding.ASCII.GetBytes("signature"))}\n");
                Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            // GetContext throws once Dispose closes the listener, and the catch
                            // then ends this background loop.
                            var context = _listener.GetContext();
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                        catch (Exception) { return; }
                    }
                });
            }

            public void Dispose() => _listener.Close();
        }

        // opens the About tab, which checks the latest release
        static bool CheckAndShow(string url)
        {
            // The private static URL is replaced before the form is created, so the form's release
            // check reads this server.
            typeof(FormMain).GetField("URL_RELEASE_INFO", STATICS).SetValue(null, url);
            using (var driver = new FormDriver())
            {
                driver.Get<TabControl>("_tabControl").SelectedTab = driver.Get<TabPage>("_tabPageAbout");
                var link = driver.Get<LinkLabel>("_linkLabelNewVersion");
                var end = DateTime.UtcNow.AddSeconds(5);
                // Waits at most five seconds for the link, so a check that never shows it returns
                // false.
                driver.Pump(() => link.Visible || DateTime.UtcNow > end);
                Assert.Equal("BeldaTo", driver.Get<Label>("_labelProductName").Text);
                return link.Visible && link.Text == "A new version 9.9.9 is available.";
            }
        }

        [Fact]
        public void NewerReleaseShowsTheLinkToIt()
        {
            using (var server = new ReleaseServer("9.9.9"))
            {
                Assert.True(CheckAndShow(server.Url));
                // The relative "../downloads" path resolves against the folder of the info URL.
                Assert.Equal(server.Url.Replace("info/release-info.txt", "downloads/BeldaTo-9.9.9.zip"), typeof(FormMain).GetField("_latestReleaseURI", STATICS).GetValue(null));
            }
            // A release equal to the running version shows no link.
            using (var server = new ReleaseServer(Application.ProductVersion))
                Assert.False(CheckAndShow(server.Url));
            Assert.False(CheckAndShow("http://127.0.0.1:9/release-info.txt"));     // no server: no link, no error
        }
    }
}
