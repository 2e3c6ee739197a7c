/*
 * Extends ISerializer with a ushort packet id, the key that ISetup.GetSCPacket looks up, plus
 * hooks for receiving and printing a message.
 */
using System.IO;
namespace ME.Net.Serialization
{
    public interface IPacketSerializer : ISerializer
    {
        ushort id
        {
            get;
        }
        void OnMessageReceived(object inst);
        void OnMessagePrint(object inst, TextWriter writer);
    }
}
