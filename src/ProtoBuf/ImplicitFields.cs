/*
 * Chooses which members protobuf-net maps without explicit attributes: none, all public members,
 * or all fields.
 */
namespace ProtoBuf
{
    public enum ImplicitFields
    {
        None,
        AllPublic,
        AllFields
    }
}
