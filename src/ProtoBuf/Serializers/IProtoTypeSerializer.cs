/*
 * Extends IProtoSerializer for whole types. It reports which callback types it has and whether it
 * can create instances, creates an instance from a ProtoReader, and runs callbacks with a
 * SerializationContext.
 */
using ProtoBuf;
using ProtoBuf.Meta;
namespace ProtoBuf.Serializers
{
    internal interface IProtoTypeSerializer : IProtoSerializer
    {
        bool HasCallbacks(ProtoBuf.Meta.TypeModel.CallbackType callbackType);
        bool CanCreateInstance();
        object CreateInstance(ProtoReader source);
        void Callback(object value, ProtoBuf.Meta.TypeModel.CallbackType callbackType, SerializationContext context);
    }
}
