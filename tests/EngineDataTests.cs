// The engine's data side and the activity stand-in, through the game's own code.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EngineDataTests
{
    [Fact]
    public void NativeAdPlaceholdersAreWrittenAndHandedToTheActivity()
    {
        Launch.Fresh();
        // Each tuple holds a file name and its expected width and height, listed in the same order
        // as the calls to the activity.
        var files = new[] { ("logo.png", 256, 256), ("logo2.png", 256, 256), ("logo3.png", 256, 256),
            ("logo4.png", 256, 256), ("slika4.png", 1024, 500), ("logo5.png", 135, 135) };
        // Keeps only the calls whose text starts with PodesiPutanjuZaNativeAd, in the order in
        // which they were made, so calls[i] lines up with files[i].
        string[] calls = Android.Activity.Calls.Where(c => c.StartsWith("PodesiPutanjuZaNativeAd")).ToArray();
        Assert.Equal(6, calls.Length);
        for (int i = 0; i < 6; i++)
        {
            string path = Launch.DataDir + "/NativeAdImage/" + files[i].Item1;
            // Each call's text ends with the full path of the file that was written, for example
            // ", <DataDir>/NativeAdImage/logo.png)".
            Assert.EndsWith(", " + path + ")", calls[i]);
            // The texture starts at 2x2 because LoadImage replaces its size with the decoded
            // image's size, so the width and height checked below come from the file itself.
            Texture2D tex = new Texture2D(2, 2);
            Assert.True(tex.LoadImage(File.ReadAllBytes(path)));
            Assert.Equal((files[i].Item2, files[i].Item3), (tex.width, tex.height));
        }
    }

    [Fact]
    public void PiecesAreCombinedFromTheirFourEdgesEachVertexWithAUv()
    {
        Launch.Fresh();
        Driver.Wait(5);
        Driver.Tap("ContinueButton");
        Driver.Tap("slika0");
        Driver.Tap("Pieces16");
        Driver.Wait(1);
        CombineSides[] pieces = UnityEngine.Object.FindObjectsOfType<CombineSides>();
        Assert.Equal(16, pieces.Length);
        foreach (CombineSides p in pieces)
        {
            // edge picks the mesh for a kind of side (ravno gives ravna, udubljenje gives
            // udubljena, and any other kind gives ispupcena) and returns that mesh's vertex count.
            Func<PuzzleData.Strana, int> edge = s => (s == PuzzleData.Strana.ravno ? p.ravna : s == PuzzleData.Strana.udubljenje ? p.udubljena : p.ispupcena)
                .GetComponent<MeshFilter>().sharedMesh.vertexCount;
            Mesh mesh = p.GetComponent<MeshFilter>().mesh;
            Vector3[] v = mesh.vertices;
            // The combined piece must keep every vertex of its four edges; for example, four edge
            // meshes of 30 vertices each must give 120 vertices.
            Assert.Equal(edge(p.StrGore) + edge(p.StrDole) + edge(p.StrLevo) + edge(p.StrDesno), v.Length);
            // There must be exactly one UV per vertex, so no edge was merged into the piece
            // without its texture coordinates.
            Assert.Equal(v.Length, mesh.uv.Length);
            // each edge's turn and scale are baked in: the four edges span the whole 20x20 cell
            Assert.True(v.Min(a => a.x) <= -9.9f && v.Max(a => a.x) >= 9.9f && v.Min(a => a.y) <= -9.9f && v.Max(a => a.y) >= 9.9f);
        }
    }

    [Fact]
    public void CatalogAndThumbnailsComeOverFileAndHttpUrls()
    {
        // Climbs parent directories from the test output folder until one of them contains
        // stubs/server, and that folder is then served as the catalog.
        string server = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(server, "stubs", "server"))) server = Path.GetDirectoryName(server);
        server = Path.Combine(server, "stubs", "server");
        byte[] thumb = File.ReadAllBytes(Path.Combine(server, "s512", "slika6.png"));
        // saved is true once any cached thumbnail has the same bytes as slika6.png, so the name
        // under which it is cached does not matter.
        Func<bool> saved = () => Directory.GetFiles(Launch.DataDir + "/JigsawPuzzle/Thumbs").Any(f => File.ReadAllBytes(f).SequenceEqual(thumb));

        Launch.Fresh(online: true);
        Driver.Wait(3);
        Assert.True(saved());

        // offline launch, then the host reports Wi-Fi with the catalog on 127.0.0.1
        Launch.Fresh();
        // Port 0 makes the system pick a free port. The probe is stopped straight away so that
        // HttpListener can bind that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (HttpListener http = new HttpListener())
        {
            http.Prefixes.Add(url + "/");
            http.Start();
            // A background loop serves files from the server folder. GetContext throws once the
            // listener is closed at the end of the using block, and that ends the task.
            Task.Run(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext c;
                    try { c = http.GetContext(); } catch (Exception) { return; }
                    string f = Path.Combine(server, c.Request.Url.AbsolutePath.TrimStart('/'));
                    byte[] body = File.Exists(f) ? File.ReadAllBytes(f) : new byte[0];
                    if (f.EndsWith(".json")) body = System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(f).Replace("http://127.0.0.1:8000", url));
                    // A missing file is answered with 404 and an empty body.
                    c.Response.StatusCode = File.Exists(f) ? 200 : 404;
                    c.Response.OutputStream.Write(body);
                    c.Response.Close();
                }
            });
            // The catalog link must be set before the WIFI message, so that the download this
            // message starts asks this listener.
            Podesavanja.linkZaJson = url + "/slike.json";
            Driver.HostMessage("Ima_Net", "WIFI");
            // The wait stays inside the using block because leaving the block stops the listener,
            // which would cut off the download.
            Driver.Wait(3);
        }
        Assert.True(saved());
    }
}
