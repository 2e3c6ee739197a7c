/*
 * Provides a cursor-based reader and a MemoryStream-backed writer for binary messages. Integers
 * and string lengths travel big-endian (network order), while bool, float and double keep host
 * byte order. StreamReader walks a bound byte array and checks the bytes left before every read;
 * on short data it throws IndexOutOfRangeException without moving the cursor. StreamWriter appends
 * to its own stream until Flush hands the bytes out and empties it, and WriteLength can back-patch
 * a UInt32 total length into the first four bytes. Each Write method produces the layout that the
 * Read method of the same type expects.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using UnityEngine;

namespace ME.Net {

	public class StreamReader {

		/// <summary>
		/// Without data the reader has nothing to read: Bind must supply an array before any read
		/// or property is used, because they all dereference _data.
		/// </summary>
		public StreamReader():this(null) {}
		
		public StreamReader(byte[] data):this(data, Encoding.UTF8) {}

		public StreamReader(byte[] data, Encoding encode) {
            _data = data;
            _pos = 0;
			_encode = encode;
		}

		/// <summary>
		/// Bytes left after the cursor; every read compares against this before it touches the
		/// array.
		/// </summary>
		public int remain {
            get { return _data.Length - _pos; }
		}

		public int position {
            get { return _pos; }
		}

		public int length {
			get {
                return _data.Length;
			}
		}

        /// <summary>
        /// Swaps in a new array and rewinds to zero but keeps the encoding, so one reader can be
        /// reused for each frame.
        /// </summary>
        public void Bind(byte[] data) {			
            _data = data;
            _pos = 0;
        }

        public byte ReadByte() {
			if (remain < sizeof(byte)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            byte result = _data[_pos];
            ++_pos;
            return result;
		}

        public sbyte ReadSByte() {
            if (remain < sizeof(sbyte)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
            }
            byte tmp = _data[_pos];            
            ++_pos;
            return (sbyte)tmp;
        }

        public byte[] ReadBytes() {
			return ReadBytes(remain);
		}

        public byte[] ReadBytes(int size) {
			if (remain < size) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            byte[] data = new byte[size];
            Array.Copy(_data, _pos, data, 0, size);
            _pos += size;
			return data;
		}

        public bool ReadBoolean() {
			if (remain < sizeof(bool)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            // A bool takes one byte, and any nonzero value reads as true.
            bool result = BitConverter.ToBoolean(_data, _pos);
            ++_pos;
            return result;
		}

		public float ReadSingle() {
            if (remain < sizeof(float)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            // Floats are read in host byte order with no network-order conversion, which matches
            // WriteSingle.
            float result = BitConverter.ToSingle(_data, _pos);
            _pos += sizeof(float);
            return result;
		}

		public double ReadDouble() {
            if (remain < sizeof(double)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            double result = BitConverter.ToDouble(_data, _pos);
            _pos += sizeof(double);
            return result;
		}

		public string ReadString() {
			if (remain < sizeof(Int16)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            // The 16-bit prefix is big-endian, unsigned as WriteString writes it, and counts encoded
            // bytes, not characters: bytes 00 03 'a' 'b' 'c' yield "abc" and advance the cursor by 5.
            UInt16 size = (UInt16)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(_data, _pos));
            if (remain < size + 2) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            _pos += 2;
            string result = _encode.GetString(_data, _pos, size);
            _pos += size;
            return result;
		}

        public Int16 ReadInt16() {
            if (remain < sizeof(Int16)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            int result = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(_data, _pos));
            _pos += sizeof(Int16);
            return (Int16)result;
		}

        public UInt16 ReadUInt16() {
            if (remain < sizeof(UInt16)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            // Reads the value as Int16 and keeps the bits, so bytes FF FF give 65535 rather than
            // -1.
            UInt16 result = (UInt16)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(_data, _pos));
            _pos += sizeof(UInt16);
            return result;
		}

		public Int32 ReadInt32() {
            if (remain < sizeof(Int32)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            Int32 result = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_data, _pos));
            _pos += sizeof(Int32);
            return result;
		}

		public UInt32 ReadUInt32() {
			if (remain < sizeof(UInt32)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            UInt32 result = (UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_data, _pos));
            _pos += sizeof(UInt32);
            return result;
		}

		public Int64 ReadInt64() {
            if (remain < sizeof(Int64)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
			}
            UInt64 value = (UInt64)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(_data, _pos));
            _pos += sizeof(Int64);
            // After the network-order conversion the two 32-bit halves are swapped, so the low
            // word comes first and each word is big-endian. On a little-endian host, bytes 05 06
            // 07 08 01 02 03 04 read back as 0x0102030405060708.
            return (Int64)(((value >> 32) & 0x00000000ffffffff) | ((value << 32) & 0xffffffff00000000));
		}

        public UInt64 ReadUInt64() {
            if (remain < sizeof(UInt64)) {
                throw new IndexOutOfRangeException(string.Format("size {0} pos {1}", _data.Length, _pos));
            }
            UInt64 value = (UInt64)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(_data, _pos));
            _pos += sizeof(UInt64);
            return (value >> 32) & 0x00000000ffffffff | (value << 32) & 0xffffffff00000000;
        }

        /// <summary>
        /// Moves the cursor forward by offset bytes without reading them, to skip fields.
        /// </summary>
        public void Read(int offset) {
            _pos += offset;
		}

        private int _pos;
		private byte[] _data;
		private Encoding _encode;
	}

	/// <summary>
	/// Each instance owns its MemoryStream, and output builds up across Write calls until Flush or
	/// Clear.
	/// </summary>
	public class StreamWriter {

		public StreamWriter():this(Encoding.UTF8)  {}

		public StreamWriter(Encoding encode) {
			_encode = encode;
			_ms = new MemoryStream();
        }

        public void WriteByte(byte data) {
			_ms.WriteByte(data);
        }

        public void WriteSByte(SByte data) {
            _ms.WriteByte((byte)data);
        }

		public void WriteBytes(byte[] data) {
			_ms.Write(data, 0, data.Length);
        }

        /// <summary>
        /// BitConverter gives a single byte, 1 for true and 0 for false.
        /// </summary>
        public void WriteBoolean(bool value) {
			byte[] data = BitConverter.GetBytes(value);
			_ms.Write(data, 0, data.Length);
        }

		public void WriteInt16(Int16 value) {
            Int16 anInt16 = IPAddress.HostToNetworkOrder(value);
			byte[] data = BitConverter.GetBytes(anInt16);
			_ms.Write(data, 0, data.Length);
        }

		public void WriteUInt16(UInt16 value) {
			// The value is cast to the signed type only to reuse the signed byte-order swap; the
			// bit pattern is unchanged.
			Int16 anInt16 = IPAddress.HostToNetworkOrder((Int16)value);
			byte[] data = BitConverter.GetBytes(anInt16);
			_ms.Write(data, 0, data.Length);
        }

		public void WriteInt32(Int32 value) {
			Int32 anInt32 = IPAddress.HostToNetworkOrder(value);
			byte[] data = BitConverter.GetBytes(anInt32);
			_ms.Write(data, 0, data.Length);
        }

		public void WriteUInt32(UInt32 value) {
			Int32 anInt32 = IPAddress.HostToNetworkOrder((Int32)value);
			byte[] data = BitConverter.GetBytes(anInt32);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteInt64(Int64 value) {
			UInt64 anInt64 = (UInt64)IPAddress.HostToNetworkOrder(value);
            // Swaps the 32-bit halves after the byte-order conversion, giving the same
            // low-word-first layout that ReadInt64 expects.
            anInt64 = (anInt64 >> 32 & 0x00000000ffffffff) | (anInt64 << 32 & 0xffffffff00000000);
			byte[] data = BitConverter.GetBytes(anInt64);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteUInt64(UInt64 value) {
			UInt64 anInt64 = (UInt64)IPAddress.HostToNetworkOrder((Int64)value);
            anInt64 = (anInt64 >> 32 & 0x00000000ffffffff) | (anInt64 << 32 & 0xffffffff00000000);
			byte[] data = BitConverter.GetBytes(anInt64);
			_ms.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Written in host byte order, as ReadSingle expects.
		/// </summary>
		public void WriteSingle(float value) {
			byte[] data = BitConverter.GetBytes(value);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteDouble(double value) {
			byte[] data = BitConverter.GetBytes(value);
			_ms.Write(data, 0, data.Length);
		}

		public void WriteString(string value) {
			byte[] strBytes = _encode.GetBytes(value);
            // The prefix is the encoded byte count as a big-endian UInt16 and is written before the
            // bytes themselves; a longer string has no prefix that fits.
            if (strBytes.Length > UInt16.MaxValue) {
                throw new ArgumentOutOfRangeException("value", strBytes.Length, "encoded string longer than 65535 bytes");
            }
            Int16 len = IPAddress.HostToNetworkOrder((Int16)strBytes.Length);
			byte[] data = BitConverter.GetBytes(len);
			_ms.Write(data, 0, data.Length);
			_ms.Write(strBytes, 0, strBytes.Length);
        }


        public void Clear() {
            _ms.Seek(0, SeekOrigin.Begin);
            _ms.SetLength(0);
        }

		/// <summary>
		/// Overwrites the first four bytes with the stream's current total length, prefix included,
		/// so the caller must have reserved them. With a 4-byte placeholder plus 6 payload bytes
		/// the prefix becomes 10. The position then returns to the end so further writes append.
		/// </summary>
		public  void WriteLength() {
            _ms.Seek(0, SeekOrigin.Begin);
            WriteUInt32((UInt32)_ms.Length);
            _ms.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Returns null when nothing has been written since the last reset. Otherwise it copies the
        /// contents out and empties the stream, so each call yields exactly what was written since
        /// the previous one.
        /// </summary>
        public byte[] Flush() {
            if (_ms.Position == 0)
                return null;
            _ms.Flush();
            byte[] result = _ms.ToArray();
            _ms.Seek(0, SeekOrigin.Begin);
            _ms.SetLength(0);
			return result;
        }

		private MemoryStream _ms;
		private Encoding _encode;
    }
}
