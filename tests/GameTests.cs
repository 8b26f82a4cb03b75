/*
 * Drives Host's scene through Host.Command and checks objects in Engine.scene, console output,
 * PlayerPrefs and a local score server. Each test gets a fresh instance whose constructor captures
 * the console and wipes PlayerPrefs. NewStart then resets some static state and rebuilds the
 * scene, so one test can play several starts of the program in a row. Tests run one at a time
 * because they share Engine.scene, the console, the PlayerPrefs file and the listener table.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host's scene and frame loop, from cleared PlayerPrefs.
public class GameTests
{
    /// <summary>
    /// Gets everything written to the console, Debug.Log and Debug.LogError lines included.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly List<object> needGuide = new List<object>();

    public GameTests()
    {
        Console.SetOut(log);
        PlayerPrefs.DeleteAll();
    }

    // The scripts' static fields as a new start of the program has them.
    void NewStart(params string[] commands)
    {
        FirstAdsScript.isLoadFirst = FirstAdsScript.isCompleteView = false;
        // Build registers its own NeedGuide printer again, so without this each rebuild would add
        // one more.
        EventDispatcher.listeners.Clear();
        Host.Build();
        Host.board.RegisterListener(EventID.NeedGuide, (sender, param) => needGuide.Add(param));
        Run(commands);
    }

    static void Run(params string[] commands) => Array.ForEach(commands, Host.Command);

    /// <summary>
    /// Single throws unless exactly one object has the name.
    /// </summary>
    static GameObject Find(string name) => Engine.scene.Single(go => go.name == name);

    [Fact]
    public void CellsArePlacedByIndexReusedAndCleared()
    {
        NewStart("wait 0.1", "cell 23", "cell 5", "clear 99");
        GameObject first = Find("1"), second = Find("2");
        Assert.True(Host.board._myaudio.isPlaying && first.activeSelf);
        // Expected positions fit index 23 at column 3, row 2: -288 + 3·64 = -96 and 288 − 2·64 =
        // 160; index 5 gives (32, 288).
        Assert.Equal(new Vector3(-96, 160), first.transform.localPosition);
        Assert.Equal(new Vector3(32, 288), second.transform.localPosition);
        Assert.Same(Host.board._defaultSprite, first.GetComponent<Image>().sprite);
        Run("clear 23");
        Assert.False(first.activeSelf);
        Assert.True(second.activeSelf);
        // Expects the hidden object 1 to be reused for index 7 rather than a third being made.
        Run("cell 7");
        Assert.Equal(new Vector3(160, 288), Find("1").transform.localPosition);
        Assert.True(first.activeSelf);
        Run("clearall");
        Assert.False(first.activeSelf || second.activeSelf);
    }

    [Fact]
    public void StoppedParticlesAreCollectedAndReused()
    {
        // After wait 2 the first particles have stopped, so index 45, at (32, 32), reuses Particle
        // 1.
        NewStart("wait 0.1", "particle 23", "particle 5", "wait 2", "particle 45");
        Assert.Equal(new Vector3(32, 32), Find("Particle 1").transform.localPosition);
        Assert.True(Find("Particle 1").activeSelf);
        Assert.False(Find("Particle 2").activeSelf);
        Assert.DoesNotContain(Engine.scene, go => go.name == "Particle 3");
    }

    [Fact]
    public void SplashOpensTheGameAtOnceFirstThenAfterTheAdCountdownOrX()
    {
        NewStart("wait 0.02");
        Assert.True(Find("Game").activeSelf);

        // PlayerPrefs and static state that NewStart does not reset carry over from the first
        // start into this one.
        NewStart("wait 1.5");
        FirstAdsScript ads = Find("Splash").GetComponent<FirstAdsScript>();
        // [\s\S] spans line breaks: two ShowAds(True, True, False) lines, then one (False, False,
        // True).
        Assert.Matches(@"\(True, True, False\)[\s\S]*\(True, True, False\)[\s\S]*\(False, False, True\)", log.ToString());
        Assert.Equal(0f, ads._main.color.a, 3);
        Assert.Equal(".", ads.mynumber.text);
        Run("wait 1");
        Assert.Equal(". . .", ads.mynumber.text);
        // 8.9 s after start Game is still inactive; by 9.1 s it is active.
        Run("wait 6.4");
        Assert.False(Find("Game").activeSelf);
        Run("wait 0.2");
        Assert.True(Find("Game").activeSelf);

        NewStart("wait 0.5", "key X");
        Assert.True(Find("Game").activeSelf);
    }

    [Fact]
    public void NamePromptSubmitsANameAndClosesWhenTheServerAnswers()
    {
        // Asks the system for a free port and releases it; until ScoreServer.Start binds it,
        // requests there fail.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HTTPControllerScript.url = "http://127.0.0.1:" + port + "/score";
        PlayerPrefs.SetString("NameOfMe", "guest");
        NewStart("wait 0.02");
        Assert.True(Host.prompt.gameObject.activeSelf);
        Run("name   ", "wait 1");
        Assert.False(Host.prompt.gameObject.activeSelf);
        Assert.Equal("guest", PlayerPrefs.GetString("NameOfMe"));

        NewStart("key X", "name Ann", "wait 1");
        // Two parts means exactly one error line was logged.
        Assert.Equal(2, log.ToString().Split("Error:").Length);
        Assert.True(Host.prompt.gameObject.activeSelf);
        using HttpListener server = ScoreServer.Start(port);
        Run("name Bob", "wait 1");
        Assert.False(Host.prompt.gameObject.activeSelf);
        Assert.Equal(0, ScoreServer.scores["Bob"]);

        NewStart("key X");
        Assert.False(Host.prompt.gameObject.activeSelf);
    }

    [Fact]
    public void GuideLeadsThreeStepsThenFadesOutForGood()
    {
        NewStart("wait 1.1");
        GuideController guide = Find("Guide").GetComponent<GuideController>();
        Transform hand = guide._myhand.transform;
        Assert.Equal(new Vector3(-205, -498), hand.localPosition);
        Run("wait 2");
        Assert.InRange(hand.localPosition.x, -150, -50);
        Run("wait 1");
        Assert.False(guide._myhand.activeSelf);
        Assert.Equal(new Vector3(-12, -5), hand.localPosition);

        Run("guide");
        Assert.Equal(new Vector3(16, -498), hand.localPosition);
        Run("wait 2", "guide", "wait 1.5");
        Assert.Equal(new object[] { 1, 2, 3 }, needGuide);
        Assert.True(guide._myhand.activeSelf);
        Run("wait 1.6");
        Assert.False(guide._myhand.activeSelf);
        Assert.Equal(new Vector3(49, -74), hand.localPosition);

        Run("guide", "wait 1");
        Assert.False(guide._txtTap.activeSelf);
        Assert.Equal(0.2f, guide._txtStart.color.a, 3);
        Run("wait 1");
        Assert.Equal(1f, guide._txtStart.color.a, 3);
        Run("wait 0.9");
        Assert.True(guide.gameObject.activeSelf);
        Run("wait 0.2");
        Assert.False(guide.gameObject.activeSelf);

        // needGuide keeps its three entries across NewStart, so none is added on this start.
        NewStart("key X", "wait 3", "guide");
        Assert.False(Find("Guide").activeSelf);
        Assert.Equal(3, needGuide.Count);
    }
}
