/*
 * Stand-in for the Google Play Games plugin's real-time multiplayer API (GooglePlayGames.BasicApi.
 * Multiplayer), written from PriveLio/MultiPlayer/GPGS/MatchGPGS101.cs. The room lives in this
 * process (see PlayGamesPlatform.cs): no network, no sign-in.
 */
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Firebase's Participant also reports connection status and the player. This one carries only
    /// the display name and the id.
    /// </summary>
    public class Participant
    {
        public Participant(string displayName, string participantId)
        {
            DisplayName = displayName;
            ParticipantId = participantId;
        }

        public string DisplayName { get; private set; }

        public string ParticipantId { get; private set; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);

        void OnRoomConnected(bool success);

        void OnLeftRoom();

        void OnParticipantLeft(Participant participant);

        void OnPeersConnected(string[] participantIds);

        void OnPeersDisconnected(string[] participantIds);

        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);

        bool IsRoomConnected();

        void LeaveRoom();

        void SendMessageToAll(bool reliable, byte[] data);

        List<Participant> GetConnectedParticipants();

        Participant GetSelf();
    }
}
