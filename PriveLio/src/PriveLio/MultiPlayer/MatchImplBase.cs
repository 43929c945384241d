/*
 * Runs the shared state machine of a two-player realtime match and leaves transport to subclasses
 * through OpenImpl, CloseImpl and SendInternalImpl. A subclass must report the end of an open
 * through OnOpenInternal and pass each incoming command byte and message to OnRecvInternal. Local
 * calls to Open, Ready, Fin and ReMatch advance the state and send a PACKET. For ready and
 * rematch, whichever side arrives second, the local call or the received packet, completes the
 * step, so the callback fires only once both players have acted. Only the master ends a game: a
 * non-master asks with REQFIN and finishes when FIN comes back.
 */
using UnityEngine;
using System;
using PriveLio.Diagnostics;

namespace PriveLio.MultiPlayer
{
    public class MatchImplBase
    {
        public enum STATE
        {
            NONE,
            OPEN,       // opening (for login and etc..)
            OPENED,     // match made
            READY,      // ready has sent 
            PLAY,       // ready has given
            FIN,        // finish request has made
            REMATCH,    // rematch request
        }
                                    
        /// <summary>
        /// Static, so every instance shares one match state, read through the static State
        /// property.
        /// </summary>
        static STATE state;
        /// <summary>
        /// Kept when the opponent's READY arrives before our own Ready, so Ready can hand it to its
        /// callback.
        /// </summary>
        protected object opponentReadyMessage;


        public System.Action<object> OnRecv;
        public System.Action<object> OnFin ;
        public System.Action<bool>   OnClose;

        protected System.Action<bool>                  openCallback;
        protected System.Action<Match.User, object>    readyCallback;
        protected System.Action<bool>                  rematchCallback;

        public static STATE State
        {
            get { return state;  }
            // The setter logs each transition; Close writes the field directly, so the return to
            // NONE is not logged here.
            private set {
                Debug.Log("Match101.Set state called : " + state + "->" + value);
                state = value;
            }
        }

        public bool IsOpen
        {
            // Relies on the enum order, so this is true in OPENED, READY, PLAY, FIN and REMATCH.
            get { return (int)state >=  (int)STATE.OPENED; }
        }


        
        /// <summary>
        /// Requires NONE. The callback is kept in openCallback and answered once, either by
        /// OnOpenInternal or with false by Close.
        /// </summary>
        public void Open(int _gameVariant, Action<bool> callback)
        {
            Debugger.Assert(state == STATE.NONE, "Match101.Open state:" + state);
            Debugger.Assert(callback != null);

            openCallback = callback;
            State = STATE.OPEN;
            OpenImpl(_gameVariant,callback);
        }

        protected virtual void OpenImpl(int _gameVariant, Action<bool> callback)
        {
            Debugger.Assert(false,"MatchImplBase.OpenImpl called");
        }

        /// <summary>
        /// A failed open returns to NONE, so Open's precondition holds for another try.
        /// </summary>
        protected void OnOpenInternal(bool success)
        {
            Debugger.Assert(state == STATE.OPEN, "Match101.OnOpenInternal state: " + state);
            Debugger.Assert(openCallback != null,"MatchImplBase.OnOpenInternal : openCallback is null");

            // If the state is already OPENED, it is kept even when success is false.
            if(State != STATE.OPENED)
                State = success ? STATE.OPENED : STATE.NONE;

            Platform.SafeCallback(openCallback, success);
            // Cleared after the call, so a later Close does not report a second result for the
            // same open.
            openCallback = null;
        }


        /// <summary>
        /// From any state but NONE, this fails a pending open with false and drops the ready and
        /// rematch callbacks. It then raises OnClose with the opponent flag and lets the subclass
        /// tear down.
        /// </summary>
        public void Close(bool opponent)
        {
            Debugger.Log("Match101.Close called " + state);
            if (state == MatchImplBase.STATE.NONE)
                return;

            // Set before the callbacks run, so a handler that calls Close again stops at the NONE
            // check above.
            state = STATE.NONE;

            Platform.SafeCallback(openCallback, false);
            openCallback = null;
            readyCallback = null;
            rematchCallback = null;

            OnClose.Invoke(opponent);

            CloseImpl(opponent);
        }
        
        
        protected virtual void CloseImpl(bool opponent)
        {
            Debugger.Assert(false, "MatchImplBase.CloseImpl called");
        }


        /// <summary>
        /// Marks us ready and sends READY carrying userData and pkt. If the opponent's READY came
        /// first, play starts here; otherwise the READY case in OnRecvInternal starts it.
        /// </summary>
        public void Ready(object userData, object pkt, Action<Match.User, object> callback)
        {
            Debugger.Assert((int)MatchImplBase.State > (int)STATE.OPEN, "Match101.Ready state:" + State);

            Debugger.Log("Match101.Ready called " + State);

            // send a rady msg with my user_data
            Match.Me.userData = userData;
            Match.Me.ready = true;

            ReadyPacket readyPkt = new ReadyPacket();
            readyPkt.userData = userData;
            readyPkt.message = pkt;

            SendInternal((byte)PACKET.READY, readyPkt);

            State = STATE.READY;
            this.readyCallback = callback;

            // maybe other user may request ready msg faster than my case
            if (Match.Opponent.ready)
            {
                Debugger.Assert( readyCallback != null);
                Debugger.Assert(opponentReadyMessage != null);
                State = STATE.PLAY;

                // On this path the callback is queued through TaskManager.DoNextFrame, while the
                // receive path calls it at once.
                TaskManager.DoNextFrame  ( () => { readyCallback( Match.Opponent, opponentReadyMessage );
                                                    readyCallback = null;    } , 1);
            }
        }

        

        public void Send(object msg)
        {
            SendInternal((byte)PACKET.PLAY, msg);
        }

        void SendInternal(byte cmd, object msg )
        {
            Debugger.Log("Match101.Send : cmd(" + cmd + "), msg type" + msg.GetType().FullName );
            SendInternalImpl(cmd, msg);
        }

        protected virtual void SendInternalImpl(byte cmd, object msg)
        {
            Debugger.Assert(false, "MatchImplBase.SendInternalImpl called");
        }
        
       



        /// <summary>
        /// For a non-master this only sends REQFIN and stays in PLAY. The master's REQFIN case
        /// calls Fin with the same pkt, which sends FIN and finishes locally, and the non-master
        /// finishes when that FIN arrives.
        /// </summary>
        public void Fin(object pkt)
        {
            Debugger.Assert(state == STATE.PLAY, "Match101.Fin state is not PLAY : " + state);
            Debugger.Log("Match101.Fin isMaster(" + Match.IsMaster + "), pkt(" + pkt.GetType().FullName + ")");

            if (!Match.IsMaster)
            {
                SendInternal((byte)PACKET.REQFIN, pkt);
                return;
            }

            SendInternal((byte)PACKET.FIN, pkt);
            FinInternal(pkt);
        }

        /// <summary>
        /// Shared by the master's Fin and the non-master's FIN packet; both end in FIN and raise
        /// OnFin with the packet.
        /// </summary>
        protected void FinInternal(object msg)
        {
            Debugger.Assert(state == STATE.PLAY, "Match101.FinInternal state is not PLAY : " + state);

            State = STATE.FIN;
            if (OnFin != null)
                OnFin(msg);
        }

        


        /// <summary>
        /// Answers are encoded as 1 for yes and 2 for no, with 0 meaning not answered yet. If the
        /// opponent has already answered, the outcome is settled here; otherwise the REMATCH case
        /// settles it on receipt.
        /// </summary>
        public void ReMatch(bool answer, Action<bool> callback)
        {
            Debugger.Assert(state == STATE.FIN);
            Debugger.Log("Match101.ReMatch , state " + state);

            State = STATE.REMATCH;
            Match.Me.rematchAnswer = answer ? 1: 2;
            rematchCallback = callback;

            // send packet to opponent
            SendInternal ((byte)PACKET.REMATCH, Match.Me.rematchAnswer);

            // if already receieve opponent rematch packet
            if ( Match.Opponent.rematchAnswer == 1 || Match.Opponent.rematchAnswer == 2)
            {
                // A rematch happens only when both said yes: if we send 1 and the opponent sent 2,
                // the result is false. Either way the state returns to OPENED.
                bool result = (Match.Me.rematchAnswer == 1 && Match.Opponent.rematchAnswer == 1);

                State = STATE.OPENED;
                Match.InitUser();
                Platform.SafeCallback(rematchCallback, result);
                rematchCallback = null;
            }
        }
        

        /// <summary>
        /// Dispatches on the command byte that the subclass passes in together with the decoded
        /// message.
        /// </summary>
        protected void OnRecvInternal(byte cmd, object msg)
        {
            Debugger.Log("Match101.OnRecvInternal : " + (PACKET)cmd);
            switch( (PACKET)cmd)
            {
                case PACKET.READY:
                    {
                        ReadyPacket packet = msg as ReadyPacket;
                        Debugger.Assert(packet != null, "OnRealTimeMessageReceived.packet is null:" + msg.GetType().FullName);
                        Debugger.Assert(Match.Me != null, "OnRealTimeMessageReceived.PACKET.READY me null");
                        Debugger.Assert(Match.Opponent != null, "OnRealTimeMessageReceived.PACKET.READY opponent null");
                        Debugger.Assert(State == STATE.OPENED || State == STATE.READY , "OnRealTimeMessageReceived opened nor ready" + State);

                        // Stored even if our Ready has not been called yet, so Ready can find
                        // Opponent.ready set and opponentReadyMessage filled.
                        Match.Opponent.ready = true;
                        Match.Opponent.userData = packet.userData;
                        opponentReadyMessage    = packet.message;
      
                        // if i am also ready, begin the play
                        if ( Match.Me.ready)
                        {
                            Debugger.Assert(readyCallback != null, "OnRealTimeMessageReceived.readycallback is null");
 
                            State = STATE.PLAY;
                            readyCallback(Match.Opponent, packet.message);

                            readyCallback = null;
                        }                        
                        break;
                    }
                case PACKET.FIN:
                    {
                        // FIN is only sent by the master, so only a non-master should receive it.
                        Debugger.Assert(Match.IsMaster == false);
                        FinInternal(msg);
                        break;
                    }

                case PACKET.REQFIN:
                    {
                        Debugger.Assert(Match.IsMaster == true);
                        // A REQFIN that arrives outside PLAY, such as a repeated request after the
                        // game has ended, is only logged.
                        if (State == STATE.PLAY)
                            Fin(msg);
                        else
                            UnityEngine.Debug.LogWarning("Match101.OnRealTimeMessageReceived : packet.reqfin dupplicated" + State);
                        
                        break;
                    }

                case PACKET.REMATCH:
                    {
                        Debugger.Assert(State == STATE.FIN || State == STATE.REMATCH);
                        // The payload is the boxed int that ReMatch sent, so it unboxes directly.
                        int answer = (int)msg;
                        Debugger.Assert(answer != 0, "MatchImplBase.OnRecv[Packet.REMATCH] Recieve message must 1 or 2,msg is" + answer);

                        Match.Opponent.rematchAnswer = answer;
                        // A nonzero local answer means our ReMatch already ran, so this packet
                        // settles the outcome.
                        if (Match.Me.rematchAnswer != 0)
                        {
                            bool result = (Match.Me.rematchAnswer == 1 && Match.Opponent.rematchAnswer == 1);

                            State = STATE.OPENED;
                            Match.InitUser();
                            Platform.SafeCallback(rematchCallback, result);
                            rematchCallback = null;
                        }
                        break;
                    }
                case PACKET.PLAY:
                    {
                        // Game messages sent with Send are passed straight to OnRecv.
                        OnRecv(msg);
                        break;
                    }
                default:
                    {
                        Debugger.Assert(false, "Match101.OnReceive Unknown command : " + cmd);                        
                        break;
                    }
            }
        }




        /// <summary>
        /// BinaryFormatter requires the type to be serializable. Whatever userData and message hold
        /// must also be serializable, and it must pass PacketBinder on the receiving side.
        /// </summary>
        [System.Serializable]
        public class ReadyPacket
        {
            public object userData;
            public object message;
        }


        /// <summary>
        /// The result is one command byte followed by the BinaryFormatter payload.
        /// </summary>
        public static byte[] ObjectToByteArray(byte cmd, object obj )
        {
            // async pattern 만들기에 마땅치 않아 직접 바이너리로 처리함
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (System.IO.MemoryStream m = new System.IO.MemoryStream())
            {
                m.WriteByte(cmd);

                bf.Serialize(m, obj);
                return m.ToArray();
            }
        }

        /// <summary>
        /// Deserializes from offset to the end of the array; with offset 1 this reads back what
        /// ObjectToByteArray wrote after its command byte.
        /// </summary>
        public static object ByteArrayToObject(byte[] arrBytes, int offset)
        { 
            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =  new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Binder = new PacketBinder();
                memStream.Write( arrBytes, offset, arrBytes.Length - offset);
                // The stream is rewound after the write, or Deserialize would start reading at the
                // end.
                memStream.Seek(0, System.IO.SeekOrigin.Begin);
                return bf.Deserialize(memStream);
            }
        }

        // The bytes come from the other device: they may name only this game's own types and the core library's primitive types, such as REMATCH's int (strings and primitive arrays need no binding)
        sealed class PacketBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Accepts a type in two cases: it is found in this game's assembly under the same
            /// assembly name, or it is a primitive from the core library. Anything else throws,
            /// which aborts the whole Deserialize. For example, REMATCH's System.Int32 passes, but
            /// a core List type does not.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                System.Reflection.Assembly game = typeof(MatchImplBase).Assembly;
                string name = new System.Reflection.AssemblyName(assemblyName).Name;
                Type type = name == game.GetName().Name ? game.GetType(typeName) : null;
                // The core library may be named mscorlib by the sender while this runtime gives it
                // a different name, so both names are accepted.
                if (name == "mscorlib" || name == typeof(object).Assembly.GetName().Name)
                {
                    Type core = typeof(object).Assembly.GetType(typeName);
                    if (core != null && core.IsPrimitive)
                        type = core;
                }
                if (type == null)
                    throw new System.Runtime.Serialization.SerializationException("MatchImplBase: packet type not allowed : " + typeName + ", " + assemblyName);
                return type;
            }
        }
    }
}
