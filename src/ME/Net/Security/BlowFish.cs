/*
 * Holds the key it is given and an 8-byte IV, which SetRandomIV fills with random bytes and IV
 * reads or replaces. The connection only keeps and exchanges the IV; it never enciphers, so there
 * is no cipher here.
 */
using System.Security.Cryptography;

namespace ME.Net.Security
{
    public class BlowFish
    {
        private string _key;
        private byte[] _iv = new byte[8];

        public BlowFish(string key)
        {
            _key = key;
        }

        public byte[] IV {
            get { return _iv; }
            set { _iv = value; }
        }

        /// <summary>
        /// Makes a new array, so an array handed in through IV earlier is not overwritten.
        /// </summary>
        public void SetRandomIV()
        {
            _iv = new byte[8];
            RandomNumberGenerator.Fill(_iv);
        }
    }
}
