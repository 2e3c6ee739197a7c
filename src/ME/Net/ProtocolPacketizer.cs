/*
 * Joins the bytes received on a socket into whole frames. A frame starts with its total length,
 * a big-endian Int32 that counts the header too. InputBytes appends received bytes (from the
 * socket's thread); Pop hands out the oldest complete frame, header included, or null while none
 * is complete, keeping a partial frame until the rest arrives. Every access holds one lock, so the
 * two threads can share a packetizer. Pop returns byte[], not StreamPacket, so this class does not
 * implement IPacketizer.
 */
using System;

namespace ME.Net
{
    public class ProtocolPacketizer
    {
        private object _lock = new object();

        /// <summary>
        /// Bytes received and not yet handed out, oldest first.
        /// </summary>
        private byte[] _buffer = new byte[0];
        private StreamReader _reader = new StreamReader();

        public void Clear()
        {
            lock (_lock) {
                _buffer = new byte[0];
            }
        }

        /// <summary>
        /// Copies the bytes, so the caller may reuse its array at once; returns the count taken.
        /// </summary>
        public int InputBytes(byte[] inData, int inDataOffset, int inDataLenAll)
        {
            lock (_lock) {
                byte[] joined = new byte[_buffer.Length + inDataLenAll];
                Array.Copy(_buffer, 0, joined, 0, _buffer.Length);
                Array.Copy(inData, inDataOffset, joined, _buffer.Length, inDataLenAll);
                _buffer = joined;
                return inDataLenAll;
            }
        }

        public byte[] Pop()
        {
            lock (_lock) {
                if (_buffer.Length < sizeof(Int32)) {
                    return null;
                }
                _reader.Bind(_buffer);
                int length = _reader.ReadInt32();
                if (_buffer.Length < length) {
                    return null;
                }

                _reader.Bind(_buffer);
                byte[] frame = _reader.ReadBytes(length);
                _buffer = _reader.ReadBytes();
                return frame;
            }
        }
    }
}
