/*
 * Implemented by types that hand out an IExtension object through GetExtensionObject, which takes
 * a createIfMissing flag.
 */
namespace ProtoBuf
{
    public interface IExtensible
    {
        IExtension GetExtensionObject(bool createIfMissing);
    }
}
