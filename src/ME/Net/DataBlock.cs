/*
 * Wraps a byte array with a read offset that marks how much of it has been consumed.
 */
namespace ME.Net {
    public struct DataBlock
    {
        /// <summary>
        /// Default value with null data, so IsEmpty returns true.
        /// </summary>
        public static DataBlock Empty;

        private byte[] _data;
        private int _readOffset;

        public DataBlock(byte[] data)
        {
            _data = data;
            _readOffset = 0;
        }

        public bool IsEmpty()
        {
            return _data == null;
        }

        public byte[] data {
            get { return _data; }
        }

        public int size {
            // Bytes left unread; throws on an empty block, since _data is null.
            get { return _data.Length - _readOffset; }
        }

        public int offset {
            get { return _readOffset; }
            set { _readOffset = value; }
        }
    }
}
