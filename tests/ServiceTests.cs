/*
 * Exercises the ad manager, the two-player match, the data-tree serializer and the encrypted query
 * string. Each test drives a Game: it reaches objects by type and member name through Get, Call
 * and Type, and it advances time and input with Do commands such as waits, taps and keys. Except
 * in the serializer and query tests, each test ends by asserting that Errors is empty. The match
 * tests wrap the static Match API in a helper that records every callback and event in order. The
 * Play Games test plays the second participant itself through a proxy listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>Ads, the two-player match, the data tree's serializer and the encrypted query string.</summary>
public class ServiceTests
{
    [Fact]
    public void BannerIsShownAtBoot()
    {
        var g = new Game();
        var ads = g.Get("PriveLio.Context", "AdManager");
        Assert.True(ads.Running);
        Assert.True(ads.BannerInst.IsVisible);
        Assert.True(ads.IsPossibleToShowVideo());   // the video is loaded ahead
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void InterstitialOnEnteringAZoneAfterTheSkipPeriod()
    {
        var g = new Game();
        var log = g.Do("wait 40", "tap OnClickClassic", "wait 2", "tap OnClickPackage package#1", "wait 2");   // first run: 150 s without
        Assert.Equal("LevelScene", g.Scene);
        Assert.DoesNotContain("Interstitial.Show", log);
        // Before this, 40 + 2 + 2 = 44 s had passed, which is inside the 150 s first-run skip. The
        // 110 s wait brings the total to 154 s, so entering PlayScene is the first point where the
        // interstitial shows and the impression count reaches 1.
        log = g.Do("wait 110", "tap OnClick level1", "wait 2");
        Assert.Contains("Interstitial.Show", log);
        Assert.Equal("PlayScene", g.Scene);
        Assert.Equal(1, (int)g.Get("PriveLio.Context", "AdManager").ImpressionCount);
        log = g.Do("tap OnClickPause", "wait 1", "tap OnClickStage", "wait 2");   // LevelScene again within 30 s of the last ad
        Assert.Equal("LevelScene", g.Scene);
        Assert.DoesNotContain("Interstitial.Show", log);
        g.Do("tap OnClick level1", "wait 2");
        g.Solve();
        // The 30 s wait moves past the gap after the last ad that kept LevelScene quiet above, so
        // the LevelClearPopup zone shows the second ad.
        log = g.Do("wait 30", "tap OnClickNext", "wait 4");   // leaving LevelClearPopup is a zone too
        Assert.Contains("impression_v3 v1:chance v2:LevelClearPopup", log);
        Assert.Equal(2, (int)g.Get("PriveLio.Context", "AdManager").ImpressionCount);
        Assert.Empty(g.Errors);

        // Restart keeps the saved state, so the shorter skip applies. 20 + 2 + 2 = 24 s is under
        // 30 s, so no ad shows; the 10 s wait that follows brings the total to 34 s, and the ad
        // shows.
        g = g.Restart();   // later runs skip 30 s
        Assert.DoesNotContain("Interstitial.Show", g.Do("wait 20", "tap OnClickClassic", "wait 2", "tap OnClickPackage package#1", "wait 2"));
        Assert.Contains("Interstitial.Show", g.Do("wait 10", "tap OnClick level1", "wait 2"));
        Assert.Equal("PlayScene", g.Scene);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void AStageLeftRunningAtQuitIsReportedAfterARestart()
    {
        var g = new Game();
        g.Do("tap OnClickPlay", "wait 3");
        g = g.Restart();
        // The stage opened before the restart was never finished, so the next run logs a clearinfo
        // line for it. Only v2 is left open, and it is matched as digits and dots.
        Assert.Matches(@"clearinfo v1:-1 v2:[\d.]+ v3:1_1 v4:-1", g.Do("tap OnClickPlay", "wait 3"));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void RewardedVideoRewardsAndReloads()
    {
        var g = new Game();
        var ads = g.Get("PriveLio.Context", "AdManager");
        var results = new List<bool>();
        // The callback adds each result it gets to the list, so after the wait the list shows that
        // exactly one call came back, with true.
        ads.ShowVideo("videoReward", (Action<bool>)results.Add, 0);
        g.Do("wait 2");
        Assert.Equal(new[] { true }, results);
        Assert.Equal(1, (int)ads.ImpressionCount);
        Assert.True(ads.IsPossibleToShowVideo());   // the next one is loaded
        g.Do("tap OnClickShop", "wait 1");   // the scene is unlocked again
        Assert.Equal("StorePopup", g.Popup);
        Assert.Empty(g.Errors);
    }

    // --- the two-player match (PriveLio.MultiPlayer.Match), in the game's context ---

    sealed class Match
    {
        /// <summary>
        /// Each helper owns a fresh Game, so the match state it drives starts from that game's
        /// context and not from an earlier test.
        /// </summary>
        public readonly Game G = new Game();
        public readonly List<string> Events = new List<string>();
        public Type T => G.Type("PriveLio.MultiPlayer.Match");
        /// <summary>
        /// State is read from the implementation base class and compared by its enum name, such as
        /// OPENED, PLAY, FIN or NONE.
        /// </summary>
        public string State => G.Get("PriveLio.MultiPlayer.MatchImplBase", "State").ToString();

        public Match(string impl)
        {
            // The implementation is activated before any handler is attached. The events are
            // attached with a null target, so they are static.
            G.Call(T.FullName, "SetActive", Activator.CreateInstance(G.Type(impl)));
            foreach (var e in new[] { "OnSend", "OnRecv", "OnFin" })
                T.GetEvent(e).AddEventHandler(null, (Action<object>)(m => Events.Add(e + " " + m)));
            // OnClose passes a bool rather than a message, so it needs its own handler type.
            T.GetEvent("OnClose").AddEventHandler(null, (Action<bool>)(o => Events.Add("OnClose " + o)));
        }

        public void Open() => G.Call(T.FullName, "Open", 0, (Action<bool>)(ok => Events.Add("open " + ok)));

        public void Ready(object me, object msg)
        {
            // The callback's first parameter is Match+User, a type that exists only in the game,
            // so the lambda is written over object and its method is rebound to an Action<User,
            // object> built at runtime.
            Action<object, object> f = (user, m) => Events.Add("ready " + ((dynamic)user).userData + " " + m);
            var type = typeof(Action<,>).MakeGenericType(G.Type("PriveLio.MultiPlayer.Match+User"), typeof(object));
            G.Call(T.FullName, "Ready", me, msg, Delegate.CreateDelegate(type, f.Target, f.Method));
        }

        /// <summary>
        /// Forwards any static Match method by name, with the arguments passed unchanged.
        /// </summary>
        public void Call(string method, params object[] args) => G.Call(T.FullName, method, args);
    }

    [Fact]
    public void LoopbackMatchRunsFromOpenToClose()
    {
        // The editor loopback echoes what is sent, so one Send produces both OnSend and OnRecv.
        var m = new Match("PriveLio.MultiPlayer.Editor.MatchEditor101");
        m.Open();
        m.G.Do("wait 1.5");
        Assert.Equal("OPENED", m.State);
        Assert.True((bool)m.G.Get(m.T.FullName, "IsMaster"));
        m.Ready("me", "hello");
        m.G.Do("wait 1.5");
        Assert.Equal("PLAY", m.State);
        m.Call("Send", "move");
        m.G.Do("wait 1.5");
        m.Call("Fin", "score");
        // Fin changes the state at once, with no wait needed.
        Assert.Equal("FIN", m.State);
        m.Call("ReMatch", true, (Action<bool>)(ok => m.Events.Add("rematch " + ok)));
        m.G.Do("wait 1.5");
        Assert.Equal("OPENED", m.State);
        m.Call("Close", false);
        Assert.Equal("NONE", m.State);
        // The order is part of the check: open, ready, the echoed move, finish, rematch, then
        // close with false.
        Assert.Equal(new[] { "open True", "ready me hello", "OnSend move", "OnRecv move", "OnFin score", "rematch True", "OnClose False" }, m.Events);
        Assert.Empty(m.G.Errors);
    }

    /// <summary>The second participant of the Play Games room, as its own device: hears the room through the listener interface.</summary>
    public class Rival : DispatchProxy
    {
        public List<(string name, object[] args)> Heard = new List<(string, object[])>();
        /// <summary>
        /// Records every listener call by name with its arguments and returns null for all of them,
        /// so the test can later search what the rival heard.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) { Heard.Add((method.Name, args)); return null; }
    }

    [Fact]
    public void PlayGamesMatchPlaysAgainstASecondParticipant()
    {
        var m = new Match("PriveLio.MultiPlayer.GPGS.MatchGPGS101");
        var platform = m.G.Type("GooglePlayGames.PlayGamesPlatform");
        var client = m.G.Type("GooglePlayGames.BasicApi.Multiplayer.IRealTimeMultiplayerClient");
        var listener = m.G.Type("GooglePlayGames.BasicApi.Multiplayer.RealTimeMultiplayerListener");
        // DispatchProxy builds an object that implements the listener type and routes each call to
        // Rival.Invoke.
        var rival = DispatchProxy.Create(listener, typeof(Rival));
        var heard = ((Rival)rival).Heard;
        object AsRival(string method, params object[] args)
        {
            // The rival's client calls run while CurrentPlayer is "Rival". The finally block
            // restores "Player" even if Invoke throws, so later game calls act as the player
            // again.
            platform.GetProperty("CurrentPlayer").SetValue(null, "Rival");
            try { return client.GetMethod(method).Invoke(platform.GetProperty("RealTime").GetValue(platform.GetProperty("Instance").GetValue(null)), args); }
            finally { platform.GetProperty("CurrentPlayer").SetValue(null, "Player"); }
        }
        // Builds a packet with the game's own serializer, with the PACKET value looked up by name
        // and passed as a byte.
        byte[] Packet(string cmd, object msg) => (byte[])m.G.Call("PriveLio.MultiPlayer.MatchImplBase", "ObjectToByteArray",
            (byte)Enum.Parse(m.G.Type("PriveLio.MultiPlayer.PACKET"), cmd), msg);
        string Received()
        {
            // Takes the last message the rival received. Its first byte is read back as the PACKET
            // name, and the rest is decoded into text such as "READY me hello" or "PLAY mine".
            var data = (byte[])heard.Last(h => h.name == "OnRealTimeMessageReceived").args[2];
            object msg = m.G.Call("PriveLio.MultiPlayer.MatchImplBase", "ByteArrayToObject", data, 1);
            dynamic d = msg;
            return Enum.ToObject(m.G.Type("PriveLio.MultiPlayer.PACKET"), data[0]) + " " + (msg is string || msg is int ? msg : d.userData + " " + d.message);
        }

        m.Open();   // the game's side opens the room first: it is the master
        AsRival("CreateQuickGame", 1u, 1u, 0u, rival);
        m.G.Do("wait 0.5");
        Assert.Equal("OPENED", m.State);
        Assert.True((bool)m.G.Get(m.T.FullName, "IsMaster"));
        // The rival's listener must have been told that the room connected successfully.
        Assert.Contains(heard, h => h.name == "OnRoomConnected" && (bool)h.args[0]);

        m.Ready("me", "hello");
        m.G.Do("wait 0.5");
        Assert.Equal("READY me hello", Received());
        var ready = Activator.CreateInstance(m.G.Type("PriveLio.MultiPlayer.MatchImplBase+ReadyPacket"));
        ((dynamic)ready).userData = "rival";
        ((dynamic)ready).message = "hi";
        AsRival("SendMessageToAll", true, Packet("READY", ready));
        m.G.Do("wait 0.5");
        Assert.Equal("PLAY", m.State);

        m.Call("Send", "mine");
        AsRival("SendMessageToAll", true, Packet("PLAY", "theirs"));
        m.G.Do("wait 0.5");
        Assert.Equal("PLAY mine", Received());
        AsRival("SendMessageToAll", true, Packet("PLAY", new List<string> { "not", "a", "game", "type" }));   // only the game's own types are read
        m.G.Do("wait 0.5");
        // The rejected packet leaves an error. Clearing it lets the final empty-errors check cover
        // only what follows.
        Assert.Contains(m.G.Errors, e => e.Contains("packet type not allowed"));
        m.G.Errors.Clear();
        AsRival("SendMessageToAll", true, Packet("REQFIN", "done"));   // not the master: asks the master to finish
        m.G.Do("wait 0.5");
        Assert.Equal("FIN", m.State);
        Assert.Equal("FIN done", Received());

        AsRival("SendMessageToAll", true, Packet("REMATCH", 1));   // the rival's rematch answer: yes
        m.G.Do("wait 0.5");
        m.Call("ReMatch", true, (Action<bool>)(ok => m.Events.Add("rematch " + ok)));
        m.G.Do("wait 0.5");
        Assert.Equal("OPENED", m.State);
        Assert.Equal("REMATCH 1", Received());

        AsRival("LeaveRoom");
        m.G.Do("wait 0.5");
        Assert.Equal("NONE", m.State);
        // Unlike the loopback run, the ready callback reports the rival's packet, "rival hi", and
        // OnClose passes true because the rival left the room.
        Assert.Equal(new[] { "open True", "ready rival hi", "OnSend mine", "OnRecv theirs", "OnFin done", "rematch True", "OnClose True" }, m.Events);
        Assert.Empty(m.G.Errors);
    }

    // --- DataBuilder and WWWPriveLio, used directly ---

    static Data.Root Load(Data.Root into = null)
    {
        // With into null the stored tree is built fresh. Otherwise it is read into the given tree.
        using var s = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "data.bytes"));
        return (Data.Root)new DataBuilder().Deserialize(s, into, typeof(Data.Root));
    }

    /// <summary>
    /// Serializes to memory, so two trees can be compared byte for byte.
    /// </summary>
    static byte[] Bytes(object o)
    {
        var s = new MemoryStream();
        new DataBuilder().Serialize(s, o);
        return s.ToArray();
    }

    [Fact]
    public void DataTreeRoundTrips()
    {
        var root = Load();
        // These are the stored counts: 26 classic, 18 expert and 12 daily packages.
        Assert.Equal((26, 18, 12), (root.packages.Length, root.ExpertPackages.Length, root.dailyPackages.Length));
        var copy = (Data.Root)new DataBuilder().Deserialize(new MemoryStream(Bytes(root)), null, typeof(Data.Root));
        // Serializing the copy again must give the same bytes as the original tree.
        Assert.Equal(Bytes(root), Bytes(copy));
        Data.Level a = root.ExpertPackages[17].levels[19], b = copy.ExpertPackages[17].levels[19];
        Assert.Equal(("Raccoon", 20), (copy.ExpertPackages[17].name, b.num));
        Assert.Equal(a.map, b.map);
        Assert.Equal(a.hint.Select(h => (h.hintType, h.x, h.y)), b.hint.Select(h => (h.hintType, h.x, h.y)));
        Assert.Equal(7, b.map.Length);
    }

    [Fact]
    public void ReadingIntoATreeAppendsArraysAndMergesObjects()
    {
        var options = new Data.Options { key = "mine" };
        var hint = new Data.Hint { hintType = 0, x = 3, y = 0 };   // zeros are left out of the wire
        var level = new Data.Level { num = 1, moveCnt = 2, map = new[] { new byte[] { 1 } }, hint = new[] { hint } };
        var into = new Data.Root { options = options, packages = new[] { new Data.Package { name = "Old" } } };
        Load(into);
        // 27 is the one existing package, "Old", plus the 26 stored ones, which are appended after
        // it.
        Assert.Equal(27, into.packages.Length);
        Assert.Equal(new[] { "Old", "Avocado" }, into.packages.Take(2).Select(p => p.name));
        // Objects are merged in place: the same options instance remains and only its fields
        // change.
        Assert.Same(options, into.options);
        Assert.Equal(Load().options.key ?? "none", options.key);   // the stored key replaced it

        var target = new Data.Level { moveCnt = 3, rewardCoin = 7, map = new[] { new byte[] { 9 } }, hint = new[] { new Data.Hint { x = 1 } } };
        new DataBuilder().Deserialize(new MemoryStream(Bytes(level)), target, typeof(Data.Level));
        // num and moveCnt are overwritten by the written values. rewardCoin was 0 in the source
        // and was not written, so 7 stays.
        Assert.Equal((1, 2, 7), (target.num, target.moveCnt, target.rewardCoin));   // rewardCoin 0 was not written: kept
        // Arrays grow: the existing row { 9 } stays first, and the row that was read, { 1 }, is
        // added after it.
        Assert.Equal(new byte[][] { new byte[] { 9 }, new byte[] { 1 } }, target.map);
        // The written hint keeps x 3. Its hintType and y were zero and left out of the wire, so
        // they read back as 0.
        Assert.Equal(new[] { (0, 1, 0), (0, 3, 0) }, target.hint.Select(h => (h.hintType, h.x, h.y)));
    }

    [Fact]
    public void QueryStringIsEncryptedAndEscaped()
    {
        var dic = new Dictionary<string, string> { { "user", "a b" }, { "level", "12" } };
        // The same dictionary is encrypted twice to show that the output varies between calls.
        string one = PriveLio.WWWPriveLio.GetParametar(dic), two = PriveLio.WWWPriveLio.GetParametar(dic);
        Assert.NotEqual(one, two);   // a fresh IV each time
        foreach (var s in new[] { one, two })
        {
            // The result must carry no raw '+', '/', '=' or space. Unescaping it gives back plain
            // base64.
            Assert.DoesNotMatch("[+/= ]", s);
            var raw = Convert.FromBase64String(Uri.UnescapeDataString(s));
            Assert.Equal(16 + 32, raw.Length);   // the IV, then "user=a b&level=12" (17 bytes) padded to AES blocks
        }
        // The test expects an empty dictionary to throw ArgumentOutOfRangeException rather than
        // return an empty string.
        Assert.Throws<ArgumentOutOfRangeException>(() => PriveLio.WWWPriveLio.GetParametar(new Dictionary<string, string>()));
    }
}
