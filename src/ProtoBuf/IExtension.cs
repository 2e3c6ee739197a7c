/*
 * Extension data storage reached through paired Begin and End calls around a Stream, plus
 * GetLength for its size.
 */
using System.IO;
namespace ProtoBuf
{
    public interface IExtension
    {
        Stream BeginAppend();
        void EndAppend(Stream stream, bool commit);
        Stream BeginQuery();
        void EndQuery(Stream stream);
        int GetLength();
    }
}
