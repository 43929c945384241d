/*
 * Stand-in for the Google Play Games plugin's platform object (GooglePlayGames.PlayGamesPlatform) and
 * its real-time multiplayer client, written from PriveLio/MultiPlayer/GPGS/MatchGPGS101.cs. No
 * network, no sign-in: every "device" is a player name in this process.
 * - Host hook: PlayGamesPlatform.CurrentPlayer selects the player whose device makes the following
 *   calls (default "Player"). Each player has its own client. While the room calls a listener, the
 *   current player is that listener's player, so calls from inside callbacks act for the right side.
 * - CreateQuickGame joins the waiting room of the same variant and size (1 + maxOpponents), or opens
 *   one; each join gets a new participant id ("p_1", "p_2", ...). When the room is full every member
 *   hears OnRoomSetupProgress, OnPeersConnected and OnRoomConnected(true), and every member lists the
 *   participants in the same (joining) order.
 * - SendMessageToAll reaches every other member, never the sender, reliably and in order.
 * - LeaveRoom calls the leaver's OnLeftRoom at once; the others hear OnPeersDisconnected and
 *   OnParticipantLeft. CreateQuickGame while in a room leaves it first (without OnLeftRoom).
 * - Listener calls are queued through PlayGamesHelperObject.RunOnGameThread and arrive on the next
 *   Engine.Frame (Engine.Step), as from the network; a member that left its room hears nothing more
 *   from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        internal const string DefaultPlayer = "Player";

        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        /// <summary>Host hook: the player whose device makes the following calls.</summary>
        public static string CurrentPlayer { get; set; } = DefaultPlayer;

        public IRealTimeMultiplayerClient RealTime
        {
            get { return RealTimeClient.Of(CurrentPlayer); }
        }
    }

    internal class RealTimeClient : IRealTimeMultiplayerClient
    {
        class Room
        {
            public uint variant;
            public int capacity;
            public bool connected;
            public readonly List<RealTimeClient> members = new List<RealTimeClient>();
        }

        static readonly Dictionary<string, RealTimeClient> clients = new Dictionary<string, RealTimeClient>();
        static readonly List<Room> waiting = new List<Room>();
        static int lastParticipantId;

        readonly string player;
        Room room;
        Participant self;
        RealTimeMultiplayerListener listener;

        RealTimeClient(string player)
        {
            this.player = player;
        }

        internal static RealTimeClient Of(string player)
        {
            RealTimeClient client;
            if (!clients.TryGetValue(player, out client))
                clients.Add(player, client = new RealTimeClient(player));
            return client;
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Leave();
            int capacity = (int)maxOpponents + 1;
            room = waiting.FirstOrDefault(r => r.variant == variant && r.capacity == capacity);
            if (room == null)
                waiting.Add(room = new Room { variant = variant, capacity = capacity });
            room.members.Add(this);
            this.listener = listener;
            self = new Participant(player, "p_" + ++lastParticipantId);

            foreach (RealTimeClient member in room.members)
            {
                float percent = 100f * room.members.Count / capacity;
                member.Notify(l => l.OnRoomSetupProgress(percent));
            }
            if (room.members.Count < capacity)
                return;

            waiting.Remove(room);
            room.connected = true;
            foreach (RealTimeClient member in room.members)
            {
                string[] peers = room.members.Where(m => m != member).Select(m => m.self.ParticipantId).ToArray();
                member.Notify(l => l.OnPeersConnected(peers));
                member.Notify(l => l.OnRoomConnected(true));
            }
        }

        public bool IsRoomConnected()
        {
            return room != null && room.connected;
        }

        public void LeaveRoom()
        {
            RealTimeMultiplayerListener left = Leave();
            if (left != null)
                As(player, () => left.OnLeftRoom());
        }

        /// <summary>Leaves the room, if any, and tells the others; returns the listener that was in it.</summary>
        RealTimeMultiplayerListener Leave()
        {
            if (room == null)
                return null;
            Room left = room;
            RealTimeMultiplayerListener leftListener = listener;
            Participant me = self;
            room = null;
            listener = null;
            left.members.Remove(this);
            if (left.members.Count == 0)
                waiting.Remove(left);
            if (left.connected)
            {
                foreach (RealTimeClient member in left.members)
                {
                    member.Notify(l => l.OnPeersDisconnected(new[] { me.ParticipantId }));
                    member.Notify(l => l.OnParticipantLeft(me));
                }
            }
            return leftListener;
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            if (!IsRoomConnected())
                return;
            string senderId = self.ParticipantId;
            foreach (RealTimeClient member in room.members)
            {
                if (member == this)
                    continue;
                byte[] copy = (byte[])data.Clone();
                member.Notify(l => l.OnRealTimeMessageReceived(reliable, senderId, copy));
            }
        }

        public List<Participant> GetConnectedParticipants()
        {
            return IsRoomConnected() ? room.members.Select(m => m.self).ToList() : new List<Participant>();
        }

        public Participant GetSelf()
        {
            return room != null ? self : null;
        }

        /// <summary>Queues a call to this member's listener, dropped if the member has left that room by then.</summary>
        void Notify(Action<RealTimeMultiplayerListener> call)
        {
            Room target = room;
            RealTimeMultiplayerListener l = listener;
            PlayGamesHelperObject.RunOnGameThread(() =>
            {
                if (room == target && listener == l)
                    As(player, () => call(l));
            });
        }

        static void As(string player, Action action)
        {
            string previous = PlayGamesPlatform.CurrentPlayer;
            PlayGamesPlatform.CurrentPlayer = player;
            try
            {
                action();
            }
            finally
            {
                PlayGamesPlatform.CurrentPlayer = previous;
            }
        }
    }
}
