/*
 * Runs a two-player match over Google Play Games real-time multiplayer. Opening leaves any
 * connected room and asks for a quick game with one opponent, passing this object as the listener,
 * so the room callbacks below drive the rest. OnRoomConnected picks the master and reports the
 * open result. Incoming messages and disconnects are handed to the base class's receive and close
 * paths. Packets travel as a byte array whose first byte is the command, followed by the
 * serialized message.
 */
using System;
using System.Collections.Generic;
using PriveLio.Common;
using PriveLio.Diagnostics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;

namespace PriveLio.MultiPlayer.GPGS
{
    public class MatchGPGS101 : MatchImplBase, RealTimeMultiplayerListener
    {
        /// <summary>
        /// Variant passed to CreateQuickGame from OnAuthenticated.
        /// </summary>
        int gameVariant;

        public MatchGPGS101()
		{
		}


        protected override void OpenImpl(int _gameVariant, Action<bool> callback)
        {
            if (PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
                PlayGamesPlatform.Instance.RealTime.LeaveRoom();

            // The first two arguments are the minimum and maximum number of opponents, both 1, and
            // the variant is cast to uint.
            PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)_gameVariant,this);
        }

        protected override void CloseImpl(bool opponent)
        {
            Debugger.Log("MatchGPGS101.CloseImpl called");
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }

        protected override void SendInternalImpl(byte cmd, object msg)
        {
            byte[] data = ObjectToByteArray(cmd, msg);
            // Sent reliably to every participant, which in a two-player room is just the opponent.
            PlayGamesPlatform.Instance.RealTime.SendMessageToAll( true, data);
        }


        void OnAuthenticated(bool success)
        {
            Debugger.Log("MatchGPGS101.OnAuthenticated : " + success);

            // Expects to be reached only while the match is still opening.
            Debugger.Assert(MatchImplBase.State == MatchImplBase.STATE.OPEN,
                "MatchGPGS101.OnAuthenticated state:" + MatchImplBase.State);


            if (success )
            {
                // User wants to play, create a quick game!
                PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)gameVariant, this);
            }
            else  // failed 
            {
                OnOpenInternal(success);
            }
        }





        #region RealTimeMultiplayerListener
        public void OnRoomSetupProgress(float percent)
        {
            Debugger.Log("MatchGPGS101.OnRoomSetupProgress : " + percent);
        }

    

        public void OnRoomConnected(bool success)
        {
            Debugger.Log("MatchGPGS101.OnRoomConnected : " + success);

            // Results that arrive after the state has moved away from OPEN are dropped without
            // reporting to OnOpenInternal.
            if (State != STATE.OPEN)   // maybe aborted
            {
                return;
            }

            if (success)
            {
                List<Participant> peers = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();

                Match.Me = new Match.User();
                Match.Opponent = new Match.User();

                Debugger.Assert(peers.Count == 2, "MatchGPGS101.OnRoomConencted participant length not 2: " + peers.Count);

                // 여기서는 항상 프로세스 ID 체크를 해줌 (gpgs 때문에 달라질 수 있기 때문에)
                if (peers[0].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
                {
                    Match.IsMaster = true;
                }
                else if (peers[1].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
                {
                    Match.IsMaster = false;
                }
                else
                {
                    Participant me = PlayGamesPlatform.Instance.RealTime.GetSelf();
                    Debugger.Assert(false, "MatchGPGS101.OnRoomConencted any match " + me.ParticipantId + "," + peers[0].ParticipantId + "," + peers[1].ParticipantId);
                }
                
                Debugger.Log("MatchGPGS101.OnRoomConencted IsMaster set : " + Match.IsMaster);
            }

            // Reached for both outcomes, so a failed connection is reported without creating
            // users.
            OnOpenInternal(success);
        }



        public void OnLeftRoom()
        {
            Debugger.Log("MatchGPGS101.OnLeftRoom");

            // close process executed at open callback because if disconnected under open state, MatchManager cannot check open state
            if (State != MatchImplBase.STATE.NONE)
                Platform.SafeCallback(Close, false);
        }


        public void OnParticipantLeft(Participant participant)
        {
            Debugger.Log("MatchGPGS101.OnParticipantLeft : " + participant.DisplayName );
            // Passing true marks the close as caused by the opponent, while OnLeftRoom passes
            // false for the local side's own leave.
            Close(true);
        }


        public void OnPeersConnected(string[] participantIds)
        {
            Debugger.Log("MatchGPGS101.OnPeersConnected : " + participantIds.Length);
        }

        public void OnPeersDisconnected(string[] participantIds)
        {
            Debugger.Log("MatchGPGS101.OnPeersDisconnected : " + participantIds.Length);
            // Any peer disconnect closes the match as opponent-caused, since the room holds only
            // one other player.
            Close(true);
        }

        public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
        {
            // Byte 0 holds the command and the message is deserialized from offset 1, mirroring
            // SendInternalImpl, which serializes cmd and msg together.
            byte cmd   = data[0];
            object obj = ByteArrayToObject(data, 1 );

            Debugger.Log("MatchGPGS101.OnRealTimeMessageReceived : cmd(" + cmd
                                                            + ") isReliable(" + isReliable
                                                            + ") senderId(" + senderId
                                                            + ") dateLen(" + data.Length + ")");

            OnRecvInternal(cmd, obj);
        }



        #endregion;


    }
}
