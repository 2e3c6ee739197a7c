/*
 * Serializer contract: Import takes an ISetup, then objects are written to and read from streams.
 */
namespace ME.Net.Serialization
{
    public interface ISerializer
    {
        void Import(ISetup setup);
        void Serialize(object obj, StreamWriter stream);
        object Deserialize(StreamReader stream);
    }
}
