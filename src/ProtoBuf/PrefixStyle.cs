/*
 * Length-prefix styles for protobuf-net: none, base-128 varint, or fixed 32-bit, either
 * little-endian or big-endian.
 */
namespace ProtoBuf
{
    public enum PrefixStyle
    {
        None,
        Base128,
        Fixed32,
        Fixed32BigEndian
    }
}
