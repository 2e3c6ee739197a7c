/*
 * Unity component that owns one TCPConnectionAsync to a configured address and port and ties its
 * lifetime to the component's enabled flag. Enabling it connects; disabling it, or a close of the
 * connection, tears the connection down. Update pumps the connection every frame, so received
 * messages reach receiveHandler on the main thread. A coroutine watches each connect attempt and
 * disables the component if it fails, so re-enabling is how a retry happens.
 */
using UnityEngine;
using System;
using System.Collections;
using ME.Net;
using System.Net;
using System.Net.Sockets;

namespace Project.Net {
    public class NetworkInstance : MonoBehaviour
    {
        const int DefaultSessionId = -1;
        public const string Closed = "Closed";
        public const string Connected = "Connected";
        public static int SessionId;

        public EventHandler receiveHandler;

        public string address;
        public int port = 0;

        private TCPConnectionAsync _tcp;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; if several instances exist, the last one to wake
        /// is the one held here.
        /// </summary>
        public static NetworkInstance instance { get; private set; } 

        public bool connected { get { return _tcp != null ? _tcp.state == SocketState.Connected : false; } }

        /// <summary>
        /// Protocol ids are registered before any traffic so that incoming frames can be mapped to
        /// types.
        /// </summary>
        void Awake() {
            instance = this;
            ProtocolConfig.Init();
            _tcp = new TCPConnectionAsync();
            _tcp.MessageReceived += new PacketObjectHandler(_tcp_MessageReceived);
            _tcp.Closed += _tcp_Closed;
        }

        /// <summary>
        /// Disabling the component runs OnDisable, which stops the connect watcher; the Close call
        /// there returns at once because the connection is already Closed.
        /// </summary>
        void _tcp_Closed(object sender, EventArgs e) {
            enabled = false;
        }

        void OnEnable() {
            Connect();
        }

        void OnDisable() {
            StopAllCoroutines();
            if (null != _tcp) {
                _tcp.Close();
            }
        }

        void OnDestroy() {
            instance = null;
        }
            

        void Update() {
            _tcp.Update();
        }

        /// <summary>
        /// Returns false and drops the message when not connected; nothing is kept for later.
        /// </summary>
        public bool SendProtocol(int sessionID, ProtoBuf.IExtensible value) {

            if (connected) {
                _tcp.SentProtocol(sessionID, value);
                return true;
            }
            return false;
        }
        
        protected void Connect() {
            if (connected) {
                return;
            }

            StopAllCoroutines();
            if (null != _tcp) {                
                _tcp.BeginConnect(address, port);
                StartCoroutine("_VConnect");                
			} else {
                enabled = false;
            }
            
        }

        IEnumerator _VConnect() {
            // Waits one frame, then polls the state each frame until the attempt leaves
            // Connecting.
            yield return 1;

            while (SocketState.Connecting == _tcp.state) {
                yield return 1;
            }

            if (connected) {
                yield break;
            } else {
                // A failed attempt leaves the state at Closing; one Update closes it and raises
                // Closed before the component is switched off.
                _tcp.Update();
                enabled = false;
                yield break;
            }
        }

        void _tcp_MessageReceived(object inst, int sessionID, TCPConnectionAsync tcp) {
            if (null == inst) {
                return;
            }

            if (null != receiveHandler) {
                // The message object is passed as the sender with null event args; the session id
                // is not passed on.
                receiveHandler(inst, null);
            }
        }

        public string GetIPAddress() {
            // Returns the first address in the local host's DNS entry, or an empty string when the
            // list is empty. Name resolution here is synchronous.
            IPAddress[] ips = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            return ips.Length > 0 ? ips[0].ToString() : string.Empty;
        }
    }
}
