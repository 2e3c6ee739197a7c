/*
 * Delegate for handling a received packet object together with its session id and connection.
 */
namespace Project.Net
{
    public delegate void PacketObjectHandler(object inst, int sessionID, TCPConnectionAsync tcp);
}
