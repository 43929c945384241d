/*
 * Static entry point for matches. Callers pick a backend with SetActive, then use Open, Ready,
 * Send, ReMatch, Fin and Close, which forward to that backend. The backend's receive, finish and
 * close events are re-raised as Match's own static events. Me, Opponent and IsMaster are shared
 * state that backends fill in when a match opens. SetActive must run before any other call that
 * touches impl.
 */
using System;
using UnityEngine;
using PriveLio.Diagnostics;
using PriveLio.Common;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;


namespace PriveLio.MultiPlayer
{
    public static class Match
    {
        [System.Serializable]
        public class User
        {
            public object userData;

            public bool ready;

            /// <summary>
            /// Reset to 0 for both users by InitUser.
            /// </summary>
            public int rematchAnswer; 
        }

        public static User Me;

        public static User Opponent;
        static bool isMaster;


        /// <summary>
        /// Last variant passed to Open.
        /// </summary>
        public static int gameVariant;
        #region Function
        static MatchImplBase impl;

        public static event Action<object> OnSend;
        public static event Action<object> OnRecv;
        public static event Action<object> OnFin;
        public static event Action<bool>   OnClose;


        public static bool IsMaster
        {
            get { return isMaster; }
            set { isMaster = value; }
        }

        public static string TypeName
        {
            get { return impl.GetType().FullName; }
        }

        public static void SetActive(MatchImplBase _impl)
		{
            Debugger.Log("Match.SetActive : " + _impl.GetType().FullName);

            // Handlers are detached from the previous backend, so switching backends does not
            // deliver its events twice or leave it subscribed.
            if (impl != null)
            {
                impl.OnRecv -= FireOnRecv;
                impl.OnFin  -= FireOnFin;
                impl.OnClose -= FireOnClose;
            }

            impl = _impl;

            impl.OnRecv += FireOnRecv;
            impl.OnFin  += FireOnFin;
            impl.OnClose += FireOnClose;
		}


        public static void InitUser()
        {
            // Me and Opponent are created by the backend's open path, so this is meant to be
            // called only after a match has opened.
            Debugger.Assert(Me != null, "Match101.InitUser :: Me. is null");
            Debugger.Assert(Opponent != null, "Match101.InitUser :: Me. is null");

            Me.ready            = false;
            Me.rematchAnswer    = 0;

            Opponent.ready      = false;
            Opponent.rematchAnswer  = 0;
        }

       
        public static bool IsOpen
        {
            get { return impl.IsOpen; }
        }

        public static void Open(int _gameVariant, Action<bool> callback)
        {
            gameVariant = _gameVariant;
            impl.Open(_gameVariant,callback);
        }


        
        public static void Ready(object userData , object pkt, Action<User, object> callback)
        {
            impl.Ready(userData,pkt,callback);
        }



        public static void Send(object msg)
        {
            // OnSend is raised only after the backend's Send returns, so a send that throws raises
            // no event.
            impl.Send(msg);
            FireOnSend(msg);
        }



        public static void ReMatch(bool answer, Action<bool> callback)
        {
            impl.ReMatch(answer,callback);
        }


        public static void Close(bool opponent)
        {
            impl.Close(opponent);
        }


        public static void Fin(object pkt)
        {
            impl.Fin(pkt);
        }


        static void FireOnSend(object msg)
        {
            // The null check avoids a NullReferenceException when no subscriber is attached.
            if (OnSend != null)
                OnSend(msg);
        }

        static void FireOnRecv(object msg)
        {
            if (OnRecv != null)
                OnRecv(msg);
        }

        static void FireOnFin(object msg)
        {
            if (OnFin != null)
                OnFin(msg);
        }

        static void FireOnClose(bool opponent)
        {
            if (OnClose != null)
                OnClose(opponent);
        }

        #endregion
    }
}
