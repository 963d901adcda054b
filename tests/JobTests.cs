/*
 * Drives the Player end to end through xunit, which makes a new JobTests, and so a new Player, for
 * each test. The Player's constructor resets the static scene and input, then each test feeds
 * input lines to Frame and reads fields and effect values back. Tests run one at a time because
 * that state is static. The download test serves bytes from a local HttpListener and pumps empty
 * frames while posted work remains.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's scene and input are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    readonly Player player = new Player();

    void Frames(params string[] lines)
    {
        foreach (var line in lines)
        {
            player.Frame(line);
        }
    }

    [Fact]
    public void WasdMovesTheRedCube()
    {
        Frames("W", "A", "S", "S", "D", "D");
        // Starting from (-3, 0.5, -3), the keys net one S and one D, each worth 0.5: x = -3 + 0.5
        // = -2.5 and z = -3 - 0.5 = -3.5.
        Assert.Equal("(-2.50, 0.50, -3.50)", player.redCube.position.ToString());
    }

    [Fact]
    public void ArrowKeysMoveTheGreenCube()
    {
        Frames("UpArrow", "RightArrow", "DownArrow", "DownArrow", "LeftArrow", "LeftArrow");
        Assert.Equal("(2.50, 0.50, -3.50)", player.greenCube.position.ToString());
    }

    [Fact]
    public void TheLaterOfTwoOppositeKeysWins()
    {
        // With every key on one line, both cubes still end 0.5 along +x and 0.5 along -z, so S, D,
        // DownArrow and RightArrow take effect.
        Frames("W S A D UpArrow DownArrow LeftArrow RightArrow");
        Assert.Equal("(-2.50, 0.50, -3.50)", player.redCube.position.ToString());
        Assert.Equal("(3.50, 0.50, -3.50)", player.greenCube.position.ToString());
    }

    [Fact]
    public void StreamsSitOnTheCubesAndAimAtEachOther()
    {
        player.greenCube.position = new Vector3(3, 2.5f, 3);
        Frames("");
        Assert.Equal(player.redCube.position, player.redStream.transform.position);
        Assert.Equal(player.greenCube.position, player.greenStream.transform.position);
        // Green sits (6, 2, 6) from red, so red's yaw is atan2(6, 6) = 45 degrees and green's is
        // 225; the velocities are that offset scaled to length 5: 6 / 8.72 * 5 = 3.44 and 2 / 8.72
        // * 5 = 1.15.
        Assert.Equal("(0.00, 45.00, 0.00)", player.redStream.transform.rotation.eulerAngles.ToString());
        Assert.Equal("(0.00, 225.00, 0.00)", player.greenStream.transform.rotation.eulerAngles.ToString());
        var red = player.redStream.velocityOverLifetime;
        var green = player.greenStream.velocityOverLifetime;
        Assert.Equal("(3.44, 1.15, 3.44)", new Vector3(red.x, red.y, red.z).ToString());
        Assert.Equal("(-3.44, -1.15, -3.44)", new Vector3(green.x, green.y, green.z).ToString());
    }

    [Fact]
    public void DistanceTextFollowsTheCubes()
    {
        Frames("");
        Assert.Equal(" Distance between the cubes : 6.00 meters ", player.distanceText.text);
        Frames("W");
        // W moves red to z = -2.5, so the distance becomes sqrt(36 + 0.25) = 6.02.
        Assert.Equal(" Distance between the cubes : 6.02 meters ", player.distanceText.text);
    }

    [Fact]
    public void SpheresShowUnderActivationDistanceOnly()
    {
        Frames("", "D LeftArrow", "D LeftArrow", "D LeftArrow", "D LeftArrow");
        Assert.Equal(20, player.sphereCreator.GetComponentsInChildren<Renderer>().Length);
        // After four D/LeftArrow frames the cubes are 2 apart: all 20 spheres exist, but none are
        // shown. One more pair brings the cubes 1 apart and shows all of them, and one step back
        // hides them again.
        Assert.Equal(0, player.SpheresShown);
        Frames("D LeftArrow");
        Assert.Equal(20, player.SpheresShown);
        Frames("A RightArrow");
        Assert.Equal(0, player.SpheresShown);
    }

    [Fact]
    public void TouchingCubesAskForSceneTwoOnce()
    {
        Frames("D LeftArrow", "D LeftArrow", "D LeftArrow", "D LeftArrow", "D LeftArrow");
        Assert.Empty(SceneManager.requested);
        Frames("D", "", "", "");
        // The fifth frame leaves the cubes 1 apart with no request; D then brings red to x = 0,
        // 0.5 from green, and the three further frames still record SCENE-2 only once.
        Assert.Equal(new[] { "SCENE-2" }, SceneManager.requested);
    }

    [Fact]
    public void MouseDragSpinsTheSpinner()
    {
        Frames("mouse 0 10");
        Assert.Equal("(10.00, 0.00, 0.00)", player.spinner.rotation.eulerAngles.ToString());
        Frames("");
        // The second, empty frame turns the spinner another 10 degrees about x; "mouse 10 10" then
        // brings y to 350, that is, -10.
        Assert.Equal("(20.00, 0.00, 0.00)", player.spinner.rotation.eulerAngles.ToString());
        Frames("mouse 10 10");
        Assert.Equal("(20.00, 350.00, 0.00)", player.spinner.rotation.eulerAngles.ToString());
        Assert.Equal(player.spinner.rotation.eulerAngles, player.spinnerEffect.values["SpinnerPosition"]);
    }

    [Fact]
    public void OnlyParticlesSetTheDeflection()
    {
        Frames("touch 1 1 5 Player");
        Assert.False(player.spinnerEffect.values.ContainsKey("DeflectionDirection"));
        Frames("touch 0 1 7 Particle");
        // The touch at (0, 1, 7) is (0, 0, 2) from the spinner at (0, 1, 5), and the stored value
        // equals that offset normalized.
        Assert.Equal(new Vector3(0, 0, 1), player.spinnerEffect.values["DeflectionDirection"]);
    }

    [Fact]
    public void DownloadPutsTheServedPictureOnTheEffect()
    {
        var picture = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 1, 2, 3 };
        var port = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port, which is released again so that HttpListener
        // can bind it.
        port.Start();
        string site = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(site);
        server.Start();
        int requests = 0;
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await server.GetContextAsync();
                requests++;
                if (context.Request.Url.AbsolutePath == "/picture.png")
                {
                    context.Response.OutputStream.Write(picture);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        });

        Download(site + "missing.png");
        Assert.Equal(1, requests);
        // The 404 costs one request and leaves the effect without any values.
        Assert.Empty(player.imageEffect.values);
        Download(site + "picture.gif");
        // The count stays at 1, so no request for the .gif reached the server.
        Assert.Equal(1, requests);
        Download(site + "picture.png");
        Assert.Equal(picture, ((Texture2D)player.imageEffect.values["ParticleTexture"]).data);
    }

    void Download(string url)
    {
        Frames("type " + url + " click download");
        // Pumps up to 500 empty frames, 10 ms apart, while posted work remains.
        for (int frame = 0; frame < 500 && player.HasQueuedWork; frame++)
        {
            Thread.Sleep(10);
            Frames("");
        }
    }

    [Fact]
    public void ExitButtonQuits()
    {
        Assert.True(player.Frame(""));
        Assert.False(player.Frame("click exit"));
    }
}
