/*
 * Exposes the IProtoSerializer that a proxy forwards to.
 */
namespace ProtoBuf.Serializers
{
    internal interface ISerializerProxy
    {
        IProtoSerializer Serializer
        {
            get;
        }
    }
}
