/*
 * Runs one TCP client connection with asynchronous connect, send and receive. Each message is
 * framed as a 12-byte header of three big-endian Int32 values (total length including the header,
 * protocol id, session id) followed by a protobuf-net body. Socket callbacks may run on other
 * threads and only record state, feed received bytes to the packetizer or chain queued sends.
 * Update, called regularly by the owner, acts on that state: it closes on Closing and decodes
 * packetizer output into MessageReceived events. Sends go one at a time, and the send callback
 * pulls the next block from the locked queue.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Net.Sockets;
using ProtoBuf;
using ME.Net;
using ME.Net.Security;

namespace Project.Net {
    public class TCPConnectionAsync {
		/// <summary>
		/// SendBytes and the send callback both use this queue, so every access holds its lock.
		/// </summary>
		DataBlockQueue _sendQueue = new DataBlockQueue();

		int _id;
        /// <summary>
        /// Sized to the socket's receive buffer and reused by every BeginReceive.
        /// </summary>
        byte[] _RECV_BUFFER;
		Socket _sock;

		ME.Net.StreamWriter _streamW = new ME.Net.StreamWriter();
		ME.Net.StreamReader _streamR = new ME.Net.StreamReader();
		BlowFish _blow;

		/// <summary>
		/// True while a chain of BeginSend calls is outstanding; _OnBeginSend clears it once the
		/// queue is empty, and Close clears it and the queue.
		/// </summary>
		bool _isSending;
		ProtocolPacketizer _packetizer;

		/// <summary>
		/// Holds messages pushed from code rather than the network; they are delivered after
		/// network messages in the same Update.
		/// </summary>
		Queue<object> _receivedMessages = new Queue<object>();

        /// <summary>
        /// Moves from Closed to Connecting in BeginConnect, to Connected in the connect callback,
        /// and to Closing on errors or zero-byte transfers; it returns to Closed only through
        /// Close.
        /// </summary>
        SocketState _state = SocketState.Closed;

        public IAsyncResult connectResult;

		#region public function

		public TCPConnectionAsync():this(0,null,true,true) {}

		public TCPConnectionAsync(bool compress, bool encrypt):this(0, null, compress, encrypt) {}

		/// <summary>
		/// A socket passed in is treated as already connected: receiving starts at once and the
		/// state is Connected. Without a socket the state stays Closed until BeginConnect.
		/// </summary>
		public TCPConnectionAsync(int id, Socket sock, bool compress, bool encrypt) {
			
			_id = id;
			_sock = sock;
			_packetizer = new ProtocolPacketizer();
			_blow = new BlowFish("default.key");
			_blow.SetRandomIV();

			if (null != _sock) {
                _state = SocketState.Connected;
				_RECV_BUFFER = new byte[sock.ReceiveBufferSize];
                sock.BeginReceive(_RECV_BUFFER, 0, _RECV_BUFFER.Length, SocketFlags.None, new AsyncCallback(_OnBeginReceive), sock);
			}
        }

        /// <summary>
        /// MessageReceived fires from Update with the frame's session id, or -1 for locally pushed
        /// messages. ErrorOccured may fire from socket callback threads, with the exception as its
        /// object.
        /// </summary>
        public event PacketObjectHandler MessageReceived;
        public event PacketObjectHandler ErrorOccured;
        public event EventHandler Closed;

        private void PrintError(object msg) {
            if (null != ErrorOccured) {
                ErrorOccured(msg, -1, this);
            }
        }

        public int id { get { return _id; } }

		public ME.Net.StreamWriter writer { get { return _streamW; } }

        public SocketState state {
			get { return _state; }
        }

        public Socket socket {
            get {
                return _sock;
            }
        }

        public byte[] GetIV() {
            return _blow.IV;
        }

        public void SetupKey(byte[] iv) {
            _blow.IV = iv;
        }

        /// <summary>
        /// Close runs first, so an earlier socket is shut and Closed is raised unless the state was
        /// already Closed. Any synchronous failure sets Closing, which the next Update turns into a
        /// Close.
        /// </summary>
        public void BeginConnect(string address,int port) {
            try {
                Close();
                _state = SocketState.Connecting;
                _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                connectResult = _sock.BeginConnect(address, port, new AsyncCallback(_OnBeginConnect), _sock);
            } catch (Exception e) {
                PrintError(e);                
                _state = SocketState.Closing;
            }
        }

        /// <summary>
        /// The owner must call this repeatedly; it is the only place where Closing becomes Closed
        /// and where network messages are decoded.
        /// </summary>
        public void Update() {
            switch (_state) {
                case SocketState.Closing: {
                        Close();
                        break;
                    }
                case SocketState.Closed: {
                        break;
                    }
                case SocketState.Connected: {
                        _PullNetMessage();
                        _PullLocalMessage();
                        break;
                    }
                default: {
                        break;
                    }
            }
        }
        private void _PullLocalMessage() {
            object msg;
            while (_receivedMessages.Count > 0) {
                msg = _receivedMessages.Dequeue();
                if (null != msg) {
                    if (null != MessageReceived) {
                        MessageReceived(msg, -1, this);                    
                    }
                }
            }
        }
        public void PushMessage(object msg) {
            _receivedMessages.Enqueue(msg);
        }

        private void _PullNetMessage() {
            byte[] data = _packetizer.Pop();
            while (null != data && data.Length > 0) {
                // Blocks shorter than the 12-byte header are skipped.
                if (data.Length >= 12) {
                    using (MemoryStream messageStream = new MemoryStream()) {
                        _streamR.Bind(data);
                        // The first header field counts the header too: a 20-byte frame with 20 in
                        // that field gives a body length of 8, read from offset 12.
                        int length = _streamR.ReadInt32() - 12;
                        int messageType = _streamR.ReadInt32();
                        int sessionID = _streamR.ReadInt32();
                        Type protocolType = ProtocolConfig.GetProtocolType(messageType);

                        // A negative length, a body longer than the bytes after the header, or an
                        // id with no registered type drops the frame silently. Bytes past the
                        // stated length are ignored.
                        if (length >= 0 && length <= _streamR.remain && null != protocolType) {
                            messageStream.Write(data, 12, length);
                            messageStream.Position = 0;

                            if (null != MessageReceived) {
                                MessageReceived(Serializer.NonGeneric.Deserialize(protocolType, messageStream), sessionID,this);                        
                            }
                        }
                    }
                }

                data = _packetizer.Pop();
            }
        }

        /// <summary>
        /// 发送二进制数据
        /// </summary>
        /// <param name="data"></param>
        public void SendBytes(byte[] data) {
            // A block goes straight to the socket only when no send is in flight and the
            // connection is up. Otherwise it waits in the queue, which is drained only when an
            // in-flight send completes. The flag is tested under the queue's lock, under which the
            // send callback clears it, so no block is queued just after the chain has ended.
            DataBlock msgBlock = new DataBlock(data);
            lock (_sendQueue) {
                if (!_isSending) {
                    if (null != _sock && _state == SocketState.Connected) {
                        _isSending = true;
                        _sock.BeginSend(msgBlock.data, msgBlock.offset, msgBlock.size, SocketFlags.None, new AsyncCallback(_OnBeginSend), msgBlock);
                    } else {
                        _sendQueue.PushBack(msgBlock);
                    }
                } else {
                    _sendQueue.PushBack(msgBlock);
                }
            }
        }

		/// <summary>
		/// The body is serialized first because the header's length field needs its size. A 5-byte
		/// body yields 17, then the protocol id, the session id and the body, flushed as one
		/// 17-byte array.
		/// </summary>
		public void SentProtocol(int sessionID, IExtensible protocol) {

			using (MemoryStream serializeStream = new MemoryStream()) {
				Serializer.NonGeneric.Serialize(serializeStream, protocol);

				byte[] data = new byte[serializeStream.Length];
				serializeStream.Position = 0;
				serializeStream.Read(data, 0, data.Length);

                _streamW.WriteInt32(data.Length + 12);
                _streamW.WriteInt32(ProtocolConfig.GetProtocolID(protocol.GetType()));
                _streamW.WriteInt32(sessionID);
                _streamW.WriteBytes(data);
                SendBytes(_streamW.Flush());
			}
        }
        
        /// <summary>
        /// Returns at once when already Closed, so Closed is raised only once per connection.
        /// </summary>
        public void Close() {
            if(_state == SocketState.Closed){
                return;
            }
            // The state is set before the socket closes, so callbacks that fail on the closed
            // socket see a state other than Connected, or for a connect a socket other than the
            // current one, and report no error.
            _state = SocketState.Closed;
			if (null != _sock) {
				_sock.Close();
				_sock = null;
			}
			// Dropping buffered bytes keeps a partial frame from the old connection from being
			// joined to data from the next one; a send cut off by the close leaves no flag or
			// queued block to hold back the next connection's sends.
			_packetizer.Clear();
			lock (_sendQueue) {
				_isSending = false;
				while (!_sendQueue.Pop().IsEmpty()) {}
			}

            if (null != Closed) {
                Closed(this, EventArgs.Empty);
            }
		}

        #endregion
        #region socket callback
        /// <summary>
        /// Runs on a socket callback thread and only starts the receive loop or marks Closing,
        /// leaving the actual Close to Update.
        /// </summary>
        private void _OnBeginConnect(IAsyncResult ar) {
            try {
                Socket sock = (Socket)ar.AsyncState;
                sock.EndConnect(ar);
                if (sock.Connected) {
                    _RECV_BUFFER = new byte[sock.ReceiveBufferSize];
                    // Connected also lets Update start draining the packetizer.
                    _state = SocketState.Connected;
                    sock.BeginReceive(_RECV_BUFFER, 0, _RECV_BUFFER.Length, SocketFlags.None, new AsyncCallback(_OnBeginReceive), sock);
                } else {
                    _state = SocketState.Closing;
                }
            } catch (Exception e) {
                if (ar.AsyncState == _sock) {
                    PrintError(e);
                    _state = SocketState.Closing;
                }
            }
        }

        private void _OnBeginSend(IAsyncResult ar) {
            try {
                DataBlock dataBlock = (DataBlock)ar.AsyncState;
                int transfer = _sock.EndSend(ar);
                // A send that transfers zero bytes is treated as a lost connection.
                if(transfer == 0){
                    _state = SocketState.Closing;
                    return;
                }

                // After offset advances by the bytes sent, a positive size means part of the block
                // is still unsent and it is sent again from there. Once the block is done, the
                // next queued block follows, and an empty pop ends the chain.
                dataBlock.offset += transfer;
                if (dataBlock.size > 0) {
                    _sock.BeginSend(dataBlock.data, dataBlock.offset, dataBlock.size, SocketFlags.None, new AsyncCallback(_OnBeginSend), dataBlock);
                } else {
                    DataBlock msgBlock;
                    lock (_sendQueue) {
						msgBlock = _sendQueue.Pop();
						_isSending = !msgBlock.IsEmpty();
					}
					
                    if (!msgBlock.IsEmpty()) {
                        _sock.BeginSend(msgBlock.data, msgBlock.offset, msgBlock.size, SocketFlags.None, new AsyncCallback(_OnBeginSend), msgBlock);
                    }
                }
            } catch (Exception e) {
                // Errors are reported only while Connected, so failures caused by Close itself are
                // not reported.
                if (_state == SocketState.Connected) {
                    PrintError(e);
                    _state = SocketState.Closing;
                }
            }
        }

        private void _OnBeginReceive(IAsyncResult ar) {
            try {
                Socket sock = (Socket)ar.AsyncState;
                int nRead = sock.EndReceive(ar);
                // A zero-byte read means the peer closed the connection.
                if (nRead > 0) {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < nRead; ++i)
                    {
                        sb.Append(" ");
                        sb.Append(_RECV_BUFFER[i]);
                    }
                    // The bytes are handed to the packetizer, whose Pop later supplies the blocks
                    // that _PullNetMessage decodes. The next receive is posted only after this
                    // because the buffer is reused.
                    _packetizer.InputBytes(_RECV_BUFFER, 0, nRead);
                    sock.BeginReceive(_RECV_BUFFER, 0, _RECV_BUFFER.Length, SocketFlags.None, new AsyncCallback(_OnBeginReceive), sock);
                } else {
                    _state = SocketState.Closing;
                }
            } catch (Exception e) {
                if (_state == SocketState.Connected) {
                    PrintError(e);
                    _state = SocketState.Closing;
                }
            }
        }
		#endregion
	}
	
}
