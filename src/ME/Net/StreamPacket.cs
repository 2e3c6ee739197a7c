/*
 * Packet type named by IPacketizer.Pop. Nothing reads a member of it, so it has none.
 */
namespace ME.Net
{
    public class StreamPacket
    {
    }
}
