/*
 * Field encodings for protobuf-net: default, zigzag, two's complement, fixed size or group.
 */
namespace ProtoBuf
{
    public enum DataFormat
    {
        Default,
        ZigZag,
        TwosComplement,
        FixedSize,
        Group
    }
}
