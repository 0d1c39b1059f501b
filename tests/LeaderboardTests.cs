/*
 * xUnit makes a new instance for each test. The constructor therefore starts a DreamloServer of
 * that test's own on a newly found free port, and Dispose stops it. The class is also the
 * LeaderBoardCallBack for a client it creates and keeps the list that client receives. Add posts
 * an entry straight to the server's private board, optionally with a chosen checksum.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The leaderboard's jobs: the route list from the dreamlo replacement, a new best time sent to
// it, the Oculus platform leaderboard; then SyncHighScore's branches and the cheater mark.
public class LeaderboardTests : System.IDisposable, LeaderBoardCallBack
{
    const string Uuid = "7d3c59a0-0001-4c1e-8f00-climbingwall";
    DreamloServer server;
    string url;
    List<PlayerScore> list;

    public LeaderboardTests()
    {
        // Binding port 0 lets the system choose a free port. The listener stops at once so the
        // server can take that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string repo = System.AppContext.BaseDirectory;
        server = new DreamloServer(port, Path.Combine(repo, "boards.txt"));
        server.Start();
        url = "http://127.0.0.1:" + port + "/lb/";
    }

    public void Dispose()
    {
        server.Stop();
    }

    string Get(string path)
    {
        // Blocks until the server answers.
        return new HttpClient().GetStringAsync(url + path).Result;
    }

    void Add(string id, string name, float time, string checkSum = null)
    {
        PlayerScore s = new PlayerScore(name, id, time);
        // For 12.34 s this sends roundedTime 1234, a fakeScore of the fixed base minus 1234, and
        // the name with spaces as underscores. Three underscores and the checksum follow; a given
        // checkSum replaces the computed one.
        Get("getting-started-private/add/" + id + "/" + s.fakeScore + "/" + s.roundedTime + "/" + s.cleanName + "___" + (checkSum ?? s.checkSum));
    }

    void LeaderBoardCallBack.UpdateHighScoreEvent(string routeUUID, string climberName, string deviceid, float time, string privateKey, bool success)
    {
    }

    void LeaderBoardCallBack.RetrieveGlobalHighScoreListEvent(string publicKey, List<PlayerScore> highScores)
    {
        list = highScores;
    }

    [Fact]
    public void ARouteLoadShowsTheListOrNoHighScores()
    {
        // The first scene uses Play's default address, where nothing listens, and still shows the
        // empty message.
        Assert.Contains("HighScores: No High Scores yet\n", new Play("climb").Do("run 2"));
        Assert.Contains("HighScores: No High Scores yet\n", new Play("climb", url).Do("run 2"));
        Add("cid1", "Big Ed Rock", 12.34f);
        Add("cid2", "Sly Sam Crag", 9.5f);
        // Entries are sorted fastest first, with times shown in tenths.
        Assert.Contains("HighScores:  1.  0:09.5 Sly Sam Crag\n 2.  0:12.3 Big Ed Rock\n", new Play("climb", url).Do("run 2"));
    }

    [Fact]
    public void ANewBestTimeIsSentWithItsChecksumAndListed()
    {
        Play p = new Play("climb", url);
        string shown = p.Do(ClimbTests.ToTheTop + "\nrun 2");
        string name = PlayerPrefs.GetString("climberName");
        Assert.Contains("HighScores:  1.  0:00.5 " + name + "\n", shown);
        string id = "cid" + SystemInfo.deviceUniqueIdentifier;
        string[] entry = Get("getting-started-public/pipe-get/" + id).Split('|');
        // The third field is the rounded time: 0.5 s × 100 = 50.
        Assert.Equal("50", entry[2]);
        Assert.Equal(name.Replace(" ", "_") + "___" + PlayerScore.CheckSum(id, 50, name), entry[3]);
    }

    [Fact]
    public void KeyKWritesToTheOculusLeaderboard()
    {
        new Play("climb", url).Do("run 1\nkey k\nrun 1");
        Assert.Equal(new KeyValuePair<string, long>("YOUR_LEADERBOARD_API_NAME", 10000), Oculus.Platform.Leaderboards.entries[^1]);
    }

    [Fact]
    public void ASavedTimeIsSyncedOnlyWhenBetter()
    {
        string id = "cid" + SystemInfo.deviceUniqueIdentifier;
        Play p = new Play("climb", url);
        PlayerPrefs.SetFloat(Uuid, 8);
        // With 8 s saved and nothing on the server, loading the route sends 800.
        p.Do("send RouteSelector SetRouteIndex 0\nrun 3");
        Assert.Equal("800", Get("getting-started-public/pipe-get/" + id).Split('|')[2]);
        Add(id, "Me", 5);
        // The server's 5 s beats the saved 8 s, so the reload leaves it alone.
        p.Do("send RouteSelector SetRouteIndex 0\nrun 3");
        Assert.Equal("500", Get("getting-started-public/pipe-get/" + id).Split('|')[2]);
        PlayerPrefs.SetFloat(Uuid, 3);
        // A saved 3 s beats the server's 5 s and is listed first.
        Assert.Contains(" 1.  0:03.0 ", p.Do("send RouteSelector SetRouteIndex 0\nrun 4"));
    }

    [Fact]
    public void ATamperedEntryIsMarkedCheater()
    {
        Add("cid1", "Big Ed Rock", 12.34f);
        // The second entry gets a wrong checksum.
        Add("cid2", "Sly Sam Crag", 9.5f, "123");
        Play p = new Play("climb", url);
        new LeaderBoardClient(this, Play.Get<ClimbingArea>("ClimbingArea")).RetrieveGlobalHighScoreList("getting-started-public", 10);
        // The list is read only after a frame has run.
        p.Do("run 1");
        // The tampered entry comes first because 9.5 s is faster, and only that entry is marked.
        Assert.True(list[0].cheater);
        Assert.Equal("Sly Sam Crag", list[0].playerName);
        Assert.False(list[1].cheater);
    }
}
