/*
 * Lookup for serializers: GetCSPacket and Get search by Type, GetSCPacket searches by ushort id,
 * and Serialize writes an object.
 */
using System;
namespace ME.Net.Serialization
{
    public interface ISetup
    {
        IPacketSerializer GetCSPacket(Type type);
        IPacketSerializer GetSCPacket(ushort id);
        ISerializer Get(Type type);
        void Serialize(object obj, StreamWriter w);
    }
}
