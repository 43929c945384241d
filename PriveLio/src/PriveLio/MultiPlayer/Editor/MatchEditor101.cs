/*
 * Stands in for a real match when running in the editor: opening succeeds one second later with
 * fresh users and this side as master, and each sent packet except FIN comes back one second later
 * as if the opponent had sent it.
 */
using UnityEngine;
using System;
using PriveLio.Diagnostics;


namespace PriveLio.MultiPlayer.Editor
{
	public class MatchEditor101 : MatchImplBase
	{
		public MatchEditor101()
		{
		}
		
	
        protected override void OpenImpl(int _gameVariant, System.Action<bool> callback)
        {
            UnityEngine.Debug.Log("MatchEditor101.OpenImpl");

            Match.Me = new Match.User();
            Match.Opponent = new Match.User();

            Match.IsMaster = true;

            TaskManager.DoSecondsAfter(()=> { OnOpenInternal(true); } , 1);
        }

        protected override void CloseImpl(bool opponent)
        {
            UnityEngine.Debug.Log("MatchEditor101.CloseImpl");

        }




        protected override void SendInternalImpl(byte cmd, object msg)
        {
            UnityEngine.Debug.Log("MatchEditor101.SendInternalImpl : " + (PACKET)cmd );

            TaskManager.DoSecondsAfter( () =>
             {
                 if (cmd == (byte)PACKET.READY)
                 {
                     // For READY, the sender's own userData is copied to both users, so the
                     // simulated opponent mirrors the local player.
                     MatchImplBase.ReadyPacket readyPkt = msg as MatchImplBase.ReadyPacket;
                     Match.Me.userData = readyPkt.userData;
                     Match.Opponent.userData = readyPkt.userData;
                 }

                 if (cmd != (byte)PACKET.FIN)
                    OnRecvInternal(cmd, msg);

             }, 1);
        }
	}
}
